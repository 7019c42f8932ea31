/*
 * Flat device record that joins site, account, label and status fields with remote-access
 * settings, online state and a copy helper.
 */
using System;

namespace LorsaRo.Models.TableModels
{
    /// <summary>
    /// Device row with optional remote access fields.
    /// </summary>
    public class DeviceRemoteAccessInfo
    {
        public int IDDevice { get; set; }
        public int IDFSite { get; set; }
        public int IDFCompte { get; set; }
        public string LibelleDevice { get; set; }
        public string ImmatDevice { get; set; }
        public int TypeDevice { get; set; }
        public int StatutDevice { get; set; }
        public string RemoteTool { get; set; }
        public string RemoteID { get; set; }
        public string RemotePassword { get; set; }
        public string InstallMode { get; set; }
        public string AccessMode { get; set; }
        public bool IsOnline { get; set; }
        public DateTime? LastSeenUtc { get; set; }
        public string MachineName { get; set; }

        /// <summary>
        /// True only when RemoteID is neither null nor empty; the other remote fields are not
        /// checked.
        /// </summary>
        public bool HasRemoteAccess => !string.IsNullOrEmpty(RemoteID);

        public bool OnLineLog { get; set; }
        public DeviceRemoteAccessInfo Clone()
        {
            // Shallow copy; every field is a value type or an immutable string, so the clone
            // shares no mutable state with the original.
            return (DeviceRemoteAccessInfo)MemberwiseClone();
        }
    }
}
