/*
 * Exchange row between a source and a destination, each given as account, site and user. It also
 * holds screen, duration, days, credit limits, weekly cost, request and answer dates, message
 * texts, properties, type and status.
 */
using System;

namespace LorsaRo.Models.TableModels
{
    public class T_ExchangeDataModel
    {
        /// <summary>
        /// IDExchange is the only non-nullable field; every id, count and date below may be null.
        /// </summary>
        public int IDExchange { get; set; }
        public int? IDFCompteSrc { get; set; }
        public int? IDFSiteSrc { get; set; }
        public int? UserSrc { get; set; }
        public int? IDFScreen { get; set; }
        public int? Duree { get; set; }
        public string Jours { get; set; }
        /// <summary>
        /// CreditMax and CreditSpent are separate nullable ints; nothing here keeps CreditSpent
        /// below CreditMax.
        /// </summary>
        public int? CreditMax { get; set; }
        public int? CreditSpent { get; set; }
        public int? CoutHebdo { get; set; }
        public DateTime? DateStartExchange { get; set; }
        public DateTime? DateEndExchange { get; set; }
        public DateTime? DateDemande { get; set; }
        public DateTime? DateReponse { get; set; }
        public string MessageTitle { get; set; }
        public string MessageBody { get; set; }
        public string MessageAnswer { get; set; }
        public int? IDFCompteDest { get; set; }
        public int? IDFSiteDest { get; set; }
        public int? UserDst { get; set; }
        public string Properties { get; set; }
        public int? Type_Exchange { get; set; }
        public int? Statut_Exchange { get; set; }
        public DateTime? Date_MAJ { get; set; }
        public string Auteur_MAJ { get; set; }
    }
}
