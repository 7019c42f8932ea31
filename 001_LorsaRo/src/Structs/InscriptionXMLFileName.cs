/*
 * Lists ten name strings as constants. Several values differ from their constant names, such as
 * RDVEmail holding Email and RDVSMS holding ConfirmSMS.
 */
namespace LorsaRo.Structs
{
    public struct InscriptionXMLFileName
    {
        public const string Ticket = "Ticket";
        /// <summary>
        /// The dollar sign belongs to the string itself, and no other value here contains
        /// punctuation.
        /// </summary>
        public const string TicketRDV = "Ticket$RDV";
        public const string RDVEmail = "Email";
        public const string RDVSMS = "ConfirmSMS";
        public const string ReminderEMail = "ReminderEMail";
        public const string ReminderSMS = "ReminderSMS";
        public const string CancelSMS = "CancelSMS";
        public const string CancelEmail = "CancelEmail";
        public const string Wait4YouMessage = "wait4youmsg";
        public const string YouWillBeCalledSoonMessage = "calledsoonmsg";
    }
}
