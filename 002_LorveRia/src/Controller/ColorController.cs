using System;
using System.Drawing;

namespace LorveRia.Controller
{
    /// <summary>Colour helpers: lighter or darker shades, and whether ink reads on a background.</summary>
    public static class ColorController
    {
        /// <summary>
        /// A positive factor (up to 1) moves each channel towards white, a negative one towards
        /// black; the alpha is kept.
        /// </summary>
        public static Color ChangeColorBrightness(this Color color, float correctionFactor)
        {
            float r = color.R, g = color.G, b = color.B;
            if (correctionFactor < 0)
            {
                float keep = 1 + correctionFactor;
                r *= keep; g *= keep; b *= keep;
            }
            else
            {
                r += (255 - r) * correctionFactor;
                g += (255 - g) * correctionFactor;
                b += (255 - b) * correctionFactor;
            }
            return Color.FromArgb(color.A, Channel(r), Channel(g), Channel(b));
        }

        /// <summary>Minimum contrast ratio between ink and background (WCAG large text).</summary>
        public const double MinReadableContrast = 3.0;

        /// <summary>True when the WCAG contrast ratio of the two colours reaches <see cref="MinReadableContrast"/>.</summary>
        public static bool IsInkReadableOn(byte inkR, byte inkG, byte inkB, byte backR, byte backG, byte backB)
        {
            double ink = RelativeLuminance(inkR, inkG, inkB);
            double back = RelativeLuminance(backR, backG, backB);
            return (Math.Max(ink, back) + 0.05) / (Math.Min(ink, back) + 0.05) >= MinReadableContrast;
        }

        private static double RelativeLuminance(byte r, byte g, byte b)
        {
            return 0.2126 * Linear(r) + 0.7152 * Linear(g) + 0.0722 * Linear(b);
        }

        private static double Linear(byte channel)
        {
            double c = channel / 255.0;
            return c <= 0.03928 ? c / 12.92 : Math.Pow((c + 0.055) / 1.055, 2.4);
        }

        private static int Channel(float value)
        {
            return (int)Math.Clamp(Math.Round(value), 0, 255);
        }
    }
}
