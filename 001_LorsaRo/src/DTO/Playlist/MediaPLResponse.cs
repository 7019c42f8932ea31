using System.Collections.Generic;

namespace LorsaRo.DTO.Playlist
{
    /// <summary>
    /// Classe utilisée pour retourner l'état des médias de la playlist.
    /// </summary>
    public class MediaPLResponse
    {
        public bool GMPLRCheck_anythingvalid { get; set; }
        public List<PlaylistElement> GMPLRCleanedPList { get; set; }
    }
}
