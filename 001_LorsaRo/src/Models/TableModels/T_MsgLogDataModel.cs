/*
 * Holds one message log row keyed by long ids. UTCDateMsg and the reason, type and status codes
 * are required. MsgLogResult, MsgLogResultText and MsgLogResultDateUTC are nullable and can stay
 * empty.
 */
using System;

namespace LorsaRo.Models.TableModels;


public class T_MsgLogDataModel
{
    public long IDMsgLog { get; set; }

    public long IDFInscription { get; set; }

    public string MsgIdentifier { get; set; } = null!;

    public string MsgTitle { get; set; } = null!;

    public string? MsgText { get; set; }

    public string Destinataire { get; set; } = null!;

    public DateTime UTCDateMsg { get; set; }

    public int MsgLogReason { get; set; }

    public int MsgLogType { get; set; }

    public int MsgLogStatus { get; set; }

    public int? MsgLogResult { get; set; }

    public string? MsgLogResultText { get; set; }

    public DateTime? MsgLogResultDateUTC { get; set; }
}
