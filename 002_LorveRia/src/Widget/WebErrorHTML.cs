/*
 * Builds a standalone HTML error page with the escaped message, an optional retry button that
 * reloads the given URL, and a small technical line showing the URL, plus the retry interval in
 * minutes when one is given.
 */
using System;

namespace LorveRia.Widget
{
    /// <summary>
    /// Producteur de la page d'erreur HTML auto-suffisante : message, bouton de
    /// réessai optionnel et URL technique, toutes valeurs échappées.
    /// </summary>
    public static class WebErrorHTML
    {
        public static string GetErrorHTML(string message, string url, string retryLabel = "", int retryEverySeconds = 0)
        {
            string safeUrl = Escape(url);
            string safeMsg = Escape(message);
            // An empty or blank label omits the button. The URL sits inside a single-quoted
            // JavaScript string within a double-quoted attribute, so backslashes are doubled
            // first, which keeps the backslashes added before quotes from being doubled again, and
            // the result is then HTML-escaped.
            string retryButton = string.IsNullOrWhiteSpace(retryLabel)
                ? string.Empty
                : "<button onclick=\"location.href='" + Escape((url ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'")) + "'\">" + Escape(retryLabel) + "</button>";
            // Integer division: 150 seconds shows "2 min", and anything from 1 to 59 shows "0
            // min".
            string technical = retryEverySeconds > 0
                ? "<p class=\"tech\">" + safeUrl + " &middot; " + (retryEverySeconds / 60).ToString() + " min</p>"
                : "<p class=\"tech\">" + safeUrl + "</p>";
            return
                "<!DOCTYPE html><html><head><meta charset=\"utf-8\">" +
                "<meta name=\"viewport\" content=\"width=device-width,initial-scale=1\">" +
                "<style>" +
                "html,body{height:100%;margin:0;padding:0;}" +
                "body{display:flex;flex-direction:column;align-items:center;justify-content:center;" +
                "font-family:'Segoe UI',Roboto,Arial,sans-serif;background:#f7f7f7;color:#8a8a8a;" +
                "text-align:center;}" +
                ".msg{font-size:1.4em;font-weight:300;margin:0 1em;}" +
                ".tech{font-size:0.75em;color:#c0c0c0;margin-top:1.6em;word-break:break-all;padding:0 1em;}" +
                "button{margin-top:1.4em;padding:.6em 1.4em;font-size:.95em;color:#666;" +
                "background:#fff;border:1px solid #d5d5d5;border-radius:4px;cursor:pointer;}" +
                "button:active{background:#eee;}" +
                "</style></head><body>" +
                "<p class=\"msg\">" + safeMsg + "</p>" +
                retryButton +
                technical +
                "</body></html>";
        }

        private static string Escape(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }

            // The ampersand is replaced first so the entities produced by later replacements are
            // not escaped again, e.g. "<" becomes "&lt;", not "&amp;lt;".
            return s.Replace("&", "&amp;")
                    .Replace("<", "&lt;")
                    .Replace(">", "&gt;")
                    .Replace("\"", "&quot;")
                    .Replace("'", "&#39;");
        }
    }
}
