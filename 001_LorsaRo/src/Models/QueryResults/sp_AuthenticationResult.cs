/*
 * Holds one IDAgent record with IDFCompte and IDFSite, name, Matricule, Email and other text, and
 * Droit, Statut_Agent and Type_Agent as ints. It also carries creation and modification dates,
 * DroitPerso, nbAffect and nbSession. Every value-type property is non-nullable, so an unassigned
 * int reads 0 and an unassigned DateTime reads DateTime.MinValue.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class sp_AuthenticationResult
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
        public DateTime Date_Creation { get; set; }
        public DateTime Date_Modification { get; set; }
        public string Auteur { get; set; }
        public string Identifiant { get; set; }
        public string DroitPerso { get; set; }
        public int nbAffect { get; set; }
        public int nbSession { get; set; }
        
    }

}
