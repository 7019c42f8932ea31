/*
 * Groups cookie-name strings as const fields on an empty struct, so they are compile-time literals
 * used by name, and the struct holds no instance state.
 */
namespace LorsaRo.Structs
{
    /// <summary>
    /// Const values are copied into each referencing assembly at build time, so changing one
    /// requires rebuilding the callers, and cookies stored under the old name will no longer match.
    /// </summary>
    public struct AgentPref
    {
        /// <summary>
        /// Only these first four values share a longer common prefix; the later values are shorter,
        /// mixed-case names.
        /// </summary>
        public const string cookienameGuichet = "ckBratavexGuichet";
        public const string cookienameTaches = "ckBratavexTaches";
        public const string cookienameTachesSecondary = "ckBratavexTachesSecondary";
        public const string cookienameSite = "ckBratavexSite";
        public const string cookienameAutoCall = "ckAutoCall";
        public const string cookienameAutorecall = "ckautorecall";
        public const string cookienameAutoLoad = "ckAutoLoad";
        public const string cookienameAutoRefreshOnDemand = "ckAutoRefreshOnDemand";
        public const string cookienameAutoHost = "ckautohost";
        public const string cookienameAutoHostDelay = "ckautohostdelay";
        public const string cookienameKBNav = "ckKBNav";
        public const string cookienameckAutorecall_delay = "ckautorecall_delay";
        /// <summary>
        /// Neither this value nor the next starts with ck, although their field names contain ck.
        /// </summary>
        public const string cookienameckSoundbellactivator = "soundbellactivator";
        public const string cookienameckEditorMoreFields = "editorMoreFields";
        public const string cookienameckNavMode = "izmbnavmode";
        public const string cookienameckViewMode = "izmbviewmode";
        public const string cookienameckNewVisitorNotif = "cknewvisitornotif";
        public const string cookienameckStoreNotifTimeOut = "ck_storenotifTimeout";
    }
}
