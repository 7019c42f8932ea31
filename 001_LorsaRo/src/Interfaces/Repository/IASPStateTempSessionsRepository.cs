using LorsaRo.Models.QueryResults;

namespace LorsaRo.Interfaces.Repository
{
    /// <summary>
    /// CloseSession returns the number of rows changed, so 0 means nothing was closed.
    /// </summary>
    public interface IASPStateTempSessionsRepository
    {
        /// <summary>
        /// Ferme la session SQL liée à un agent.
        /// </summary>
        /// <param name="IDAgent"></param>
        /// <param name="datesession"></param>
        /// <returns>nb de modif faites</returns>
        Task<int> CloseSession(int IDAgent, DateTime? datesession);
    
        /// <summary>
        /// Renvoie la session
        /// </summary>
        /// <param name="SessionID"></param>
        /// <returns></returns>
        Task<ASPStateTempSessionsResult> AspSessionInfo(string SessionID);
    
        /// <summary>
        /// Renvoie la date d'expiration de la session
        /// </summary>
        /// <param name="SessionID"></param>
        /// <returns>Date null si la session n'existe pas</returns>
        Task<DateTime?> GetSessionExpires(string SessionID);
    }
}
