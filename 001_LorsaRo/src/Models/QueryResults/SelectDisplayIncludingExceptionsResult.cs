/*
 * Describes one IDHoraire entry tied to an IDFCompte and an optional IDFDevice, with Jour as an
 * int, optional StartTime and EndTime, and optional Date_Exception, IndividualDate, TypeHoraire,
 * StatutHoraire and HorairePriority.
 */
namespace LorsaRo.Models.QueryResults
{
    public class SelectDisplayIncludingExceptionsResult
    {
        public int IDHoraire { get; set; }
        public int IDCleanedHoraires { get; set; }
        public string? ContentName { get; set; }
        public string? GroupName { get; set; }
        public int IDFCompte { get; set; }
        public int? IDFDevice { get; set; }
        public string? Libelle_Device { get; set; }
        public int? RealSite { get; set; }
        /// <summary>
        /// Jour is an int here, while SelectHoraireResult and SelectHorairePlanificationResult hold
        /// Jour as a string.
        /// </summary>
        public int Jour { get; set; }
        public string? Valeur { get; set; }
        /// <summary>
        /// A nullable TimeSpan, so null stays distinct from TimeSpan.Zero, which is 00:00.
        /// </summary>
        public TimeSpan? StartTime { get; set; }
        public TimeSpan? EndTime { get; set; }
        public DateTime? Date_Exception { get; set; }
        public int? TypeHoraire { get; set; }
        public int? StatutHoraire { get; set; }
        public string? PageName { get; set; }
        public DateTime? date_start { get; set; }
        public int? HorairePriority { get; set; }
        public DateTime? IndividualDate { get; set; }
    }
}
