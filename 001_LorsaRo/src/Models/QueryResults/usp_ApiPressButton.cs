/*
 * Holds one row with non-nullable IDFGuichet, IDFUser, State and nbUpdated, an Info text,
 * InsertDate and UpdateDate, and a recall bool. It also has nullable context fields, where
 * ContextIDInscription is a long, wider than the other ids.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class usp_ApiPressButton
    {
        public int IDFGuichet { get; set; }
        public int IDFUser { get; set; }
        public int State { get; set; }
        public string Info { get; set; }
        public System.DateTime InsertDate { get; set; }
        public System.DateTime UpdateDate { get; set; }
        public int nbUpdated { get; set; }
        public Nullable<long> ContextIDInscription { get; set; }
        public Nullable<int> ContextIDTask { get; set; }
        public Nullable<int> ContextStatus { get; set; }
        public Boolean recall { get; set; }
        
    }

}
