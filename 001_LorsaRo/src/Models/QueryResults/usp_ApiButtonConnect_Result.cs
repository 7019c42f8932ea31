/*
 * Holds one IDDevice row with a non-nullable IDFCompte and a nullable IDFSite. It carries
 * Libelle_Device, ImmatDevice, Infos and Properties text, nullable Type_Device and Statut_Device,
 * nullable creation and modification dates, and an Auteur. It ends with SiteTimeZone and
 * SiteAutreInfos text.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class usp_ApiButtonConnect_Result
    {
        public int IDDevice { get; set; }
        public Nullable<int> IDFSite { get; set; }
        public string Libelle_Device { get; set; }
        public string ImmatDevice { get; set; }
        public string Infos { get; set; }
        public string Properties { get; set; }
        public Nullable<int> Type_Device { get; set; }
        public Nullable<int> Statut_Device { get; set; }
        public Nullable<System.DateTime> Date_Creation { get; set; }
        public Nullable<System.DateTime> Date_Modification { get; set; }
        public string Auteur { get; set; }
        public int IDFCompte { get; set; }
        public string SiteTimeZone { get; set; }
        public string SiteAutreInfos { get; set; }
        
    }

}
