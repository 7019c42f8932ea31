namespace LorsaRo.Enums.SMS
{
    /// <summary>
    /// Indique si le SMS est envoyé en mode démo ou sur le serveur de l'API SMS
    /// </summary>
    public enum ModeSMS
    {
        /// <summary>
        /// SandBox makes no connection to the SMS API.
        /// </summary>
        Prod = 0, // envoi réel par l'API SMS
        SandBox = 1 // on ne se connecte pas car sandbox
    }
}
