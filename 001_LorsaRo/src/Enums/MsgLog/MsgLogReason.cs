namespace LorsaRo.Enums.MsgLog
{
    /// <summary>
    /// Raison pour laquelle le message fut envoyé à l'utilisateur.
    /// </summary>
    /// <remarks>
    /// Sauvegardée sous forme numérique dans la table tFCTMsgLog.
    /// </remarks>
    public enum MsgLogReason
    {
        /// <summary>
        /// Prise RDV - Le message informe de la confirmation du RDV par l'utilisateur.
        /// </summary>
        PrisDeRDV = 0,

        /// <summary>
        /// Annulation RDV - Le message informe de l'annulation d'un RDV par l'utilisateur.
        /// </summary>
        CancelRDV = 1,

        /// <summary>
        /// Rappel RDV - Le message informe d'un RDV planifié dans le futur ou d'un rappel lors d'un RDV en attente confirmation par l'utilisateur.
        /// </summary>
        RappelRDV = 2,

        /// <summary>
        /// Appel du visiteur au guichet.
        /// </summary>
        CallToCounter = 3,

        /// <summary>
        /// Reset du mot de passe
        /// </summary>
        ResetPassword = 4,

        /// <summary>
        /// Autre
        /// </summary>
        Other = 5,

        /// <summary>
        /// appel prochain du visiteur au guichet
        /// </summary>
        SoonCalledToCounter = 6
    }
}
