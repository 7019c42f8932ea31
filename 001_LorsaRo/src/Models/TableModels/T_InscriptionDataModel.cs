/*
 * Inscription row at a site with contact and address fields, an appointment date and reception
 * timestamps. It also holds status and type, ticket number, language, time zone, guichet and
 * affectation links, cancellation data, tags and JSON properties.
 */
using System;

namespace LorsaRo.Models.TableModels
{
    public class T_InscriptionDataModel
    {
        /// <summary>
        /// IDInscription is a long; the tables shown that reference it, T_EventInscriptionDataModel
        /// and T_LienTacheDataModel, also use long.
        /// </summary>
        public long IDInscription { get; set; }
        public int IDFSite { get; set; }
        public string Nom { get; set; }
        public string Prenom { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Tel { get; set; }
        public string Mobile { get; set; }
        public string Fax { get; set; }
        public string Adresse { get; set; }
        public string Code_Postal { get; set; }
        public string Ville { get; set; }
        public string Pays { get; set; }
        public string Infos { get; set; }
        public string Autres_Infos { get; set; }
        /// <summary>
        /// Date_RDV is required, while Called_At, Date_Reception_Agent and Date_Fin_Reception are
        /// nullable, so a row may carry none of them.
        /// </summary>
        public DateTime Date_RDV { get; set; }
        public int? Recu_par { get; set; }
        public DateTime? Called_At { get; set; }
        public DateTime? Date_Reception_Agent { get; set; }
        public DateTime? Date_Fin_Reception { get; set; }
        public int Statut_Inscription { get; set; }
        public int Type_Inscription { get; set; }
        public DateTime Date_Creation { get; set; }
        public DateTime Date_Modification { get; set; }
        public string Auteur { get; set; }
        public string RefExterne { get; set; }
        public string NumTicket { get; set; }
        public string UserLNG { get; set; }
        public string AdditionalProp { get; set; }
        public string TicketTimeZone { get; set; }
        public int? IDFGuichet { get; set; }
        public int? IDFAffectation { get; set; }
        public DateTime? LastCallDate { get; set; }
        public DateTime? ExpectedStart { get; set; }
        public DateTime? ExpectedEnd { get; set; }
        /// <summary>
        /// NbOperation is a short, so it holds at most 32767.
        /// </summary>
        public short NbOperation { get; set; }
        public DateTime? CancelDate { get; set; }
        public string CancelAuthor { get; set; }
        /// <summary>
        /// IsStatIgnorable is a non-nullable bool and is false on a new instance.
        /// </summary>
        public bool IsStatIgnorable { get; set; }
        public string Tags { get; set; }
        public string DynamicJsonProps { get; set; }
    }
}
