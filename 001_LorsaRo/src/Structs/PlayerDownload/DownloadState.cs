/*
 * The type is named DownLoadState, with a capital L. Its three values contain spaces and mixed
 * case and must match exactly.
 */
namespace LorsaRo.Structs.PlayerDownload
{
    public struct DownLoadState
    {
        public const string En_Cours = "En cours";
        public const string Completed = "Completed";
        public const string Not_Accessible = "Not Accessible";
    }
}
