/*
 * Holds each duration twice: a string form whose name ends in L and a nullable integer form.
 * Alongside them are IDFTache, lblTache and Code_Tache.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class StatTempParTachePublicResult
    {
        public string DureeOperationL { get; set; }
        public string DureeAttenteL { get; set; }
        public Nullable<int> DureeOperation { get; set; }
        public Nullable<int> DureeAttente { get; set; }
        public Nullable<int> IDFTache { get; set; }
        public string lblTache { get; set; }
        public string Code_Tache { get; set; }
        
    }

}
