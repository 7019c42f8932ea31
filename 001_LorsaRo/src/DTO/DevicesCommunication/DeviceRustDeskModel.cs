using System;

namespace LorsaRo.DTO.DevicesCommunication
{
    /// <summary>
    /// DTO pour repr√©senter les informations d'un mat√©riel avec RustDesk
    /// </summary>
    public class DeviceRustDeskModel
    {
        /// <summary>
        /// Device row joined with its remote-desktop settings; the remote-desktop members are null
        /// when none is registered.
        /// </summary>
        public int IDDevice { get; set; }
        public int IDFSite { get; set; }
        public string LibelleDevice { get; set; }
        public string ImmatDevice { get; set; }
        public int TypeDevice { get; set; }
        public int StatutDevice { get; set; }
        
        // Informations RustDesk
        public string RustDeskId { get; set; }
        /// <summary>
        /// Stored and carried in clear text by this model.
        /// </summary>
        public string RustDeskPassword { get; set; }
        public string InstallMode { get; set; }
        public string AccessMode { get; set; }
        
        // Statut de connexion
        public bool IsOnline { get; set; }
        /// <summary>
        /// Null when the device has never been seen.
        /// </summary>
        public DateTime? LastSeenUtc { get; set; }
        public string MachineName { get; set; }
        
        /// <summary>
        /// V√©rifie si le p√©riph√©rique a un RustDesk configur√©
        /// </summary>
        public bool HasRustDesk => !string.IsNullOrEmpty(RustDeskId);
    }
}
