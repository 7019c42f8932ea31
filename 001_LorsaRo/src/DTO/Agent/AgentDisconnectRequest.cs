namespace LorsaRo.DTO.Agent
{
    /// <summary>
    /// fr: La classe représente une requête de déconnexion entre un agent 
    /// </summary>
    public class AgentDisconnectRequest
    {
        /// <summary>
        /// fr: ID de l'agent à déconnecter
        /// </summary>
        public int IDAgentDest { get; set; }

        /// <summary>
        /// fr: ID de l'agent émetteur
        /// </summary>
        public int IDAgentExp { get; set; }
    }
}
