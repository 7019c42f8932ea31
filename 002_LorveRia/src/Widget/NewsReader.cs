/*
 * Fetches the feed named by NewsSource and renders up to MaxNewsLoaded items as an HTML fragment.
 * LoadNewsTextAsync or LoadNewsText first check that a source is set, then GetNewsAsync downloads
 * the XML and passes it to GetText. GetText first parses with the syndication formatters; if that
 * throws, it walks rss/channel/item nodes using the configurable element names. Each item is
 * rendered through FormatedNews with HTML-encoded text and a checked link, and separated according
 * to ScrollingDirection. Failures are reported through ErrorController and returned as message
 * text instead of being thrown.
 */
using LorveRia.Controller;
using LorveRia.Extensions;
using LorsaRo.Extensions;
using LorveRia.Tools;
using LorveRia.Web;
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Net;
using System.ServiceModel.Syndication;
using System.Text;
using System.Threading.Tasks;
using System.Xml;

namespace LorveRia.Widget
{
    public class NewsReader
    {
        #region Fields

        private int _maxNewsLoaded = 10;
        private string _newsSource = string.Empty;
        private string _dataLink = string.Empty;
        private string _dataTitle = string.Empty;
        private string _dataDate = string.Empty;
        private string _dataDescritpion = "description";
        private string _dataMedia = "enclosure";
        /// <summary>
        /// Format slots filled by GetText: {0} encoded link, {1} title, {2} description, {3} always
        /// empty, {4} date text, {5} QR link markup. The default shows only title and description.
        /// </summary>
        private string _formatedNews = " <b> {1}</b> <span>{2}.</span>";
        private int _timerScrollValue = 30000;
        private string _scrollingDirection;

        #endregion Fields

        #region Constructors

        public NewsReader()
        { }

        #endregion Constructors

        #region Properties

        public int TimerScrollValue
        {
            get { return _timerScrollValue; }
            set { _timerScrollValue = value; }
        }

        public int MaxNewsLoaded
        {
            get { return _maxNewsLoaded; }
            set { _maxNewsLoaded = value; }
        }

        public string NewsSource
        {
            get { return _newsSource; }
            set { _newsSource = value; }
        }

        /// <summary>
        /// An empty or null value falls back to "link" when read, so clearing it restores the
        /// default. DataDescritpion and DataMedia have no such fallback and return whatever was
        /// assigned.
        /// </summary>
        public string DataLink
        {
            get
            {
                if (string.IsNullOrEmpty(_dataLink))
                    return "link";
                else
                    return _dataLink;
            }
            set { _dataLink = value; }
        }

        public string DataTitle
        {
            get
            {
                if (string.IsNullOrEmpty(_dataTitle))
                    return "title";
                else return _dataTitle;
            }
            set { _dataTitle = value; }
        }

        public string DataDate
        {
            get
            {
                if (string.IsNullOrEmpty(_dataDate))
                    return "pubDate";
                else return _dataDate;
            }
            set { _dataDate = value; }
        }

        public string DataDescritpion
        { get { return _dataDescritpion; } set { _dataDescritpion = value; } }

        public string DataMedia
        { get { return _dataMedia; } set { _dataMedia = value; } }

        public string FormatedNews
        {
            get { return _formatedNews; }
            set { _formatedNews = value; }
        }

        /// <summary>
        /// Only the exact value "horizontal" puts items inline with spacing; null or any other
        /// value separates them with double line breaks.
        /// </summary>
        public string ScrollingDirection
        {
            get { return _scrollingDirection; }
            set { _scrollingDirection = value; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// NewsSource is URL-decoded first, so a percent-encoded address is restored before it is
        /// fetched. Any exception from the fetch or from GetText is logged and returned as text
        /// naming the URL, so callers always receive a string.
        /// </summary>
        private async Task<String> GetNewsAsync(String serverurl,CultureInfo cul)
        {
            String rss_url = LorsaRo.Extensions.ExtensionString.StrUrlDecode(NewsSource);

            try
            {
                var rssdoc = await ConnectionWeb.ReadWebServiceAsXmlDocAsync(rss_url).ConfigureAwait(false);

                // A document with no child nodes gives a readable message instead of reaching
                // GetText.
                if (rssdoc.ChildNodes == null || (rssdoc.ChildNodes != null && rssdoc.ChildNodes.Count == 0))
                    return "No news found on RSS : " + rss_url;
                else
                    return GetText(rssdoc, serverurl, rss_url,cul);
            }
            catch (Exception ex)
            {
                ErrorController.ManagedMailError(ex, "GetNewsAsync");
                return "Error getting news : "+ex.Message+" rss_url : " + rss_url;
            }
        }

        private string GetText(System.Xml.XmlDocument rssdoc, string MBIZRootServeur,String RSSUrl,CultureInfo cul)
        {
            StringBuilder mouchard = new StringBuilder();

            // The header shows only the host of the feed address, followed by the same separator
            // style the items use.
            if (Uri.TryCreate(RSSUrl, UriKind.RelativeOrAbsolute, out Uri result))
            {
                if (ScrollingDirection == "horizontal")
                {
                    mouchard.Append("RSS Source: " + result.Host + "&nbsp;&nbsp;&nbsp;");
                }
                else
                {
                    mouchard.Append("RSS Source: " + result.Host + "<br /><br />");
                }
            }


            int item_count = 0;
            DateTime creationcultureAt = DateTime.MinValue;
            string createdAt = "";

            try
            {

                // INFO the problem is that the readers need that you specified the 
                // encoding or the input stream even for well-formed XML and this was crashing 

                using (var xmlFileReader = new CustomRssXmlTextReader(new StringReader(rssdoc.OuterXml)))
                {
                    var reader = xmlFileReader;

                    SyndicationFeed rssFeed = new SyndicationFeed();

                    SyndicationFeedFormatter atomFormatter = new Atom10FeedFormatter();

                    // need for rss
                    //
                    SyndicationFeedFormatter rss20Feed = new Rss20FeedFormatter();

                    // "Check for atom before trying rss, since an atom feed can be read by the rss formatter"
                    if (atomFormatter.CanRead(reader))
                    {
                        // Both branches call SyndicationFeed.Load, which picks the format itself.
                        // If neither formatter can read the input, rssFeed stays an empty feed, so
                        // the loop adds nothing and only the header is returned, without the
                        // fallback below.
                        rssFeed = SyndicationFeed.Load(reader);
                    }
                    else if (rss20Feed.CanRead(reader))
                    {
                        rssFeed = SyndicationFeed.Load(reader);
                    }


                    foreach (SyndicationItem item in rssFeed.Items)
                    {
                        if (item_count >= MaxNewsLoaded)
                            break;

                        string anews = String.Empty;


                        // Only the first link of an item is used; an item without links gets no
                        // link and no QR markup.
                        string str_lnk = item.Links != null && item.Links.Count > 0 && item.Links[0] != null && !string.IsNullOrWhiteSpace(item.Links[0].Uri.OriginalString) ? item.Links[0].Uri.OriginalString : String.Empty;

                        string str_lnkqr = !string.IsNullOrWhiteSpace(str_lnk) ? ("&nbsp;" + UseFullItems.LnkAsQRCode(str_lnk, MBIZRootServeur) + "&nbsp;") : String.Empty;


                        string ititle = item.Title != null ? item.Title.Text : String.Empty;
                        String idescription = item.Summary != null ? item.Summary.Text : String.Empty;
                        // The fallback casts Content to TextSyndicationContent. Content of another
                        // kind makes the cast throw, which sends the whole feed to the XML
                        // fallback path.
                        if (string.IsNullOrEmpty(idescription) && item.Content != null)
                            idescription = ((TextSyndicationContent)item.Content).Text;

                        // Publish dates with a UTC year of 2011 or earlier, including a missing
                        // date that defaults to year 1, are replaced by the current UTC time.
                        creationcultureAt = item.PublishDate.UtcDateTime.Year > 2011 ? item.PublishDate.DateTime : DateTime.UtcNow;

                        // A time of exactly midnight shows only the date ("d"); any other time
                        // shows date and time ("g"), both in the caller's culture.
                        createdAt = creationcultureAt.Hour == 0 && creationcultureAt.Minute == 0 ? creationcultureAt.ToString("d", cul) : creationcultureAt.ToString("g", cul);

                        // link,title, desciption,category,pubdate,qrcode
                        anews = String.Format(FormatedNews, EncodeLink(str_lnk), EncodeText(ExtensionString.StripHTML(ititle)), EncodeText(ExtensionString.StripHTML(idescription)), string.Empty, createdAt, str_lnkqr);


                        if (ScrollingDirection == "horizontal")
                        {
                            mouchard.Append("&nbsp;&nbsp;&nbsp;" + anews);
                        }
                        else
                        {
                            mouchard.Append("<br /><br />" + anews);
                        }

                        item_count++;
                    }
                }

                return mouchard.ToString();
            }
            catch (Exception Ee2)
            {
                // The builder and counter are reset, so the fallback path starts clean; the source
                // header written earlier is dropped with them.
                ErrorController.ManagedMailError(Ee2, "newsreader.GetText RSSUrl" + RSSUrl);
                mouchard = new StringBuilder();
                item_count = 0;

            }


            XmlElement channel = null;
            try
            {
                if (rssdoc.HasChildNodes)
                {
                    // If the root is not rss, as with an Atom document, the indexer returns null
                    // and the next access throws. The catch below then sees channel still null and
                    // reports the feed as not found.
                    channel = rssdoc["rss"]["channel"];

                    foreach (XmlNode item in channel.GetElementsByTagName("item"))
                    {
                        string anews = string.Empty;
                        string str_lnk = string.Empty;

                        string ititle = string.Empty;
                        String idescription = string.Empty;

                        string str_lnkqr = string.Empty;

                        if (item_count >= MaxNewsLoaded)
                            break;

                        if (item[DataTitle] != null)
                            ititle = item[DataTitle].InnerText;
                        if (item[DataDescritpion] != null)
                            idescription = item[DataDescritpion].InnerText;

                        if (item[DataDate] != null)
                            creationcultureAt = CustomRssXmlTextReader.TryToParseRSSdate(item[DataDate]);
                        else
                            creationcultureAt = DateTime.UtcNow;

                        // Unlike the first path, this one formats with the thread's current
                        // culture rather than cul.
                        createdAt = creationcultureAt.Hour == 0 && creationcultureAt.Minute == 0 ? creationcultureAt.ToShortDateString() : creationcultureAt.ToString("g");

                        if (item[DataLink] != null)

                        {
                            str_lnk = item[DataLink].InnerText;
                            str_lnkqr = !string.IsNullOrWhiteSpace(str_lnk) ? ("&nbsp;" + UseFullItems.LnkAsQRCode(item[DataLink].InnerText, MBIZRootServeur) + "&nbsp;") : "";
                        }



                        // link,title, desciption,category,pubdate
                        anews = String.Format(FormatedNews, EncodeLink(str_lnk), EncodeText(ExtensionString.StripHTML(ititle)), EncodeText(ExtensionString.StripHTML(idescription)), string.Empty, createdAt, str_lnkqr);

                        if (ScrollingDirection == "horizontal")
                        {
                            mouchard.Append("&nbsp;&nbsp;&nbsp;" + anews);
                        }
                        else
                        {
                            mouchard.Append("<br /><br />" + anews);
                        }
                        item_count++;
                    }

                    return mouchard.ToString();
                }
                // Reached only when the document has no child nodes.
                return String.Format("NewsReader RSS Empty : {0} GetText on {1} from {2}", "", MBIZRootServeur, RSSUrl);

            }
            catch (Exception eee)
            {
                ErrorController.ManagedMailError(eee, "GetText");

                if (channel == null)
                    return String.Format("NewsReader RSS error : The Rss with the URL {0} not found", RSSUrl);

                return String.Format("NewsReader RSS error : {0} GetText on {1} from {2}", eee.Message, MBIZRootServeur, RSSUrl);
            }
        }

        private static string EncodeText(string value)
        {
            // Decoding first avoids double-encoding text that already held entities: "&amp;" stays
            // "&amp;", not "&amp;amp;".
            return WebUtility.HtmlEncode(WebUtility.HtmlDecode(value ?? string.Empty));
        }

        /// <summary>
        /// Keeps a link only if it is an absolute http or https address, HTML-encoded. Relative
        /// links and other schemes, such as mailto:, become an empty string, so the {0} slot is
        /// left blank.
        /// </summary>
        private static string EncodeLink(string link)
        {
            if (Uri.TryCreate(link, UriKind.Absolute, out Uri uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                return WebUtility.HtmlEncode(link);
            return string.Empty;
        }

        /// <summary>
        /// Returns the fixed "not configured" text without any request when NewsSource is null,
        /// empty or whitespace.
        /// </summary>
        public async Task<String> LoadNewsTextAsync(String serverurl,CultureInfo cul)
        {
            String mRet = "No News source configured...";

            if (!String.IsNullOrWhiteSpace(NewsSource))
            {
                mRet = await GetNewsAsync(serverurl,cul).ConfigureAwait(false);
                return mRet;
            }

            return mRet;
        }

        /// <summary>
        /// Blocking counterpart of LoadNewsTextAsync: it runs the same GetNewsAsync through
        /// AsyncUtil.RunSync and returns the same texts.
        /// </summary>
        public String LoadNewsText(String serverurl, CultureInfo cul)
        {
            String mRet = "No News source configured...";

            if (!String.IsNullOrWhiteSpace(NewsSource))
            {
                mRet = AsyncUtil.RunSync(() => GetNewsAsync(serverurl, cul));
                return mRet;
            }
            return mRet;
        }

        #endregion Methods
   }
}
