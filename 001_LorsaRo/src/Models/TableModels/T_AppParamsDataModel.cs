/*
 * Parameter row with a name, a group, a string value, its allowed values and type name,
 * visibility, an optional account, properties, comments, status, author and last update.
 */
using System;

namespace LorsaRo.Models.TableModels
{
    public class T_AppParamsDataModel
    {
        public int IDAppParams { get; set; }
        public string Nom { get; set; }
        public int ParamGroup { get; set; }
        public string Valeur { get; set; }
        public string Valeurs_Possibles { get; set; }
        public string TypeParam { get; set; }
        public string Commentaires { get; set; }
        public bool IsPublic { get; set; }
        /// <summary>
        /// The only nullable member, so a row may carry no account.
        /// </summary>
        public int? IDFCompte { get; set; }
        public string Properties { get; set; }
        public string PrivateComments { get; set; }
        public int StatutParam { get; set; }
        public string Auteur { get; set; }
        public DateTime LastUpdate { get; set; }
    }
}
