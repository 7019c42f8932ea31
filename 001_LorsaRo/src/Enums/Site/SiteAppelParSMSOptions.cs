namespace LorsaRo.Enums.Site
{
    /// <summary>
    /// Options d'envoi d'appel par SMS pour un site donné
    /// </summary>
    /// 
    /// <remarks>
    /// Cette énumération est stockée sous la forme d'un champ de bits,
    /// chaque option occupant un bit distinct (puissance de 2),
    /// ce qui permet de combiner plusieurs options dans une seule valeur numérique.
    /// Exemple : OnDemand + Auto = 3 (combinaison des bits 0 et 1).
    /// </remarks>
    [Flags]
    public enum SiteAppelParSMSOptions
    {
        /// <summary>
        /// Each option is a single bit, so values combine. Example: Auto plus Rang1AvantAppel gives
        /// 6.
        /// </summary>
        None = 0,

        /// <summary>Option "OnDemand" = bit 0 = 1.</summary>
        OnDemand = 1, 

        /// <summary>Option "Auto" = bit 1 = 2.</summary>
        Auto = 2,

        /// <summary>
        /// These rank bits can be combined with OnDemand and Auto. Check them with HasFlag or a
        /// bitwise AND, not with equality.
        /// </summary>
        Rang1AvantAppel = 4,
        Rang2AvantAppel = 8,
        Rang3AvantAppel = 16,
        Rang5AvantAppel = 32,

        /// <summary>
        /// These global rank bits continue the doubling from 64 to 256.
        /// </summary>
        RangGlobal1AvantAppel = 64,
        RangGlobal3AvantAppel = 128,
        RangGlobal5AvantAppel = 256
    }
}
