namespace LorsaRo.Enums.Guichet
{
    // statut actif et inactif du guichet
    public enum Statut_Guichet
    {
        /// <summary>
        /// These are stored codes that match the guichet table.
        /// </summary>
        Actif = 7, // guichet actif
        Inactif = 8, // Guichet inactif
    }
}
