/*
 * Constant file names of the public .aspx pages: virtual ticket, survey, ticket notifier, external
 * user page and a short redirector.
 */
namespace LorsaRo.Constantes
{
    public static class PublicPageName
    {
        public const string VTicketPage = "VTicket.aspx";
        public const string Ticket_survey = "survey.aspx";
        public const string Ticket_NotifierPage = "ticket_notifier.aspx";
        public const string ExtUserPage = "ExtUserPage.aspx";
        public const string ShortRedirectorPage = "shp.aspx";
    }
}
