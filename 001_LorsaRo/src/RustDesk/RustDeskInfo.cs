/*
 * Holds a RustDesk id together with its access mode, install mode, version, and install, last
 * start and password dates.
 */
using System;
using LorsaRo.Enums.RustDesk;

namespace LorsaRo.RustDesk
{
    /// <summary>
    /// RustDesk <c>id</c> plus metadata.
    /// </summary>
    public class RustDeskInfo
    {
        public string RustDeskId { get; set; }

        /// <summary>
        /// A new instance reports RemoteAccessMode.Full until another mode is set.
        /// </summary>
        public RemoteAccessMode AccessMode { get; set; } = RemoteAccessMode.Full;

        public string InstallMode { get; set; }
        public string RustDeskVersion { get; set; }
        public DateTime? InstallDate { get; set; }
        public DateTime? LastStartDate { get; set; }
        public DateTime? PasswordDateUtc { get; set; }
    }
}
