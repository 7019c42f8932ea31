/*
 * Holds one media element's source and type as plain settable strings.
 */
namespace LorsaRo.DTO.Playlist
{
    public class BaseMediaElmt
    {
        public string src { get; set; }
        public string type { get; set; }
    }
}
