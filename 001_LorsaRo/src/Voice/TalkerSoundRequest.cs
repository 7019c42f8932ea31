using System;
using System.Globalization;

namespace LorsaRo.Voice
{
    /// <summary>
    /// Builds the URL of the HandlerAudio.ashx call that returns the spoken audio.
    /// </summary>
    public static class TalkerSoundRequest
    {
        /// <summary>
        /// Only the text is escaped; serverRoot must end with a slash and lng and idCompte go into
        /// the query as given. A null text yields an empty TextToSpeak.
        /// </summary>
        public static string Url(string serverRoot, string text, string lng, int idCompte)
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "{0}httphandlers/HandlerAudio.ashx?TextToSpeak={1}&VoiceLNG={2}&IDCompte={3}&TrimFile=true",
                serverRoot,
                Uri.EscapeDataString(text ?? string.Empty),
                lng,
                idCompte);
        }
    }
}
