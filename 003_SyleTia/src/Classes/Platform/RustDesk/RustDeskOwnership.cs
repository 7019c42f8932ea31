using System;

namespace SyleTia.Classes.Platform.RustDesk;

/// <summary>
/// Appartenance d'un chemin d'exécutable à l'installation RustDesk GÉRÉE par le
/// lecteur.
/// </summary>
internal static class RustDeskOwnership
{
    /// <summary>
    /// Vrai si <paramref name="exePath"/> est à l'intérieur de l'un des
    /// <paramref name="ownDirs"/> : la frontière de répertoire proscrit les
    /// <c>StartsWith</c> nus.
    /// </summary>
    internal static bool IsOwnExecutable(string? exePath, params string?[] ownDirs)
    {
        // A null or empty path, or a null directory array, is never owned.
        if (string.IsNullOrEmpty(exePath) || ownDirs is null)
            return false;

        foreach (var dir in ownDirs)
        {
            if (string.IsNullOrEmpty(dir))
                continue;

            // Trailing separators are trimmed so "C:\\App\\" and "C:\\App" behave the same.
            var root = dir.TrimEnd('\\', '/');
            // The next character must be a separator: with root "C:\\App", "C:\\App\\x.exe"
            // matches but "C:\\AppOther\\x.exe" does not, and the directory itself never matches.
            if (exePath.Length > root.Length
                && exePath.StartsWith(root, StringComparison.OrdinalIgnoreCase)
                && (exePath[root.Length] == '\\' || exePath[root.Length] == '/'))
                return true;
        }

        return false;
    }
}
