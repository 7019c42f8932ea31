/*
 * Holds a nullable integer NbInscription with an integer DateQutotidienne, LibSite and a
 * non-nullable IDSite. It also carries IDFTache, Libelle and Code_Tache.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class StatistiquesParTacheAttenteResult
    {
        public Nullable<int> NbInscription { get; set; }
        public Nullable<int> DateQutotidienne { get; set; }
        public string LibSite { get; set; }
        public int IDFTache { get; set; }
        public string Libelle { get; set; }
        public string Code_Tache { get; set; }
        public int IDSite { get; set; }
        
    }

}
