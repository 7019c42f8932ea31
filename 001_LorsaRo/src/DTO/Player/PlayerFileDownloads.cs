namespace LorsaRo.DTO.Player;

/// <summary>Represents a file to download on the player (OBP table mirror).</summary>
public class PlayerFileDownloads
{
    /// <summary>Download record identifier.</summary>
    public int IDDownload { get; set; }

    /// <summary>File name (URL-encoded when transmitted).</summary>
    public string? FileName { get; set; }

    /// <summary>Server path of the file.</summary>
    public string? SPath { get; set; }

    /// <summary>Date/time of the last download request.</summary>
    public DateTime DateDownLoadStart { get; set; }

    /// <summary>Date/time of the last successful download completion.</summary>
    public DateTime DateDownLoadFinish { get; set; }

    /// <summary>File category string: image / video / audio / layoutarchives / CACERTIFICATE extensions.</summary>
    public string Type_Files { get; set; }

    /// <summary>Numeric type code: 0=image, 1=video, 2=audio, 3=layoutArchive, 4=certificate.</summary>
    public string? SType { get; set; }

    /// <summary>Download status string: TOBE / DONE / ERROR / EXPIRED.</summary>
    public string? Statut { get; set; }

    /// <summary>Additional informational message (encoded when transmitted).</summary>
    public string? Info { get; set; }

    /// <summary>Expected file size in bytes on the server.</summary>
    public long Lenght { get; set; }

    /// <summary>Last modification date/time of the server file.</summary>
    public DateTime DateModif { get; set; }

    /// <summary>Last time the file size was verified (DB column: LastSizeCheck).</summary>
    public DateTime LastSizeCheck { get; set; }

    /// <summary>Last time the file was played (DB column: LastPlayed).</summary>
    public DateTime LastPlayed { get; set; }

    /// <summary>Currently downloaded size in bytes on the player.</summary>
    public long CurrentLenght { get; set; }

    /// <summary>Download progress ratio (0.0 – 1.0).</summary>
    public double Progress { get; set; }
}
