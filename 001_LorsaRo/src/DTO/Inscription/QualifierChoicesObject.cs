using System.Text.Json.Serialization;

namespace LorsaRo.DTO.Inscription;

/// <summary>Represents the choice-qualification object stored in a TicketTaskQualification row's Qualifier field.</summary>
public class QualifierChoicesObject
{
    /// <summary>Multilingual qualification instructions shown to the visitor.</summary>
    [JsonPropertyName("Instructions")]
    public Instructions Instructions { get; set; }

    /// <summary>Minimum number of choices the visitor must select.</summary>
    [JsonPropertyName("MinSelections")]
    public int MinSelections { get; set; }

    /// <summary>Maximum number of choices the visitor may select.</summary>
    [JsonPropertyName("MaxSelections")]
    public int MaxSelections { get; set; }

    /// <summary>How choices should be displayed (e.g. "random").</summary>
    [JsonPropertyName("ChoiceOrdering")]
    public string ChoiceOrdering { get; set; }

    /// <summary>Full list of selectable choices.</summary>
    [JsonPropertyName("Choices")]
    public List<Choice> Choices { get; set; } = new List<Choice>();
}

/// <summary>Multilingual qualification instructions (one string per supported language).</summary>
public class Instructions
{
    /// <summary>
    /// Each language is its own JSON key; any of them may be missing and then reads as null.
    /// </summary>
    [JsonPropertyName("fr")] public string Fr { get; set; }
    [JsonPropertyName("en")] public string En { get; set; }
    [JsonPropertyName("nl")] public string Nl { get; set; }
    [JsonPropertyName("de")] public string De { get; set; }
    [JsonPropertyName("it")] public string It { get; set; }
    /// <summary>
    /// A new language needs both a property here and a case in GetByLang.
    /// </summary>
    [JsonPropertyName("es")] public string Es { get; set; }

    /// <summary>Returns the instruction text for the given language code, falling back to French.</summary>
    public string GetByLang(string langCode, string fallback = "fr")
        => langCode?.ToLower() switch
        {
            "fr" => Fr,
            "en" => En,
            "nl" => Nl,
            "de" => De,
            "it" => It,
            "es" => Es,
            _    => fallback == null ? null : GetByLang(fallback, null)
        };
}

/// <summary>Represents a single selectable choice within a choice-qualification.</summary>
public class Choice
{
    /// <summary>Unique numeric identifier for the choice.</summary>
    [JsonPropertyName("ChoiceIdentifier")]
    public int ChoiceIdentifier { get; set; }

    /// <summary>Display text of the choice.</summary>
    [JsonPropertyName("ChoiceText")]
    public string ChoiceText { get; set; }

    /// <summary>Optional supplemental information about the choice.</summary>
    [JsonPropertyName("ChoiceInfo")]
    public string ChoiceInfo { get; set; }

    /// <summary>Whether the choice is available for selection.</summary>
    [JsonPropertyName("Enabled")]
    public bool Enabled { get; set; }
}
