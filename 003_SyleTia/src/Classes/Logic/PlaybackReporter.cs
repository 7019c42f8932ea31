using System;
using LorsaRo.Extensions;

namespace SyleTia.Classes.Logic
{
    // Server flagMediaPlayed URL builder and the error-info formatter, as pure C#
    // transformations so that the messages reported to the server can be pinned by tests.
    public static class PlaybackReporter
    {
        public const string ErrorPrefix = "[ERROR] ";

        public static bool IsLocalAppFile(string src, string appCurrentDirectory)
        {
            // The source is trimmed before the test; a null source throws.
            return src.Trim().StartsWith(appCurrentDirectory, StringComparison.InvariantCultureIgnoreCase);
        }

        public static string ToServerRelativeFilePath(string src, string localResourcesFolder)
        {
            // Every occurrence of the folder is removed, not only a leading one, and leading
            // slashes of either kind are stripped so the path is relative.
            return src.Replace(localResourcesFolder, string.Empty).TrimStart(new[] { '\\', '/' });
        }

        public static string BuildFlagUrl(
            string serverRoot,
            string deviceIdentity,
            string controlName,
            string src,
            string localResourcesFolder,
            string title,
            string fileInfo,
            string fileId)
        {
            // serverRoot is used as given, so it must already end with a slash. Every value is
            // URL-encoded separately.
            return serverRoot
                + "HandlerFlagMediaPlayed.ashx"
                + "?DeviceIdentity=" + deviceIdentity.StrUrlEncode()
                + "&ControlName="    + controlName.StrUrlEncode()
                + "&FileUrl="        + ToServerRelativeFilePath(src, localResourcesFolder).StrUrlEncode()
                + "&FileTitle="      + title.StrUrlEncode()
                + "&FileInfo="       + fileInfo.StrUrlEncode()
                + "&FileID="         + fileId.StrUrlEncode();
        }

        // Formats the FlagError info field sent to HandlerFlagMediaPlayed.ashx.
        // "$$" is collapsed to "$" and line breaks are flattened so the detector reason
        // stays on a single line.
        public static string BuildWebStallErrorInfo(string detector, int currentIndex)
        {
            // A null detector gives an empty reason instead of throwing.
            string safe = (detector ?? string.Empty)
                .Replace("$$", "$")
                .Replace('\r', ' ')
                .Replace('\n', ' ')
                .Trim();
            // Example: detector "a\nb", index 3 gives "[ERROR] media web jamais en lecture
            // (watchdog : a b)| current_index:3".
            return ErrorPrefix
                 + "media web jamais en lecture (watchdog : " + safe + ")"
                 + "| current_index:" + currentIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
