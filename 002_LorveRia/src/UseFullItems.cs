/*
 * Static helpers shared across the application, grouped by concern. Several media MIME strings are
 * resolved once when the class is first used. Culture lookups scan a lazily filled array of every
 * culture. A shared MemoryCache accessor and a cached version label are provided. Page images
 * rendered from a PDF are located and ordered, URLs inside text are rewritten as QR-code image
 * tags, and small conversions cover CDATA wrapping, DBNull values and HH:mm time display.
 * DisplayHourMinute returns "N/A" on failure, and HoraireManagement relies on that value to detect
 * missing hours.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Globalization;
using System.Threading;
using System.Runtime.Caching;
using System.IO;
using System.Text.RegularExpressions;
using System.Linq;
using LorveRia.Controller;

namespace LorveRia
{
    public static class UseFullItems
    {
        /// <summary>
        /// Each MIME string is fetched from MediaInfoUtil only once, during static initialisation,
        /// and every later comparison reuses the stored value.
        /// </summary>
        public static string MimeTypeHTML = LorveRia.Tools.MediaInfoUtil.GetMediaFileMimeTypeFromExt("html");
        public static string MimeTypeSwf = LorveRia.Tools.MediaInfoUtil.GetMediaFileMimeTypeFromExt("swf");
        public static string MimeTypePdf = LorveRia.Tools.MediaInfoUtil.GetMediaFileMimeTypeFromExt("pdf");
        public static string MimeTypeSvg = LorveRia.Tools.MediaInfoUtil.GetMediaFileMimeTypeFromExt("svg");
        public static string MimeTypeChart = LorveRia.Tools.MediaInfoUtil.GetMediaFileMimeTypeFromExt("mbchart");

        public static string MimeTypeYTB = LorveRia.Tools.MediaInfoUtil.GetMediaFileMimeTypeFromExt("youtube");
        public static string MimeTypeVimeo = LorveRia.Tools.MediaInfoUtil.GetMediaFileMimeTypeFromExt("vimeo");
        public static string MimeTypeDailyMotion = LorveRia.Tools.MediaInfoUtil.GetMediaFileMimeTypeFromExt("dailymotion");

        public static string MimeTypeMp4 = LorveRia.Tools.MediaInfoUtil.GetMediaFileMimeTypeFromExt("mp4");


        /// <summary>
        /// The comparison ignores case, so any casing of the chart MIME string counts as chart
        /// media.
        /// </summary>
        public static bool IsChartMedia(String mimeType)
        {
            return mimeType.Equals(MimeTypeChart, StringComparison.InvariantCultureIgnoreCase);
        }

        // days 
        public static short GetMoneyBerryDuration => 0x1E;
        public static short GetFreeBerryDuration => 0x14;
        public static short GetNbDaysMinStartDay => 1;

        #region manage_cultures

        /// <summary>
        /// Reads the UI culture of the calling thread, not a stored value.
        /// HoraireManagement.GetHoraireFactorization sets that culture before it reads day names
        /// through this property.
        /// </summary>
        public static CultureInfo CurrentCultureInfo => Thread.CurrentThread.CurrentUICulture;

        private static CultureInfo[] _AllowedCulturesArray = null;

        public static CultureInfo[] AllowedCulturesArray
        {
            get
            {
                // The full culture list is built on the first read and reused afterwards, so each
                // lookup below scans the same array.
                if (_AllowedCulturesArray == null)
                {
                    _AllowedCulturesArray = CultureInfo.GetCultures(CultureTypes.AllCultures);
                }
                return _AllowedCulturesArray;
            }
        }

        /// <summary>
        /// Matches the culture name without regard to case and returns the first match, or null
        /// when no culture has that name.
        /// </summary>
        public static CultureInfo GetCultureByName(string name)
        {
            foreach (CultureInfo c in AllowedCulturesArray)
            {
                if (c.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>
        /// Several cultures share one two-letter code, so only the first one in the order returned
        /// by GetCultures is returned. The result is null when no culture matches.
        /// </summary>
        public static CultureInfo GetCultureByTwoLetterISOLanguageName(string TwoLetterISOLanguageName)
        {
            foreach (CultureInfo c in AllowedCulturesArray)
            {
                if (c.TwoLetterISOLanguageName.Equals(TwoLetterISOLanguageName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return c;
                }
            }
            return null;
        }

        public static CultureInfo GetCultureObject(String cultureTwoLetterCode)
        {
            // Null, empty or blank input falls back to "FR" after trimming. A name GetCultureInfo
            // rejects falls back to the machine's installed UI culture, and the failure is
            // reported through ErrorController instead of being thrown.
            cultureTwoLetterCode = cultureTwoLetterCode?.Trim();
            if (String.IsNullOrWhiteSpace(cultureTwoLetterCode))
            {
                cultureTwoLetterCode = "FR";
            }
            CultureInfo defaultcultureInfo = CultureInfo.InstalledUICulture;
            try
            {
                defaultcultureInfo = CultureInfo.GetCultureInfo(cultureTwoLetterCode);
            }
            catch (CultureNotFoundException ex)
            {
                defaultcultureInfo = CultureInfo.InstalledUICulture;
                ErrorController.ManagedMailError(ex, "missing culture " + cultureTwoLetterCode);
            }
            
            return defaultcultureInfo;
        }

        #endregion
        #region manage_cache

        /// <summary>
        /// Every caller gets the same process-wide MemoryCache.Default. Entries written by Devises
        /// and HoraireManagement therefore share one key space, and their keys must not collide.
        /// </summary>
        public static ObjectCache GetCacheObject()
        {
            return MemoryCache.Default;
        }

        #endregion
        
        /// <summary>
        /// Evaluated on each read, so two reads can return different local times.
        /// </summary>
        public static DateTime Global_Date_CreationModification => DateTime.Now;

        static string _str_versionapp = String.Empty;
        public static string Str_VersionApp
        {
            get
            {
                // Built on the first read from the assembly version plus "(R)" and kept
                // afterwards. An empty value triggers a rebuild.
                if (String.IsNullOrEmpty(_str_versionapp))
                {
                    _str_versionapp = typeof(UseFullItems).Assembly.GetName().Version.ToString();
                    _str_versionapp += "(R)";
                }
                return _str_versionapp;
            }
        }

        /// <summary>
        /// Host version string: the application version followed by "(R)".
        /// </summary>
        public static string HostVersionLabel => AssemblyInfoHelper.GetAppVersion + "(R)";

        // returns an ordered array of image file paths generated from a PDF
        public static string[] GetListeImageFromPDF(string PDFPath)
        {
            // Returns null for a blank path, a missing directory, no matching page image, or any
            // exception. Exceptions are reported through ErrorController before null is returned.
            try
            {
                if (string.IsNullOrWhiteSpace(PDFPath))
                {
                    return null;   
                }

                string? directory = Path.GetDirectoryName(PDFPath);
                if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
                {
                    return null;
                }

                const string pageExtension = ".jpg";
                // Page images are expected next to the PDF, named prefix + page number + ".jpg".
                // For "report.pdf", a file "report.pdf_PDF2JPG_3.jpg" is read as page 3.
                string[] pagePrefixes = DocumentPagePrefixes(PDFPath);
                var pageNumbers = new List<KeyValuePair<int, string>>();

                foreach (string filePath in Directory.GetFiles(directory, "*" + pageExtension, SearchOption.TopDirectoryOnly))
                {
                    string fileName = Path.GetFileName(filePath);

                    foreach (string pagePrefix in pagePrefixes)
                    {
                        // Requires at least one character between the prefix and ".jpg", so a name
                        // that holds only the prefix and the extension is skipped.
                        if (fileName.Length <= pagePrefix.Length + pageExtension.Length ||
                            !fileName.StartsWith(pagePrefix, StringComparison.OrdinalIgnoreCase) ||
                            !fileName.EndsWith(pageExtension, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        string pageNoText = fileName.Substring(
                            pagePrefix.Length,
                            fileName.Length - pagePrefix.Length - pageExtension.Length);
                        // NumberStyles.None rejects signs, spaces and separators, and the check
                        // that follows rejects page 0, so only plain positive digits count.
                        if (int.TryParse(pageNoText, NumberStyles.None, CultureInfo.InvariantCulture, out var pageNo) &&
                            pageNo > 0)
                        {
                            pageNumbers.Add(new KeyValuePair<int, string>(pageNo, filePath));
                            // Stops at the first prefix that yields a page, so one file is never
                            // added twice.
                            break;
                        }
                    }
                }

                if (pageNumbers.Count == 0)
                {
                    return null;
                }

                // Sorts numerically, so page 10 follows page 2. A text sort would put "10" first.
                // Names such as "_3" and "_03" both become page 3, and both are kept.
                return pageNumbers
                    .OrderBy(page => page.Key)
                    .Select(page => page.Value)
                    .ToArray();
            }
            catch (Exception ex)
            {
                ErrorController.ManagedMailError(ex, "GetListeImageFromPDF (" + PDFPath + ")");
                return null;
            }
        }

        /// <summary>
        /// For a name ending in ".pdf" whose remaining name still has an extension, such as
        /// "deck.pptx.pdf", both "deck.pptx.pdf_PDF2JPG_" and "deck.pptx_PDF2JPG_" are accepted.
        /// Otherwise only the full file name plus the separator is used.
        /// </summary>
        private static string[] DocumentPagePrefixes(string documentPath)
        {
            const string pagePrefixSeparator = "_PDF2JPG_";
            string fileName = Path.GetFileName(documentPath);
            string withoutExtension = Path.GetFileNameWithoutExtension(documentPath);
            if (documentPath.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase) &&
                Path.HasExtension(withoutExtension))
            {
                return new[]
                {
                    fileName + pagePrefixSeparator,
                    withoutExtension + pagePrefixSeparator
                };
            }

            return new[] { fileName + pagePrefixSeparator };
        }

        public static string LnkAsQRCode(string TextContent, string BaseURL)
        {
            if (!String.IsNullOrEmpty(TextContent))
            {
                // create a QRCode in place of an HTML content link
                string BarCodeHandlerLnk = BaseURL + "httphandlers/HandlerBarCode.ashx?CodeHeight=100&imgFormat=png&Barcodetype=QRCode&code=";
                // Each http, ftp or https URL is replaced by an img tag. Its src is the barcode
                // handler address followed by the URL-encoded match. Null or empty text is
                // returned unchanged.
                TextContent = Regex.Replace(TextContent,
                        @"(http|ftp|https):\/\/[\w\-_]+(\.[\w\-_]+)+([\w\-\.,@?^=%&amp;:/~\+#]*[\w\-\@?^=%&amp;/~\+#])",
                        match => string.Format("<img src=\"{1}{0}\"/>", WebUtility.UrlEncode(match.ToString()), BarCodeHandlerLnk),
                        RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.Compiled);
            }

            return TextContent;
        }

        // Extraire la première valeur numérique d'un chemin possedant un dossier numérique représentant le compte
        public static int ExtractCompteFromPath(string path)
        {
            int resultat = -1;
            try
            {
                if (!String.IsNullOrEmpty(path))
                {
                    // Leading slashes and backslashes are trimmed first, so "/12/docs/a.pdf" and
                    // "12\docs" both give 12.
                    string[] Compte = path.TrimStart('/', '\\').Split('/', '\\');
                    if (Int32.TryParse(Compte[0], out resultat))
                    {
                        return resultat;
                    }
                    // The path is present but its first segment is not an integer, so 0 is
                    // returned. Null or empty input keeps -1.
                    resultat = 0;
                }
            }
            catch
            {
                resultat = -1;
            }
            return resultat;
        }

        public static string RemoveCDATA(string val)
        {
            string contenu = val;
            if (!String.IsNullOrEmpty(contenu))
            {
                // When the prefix is present, the last three characters are dropped as the "]]>"
                // suffix, so the value is expected to end with it.
                if (contenu.StartsWith("<![CDATA["))
                {
                    int pref = "<![CDATA[".Length;
                    int suf = pref + "]]>".Length;
                    contenu = contenu.Substring(pref, contenu.Length - suf);
                }
            }
            return contenu;
        }

        public static string RenderHTMLFromXML(Object val)
        {
            string valeur = String.Empty;
            if (val != null)
            {
                // The CDATA wrapper is removed before HTML decoding. Null input gives an empty
                // string.
                valeur = WebUtility.HtmlDecode(RemoveCDATA(val.ToString()));
            }
            return valeur;
        }

        public static string AddCDATA(string val)
        {
            string valeur = String.Empty;
            if (!String.IsNullOrEmpty(val))
            {
                // Null or empty input gives an empty string rather than an empty CDATA section.
                valeur = "<![CDATA[" +
                         val
                         + "]]>";
            }
            return valeur;
        }

        public static string ConvertToString(Object obj)
        {
            // DBNull becomes an empty string. Any other value is cast directly, so it must already
            // be a string or null.
            if (!DBNull.Value.Equals(obj))
            {
                return (string)obj;
            }
            return String.Empty;
        }
        public static int ConvertToInt(Object obj)
        {
            // DBNull becomes 0. Any other value is unboxed directly, so it must be a boxed int; a
            // boxed long or short throws.
            if (!DBNull.Value.Equals(obj))
            {
                return (int)obj;
            }
            return 0;
        }


        /// <summary>
        /// Display DateTime as HH:MM
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string DisplayHourMinute(Object obj)
        {
            DateTime testdateheure;
            // Parses the value's text with the current culture and formats it on a 24-hour clock,
            // so 14:05 gives "14:05". Unparsable text gives "N/A".
            if (DateTime.TryParse(obj.ToString(), out testdateheure))
            {
                return testdateheure.ToString("HH:mm");
            }
            return "N/A";
        }

    }

}
