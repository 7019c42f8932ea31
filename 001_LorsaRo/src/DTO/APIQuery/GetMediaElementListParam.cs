/*
 * Request for the media elements of one or more playlists, for an account, with a default size of
 * 400 by 300.
 */
namespace LorsaRo.DTO.APIQuery
{
    public class GetMediaElementListParam
    {
        public int[] plids { get; set; }
        public int idcompte { get; set; }
        public double width { get; set; } = 400;
        public double height { get; set; } = 300;
        public string pl_version { get; set; } = "3";

        public bool isWebPreview { get; set; }
    }
}
