/*
 * Agent row keyed by IDAgent and tied to an account and a site. It carries name, matricule, login
 * and contact fields, a numeric Droit and a string DroitPerso, plus status, type and audit fields.
 */
using System;

namespace LorsaRo.Models.TableModels
{
    public class T_AgentDataModel
    {
        public int IDAgent { get; set; }
        public int IDFCompte { get; set; }
        public int IDFSite { get; set; }
        public string Nom { get; set; }
        public string Prenom { get; set; }
        public string Matricule { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public string Infos { get; set; }
        public int Droit { get; set; }
        public int Statut_Agent { get; set; }
        public int Type_Agent { get; set; }
        /// <summary>
        /// Dates are non-nullable, so an unset instance carries DateTime.MinValue.
        /// </summary>
        public DateTime Date_Creation { get; set; }
        public DateTime Date_Modification { get; set; }
        public string Auteur { get; set; }
        public string Identifiant { get; set; }
        public string DroitPerso { get; set; }
        public string ExtID { get; set; }
    }
}
