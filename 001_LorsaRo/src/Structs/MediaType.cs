/*
 * Offers four media-kind strings. VideoIZ and VideoMB keep mixed case, while video and image are
 * lowercase.
 */
namespace LorsaRo.Structs
{
    public struct MediaType
    {
        public const string Video = "video";
        public const string Image = "image";
        public const string VideoIZ = "videoIZ";
        public const string VideoMB = "videoMB";
    }
}
