/*
 * Holds one Site and IDFTache row. The averages for DureeOperation, DureeAttente and AttentePrevu
 * each come as a nullable int with a text twin ending in L. It also carries nullable counts
 * NbPersonneEnTraitement, nbPeopleWaiting and nbAgent, and a Listagent text.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class Stats_TempsReelResult
    {
        public string Site { get; set; }
        public string Code_Tache { get; set; }
        public string lblTache { get; set; }
        public Nullable<int> IDFTache { get; set; }
        public Nullable<int> avgDureeOperation { get; set; }
        public Nullable<int> avgDureeAttente { get; set; }
        public string avgDureeOperationL { get; set; }
        public string avgDureeAttenteL { get; set; }
        public Nullable<int> NbPersonneEnTraitement { get; set; }
        public Nullable<int> nbPeopleWaiting { get; set; }
        public Nullable<int> nbAgent { get; set; }
        public string avgAttentePrevuL { get; set; }
        public Nullable<int> avgAttentePrevu { get; set; }
        public string Listagent { get; set; }
        
    }

}
