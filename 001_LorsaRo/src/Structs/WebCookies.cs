/*
 * Collects cookie names. NET_SessionIDName holds the standard ASP.NET session cookie name, and the
 * other five are application names.
 */
namespace LorsaRo.Structs
{
    public struct WebCookies
    {
        public const string NET_SessionIDName = "ASP.NET_SessionId";
        public const string BelvarioDeviceIdentity = "BelvarioDeviceIdentity";

        /// <summary>
        /// These four share a prefix with the first four AgentPref values, so names must stay
        /// distinct across both types.
        /// </summary>
        public const string cookienameIDCompte = "ckBratavexIDCompte";
        public const string cookienameOperatorLng = "ckBratavexOperatorLng";
        public const string cookienameLogin = "ckBratavexLogin";
        public const string cookienameRememberMe = "ckBratavexRememberMe";
    }
}
