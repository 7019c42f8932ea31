namespace LorsaRo.Extensions
{
    /// <summary>Helpers on numeric sizes.</summary>
    public static class ExtensionInt
    {
        /// <summary>True for a real size: not NaN (an unset layout size) and not infinite.</summary>
        public static bool HasValue(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }
    }
}
