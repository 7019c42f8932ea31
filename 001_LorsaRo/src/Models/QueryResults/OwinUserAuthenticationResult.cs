/*
 * Describes one agent account row with identity, credentials, rights, status and audit fields.
 * Unlike SelectAgentResult, its IDFSite, Droit, Statut_Agent, Type_Agent and dates are
 * non-nullable.
 */
namespace LorsaRo.Models.QueryResults
{
    public class OwinUserAuthenticationResult
    {
        public int IDAgent { get; set; }
        public int IDFCompte { get; set; }
        public int IDFSite { get; set; }
        public string? Nom { get; set; }
        public string? Prenom { get; set; }
        public string? Matricule { get; set; }
        public string? Password { get; set; }
        public string? Email { get; set; }
        public string? Infos { get; set; }
        public int Droit { get; set; }
        public int Statut_Agent { get; set; }
        public int Type_Agent { get; set; }
        /// <summary>
        /// Non-nullable, so an instance whose dates were never set holds DateTime.MinValue rather
        /// than null.
        /// </summary>
        public DateTime Date_Creation { get; set; }
        public DateTime Date_Modification { get; set; }
        public string? Auteur { get; set; }
        public string? Identifiant { get; set; }
        public string? DroitPerso { get; set; }
        public string? ExtID { get; set; }
        /// <summary>
        /// ordering and ExtID do not appear in SelectAgentResult, and ordering defaults to 0.
        /// </summary>
        public int ordering { get; set; }
    }
}
