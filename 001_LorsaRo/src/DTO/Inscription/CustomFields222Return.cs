namespace LorsaRo.DTO.Inscription;

/// <summary>Holds the result of a "222" exchange protocol input parse operation. See REST doc v2.1.1.</summary>
public class CustomFields222Return
{
    /// <summary>Whether the input was well-formed according to the "222" protocol.</summary>
    public bool isValid { get; set; }

    /// <summary>Parsed last name ("Nom" tag).</summary>
    public string Nom { get; set; }

    /// <summary>Parsed first name ("Prenom" tag).</summary>
    public string Prenom { get; set; }

    /// <summary>Visitor reference ("Refvisiteur" tag).</summary>
    public string Refinterne { get; set; }

    /// <summary>Raw remaining properties ("AppSpecificProps" tag).</summary>
    public string AdditionalPropToParse { get; set; }
}
