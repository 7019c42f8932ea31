namespace LorsaRo.Enums.Affectation
{
    // Type d'une Affectation (colonne AffectationType). Une seule valeur en v1.
    public enum AffectationType
    {
        /// <summary>
        /// This is a database code; 7 is also used by unrelated enums.
        /// </summary>
        NA = 7,
    }
}
