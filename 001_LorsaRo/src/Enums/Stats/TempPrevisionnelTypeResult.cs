namespace LorsaRo.Enums.Stats
{
    /// <summary>
    /// structure le type d'algorithme effectué pour le calcul du temps de passage client
    /// </summary>
    public enum TempPrevisionnelTypeResult
    {
        /// <summary>
        /// These are stored result codes and are not contiguous.
        /// </summary>
        TempsMin = 1,
        TempsMax = 2,
        TempsMoyenneGlobal = 3,
        TempsMinImpressionTicket = 4,
        TempsMoyenneGlobalAndMinMax = 5,
        TblSimulationAndDateReceptionDiff = 10,
        TblSimulationAndIndexRowSimul = 26
    } 
}
