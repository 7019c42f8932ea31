namespace LorsaRo.DTO.DigitalSignage;

/// <summary>Represents a slide's image/content bytes together with its JSON properties.</summary>
public class ContentToDisplay
{
    /// <summary>Gets or sets the slide properties serialized as JSON.</summary>
    public string Properties { get; set; } = string.Empty;

    /// <summary>Gets or sets the content stored as a base64 JPEG or raw string.</summary>
    public string Content { get; set; } = string.Empty;
}
