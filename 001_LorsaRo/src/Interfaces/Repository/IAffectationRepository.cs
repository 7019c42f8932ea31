using LorsaRo.Models.QueryResults;

namespace LorsaRo.Interfaces.Repository
{
    /// <summary>
    /// SelectByIDAgent returns a sequence that may be empty. UpdateAndClose returns the number of
    /// affectations changed, and AuthenticationChooseAffectation takes the task as a string.
    /// </summary>
    public interface IAffectationRepository
    {
        /// <summary>
        /// Stocke le choix de compte/site/guichet/tâche dans l'affectation en cours de l'agent.
        /// </summary>
        /// <param name="IDAgent"></param>
        /// <param name="IDFCompte"></param>
        /// <param name="IDFSite"></param>
        /// <param name="IDFGuichet"></param>
        /// <param name="Tache"></param>
        /// <returns></returns>
        Task<int> AuthenticationChooseAffectation(int IDAgent, int IDFCompte, int IDFSite, int IDFGuichet, string Tache);

        /// <summary>
        /// Vérifie l'affectation de l'agent
        /// </summary>
        /// <param name="IDAgent"></param>
        /// <returns>résultat de la vérification de l'affectation</returns>
        Task<sp_CheckAffectation_Result> Check(int IDAgent);

        /// <summary>
        /// Met à jour et clôture les affectations de l'agent
        /// </summary>
        /// <param name="IDAgent"></param>
        /// <returns>Nombre d'Affectations modifiées</returns>
        Task<int> UpdateAndClose(int IDAgent);
        
        Task<IEnumerable<SelectbyIDAgentResult>> SelectByIDAgent(int IDAgent);
    }
}
