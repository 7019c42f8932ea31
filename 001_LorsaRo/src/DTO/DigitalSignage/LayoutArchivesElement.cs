namespace LorsaRo.DTO.DigitalSignage;

/// <summary>Represents a layout archive file and its metadata.</summary>
public class LayoutArchivesElement
{
    /// <summary>Gets or sets the full file name including extension.</summary>
    public string FullName { get; set; }

    /// <summary>Gets or sets the preview JPEG file name if present on disk.</summary>
    public string PreviewJpg { get; set; }

    /// <summary>Gets or sets the file name without extension.</summary>
    public string Name { get; set; }

    /// <summary>Gets or sets the string type (image / video / audio).</summary>
    public string strType { get; set; }

    /// <summary>Gets or sets the integer type code (0 = image, 1 = video, 2 = audio).</summary>
    public int iType { get; set; }

    /// <summary>Gets or sets the file size in bytes.</summary>
    public long Length { get; set; }

    /// <summary>Gets or sets the last write timestamp.</summary>
    public DateTimeOffset LastWriteTime { get; set; }
}
