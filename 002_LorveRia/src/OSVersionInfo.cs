using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace LorveRia
{
    /// <summary>The operating system the player runs on, and the memory of the machine.</summary>
    public class OSVersionInfo
    {
        public string FullName { get; private set; }

        public static OSVersionInfo GetOSVersionInfo()
        {
            return new OSVersionInfo { FullName = RuntimeInformation.OSDescription + " (" + RuntimeInformation.OSArchitecture + ")" };
        }

        /// <summary>Installed memory in KB; 0 when it cannot be read.</summary>
        public static long GetPhysicallyInstalledSystemMemory()
        {
            const string MemInfo = "/proc/meminfo";
            if (File.Exists(MemInfo))
            {
                string line = File.ReadLines(MemInfo).FirstOrDefault(l => l.StartsWith("MemTotal:", StringComparison.Ordinal));
                string digits = line == null ? null : new string(line.Where(char.IsDigit).ToArray());
                if (long.TryParse(digits, out long kb))
                    return kb;
            }
            long bytes = GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
            return bytes > 0 ? bytes / 1024 : 0;
        }

        /// <summary>One letter for the platform: A(ndroid), W(indows), L(inux), M(acOS), U(nknown).</summary>
        public static string GetPlatformCode()
        {
            if (OperatingSystem.IsAndroid()) return "A";
            if (OperatingSystem.IsWindows()) return "W";
            if (OperatingSystem.IsLinux()) return "L";
            if (OperatingSystem.IsMacOS()) return "M";
            return "U";
        }
    }
}
