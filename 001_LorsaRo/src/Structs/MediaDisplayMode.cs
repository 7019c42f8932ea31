/*
 * Declared as a static class rather than a struct, so it cannot be instantiated. It offers two
 * lowercase display-mode strings.
 */
namespace LorsaRo.Structs
{
    public static class MediaDisplayMode
    {
#pragma warning disable CS1591
        public const string MediaDisplayModeAspectRatio = "aspectratio";
        public const string MediaDisplayModeFill = "fill";
#pragma warning restore CS1591
    }
}
