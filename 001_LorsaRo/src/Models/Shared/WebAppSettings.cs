namespace LorsaRo.Models.Shared
{
    /// <summary>
    /// Static, so one connection string is shared by the whole process and must be set before first
    /// use.
    /// </summary>
    public class WebAppSettings
    {
        /// <summary>
        /// Obtient ou définit la chaîne de connexion à la base de données.
        /// </summary>
        public static string ConnectionString { get; set; }
    }
}
