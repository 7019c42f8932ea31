namespace SyleTia.Classes.Helper
{
    /// <summary>
    /// Pure, dependency-free policy for normalizing the tool type reported by touch input.
    /// </summary>
    public static class TouchToolTypePolicy
    {
        /// <summary>Unknown tool type (raw value 0).</summary>
        public const int ToolTypeUnknown = 0;

        /// <summary>Finger tool type (raw value 1).</summary>
        public const int ToolTypeFinger = 1;

        /// <summary>
        /// Source mask identifying a direct <b>touchscreen</b> (<c>0x1002</c>).
        /// </summary>
        public const int SourceTouchscreen = 0x1002;

        /// <summary>
        /// <b>True ONLY</b> for a touchscreen source whose tool type is unknown; every other
        /// combination (other sources, finger or pen tool types) is left unchanged.
        /// </summary>
        public static bool ShouldNormalize(int source, int toolType)
            => (source & SourceTouchscreen) == SourceTouchscreen && toolType == ToolTypeUnknown;

        /// <summary>Normalized ToolType: Unknown → Finger;
        /// any other value is returned unchanged.</summary>
        public static int Normalize(int toolType) => toolType == ToolTypeUnknown ? ToolTypeFinger : toolType;
    }
}
