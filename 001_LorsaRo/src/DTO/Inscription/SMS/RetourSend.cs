using System.Net;

namespace LorsaRo.DTO.Inscription.SMS;

/// <summary>Represents the result of a SMS send operation, including all individual SMS statuses.</summary>
public class RetourSend
{
    /// <summary>
    /// The two lists have no initializer and start as null, so callers must create them before
    /// adding to them.
    /// </summary>
    private string _messageRetour;
    private HttpStatusCode _httpStatusCode;
    private List<MessageSMS> _sendmsg;
    /// <summary>
    /// The position of a status in this list is not tied to its message in SendMsgList.
    /// </summary>
    private List<AlerteRDVStatus> _SMSstatuses;

    /// <summary>Message sent to the provider's API (URL encoded).</summary>
    public string MessageRetour { get => _messageRetour; set => _messageRetour = value; }

    /// <summary>HTTP return status code from the provider's API.</summary>
    public HttpStatusCode HttpStatusCode { get => _httpStatusCode; set => _httpStatusCode = value; }

    /// <summary>List of messages that were sent.</summary>
    public List<MessageSMS> SendMsgList { get => _sendmsg; set => _sendmsg = value; }

    /// <summary>List of delivery statuses for each individual SMS.</summary>
    public List<AlerteRDVStatus> SMS_StatusList { get => _SMSstatuses; set => _SMSstatuses = value; }
}
