namespace SyleTia.Classes.SmartCard;

/// <summary>
/// Identité du titulaire de la carte eID belge, extraite du fichier identité
/// DF.ID/EF.ID_DATA [A.6].
/// </summary>
public sealed class EidIdentity
{
    /// <summary>
    /// Every field is null when its tag is missing or empty in the identity file.
    /// </summary>
    public string? CardNumber { get; set; }
    public string? ChipNumber { get; set; }
    public string? NationalNumber { get; set; }
    public string? Surname { get; set; }
    public string? FirstNames { get; set; }
    public string? Nationality { get; set; }
    public string? PlaceOfBirth { get; set; }
    /// <summary>
    /// The raw text from the card is kept as it stands and is not parsed as a date.
    /// </summary>
    public string? DateOfBirth { get; set; }
    public string? Sex { get; set; }
}
