/*
 * A plain holder of three nullable strings, each null until set.
 */
namespace SyleTia.Controls
{
    public class HTmlElementFocus
    {
        public string? sens { get; set; }
        public string? tagName { get; set; }
        public string? type { get; set; }
    }
}
