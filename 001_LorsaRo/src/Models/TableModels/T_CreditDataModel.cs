/*
 * Credit movement row for an account, with a quantity, an operation string, a source id and source
 * type, credit type, info, properties, status and last-update author.
 */
using System;

namespace LorsaRo.Models.TableModels
{
    public class T_CreditDataModel
    {
        /// <summary>
        /// Only IDCredit is non-nullable.
        /// </summary>
        public int IDCredit { get; set; }
        public int? IDFCompte { get; set; }
        public int? Quantite { get; set; }
        public string Operation { get; set; }
        public int? SourceID { get; set; }
        public string SourceType { get; set; }
        public string Credit_Type { get; set; }
        public string Infos { get; set; }
        public string Proprietes { get; set; }
        public int? Type_Credit { get; set; }
        public int? Statut_Credit { get; set; }
        public DateTime? Date_MAJ { get; set; }
        public string Auteur_MAJ { get; set; }
    }
}
