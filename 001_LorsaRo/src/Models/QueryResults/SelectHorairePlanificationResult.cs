/*
 * Describes one IDHoraire entry with InterfaceName, GroupName and PageName, device label, site,
 * Jour as text, optional Ouverture and Fermeture times, optional Date_Exception and date range, a
 * status code and Libelle_Statut, and audit fields.
 */
namespace LorsaRo.Models.QueryResults
{
    public class SelectHorairePlanificationResult
    {
        public int IDHoraire { get; set; }
        public string? InterfaceName { get; set; }
        public string? GroupName { get; set; }
        public string? PageName { get; set; }
        public int IDFCompte { get; set; }
        public int? IDFSite { get; set; }
        public string? Libelle_Device { get; set; }
        /// <summary>
        /// RealSite sits beside IDFSite; both are nullable ints, and this class does not relate
        /// them.
        /// </summary>
        public int? RealSite { get; set; }
        public string? Jour { get; set; }
        public string? Autres_Infos { get; set; }
        public TimeSpan? Ouverture { get; set; }
        public TimeSpan? Fermeture { get; set; }
        public DateTime? Date_Exception { get; set; }
        public int? Type { get; set; }
        public int? Statut { get; set; }
        public string? Libelle_Statut { get; set; }
        public DateTime? date_start { get; set; }
        /// <summary>
        /// date_start and date_end are both nullable, so either one may be absent.
        /// </summary>
        public DateTime? date_end { get; set; }
        public string? Auteur { get; set; }
        public DateTime? Date_Creation { get; set; }
        public DateTime? Date_Modification { get; set; }
    }
}
