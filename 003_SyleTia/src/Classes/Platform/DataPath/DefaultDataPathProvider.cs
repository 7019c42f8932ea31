using System;
using System.IO;
using System.Runtime.InteropServices;
using SyleTia.Classes.Abstractions;

namespace SyleTia.Classes.Platform.DataPath
{
    /// <summary>
    /// Default implementation: resolves to CommonApplicationData on Windows and to
    /// LocalApplicationData elsewhere, which equals $XDG_DATA_HOME / ~/.local/share on Linux
    /// and ~/Library/Application Support on macOS. Falls back to MyDocuments when empty.
    /// </summary>
    public sealed class DefaultDataPathProvider : IDataPathProvider
    {
        /// <summary>
        /// Set on the first call and reused after that; an empty result is not cached, so it is
        /// resolved again on the next call.
        /// </summary>
        private string _cachedRoot;

        /// <inheritdoc />
        public string GetRootDataFolder()
        {
            if (!string.IsNullOrEmpty(_cachedRoot)) return _cachedRoot;

            // On Windows the folder is shared by all users; elsewhere it is per user.
            var folder = Environment.GetFolderPath(RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
                ? Environment.SpecialFolder.CommonApplicationData
                : Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);

            if (string.IsNullOrEmpty(folder))
            {
                folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }

            _cachedRoot = folder;
            return _cachedRoot;
        }

        /// <inheritdoc />
        public string EnsureSubDirectory(string subFolder)
        {
            try
            {
                // Path.Combine returns subFolder as it is when subFolder is an absolute path, so
                // the data root is ignored in that case.
                var target = Path.Combine(GetRootDataFolder(), subFolder);
                if (!Directory.Exists(target))
                {
                    Directory.CreateDirectory(target);
                }
                // Returns an empty string on failure, so callers must check for it before building
                // paths on the result.
                return target;
            }
            catch
            {
                // Fall back silently: callers may attempt non-critical writes and we do not
                // want a transient OS error to crash startup.
                return string.Empty;
            }
        }

        /// <inheritdoc />
        public string GetLogFolderRoot(string defaultRoot) => defaultRoot;
    }
}
