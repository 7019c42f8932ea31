/*
 * Holds one IDExchange row: Operation, a nullable Quantite, Credit_Type, IDSite with SiteDest, and
 * a nullable Date_MAJ. Source and destination each get a nullable IDFCompte, Company, User, Email
 * and LNG text.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class usp_CheckLogsExchangeResult
    {
        public int IDExchange { get; set; }
        public string Operation { get; set; }
        public Nullable<int> Quantite { get; set; }
        public string Credit_Type { get; set; }
        public int IDSite { get; set; }
        public string SiteDest { get; set; }
        public Nullable<System.DateTime> Date_MAJ { get; set; }
        public Nullable<int> IDFCompteSrc { get; set; }
        public Nullable<int> IDFCompteDest { get; set; }
        public string CompanySrc { get; set; }
        public string CompanyDest { get; set; }
        public string UserSrc { get; set; }
        public string EmailSrc { get; set; }
        public string UserDest { get; set; }
        public string EmailDest { get; set; }
        public string LNGDest { get; set; }
        public string LNGSrc { get; set; }
        
    }

}
