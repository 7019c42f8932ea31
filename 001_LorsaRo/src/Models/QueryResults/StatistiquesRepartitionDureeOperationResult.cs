/*
 * Holds DureeOperation both as text (DureeOperationL) and as a nullable int, and DureeAttente only
 * as a nullable int. It also carries IDFTache, Libelle and Code_Tache.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class StatistiquesRepartitionDureeOperationResult
    {
        public string DureeOperationL { get; set; }
        public Nullable<int> DureeOperation { get; set; }
        public Nullable<int> DureeAttente { get; set; }
        public Nullable<int> IDFTache { get; set; }
        public string Libelle { get; set; }
        public string Code_Tache { get; set; }
        
    }

}
