namespace LorsaRo.DTO.Inscription;

/// <summary>Represents a single prompt element used to build the inscription HTML form.</summary>
public class PromptElm
{
    /// <summary>Field technical name.</summary>
    public string? FieldName { get; set; }

    /// <summary>Display label shown in the form.</summary>
    public string? FieldLabel { get; set; }

    /// <summary>String representation of the data type. @see DataType.</summary>
    public string Type { get; set; } = LorsaRo.Enums.TicketingPromptElement.DataType.Default.ToString();

    /// <summary>String representation of the input control type. @see InputType.</summary>
    public string TypeInput { get; set; } = LorsaRo.Enums.TicketingPromptElement.InputType.Textbox.ToString();

    /// <summary>Character count limit ("0" or "All" = unlimited).</summary>
    public string? AllStr { get; set; }

    /// <summary>Whether an entry is mandatory.</summary>
    public bool Required { get; set; }

    /// <summary>
    /// Select-type protocol string (radio, checkbox, dropdown):
    /// {MinSelections;MaxSelections;ChoiceOrder|{idx×valeur;valeurInfo}|…}
    /// </summary>
    public string? ListElm { get; set; }

    /// <summary>Tag requesting automatic translation of translatable parts in the field text.</summary>
    public const string AutoTradTag = "{Auto}";

    /// <summary>Translation tag prefix: {$TB_TagName}.</summary>
    public const string TBPrefix = "{$TB_";

    /// <summary>Suffix used for label element names in select inputs.</summary>
    public const string QuestionLabelNameSuffix = "_lb___idx_";

    /// <summary>Suffix used for textbox element names in select inputs.</summary>
    public const string QuestionTextboxNameSuffix = "_tb___idx_";
}
