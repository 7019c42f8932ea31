using System;

namespace SyleTia.Classes.Logic
{
    // Decides whether the raw source must be used as-is instead of running the
    // local file-caching pipeline.
    //
    // Two independent reasons to skip the pipeline (any one of them is sufficient):
    //   1. Streaming platform types (YouTube / Dailymotion) when streaming media are not downloaded.
    //   2. Already a local app file under the application directory.
    //
    // Pure function on strings: no Avalonia, no I/O, no AppContext coupling.
    public static class MediaSourceResolver
    {
        public static bool IsStreamingType(string? type)
        {
            // Null or blank types are never treated as streaming.
            if (string.IsNullOrWhiteSpace(type)) return false;
            return type!.StartsWith(LorveRia.UseFullItems.MimeTypeYTB, StringComparison.InvariantCultureIgnoreCase)
                || type.StartsWith(LorveRia.UseFullItems.MimeTypeDailyMotion, StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool ShouldUseSourceDirectly(
            string? type,
            string? src,
            bool downloadStreamingMedia,
            string appCurrentDirectory)
        {
            // A streaming type is played from its source only when streaming media are not
            // downloaded.
            bool isStreaming = IsStreamingType(type) && !downloadStreamingMedia;
            // A plain case-insensitive prefix test, with no path normalisation.
            bool isLocal = !string.IsNullOrWhiteSpace(src)
                           && src!.StartsWith(appCurrentDirectory, StringComparison.InvariantCultureIgnoreCase);

            return isStreaming || isLocal;
        }
    }
}
