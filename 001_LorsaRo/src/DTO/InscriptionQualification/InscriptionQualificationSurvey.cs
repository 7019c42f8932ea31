namespace LorsaRo.DTO.InscriptionQualification;

/// <summary>Carries all data needed to record a visitor satisfaction survey result.</summary>
public class InscriptionQualificationSurvey
{
    /// <summary>Foreign key to the account table.</summary>
    public int IDFCompte { get; set; }

    /// <summary>Foreign key to the site table.</summary>
    public int IDFSite { get; set; }

    /// <summary>Foreign key to the surveyed task table (null when no MRM membership).</summary>
    public int? IDFTask { get; set; }

    /// <summary>Foreign key to the ticket table (null for non-appointment visits).</summary>
    public long? IDTicket { get; set; }

    /// <summary>Numeric satisfaction score (0–5). Null when numerical survey is inactive.</summary>
    public float? Note { get; set; }

    /// <summary>Visitor language code: fr (French), en (English), nl (Dutch), de (German), it (Italian), es (Spanish).</summary>
    public string Lang { get; set; }

    /// <summary>Visitor comments. Accepted only when a valid numerical score is also provided.</summary>
    public string Comments { get; set; }
}
