/*
 * Describes one agent with identity, credentials, rights and audit fields, plus the text fields
 * Site, Type, Statut and DroitAgent next to the numeric IDFSite, Type_Agent, Statut_Agent and
 * Droit.
 */
namespace LorsaRo.Models.QueryResults
{
    public class SelectAgentResult
    {
        public int IDAgent { get; set; }
        public int IDFCompte { get; set; }
        /// <summary>
        /// Every field except IDAgent and IDFCompte is nullable, so callers must handle null for
        /// site, rights, status and dates.
        /// </summary>
        public int? IDFSite { get; set; }
        public string? Nom { get; set; }
        public string? Prenom { get; set; }
        public string? Matricule { get; set; }
        public string? Password { get; set; }
        public string? Email { get; set; }
        public string? Infos { get; set; }
        public int? Droit { get; set; }
        public int? Statut_Agent { get; set; }
        public int? Type_Agent { get; set; }
        public DateTime? Date_Creation { get; set; }
        public DateTime? Date_Modification { get; set; }
        public string? Auteur { get; set; }
        public string? Site { get; set; }
        public string? Type { get; set; }
        public string? Statut { get; set; }
        public string? DroitAgent { get; set; }
        public string? Identifiant { get; set; }
        public string? DroitPerso { get; set; }
    }
}
