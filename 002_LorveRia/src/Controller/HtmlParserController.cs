/*
 * Inlines the images of an HTML string as base64 data URIs so a webview can show them without
 * further requests. GetHtmlPrepared takes the img sources found by FetchLinksFromSource, downloads
 * each through GetImageBase64, and replaces the source text with the data URI. GetImageBase64
 * swallows and reports its own errors and returns an empty string, which GetHtmlPrepared treats as
 * the signal to give up and return empty HTML.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using LorveRia.Web;
using System.IO;

namespace LorveRia.Controller
{
    public class HtmlParserController
    {
        /// <summary>
        /// Récupère le corps HTML préparé pour chargement dans webview : les images sont intégrées en
        /// data-URI. Si une image n'est pas récupérable, ou en cas d'exception, la préparation est
        /// abandonnée et le HTML retourné est vide (A-WEB-063).
        /// </summary>
        public static async Task<string> GetHtmlPrepared(string html)
        {
            try
            {
                var uris = FetchLinksFromSource(html);
                foreach (var uri in uris)
                {
                    var type = "image/png";
                    string str_uri_img = uri.OriginalString;
                    // "image/png" is only a fallback; the pair returned carries the Content-Type
                    // header text from the response, which replaces it.
                    var (base64, contentType) = await GetImageBase64(str_uri_img, type);
                    type = contentType;

                    // An empty string means the download failed inside GetImageBase64, so the
                    // whole HTML is cleared and no further images are fetched.
                    if (string.IsNullOrEmpty(base64))
                    {
                        TracerLog.WriteLogInfo("GetHtmlPrepared : abandon de la préparation, image non récupérable → " + str_uri_img + " (le HTML entier est rendu vide, cf. A-WEB-063).");
                        html = string.Empty;
                        break;
                    }

                    var b64 = "data:" + type + ";base64," + base64;
                    // Replace swaps every occurrence of the source text. A source repeated in
                    // several tags is downloaded again on its later turns, but by then nothing is
                    // left to replace.
                    html = html.Replace(str_uri_img, b64);
                }
            }
            catch (Exception ex)
            {
                TracerLog.WriteLogError("GetHtmlPrepared : préparation du HTML abandonnée", ex);
                html = string.Empty;
            }
            return html;
        }

        private static List<Uri> FetchLinksFromSource(string htmlSource)
        {
            List<Uri> result = new List<Uri>();
            // Group 1 takes the src value up to the first space, quote or '>', and a space or
            // quote must follow it. For example, <img src="a.png"> yields a.png, while <img
            // src=a.png> does not match.
            var pattern = @"<img[^>]*?src\s*=\s*[""']?([^'"" >]+?)[ '""][^>]*?>";
            var matches = Regex.Matches(htmlSource, pattern, RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Singleline);

            foreach (Match m in matches)
            {
                // Relative values are kept too, and OriginalString later returns their exact text
                // so that it matches the markup.
                if (Uri.TryCreate(m.Groups[1].Value, UriKind.RelativeOrAbsolute, out Uri uri))
                {
                    result.Add(uri);
                }
            }

            return result;
        }

        /// <summary>
        /// Convertit un image avec le lien url.
        /// </summary>
        /// <param name="url">Le lien de l'image à convertir</param>
        /// <param name="contentype">Le type d'image</param>
        /// <returns>L'image en base64 et son type</returns>
        private static async Task<Tuple<string, string>> GetImageBase64(string url, string contentype)
        {
            string rcontentype = contentype;
            string base64String = string.Empty;
            try
            {
                using (var response = await ConnectionWeb.GetAnHttpClient.GetAsync(url).ConfigureAwait(false))
                {
                    // A non-success status throws here and ends in the catch below with an empty
                    // result.
                    response.EnsureSuccessStatusCode();
                    rcontentype = response.Content.Headers.ContentType.ToString();
                    using (var responseStream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                    {
                        using (var memoryStream = new MemoryStream())
                        {
                            await responseStream.CopyToAsync(memoryStream);
                            var imageArray = memoryStream.ToArray();
                            base64String = Convert.ToBase64String(imageArray);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is reported and not rethrown, so the caller only sees the empty base64
                // string.
                ErrorController.ManagedMailError(ex, "GetImageBase64 :" + url);
            }

            return new Tuple<string, string>(base64String, rcontentype);
        }
    }
}
