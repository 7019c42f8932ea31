namespace LorsaRo.Enums.Affectation
{
    // Status "métier" d'une Affectation.
    public enum AffectationStatus
    {
        /// <summary>
        /// The values are fixed database codes and are not contiguous with other enums.
        /// </summary>
        UPComming = 17,
        OnGoing = 18,
        Terminated = 19,
    }
}
