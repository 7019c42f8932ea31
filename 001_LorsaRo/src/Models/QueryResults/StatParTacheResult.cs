/*
 * Holds one IDTache row with per-site figures. Only IDTache is non-nullable, so a missing value in
 * any other numeric field stays null rather than becoming 0.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class StatParTacheResult
    {
        public int IDTache { get; set; }
        public string Libelle { get; set; }
        public string Code_Tache { get; set; }
        public Nullable<int> IDFSite { get; set; }
        public Nullable<int> NbAgents { get; set; }
        public Nullable<int> nbInscription { get; set; }
        public string Listagent { get; set; }
        
    }

}
