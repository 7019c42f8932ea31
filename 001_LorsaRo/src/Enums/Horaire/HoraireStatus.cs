namespace LorsaRo.Enums.Horaire
{
    public enum HoraireStatus
    {
        /// <summary>
        /// These are stored codes that match the horaire table.
        /// </summary>
        Active = 9, // correspond à 9 dans la table pour statut Actif de l'horaire
        Inactive = 10, // correspond à 10 dans la table pour statut innActif de l'horaire
    }
}
