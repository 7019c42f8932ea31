/*
 * Event row for an inscription with date, status, type, service, info, author, operator, ignore
 * flag, sequence number, update date and optional guichet.
 */
using System;

namespace LorsaRo.Models.TableModels
{
    public class T_EventInscriptionDataModel
    {
        public long IDEventInscription { get; set; }
        /// <summary>
        /// long, matching IDInscription in T_InscriptionDataModel; every field after it is
        /// nullable.
        /// </summary>
        public long IDFInscription { get; set; }
        public DateTime? EventDate { get; set; }
        public int? InscriptionStatus { get; set; }
        public int? InscriptionType { get; set; }
        public int? InscriptionService { get; set; }
        public string InscriptionInfo { get; set; }
        public string EventAuthor { get; set; }
        public int? OperatorID { get; set; }
        public bool? IsToIgnore { get; set; }
        public short? SeqNumber { get; set; }
        public DateTime? UpdateDate { get; set; }
        public int? IDFGuichet { get; set; }
    }
}
