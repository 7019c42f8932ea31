namespace LorsaRo.DTO.Inscription;

/// <summary>Holds the result of a CustomFields input parse operation (see REST doc v2.1.1).</summary>
public class CustomFieldsReturn
{
    /// <summary>Successfully parsed CustomField objects, keyed by technical field name.</summary>
    public Dictionary<string, string> TypedInputs { get; set; }

    /// <summary>Inputs that have required tags but are missing a value.</summary>
    public Dictionary<string, string> Annomalies { get; set; }

    /// <summary>Inputs whose value does not match the expected field type.</summary>
    public Dictionary<string, string> WrongInput { get; set; }
}
