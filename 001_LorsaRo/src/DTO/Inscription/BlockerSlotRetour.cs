namespace LorsaRo.DTO.Inscription;

/// <summary>Returns the lists of allowed and rejected slot histories for a blocking feature context.</summary>
public class BlockerSlotRetour
{
    /// <summary>Identifiers of the allowed slot histories.</summary>
    public List<long> okID { get; set; } = new List<long>();

    /// <summary>Dates of the rejected slot histories.</summary>
    public List<DateTime> koDate { get; set; } = new List<DateTime>();
}
