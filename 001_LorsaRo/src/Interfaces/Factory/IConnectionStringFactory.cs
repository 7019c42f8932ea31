using System.Data;


namespace LorsaRo.Interfaces.Factory
{
    /// <summary>
    /// Fabrique de connexions ADO.NET sur SQL Server.
    /// </summary>
    public interface IConnectionStringFactory
    {
        /// <summary>
        /// Crée une connexion.
        /// <br />
        /// À la charge de l'appelant d'en disposer (dispose ou using).
        /// </summary>
        /// <param name="reuseConnection"></param>
        /// <returns></returns>
        IDbConnection CreateConnection(bool reuseConnection = true);
    }
}
