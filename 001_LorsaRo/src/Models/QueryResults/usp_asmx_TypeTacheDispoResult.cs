/*
 * Holds a nullable Type_Tache number with its TypeTache text, a Lng text, and nullable IDFCompte
 * and IDFSite.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class usp_asmx_TypeTacheDispoResult
    {
        public Nullable<int> Type_Tache { get; set; }
        public string TypeTache { get; set; }
        public string Lng { get; set; }
        public Nullable<int> IDFCompte { get; set; }
        public Nullable<int> IDFSite { get; set; }
        
    }

}
