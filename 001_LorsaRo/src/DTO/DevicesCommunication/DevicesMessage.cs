namespace LorsaRo.DTO.DevicesCommunication;

/// <summary>Message exchanged between devices and an Agent (ticket call, reboot, remote command…).</summary>
public class DevicesMessage
{
    /// <summary>
    /// Set only in the constructor, with no setter, so the timestamp is fixed when the object is
    /// made.
    /// </summary>
    private DateTime _envoyele;

    /// <summary>Message title. Examples: "call" for a ticket call, "pleaseReboot" for a device reboot.</summary>
    public string MessageTitle { get; set; } = string.Empty;

    /// <summary>Message body. Examples: "Ticket(s): 1338" for a ticket-call response, "New image" for an image-update request.</summary>
    public string MessageTexte { get; set; } = string.Empty;

    /// <summary>Timestamp of message creation.</summary>
    public DateTime MessageEnvoyeLe => _envoyele;

    /// <summary>Sender agent. Null for system or backend-initiated messages.</summary>
    public TicketsLive? MessageExpediteur { get; set; }

    /// <summary>Initializes a new instance of the <see cref="DevicesMessage"/> class.</summary>
    public DevicesMessage()
    {
        // UTC, so convert before showing local time.
        _envoyele = DateTime.UtcNow;
    }
}
