using LorveRia;
using System;

namespace SyleTia.Classes.Helper
{
    /// <summary>
    /// Pure policy for the imported-media retained-cache flag, factored out so every branch is
    /// covered by unit tests. ON = retained memory cache; OFF = no retention.
    /// </summary>
    public static class RetainedCachePolicy
    {
        public const string Off = "Off";
        public const string On = "On";
        public const string Auto = "Auto";

        /// <summary>
        /// RAM gate for "Auto": eligible from 7 GiB (7340032 KB = 7 x 1048576) upward. Integer KB,
        /// fail-safe (undetectable RAM -> not eligible).
        /// </summary>
        private const long AutoMinRamKb = 7L * 1024 * 1024;

        /// <summary>
        /// Tri-state: -1 not computed, 0 not eligible, 1 eligible.
        /// </summary>
        private static int _autoEligible = -1;
        /// <summary>
        /// Stays -1 until IsAutoEligible runs, so DescribeAuto reads it only after calling that
        /// property.
        /// </summary>
        private static long _ramKb = -1;

        /// <summary>
        /// Device capability for the flag — computed ONCE per process (RAM is flat for the session).
        /// Never eligible on Android.
        /// </summary>
        public static bool IsAutoEligible
        {
            get
            {
                if (_autoEligible < 0)
                {
                    bool eligible;
                    try
                    {
                        _ramKb = OSVersionInfo.GetPhysicallyInstalledSystemMemory();
                        // Exactly 7340032 KB qualifies; undetectable RAM reported as 0 or less
                        // never reaches the gate.
                        eligible = _ramKb >= AutoMinRamKb && !OperatingSystem.IsAndroid();
                    }
                    catch { eligible = false; }
                    _autoEligible = eligible ? 1 : 0;
                }
                return _autoEligible == 1;
            }
        }

        /// <summary>
        /// true = retained memory cache. <c>On</c> -> true, <c>null/empty/garbled</c> -> <c>Off</c>
        /// (false, the default - an unknown token must never flip the playback behaviour),
        /// <c>Auto</c> -> <see cref="IsAutoEligible"/> (device RAM accounting, computed once).
        /// </summary>
        public static bool Resolve(string? flagValue)
        {
            // Matching is case-insensitive; an unknown token falls through to false.
            if (string.IsNullOrWhiteSpace(flagValue)) return false;
            if (string.Equals(flagValue, On, StringComparison.OrdinalIgnoreCase)) return true;
            if (string.Equals(flagValue, Auto, StringComparison.OrdinalIgnoreCase)) return IsAutoEligible;
            return false;
        }

        /// <summary>
        /// The Auto verdict in ops terms for log lines. "OFF (Android...)" is the one OFF verdict that
        /// is NOT a RAM measurement, so the line says so.
        /// </summary>
        public static string DescribeAuto()
        {
            // Read first so _ramKb is populated before it is formatted below.
            bool eligible = IsAutoEligible;
            string ram = _ramKb > 0 ? $"RAM {_ramKb / 1048576.0:F1} Go" : "RAM indétectable";
            // Android is checked before the RAM verdict because eligibility is always false there,
            // whatever the RAM.
            if (OperatingSystem.IsAndroid()) return $"Auto → OFF (Android : non mesuré, déjà ~60 fps ; {ram})";
            if (!eligible) return $"Auto → OFF ({ram} < 7 Go — marge mémoire insuffisante)";
            return $"Auto → ON ({ram} ≥ 7 Go)";
        }
    }
}
