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
        Loading
    }
}
