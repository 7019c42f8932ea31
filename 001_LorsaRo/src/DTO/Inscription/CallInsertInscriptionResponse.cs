namespace LorsaRo.DTO.Inscription;

/// <summary>Carries the result of an inscription API call (ticket ID and ticket number).</summary>
public class CallInsertInscriptionResponse
{
    /// <summary>DB identifier of the created inscription/ticket row.</summary>
    public long IDInscription { get; set; } = 0;

    /// <summary>Human-readable ticket number assigned to the inscription.</summary>
    public string NumTicket { get; set; }
}
