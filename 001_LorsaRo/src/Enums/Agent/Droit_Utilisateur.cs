namespace LorsaRo.Enums.Agent
{
    /// <summary>
    /// Droits des acteurs d'un Site, du rôle le plus élevé au moins élevé.
    /// </summary>
    public enum Droit_Utilisateur
    {
        /// <summary>Administrateur</summary>
        Admin = 20,
        // Utilisateur Admin Site - gère un Site.
        ChefDeCentre = 21,
        // Utilisateur Agent.
        Agent = 22,
        // Utilisateur Web.
        WebUser = 23,
        // Utilisateur Borne - poste borne.
        KioskUser = 24,
    }
}
