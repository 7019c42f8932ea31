namespace LorsaRo.DTO.Player;

/// <summary>Represents the player-side response to a CheckUpdateRequest.</summary>
public class CheckUpdateResponse
{
    /// <summary>Whether the player should be forced to update.</summary>
    public bool CurForceUpdate { get; set; }

    /// <summary>Download URI of the updated application resource.</summary>
    public Uri? CuRsiteUri { get; set; }

    /// <summary>Size in bytes of the updated app file.</summary>
    public long CuRfilesize { get; set; }

    /// <summary>Last modification date/time of the updated app file.</summary>
    public DateTime CuRlastmodif { get; set; }

    /// <summary>Whether the requested file exists in the application directory.</summary>
    public bool CurFileExist { get; set; }

    /// <summary>List of media to be downloaded by the player.</summary>
    public List<PlayerFileDownloads> CuRdsDownload { get; set; }
}
