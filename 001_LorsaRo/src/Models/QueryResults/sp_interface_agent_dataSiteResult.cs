/*
 * Holds each duration as text ending in L and as a nullable int. It also carries a nullable
 * IDSite, Libelle, Code_Site and a nullable peoplecounter.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class sp_interface_agent_dataSiteResult
    {
        public string DureeOperationL { get; set; }
        public string DureeAttenteL { get; set; }
        public Nullable<int> DureeOperation { get; set; }
        public Nullable<int> DureeAttente { get; set; }
        public Nullable<int> IDSite { get; set; }
        public string Libelle { get; set; }
        public string Code_Site { get; set; }
        public Nullable<int> peoplecounter { get; set; }
        
    }

}
