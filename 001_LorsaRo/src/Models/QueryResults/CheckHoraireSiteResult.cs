/*
 * Carries one row returned by rqt_CheckHoraireSite as plain settable properties, with no logic of
 * its own.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    /// <summary>
    /// Résultat de la requête rqt_CheckHoraireSite.
    /// Propriétés mutables pour assignment depuis la proc stockée.
    /// </summary>
    public class CheckHoraireSiteResult
    {
        public int IDHoraire { get; set; }
        public int IDFCompte { get; set; }
        /// <summary>
        /// IDFSite is nullable while IDFCompte is not, so code reading this row must handle a
        /// missing site id.
        /// </summary>
        public int? IDFSite { get; set; }
        public short Jour { get; set; }
        public DateTime? IndividualDate { get; set; }
        public string Autres_Infos { get; set; }
        /// <summary>
        /// Ouverture and Fermeture are nullable TimeSpan values, so a row can have neither set;
        /// check HasValue before comparing them.
        /// </summary>
        public TimeSpan? Ouverture { get; set; }
        public TimeSpan? Fermeture { get; set; }
        public DateTime? Date_Exception { get; set; }
        public int? TypeHoraire { get; set; }
        public int? StatutHoraire { get; set; }
        /// <summary>
        /// The lower-case names date_start and date_end are used as they stand. Both are nullable,
        /// so either end of the range can be null.
        /// </summary>
        public DateTime? date_start { get; set; }
        public DateTime? date_end { get; set; }
        public int? HorairePriority { get; set; }
        public string InterfaceName { get; set; }
        public string GroupName { get; set; }
        public string PageName { get; set; }
        public int? DEx_IDExchange { get; set; }
        public string Cas { get; set; }
        public int? MxRDV { get; set; }
        public string TaskList { get; set; }
        public int IDCleanedHoraires { get; set; }
    }
}
