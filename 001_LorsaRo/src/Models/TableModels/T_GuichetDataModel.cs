/*
 * Guichet row with site, label, code, info, optional status and type, creation and modification
 * dates and author; IDGuichet and IDFSite are required.
 */
using System;

namespace LorsaRo.Models.TableModels
{
    public class T_GuichetDataModel
    {
        public int IDGuichet { get; set; }
        public int IDFSite { get; set; }
        public string Libelle_Guichet { get; set; }
        public string Code_Guichet { get; set; }
        public string Infos { get; set; }
        public int? Statut_Guichet { get; set; }
        public int? Type_Guichet { get; set; }
        public DateTime? Date_Creation { get; set; }
        public DateTime? Date_Modification { get; set; }
        public string Auteur { get; set; }
    }
}
