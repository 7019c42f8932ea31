/*
 * Maps media paths to MIME types and recognises video-platform links. GetMediaFileMimeTypeFromPath
 * lowercases the path. For http(s) URLs it checks the YouTube, Dailymotion and Vimeo host tests,
 * mapping matches to the pseudo-extensions "youtube", "dailymotion" and "vimeo"; otherwise it uses
 * the text after the last dot. GetMediaFileMimeTypeFromExt looks that key up in the
 * ResourceMimeType resources. The host tests need an absolute http or https URI whose authority
 * contains a platform substring, and the id extractors return an empty string for links that fail
 * them.
 */
using System;
using System.Text.RegularExpressions;
using String = System.String;
using Boolean = System.Boolean;
using System.Resources;
using System.Web;
using System.Linq;
namespace LorveRia.Tools
{
    public static class MediaInfoUtil
    {

        private const string YoutubeLinkRegex = @"(?:.+?)?(?:\/v\/|watch\/|\?v=|\&v=|youtu\.be\/|\/v=|^youtu\.be\/)([a-zA-Z0-9_-]{11})+";
        private static readonly Regex YoutubeLinkMatcher = new Regex(YoutubeLinkRegex, RegexOptions.Compiled);

        //Liste des extensions
        //http://bitboost.com/ref/mime-types/
        public static String GetMediaFileMimeTypeFromPath(String filePath)
        {
            // Lowercasing makes the scheme and host checks case-insensitive. A null path throws
            // here.
            String sfilePath = filePath.ToLower();
            if (sfilePath.StartsWith("http://") || sfilePath.StartsWith("https://"))
            {
                if (IslnkFromYouTube(sfilePath))
                {
                    return GetMediaFileMimeTypeFromExt("youtube");
                }
                Uri dailymotionuri;
                if (IslnkFromDailyMotion(sfilePath, out dailymotionuri))
                {
                    return GetMediaFileMimeTypeFromExt("dailymotion");
                }
                if (IslnkFromVimeo(sfilePath))
                {
                    return GetMediaFileMimeTypeFromExt("vimeo");
                }
            }
            // The last dot anywhere in the string is used, for example "clip.mp4" gives "mp4". A
            // trailing dot gives an empty extension, which maps to "mb_unknown/".
            int indexExt = sfilePath.LastIndexOf(".");
            if (indexExt >=0)
            {
                indexExt = indexExt + 1;
                return GetMediaFileMimeTypeFromExt(sfilePath.Substring(indexExt, sfilePath.Length - indexExt));

            }
            //Pas d'extension
            return "";
        }
        

        public static String GetMediaFileMimeTypeFromExt(String ext)
        {
            ResourceManager m = new ResourceManager("LorveRia.CommonResources.ResourceMimeType", typeof(CommonResources.ResourceMimeType).Assembly);

              if (null == m || String.IsNullOrEmpty(ext)) return "mb_unknown/" + ext;
            // The lookup key is trimmed and lowercased, but the fallback keeps the extension as
            // given, so " MP4" with no resource entry returns "mb_unknown/ MP4".
            String ret = m.GetString(ext.Trim().ToLower());
            if (!String.IsNullOrEmpty(ret))
            {
                return ret;
            }
            return "mb_unknown/" + ext;
            


        }

        #region GESTION DES LIENS DES PLATEFORMES
        public static Boolean IslnkFromYouTube(String lnk)
        {
            if (String.IsNullOrEmpty(lnk)) return false;
            Uri uri;
            if (Uri.TryCreate(lnk, UriKind.Absolute, out uri) && uri != null && (uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp))
            {
                // Authority includes any port, and matching is by substring, so any host
                // containing "youtube." or "youtu.be" counts.
                if (uri.Authority.ToLower().Contains("youtube.") || uri.Authority.ToLower().Contains("youtu.be"))
                {
                    return true;
                }
            }
            return false;

        }
        public static Boolean IslnkFromDailyMotion(String lnk, out Uri uri)
        {
            uri = null;
            if (String.IsNullOrEmpty(lnk)) return false;

            // The out uri is the parsed URI whenever parsing succeeds, even if the host then fails
            // the test and false is returned.
            if (Uri.TryCreate(lnk, UriKind.Absolute, out uri) && uri != null && (uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp))
            {

                if (uri.Authority.ToLower().Contains("dailymotion.") || uri.Authority.ToLower().Contains("dai.ly"))
                {
                    return true;
                }
            }
            return false;
        }
        public static String GetDailyMotionVideoId(String input)
        {
            Uri outUri;
            if (!MediaInfoUtil.IslnkFromDailyMotion(input, out outUri)) return String.Empty;
            if (outUri != null && outUri.Segments.Length > 0)
            {
                return outUri.Segments[outUri.Segments.Length - 1];
            }

            return String.Empty;
        }
        public static Boolean IslnkFromVimeo(String lnk)
        {
            if (String.IsNullOrEmpty(lnk)) return false;
            Uri uri;
            if (Uri.TryCreate(lnk, UriKind.Absolute, out uri) && uri != null && (uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp))
            {
                if (uri.Authority.ToLower().Contains("vimeo."))
                {
                    return true;
                }
            }
            return false;
        }
        public static String GetYTVideoId(String input)
        {
            if (!MediaInfoUtil.IslnkFromYouTube(input)) return String.Empty;
            /* use simple way */
            foreach (Match m in YoutubeLinkMatcher.Matches(input))
            {
                // The whole match (group 0) starts with the scheme, so it is skipped and the
                // captured id in group 1 is returned.
                Group gr = m.Groups.Cast<Group>().FirstOrDefault(groupdata => !groupdata.ToString().StartsWith("http://")
                        && !groupdata.ToString().StartsWith("https://")
                        && !groupdata.ToString().StartsWith("youtu")
                        && !groupdata.ToString().StartsWith("www."));
                if (gr != null)
                {
                    return gr.ToString();
                }
            }
 
            return String.Empty;
        }

        #endregion
    }
}
