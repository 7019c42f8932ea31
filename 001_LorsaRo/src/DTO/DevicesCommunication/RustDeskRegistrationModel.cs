using System;

namespace LorsaRo.DTO.DevicesCommunication
{
    /// <summary>
    /// DTO pour l'enregistrement des devices RustDesk
    /// </summary>
    public class RustDeskRegistrationModel
    {
        /// <summary>
        /// RustDesk ID du device (requis, unique)
        /// </summary>
        public string rustdesk_id { get; set; }
        
        /// <summary>
        /// Mot de passe RustDesk (requis)
        /// </summary>
        public string rustdesk_password { get; set; }
        
        /// <summary>
        /// Immatriculation du device (optionnel)
        /// </summary>
        public string immat_device { get; set; }
        
        /// <summary>
        /// Nom de la machine (optionnel)
        /// </summary>
        public string machine_name { get; set; }
        
        /// <summary>
        /// Mode d'installation: "install" ou "portable" (optionnel, d√©faut: portable)
        /// </summary>
        public string install_mode { get; set; }
        
        /// <summary>
        /// Mode d'acc√®s: "full" ou "view_only" (optionnel, d√©faut: full)
        /// </summary>
        public string access_mode { get; set; }
        
        /// <summary>
        /// Version de l'application d'enregistrement (optionnel)
        /// </summary>
        public string app_version { get; set; }
        
        /// <summary>
        /// Timestamp de l'enregistrement (optionnel)
        /// </summary>
        public DateTime timestamp { get; set; }
    }
}
