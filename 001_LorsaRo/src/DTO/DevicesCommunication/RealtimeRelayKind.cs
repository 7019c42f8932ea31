namespace LorsaRo.DTO.DevicesCommunication
{
    /// <summary>
    /// Nature d'un message relayé vers le(s) player(s) d'un device.
    /// </summary>
    public enum RealtimeRelayKind 
    {
        // rejouer le flux d'un ticket modifié sur ce device.
        TicketChange = 0,

        // réinitialiser le player.
        Reload = 1,

        // rafraîchissement ciblé par adresse MAC.
        ByMac = 2,
        
		// message de chat
        ChatMessage = 3,

        // notification de changement de présence
        ChatPresence = 4,

        // demande de présence de toutes les identifiants connectés dans le chat
        ChatOnlineQuery= 5,
    }
}
