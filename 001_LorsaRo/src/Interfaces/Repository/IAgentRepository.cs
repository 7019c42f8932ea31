using LorsaRo.Models.QueryResults;

namespace LorsaRo.Interfaces.Repository
{
    /// <summary>
    /// Contract for agent (staff user) data access; every member is asynchronous and returns what
    /// the data layer yields.
    /// </summary>
    public interface IAgentRepository
    {   
        /// <summary>
        /// Returns an int status from the delete; callers read it as the outcome rather than
        /// assuming success.
        /// </summary>
        Task<int> Delete(int IDAgent);
        /// <summary>
        /// Every filter is nullable except Lng, so a null filter is left out of the search while
        /// the language is always required.
        /// </summary>
        Task<IEnumerable<SelectAgentResult>> GetAgents(int? IDAgent, int? IDFCompte, int? IDFSite, string? Nom, string? Matricule, int? Droit, int? Type, int? Statut, string Lng);
        Task<LorsaRo.Models.TableModels.T_AgentDataModel> GetByID(int iDAgent);
        /// <summary>
        /// Sites is a single string, so several site identifiers are passed together in one value
        /// rather than as a list.
        /// </summary>
        Task<IEnumerable<GetChefDeSiteResult>> GetChefDeSite(string Sites);
        /// <summary>
        /// Returns a list of users matching a provided prefix
        /// </summary>
        /// <param name="prefixText">the search prefix</param>
        Task<IEnumerable<KeyValuePair<string, string>>> GetCollabList(int accountID, string prefixText);
        /// <summary>
        /// Load email from idagent
        /// </summary>
        /// <param name="IDOwner">id agent</param>
        Task<string> GetEmailByIDAgent(int IDOwner);
        /// <summary>
        /// count caps how many suggestions come back; the search is limited to one account.
        /// </summary>
        Task<IEnumerable<string>> GetLoginAutoComplete(int count, int accountID, string prefixText);
        /// <summary>
        /// The parameter order here differs from GetLoginAutoComplete (prefixText before the
        /// account), so positional calls must not be copied between them.
        /// </summary>
        Task<IEnumerable<string>> GetMatriculeAutoComplete(int count, string prefixText, int IDFCompte);
        Task<IEnumerable<string>> GetNomAutoComplete(int count, string prefixText, int IDFCompte);
        /// <summary>
        /// Droit_Agent is a plain int, not nullable, so a rights level must always be supplied.
        /// </summary>
        Task<IEnumerable<usp_Q_T_Agent_Select_by_IDCompteSiteorStatusResult>> GetNomPrenomMail(int IDFSite, int IDFCompte, int Droit_Agent);
        /// <summary>
        /// Insert and Update take the same fields in the same order; Update adds only IDAgent
        /// first, so keep the two lists aligned when a field is added.
        /// </summary>
        Task<usp_T_AgentInsertAndUpdateResult> Insert(int IDFCompte, int IDFSite, string Nom, string Prenom, string Matricule, string Password, string Email, string Infos, int Droit, int Statut_Agent, int Type_Agent, DateTime Date_Creation, DateTime Date_Modification, string Auteur, string Identifiant, string DroitPerso);
        Task<usp_T_AgentInsertAndUpdateResult> Update(int IDAgent, int IDFCompte, int IDFSite, string Nom, string Prenom, string Matricule, string Password, string Email, string Infos, int Droit, int Statut_Agent, int Type_Agent, DateTime Date_Creation, DateTime Date_Modification, string Auteur, string Identifiant, string DroitPerso);
        /// <summary>
        /// Update password
        /// </summary>
        /// <param name="newpassword">new password</param>
        /// <param name="IDAgent">user ID</param>
        /// <param name="IDFCompte">company ID</param>
        Task<int> UpdateUserPassword(string newpassword, int IDAgent, int IDFCompte);
        /// <summary>
        /// Fonction d'authentification d'un agent dans la DB à partir d'un login et d'un password.
        /// </summary>
        Task<sp_AuthenticationResult> Authentication(string login, string password, string SessionID, int? IDCompte);
        /// <summary>
        /// Returns a collection, so one email may match more than one agent.
        /// </summary>
        Task<IEnumerable<usp_get_Agent_byMailResult>> GetAgentByMail(string Email);
        /// <summary>
        /// Returns an int count rather than a bool, so callers compare it to zero.
        /// </summary>
        Task<int> CheckLoginAlreadyExist(string Identifiant);
        /// <summary>
        /// Insert a new agent if the login does not already exist.
        /// </summary>
       Task<IEnumerable<usp_T_Agent_AutoLoginAndCreateResult>>AutoLoginAndCreate(int IDFCompte, int? IDFSite, string Nom, string Prenom, string Matricule, string Password, string Email, string Identifiant, string ExtID);



        /// <summary>
        /// R&#233;cup&#233;rer un agent par son ID agent et son ID compte
        /// </summary>
        /// <param name="IDAgent">L&#8217;identifiant de l&#8217;agent</param>
        /// <param name="IDFCompte">L&#8217;identifiant du compte</param>
        Task<IEnumerable<usp_Q_T_Agent_Select_byIDCptandIDAgentResult>>GetAgentByIDAgentIDFCompte(int IDAgent, int IDFCompte);
    }
}
