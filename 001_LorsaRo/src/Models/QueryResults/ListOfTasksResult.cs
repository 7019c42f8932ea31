/*
 * Holds one row of nine settable properties: a required integer IDTache, three nullable ints
 * (Statut_Tache, Type_Tache, AmplitudeRDV) and five strings.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class ListOfTasksResult
    {
        /// <summary>
        /// IDTache is the only non-nullable number here, so it reads 0 until assigned, while the
        /// nullable ones stay null.
        /// </summary>
        public int IDTache { get; set; }
        public string Libelle { get; set; }
        public string Code_Tache { get; set; }
        public Nullable<int> Statut_Tache { get; set; }
        public Nullable<int> Type_Tache { get; set; }
        public Nullable<int> AmplitudeRDV { get; set; }
        public string TaskProperties { get; set; }
        public string serviceordering { get; set; }
        public string GroupeServiceLibelle { get; set; }
        
    }

}
