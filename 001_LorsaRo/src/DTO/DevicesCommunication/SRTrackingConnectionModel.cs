namespace LorsaRo.DTO.DevicesCommunication
{
    /// <summary>
    /// le modle répresantant une connection le jeton de la connexon
    /// </summary>
    public class SRTrackingConnectionModel
    {
        /// <summary>
        /// Data holder for the state of one tracked connection.
        /// </summary>
        public string ConnectionId { get; set; }

        public string Url { get; set; }

        public bool IsAlive { get; set; }

        public bool RequiresTimeout { get; set; }

        public bool SupportsKeepAlive { get; set; }

        /// <summary>
        /// Separate from IsAlive; the two flags are carried independently.
        /// </summary>
        public bool IsTimedOut { get; set; }
    }
}
