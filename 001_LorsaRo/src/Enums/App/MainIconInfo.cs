namespace LorsaRo.Enums.App
{
    /// <summary>
    /// The implicit values start at 0. Append new members only at the end.
    /// </summary>
    public enum MainIconInfo
    {
        None,
        Downloading,
        NetworkFailure,
        NoContent,
        Loading,
        // Upper-case names the main view uses for the same states.
        NONE = None,
        DOWNLOADING = Downloading,
        NO_NETWORK = NetworkFailure,
        NOCONTENT = NoContent
    }
}
