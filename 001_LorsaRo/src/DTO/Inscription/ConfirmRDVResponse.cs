namespace LorsaRo.DTO.Inscription;

/// <summary>Represents the outcome of a website appointment-confirmation workflow execution.</summary>
public class ConfirmRDVResponse
{
    /// <summary>Workflow execution code: 0 = success, other values = error/warning.</summary>
    public int CodeRetour { get; set; }

    /// <summary>Ticket identifier returned by the activity (&gt; 0 on success).</summary>
    public long TicketID { get; set; }
}
