/*
 * Opening-hours row for an account and an optional site. It holds a day string, opening and
 * closing times as nullable TimeSpans, an exception date, type, status, a date range and audit
 * fields.
 */
using System;

namespace LorsaRo.Models.TableModels
{
    public class T_HoraireDataModel
    {
        public int IDHoraire { get; set; }
        public int IDFCompte { get; set; }
        public int? IDFSite { get; set; }
        public string Jour { get; set; }
        public string Autres_Infos { get; set; }
        public TimeSpan? Ouverture { get; set; }
        public TimeSpan? Fermeture { get; set; }
        public DateTime? Date_Exception { get; set; }
        public int? Type { get; set; }
        public int? Statut { get; set; }
        /// <summary>
        /// date_start and date_end are lowercase and nullable, so a row may leave either end unset.
        /// </summary>
        public DateTime? date_start { get; set; }
        public DateTime? date_end { get; set; }
        public string Auteur { get; set; }
        public DateTime? Date_Creation { get; set; }
        public DateTime? Date_Modification { get; set; }
    }
}
