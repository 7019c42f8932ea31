namespace LorsaRo.DTO.DevicesCommunication;

/// <summary>DTO returned when the OnAddTicketToLocator method is called from a server. Contains all parameters allowing the creation of a calling message for a given ticket.</summary>
public class DTOCalledTicket
{
    /// <summary>
    /// Plain backing fields with no checks; the ticket is only as consistent as the code that fills
    /// it.
    /// </summary>
    private long _idticket;
    private DateTime _ticket_refdate;
    /// <summary>
    /// Nullable, but the property comment also speaks of DateTime.MinValue for a missing time, so
    /// check for both null and MinValue.
    /// </summary>
    private DateTime? _date_reception_agent;
    private DateTime _ticketlastchangedate;
    private int _siteidentifier;
    /// <summary>
    /// Counter name and code may be null, for example when the caller may not see the counter name.
    /// </summary>
    private string? _counterName;
    private string _ticketNumber;
    private string? _counterCode;
    private int _counterIdentifier;
    private int _taskIdentifier;
    private string _visitorFullName;
    /// <summary>
    /// Stored as a raw int; values are not checked against the ticket state list.
    /// </summary>
    private int _stateTicket;
    /// <summary>
    /// A raw int origin code; unknown codes pass through unchanged.
    /// </summary>
    private int _ticketSource;
    /// <summary>
    /// Opaque JSON text carried as given; it is not parsed here.
    /// </summary>
    private string _ticketContextInfo;

    /// <summary>Numeric identifier of the ticket.</summary>
    public long TicketIdentifier { get => _idticket; set => _idticket = value; }

    /// <summary>Ticket emission date and time.</summary>
    public DateTime Ticket_RefDate { get => _ticket_refdate; set => _ticket_refdate = value; }

    /// <summary>Vocalization datetime passed by the calling agent. 'DateTime.MinValue' value when not given.</summary>
    public DateTime? Date_Reception_Agent { get => _date_reception_agent; set => _date_reception_agent = value; }

    /// <summary>Last change date of the ticket.</summary>
    public DateTime TicketLastChangeDate { get => _ticketlastchangedate; set => _ticketlastchangedate = value; }

    /// <summary>Site identifier.</summary>
    public int SiteIdentifier { get => _siteidentifier; set => _siteidentifier = value; }

    /// <summary>Name of the associated task counter. Map counterguid to counterName if caller has no rights to see counterName.</summary>
    public string? CounterName { get => _counterName; set => _counterName = value; }

    /// <summary>Ticket number in site context.</summary>
    public string TicketNumber { get => _ticketNumber; set => _ticketNumber = value; }

    /// <summary>Code of the associated counter.</summary>
    public string? CounterCode { get => _counterCode; set => _counterCode = value; }

    /// <summary>Identifier of the associated counter.</summary>
    public int CounterIdentifier { get => _counterIdentifier; set => _counterIdentifier = value; }

    /// <summary>Identifier of the associated task.</summary>
    public int TaskIdentifier { get => _taskIdentifier; set => _taskIdentifier = value; }

    /// <summary>Last name and first name of the visitor in the form 'FirstName LastName'.</summary>
    public string VisitorFullName { get => _visitorFullName; set => _visitorFullName = value; }

    /// <summary>Ticket state code. @see TicketState.</summary>
    public int StateTicket { get => _stateTicket; set => _stateTicket = value; }

    /// <summary>Origin identifier. @see Ordonnanceur.Enums.TicketingSource.</summary>
    public int TicketSource { get => _ticketSource; set => _ticketSource = value; }

    /// <summary>JSON context of the ticket. See protocol REST V2.1.1.</summary>
    public string TicketContextInfo { get => _ticketContextInfo; set => _ticketContextInfo = value; }
}
