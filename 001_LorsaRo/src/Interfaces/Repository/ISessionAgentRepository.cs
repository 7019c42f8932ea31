/*
 * Declares asynchronous session calls that purge expired sessions, refresh a session's last-seen
 * mark, list session information by session id and authenticate a user by identifier.
 */
using LorsaRo.Models.QueryResults;

namespace LorsaRo.Interfaces.Repository
{
    public interface ISessionAgentRepository
    {
        Task<int> DeleteExpiredSessions();
        Task<int> TouchSessionLastSeen(string SessionID);
        Task<IEnumerable<GetUserSessionInfoResult>> GetUserSessionListInfo(string SessionID);
        Task<IEnumerable<OwinUserAuthenticationResult>> OwinUserAuthentication(string Identifiant, string Condition);
    }
}
