/*
 * Row linking an agent to a guichet from Date_Debut to an optional Date_Fin, with status, optional
 * type, creation and modification dates and an author.
 */
using System;

namespace LorsaRo.Models.TableModels
{
    public class T_AffectationDataModel
    {
        public int IDAffectation { get; set; }
        public int IDFAgent { get; set; }
        public int IDFGuichet { get; set; }
        public DateTime Date_Debut { get; set; }
        public DateTime? Date_Fin { get; set; }
        public int Statut_Affectation { get; set; }
        public int? Type_Affectation { get; set; }
        public DateTime Date_Creation { get; set; }
        public DateTime Date_Modification { get; set; }
        public string Auteur { get; set; }
    }
}
