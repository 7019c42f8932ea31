/*
 * Describes one message log entry: its id, the linked IDFInscription, title and text,
 * Destinataire, UTC timestamp, reason, type and status, and an optional result.
 */
namespace LorsaRo.Models.QueryResults
{
    public class MsgLogLoadTop10ByAllParametersResult
    {
        public long IDMsgLog { get; set; }
        public long IDFInscription { get; set; }
        public string? MsgIdentifier { get; set; }
        public string? MsgTitle { get; set; }
        public string? MsgText { get; set; }
        public string? Destinataire { get; set; }
        public DateTime UTCDateMsg { get; set; }
        public int MsgLogReason { get; set; }
        public int MsgLogType { get; set; }
        public int MsgLogStatus { get; set; }
        /// <summary>
        /// MsgLogResult, its text and its UTC date are all nullable, so an entry can carry no
        /// result at all.
        /// </summary>
        public int? MsgLogResult { get; set; }
        public string? MsgLogResultText { get; set; }
        public DateTime? MsgLogResultDateUTC { get; set; }
        public int? IDFSite { get; set; }
    }
}
