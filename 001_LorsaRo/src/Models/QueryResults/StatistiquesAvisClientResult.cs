/*
 * Holds LibSite with a nullable IDFSite, Jour, Mois and Year, and DateQutotidienne as text. It
 * also carries a nullable NbAvis, and NoteMoyenne, NoteMin and NoteMax.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class StatistiquesAvisClientResult
    {
        public string LibSite { get; set; }
        public Nullable<int> IDFSite { get; set; }
        public string DateQutotidienne { get; set; }
        public Nullable<int> Jour { get; set; }
        public Nullable<int> Mois { get; set; }
        public Nullable<int> Year { get; set; }
        public Nullable<int> NbAvis { get; set; }
        /// <summary>
        /// This is a nullable decimal while NoteMin and NoteMax are nullable doubles, so comparing
        /// them needs an explicit cast.
        /// </summary>
        public Nullable<decimal> NoteMoyenne { get; set; }
        public Nullable<double> NoteMin { get; set; }
        public Nullable<double> NoteMax { get; set; }
        
    }

}
