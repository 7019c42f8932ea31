/*
 * Gathers relative API route paths as string constants, grouped by controller: a video list,
 * schedule and appointment operations under Horaire, and Instagram connect, callback, feed, status
 * and disconnect actions.
 */
namespace LorsaRo.Constantes
{
    public static class ApiEndPoint
    {
        public const string VideoList = "/apinos/VideoList/GetVideoList";
        public const string GetHoraireDisplay = "/apinos/Horaire/GetHoraireDisplay";
        /// <summary>
        /// Unlike most entries, this path starts with /api rather than /apinos.
        /// </summary>
        public const string GetHoraireRdvDisplay = "/api/Horaire/GetHoraireRdvDisplay";
        public const string GetAllowedDateFor = "/apinos/Horaire/GetAllowedDateFor";
        public const string ConfirmRDVbyID = "/apinos/Horaire/ConfirmRDVbyID";
        public const string DeleteRDVbyID = "/apinos/Horaire/DeleteRDVbyID";
        /// <summary>
        /// Also starts with /api, not /apinos, unlike its Horaire neighbours.
        /// </summary>
        public const string InsertGroupHoraireDevice = "/api/Horaire/InsertGroupHoraireDevice";
        public const string DetachFromGroup = "/apinos/Horaire/DetachFromGroup";
        public const string DeleteHoraireDevice = "/apinos/Horaire/DeleteHoraireDevice";
        public const string GetHoraireByGroupId = "/apinos/Horaire/GetHoraireByGroupId";
        public const string GetNumberHoraireByGroupId = "/apinos/Horaire/GetNumberHoraireByGroupId";
        public const string DeleteGroupHoraireAndParent = "/apinos/Horaire/DeleteGroupHoraireAndParent";
        /// <summary>
        /// The Instagram routes share the /apinos/Instagram prefix and differ only by their final
        /// action segment.
        /// </summary>
        public const string InstagramConnect = "/apinos/Instagram/Connect";
        public const string InstagramOAuthCallback = "/apinos/Instagram/OAuthCallback";
        public const string InstagramFeed = "/apinos/Instagram/Feed";
        public const string InstagramStatus = "/apinos/Instagram/Status";
        public const string InstagramDisconnect = "/apinos/Instagram/Disconnect";
    }
}
