namespace LorsaRo.DTO.Inscription.SMS;

/// <summary>Represents the delivery status of a single appointment-alert SMS message.</summary>
public class AlerteRDVStatus
{
    /// <param name="psuccess">Whether the SMS was sent successfully.</param>
    /// <param name="pcode">HTTP status code or -1 on unhandled exception.</param>
    /// <param name="pnbsms">Number of SMS messages (greater than 1 if message was split).</param>
    /// <param name="pcost">Cost incurred for sending this message.</param>
    /// <param name="pdest">Phone number of the SMS recipient.</param>
    /// <param name="pidRDV">Appointment identifier (used for logging/monitoring).</param>
    /// <param name="pmsg">Error message if the SMS was not sent, or empty string if successful.</param>
    /// <param name="pidsite">Site identifier associated with this alert.</param>
    /// <param name="papimsgid">The API message ID, usually 36 characters to identify the tracking job.</param>
    /// <param name="pidcompte">Account identifier associated with this alert.</param>
    /// <param name="msgsent">The text of the message sent to the destination.</param>
    public AlerteRDVStatus(bool psuccess, int pcode, int pnbsms, float pcost, string pdest, long pidRDV, string pmsg, int pidsite, string papimsgid, int pidcompte, string msgsent)
    {
        // Success and Code are set separately, so a caller can pass a status code together with a
        // failure flag.
        Success = psuccess; APIMessage = pmsg; Code = pcode; NbSMS = pnbsms;
        // Cost is a float, so sums over many messages pick up rounding error.
        Cost = pcost; Destinataire = pdest; IDRDV = pidRDV; IDSite = pidsite;
        // The API message id is passed through as given; its length is not checked here.
        IDCompte = pidcompte; APIMessageID = papimsgid; MsgSent = msgsent;
    }

    /// <summary>Body of the message sent to the destination.</summary>
    public string MsgSent { get; set; }

    /// <summary>True if the SMS was sent successfully.</summary>
    public bool Success { get; set; }

    /// <summary>SMS return code: either an HTTP status code or -1 on unhandled exception.</summary>
    public int Code { get; set; }

    /// <summary>Number of SMS messages (greater than 1 if message content exceeded the length of one SMS).</summary>
    public int NbSMS { get; set; }

    /// <summary>Numeric identifier of the customer site of origin for this alert.</summary>
    public int IDSite { get; set; }

    /// <summary>Numeric identifier of the account that is the origin of this alert.</summary>
    public int IDCompte { get; set; }

    /// <summary>Cost to send the message(s), including a margin for string encodings.</summary>
    public float Cost { get; set; }

    /// <summary>The phone number of the message's recipient.</summary>
    public string Destinataire { get; set; }

    /// <summary>Description of the failure if the SMS was not sent, or empty string if successful.</summary>
    public string APIMessage { get; set; }

    /// <summary>API message identifier (36-char GUID) for tracking SMS jobs.</summary>
    public string APIMessageID { get; set; }

    /// <summary>Appointment identifier for history logging and monitoring.</summary>
    public long IDRDV { get; set; }
}
