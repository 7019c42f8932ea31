using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Text;

namespace LorveRia
{
    /// <summary>
    /// Version, build and location of the host application. The host declares its own assembly at
    /// start (DeclareAppAssembly); until then the entry assembly stands for it.
    /// </summary>
    public static class AssemblyInfoHelper
    {
        private static Assembly _appAssembly;

        public static void DeclareAppAssembly(Assembly assembly)
        {
            _appAssembly = assembly;
        }

        private static Assembly AppAssembly => _appAssembly ?? Assembly.GetEntryAssembly() ?? typeof(AssemblyInfoHelper).Assembly;

        public static string GetAppVersion => AppAssembly.GetName().Version?.ToString();

        public static string GetHostAppName => AppAssembly.GetName().Name;

        /// <summary>"Debug" when the host was built without optimisation, else "Release".</summary>
        public static string GetAppCompileMode
        {
            get
            {
                DebuggableAttribute debuggable = AppAssembly.GetCustomAttribute<DebuggableAttribute>();
                return debuggable != null && debuggable.IsJITOptimizerDisabled ? "Debug" : "Release";
            }
        }

        /// <summary>Path of the host's assembly file (its folder's copy when it is bundled).</summary>
        public static string GetAssemblyLocation
        {
            get
            {
                string location = AppAssembly.Location;
                return string.IsNullOrEmpty(location) ? Path.Combine(AppContext.BaseDirectory, GetHostAppName + ".dll") : location;
            }
        }

        public static string GetTargetFramwork => AppAssembly.GetCustomAttribute<TargetFrameworkAttribute>()?.FrameworkName ?? Environment.Version.ToString();

        /// <summary>Last write time of the file of the type's assembly (local time).</summary>
        public static string GetBuildTimestamp(Type type)
        {
            string location = type.Assembly.Location;
            return string.IsNullOrEmpty(location) || !File.Exists(location)
                ? string.Empty
                : File.GetLastWriteTime(location).ToString("yyyy-MM-dd HH:mm");
        }

        /// <summary>
        /// Identifier that stays the same for every run of the same assembly name and public key,
        /// wherever it is installed: 16 hex digits of a SHA-256 of its full name.
        /// </summary>
        public static string GetStableAssemblyId(Assembly assembly)
        {
            AssemblyName name = assembly.GetName();
            string key = name.Name + "|" + Convert.ToHexString(name.GetPublicKeyToken() ?? Array.Empty<byte>());
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(key))).Substring(0, 16);
        }
    }
}
