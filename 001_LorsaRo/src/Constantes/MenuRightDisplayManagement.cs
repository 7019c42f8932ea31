/*
 * Holds marker strings naming menu display conditions, such as [SUPERUSERONLY] or [DGOK]; all are
 * private constants of this class.
 */
namespace LorsaRo.Constantes
{
    public static class MenuRightDisplayManagement
    {
        private const string SuperUserOnly = "[SUPERUSERONLY]";
        /// <summary>
        /// Casing differs between markers ([OwnerOnly] against [SUPERUSERONLY]), so each string
        /// counts exactly as written.
        /// </summary>
        private const string OwnerOnly = "[OwnerOnly]";
        private const string DSAllowed = "[DGOK]";
        private const string RDVMgmtAllowed = "[RDVMgmtAllowed]";
        private const string HasSMSAccount = "[HasSMSAccount]";
        private const string VTicketAllowed = "[VTicketAllowed]";
        private const string GFANotAllowed = "[NOFA]";
        private const string CloudOnly = "[CLOUDONLY]";
        private const string REVIEWSALLOWED = "[REVIEWSALLOWED]";
        private const string ExchangeOnly = "[EXCHANGEONLY]";
        private const string NotFreeAccount = "[NOTFREE]";
        /// <summary>
        /// These two have no brackets and match the Droit_Index member names UserCanGoToActivity
        /// and UserCanGoToMultiMedia.
        /// </summary>
        private const string UserCanGoToActivity = "UserCanGoToActivity";
        private const string UserCanGoToMultiMedia = "UserCanGoToMultiMedia";
        private const string TeamsAllowed = "[TeamsAllowed]";
        private const string ModeFilesVirtuelles = "[ModeFilesVirtuelles]";
        private const string ModeFileUnique = "[ModeFileUnique]";
        private const string ModeCallOndemand = "[ModeCallOndemand]";
    }
}
