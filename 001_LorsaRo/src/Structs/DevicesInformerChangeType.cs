/*
 * Defines uppercase change-kind codes as constants. Each value is its constant's name in
 * uppercase, except ReloadByMacIdentifier.
 */
namespace LorsaRo.Structs
{
    public struct DevicesInformerChangeType
    {
        public const string Nobody = "NOBODY";
        public const string StatusChange = "STATUSCHANGE";
        public const string Recall = "RECALL";
        public const string NewTicket = "NEWTICKET";
        /// <summary>
        /// RELOAD is a prefix of RELOADBYUI and RELOADBYMACID, so matching by prefix instead of by
        /// equality would confuse these three codes.
        /// </summary>
        public const string Reload = "RELOAD";
        public const string ReloadByUI = "RELOADBYUI";
        /// <summary>
        /// The value shortens the name to RELOADBYMACID, so it cannot be built from the constant's
        /// name.
        /// </summary>
        public const string ReloadByMacIdentifier = "RELOADBYMACID";
        public const string RestartAppByMac = "RESTARTAPPBYMAC";
        public const string RestartDeviceByMac = "RESTARTDEVICEBYMAC";
        public const string UpdateScreenshotByMac = "UPDATESCREENSHOTBYMAC";
        public const string InstallRustDesk = "INSTALLRUSTDESK";
        public const string ChangeModeRustDesk = "CHANGEMODERUSTDESK";
        public const string ChangeServerUrlByMac = "CHANGESERVERURLBYMAC";
        public const string GetServerUrlByMac = "GETSERVERURLBYMAC";
        public const string GetConfigByMac = "GETCONFIGBYMAC";
        public const string RemoteInputByMac = "REMOTEINPUTBYMAC";
        public const string AssignmentChange = "ASSIGNMENTCHANGE";
    }
}
