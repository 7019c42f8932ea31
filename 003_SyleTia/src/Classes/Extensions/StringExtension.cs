using System.IO;

namespace SyleTia.Classes.Extensions;

public static class StringExtension
{
    /// <summary>
    /// Rooted paths are returned unchanged. Relative paths are resolved under RootDataFolder.
    /// </summary>
    public static string ToFullPath(this string path)
    {
        if (Path.IsPathRooted(path))
        {
            return path;
        }

        // A path starting with ServerRoot, compared without case, is not local and yields an empty
        // string, never a combined path.
        if (!path.StartsWith(AppContextParams.ServerRoot, System.StringComparison.InvariantCultureIgnoreCase))
        {
            return Path.Combine(AppContextParams.RootDataFolder, path);
        }

        return string.Empty;
    }
}
