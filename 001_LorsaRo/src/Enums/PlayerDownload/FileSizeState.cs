/*
 * Negative codes -1 and -2, which no real file size can take.
 */
namespace LorsaRo.Enums.PlayerDownload
{
    public enum FileSizeState
    {
        NothingToDOIsOK = -1,
        DownloadEnCours = -2
    }
}
