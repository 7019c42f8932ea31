/*
 * XmlTextReader that rewrites the text of RSS date elements into RFC 1123 ("R") strings.
 * ReadStartElement sets the readingDate flag on entering an unnamespaced lastBuildDate or pubDate
 * element. ReadString then runs that element's text through a chain of parsers and always returns
 * a formatted date, and ReadEndElement clears the flag. Conversion happens only when the reader is
 * driven through ReadStartElement, ReadString and ReadEndElement in that order; other reads pass
 * text unchanged. Each constructor sets XmlResolver to null so no external resources are resolved.
 */
using System;
using System.Collections.Generic;
using System.Globalization; 
using System.Xml;
using System.Security.Cryptography;

namespace LorveRia.Tools
{
    public class CustomRssXmlTextReader : XmlTextReader
    {
        /// <summary>
        /// True from the start tag of a date element until the next ReadEndElement; it is the only
        /// state shared between the overrides.
        /// </summary>
        private bool readingDate = false;

        /// <summary>
        /// Returns the root element of the XML text, or null for blank input or for any load
        /// failure, because the exception is swallowed.
        /// </summary>
        private static XmlElement GetElement(string xml)
        {
            try
            {
                if(String.IsNullOrWhiteSpace(xml))
                {
                    return null;
                }
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xml);
                XmlElement emptyelement = doc.DocumentElement;
                return emptyelement;

            }
            catch 
            {
                return null;
            }
        }

        public CustomRssXmlTextReader(System.IO.Stream s) : base(s)
        {
            XmlResolver = null;
        }

        public CustomRssXmlTextReader(System.IO.TextReader s) : base(s)

        {
            XmlResolver = null;
        }

        public CustomRssXmlTextReader(string inputUri) : base(inputUri)

        {
            XmlResolver = null;
        }


        /// <summary>
        /// Exemple :
        /// A cette époque dim 19/11/2017 - 17:15
        /// </summary>
        private DateTime? FormatDateSiteGvt(string dateString)
        {
            // The format needs the full French weekday name, so the abbreviations are expanded
            // first, for example "dim" becomes "dimanche".
            string DateLastFormat = "dddd dd/MM/yyyy - HH:mm";
            var frenchCulture = new CultureInfo("fr-FR");

                //DAY REPLACE
            var culture = new Dictionary<string, string>();
            culture.Add("dim", "dimanche");
            culture.Add("lun", "lundi");
            culture.Add("mar", "mardi");
            culture.Add("mer", "mercredi");
            culture.Add("jeu", "jeudi");
            culture.Add("ven", "vendredi");
            culture.Add("sam", "samedi");
            // Each key is replaced by plain substring matching, wherever it appears and
            // case-sensitively.
            foreach (var val in culture)
            {
                dateString = dateString.Replace(val.Key, val.Value);
            }
            DateTime _dateSiteGvt;
            if(DateTime.TryParseExact(dateString, DateLastFormat, frenchCulture, DateTimeStyles.None, out _dateSiteGvt))
            {
                return _dateSiteGvt;
            }

            return null;
        }


        /// <summary>
        /// Tries the element's whole text with the current culture, then the datetime attribute of
        /// its first child, and otherwise returns the current UTC time. On an exception it reports
        /// the error and returns a fixed fallback date. A null element fails at InnerText and is
        /// caught; the report then carries null for OuterXml.
        /// </summary>
        public static DateTime TryToParseRSSdate(XmlElement elementDateRSS)
        {
            DateTime publicationDate = DateTime.MinValue;
            try
            {
                //Try Default
                if(DateTime.TryParse(elementDateRSS.InnerText, out publicationDate)) return publicationDate;
                //Erreur timeMachine
                if(elementDateRSS.HasChildNodes && elementDateRSS.FirstChild.Attributes != null
                    && elementDateRSS.FirstChild.Attributes.Count > 0 && elementDateRSS.FirstChild.Attributes["datetime"] != null
                    && DateTime.TryParse(elementDateRSS.FirstChild.Attributes["datetime"].Value, out publicationDate))
                {
                    return publicationDate;
                }
                //Pas de date de publication
                  return DateTime.UtcNow;
            }
            catch(Exception ex)
            {
                Controller.ErrorController.ManagedMailError(ex, "CustomRssXmlTextReader.TryToParseRSSdate XML"+elementDateRSS?.OuterXml);
                publicationDate = new DateTime(2011, 1, 1);
            }
            return publicationDate;
        }



        public override void ReadStartElement()
        {
            // Only elements with no namespace qualify, and names are compared case-insensitively,
            // so "PUBDATE" also sets the flag.
            if (string.Equals(NamespaceURI, string.Empty, StringComparison.InvariantCultureIgnoreCase))
            {
              if (string.Equals(LocalName, "lastBuildDate", StringComparison.InvariantCultureIgnoreCase) ||
                string.Equals(LocalName, "pubDate", StringComparison.InvariantCultureIgnoreCase))
              {
                  readingDate = true;
              }
            }
            // The flag is set before the base call, so it is already on when the element's content
            // is read.
            base.ReadStartElement();
        }

        public override void ReadEndElement()
        {
            // Any end element clears the flag, so a date conversion never carries over to later
            // text.
            if (readingDate)
            {
                readingDate = false;
            }
            base.ReadEndElement();
        }

        private const string CustomUtcDateTimeFormat = "ddd MMM dd HH:mm:ss Z yyyy";

        public override string ReadString()
        {
            // The raw text is always read; for non-date elements it is returned unchanged at the
            // end.
            string dateTimeRawValue = base.ReadString();

            if (readingDate)
            {
                // Year 1800 acts as a "not parsed yet" marker. A failed TryParse sets the value to
                // DateTime.MinValue (year 1), which also passes the Year <= 1800 checks.
                var publicationDate = new DateTime(1800, 1, 1);
                var frenchCulture = System.Globalization.CultureInfo.GetCultureInfo("fr-CA");
                var dateTimeFormat = "ddd dd/MM/yyyy - HH:mm";
                var dateTimeStyle = DateTimeStyles.AllowWhiteSpaces;
                //Default parsing
                  if (!DateTime.TryParse(dateTimeRawValue, CultureInfo.InvariantCulture,DateTimeStyles.None, out publicationDate))
                {
                    DateTime? DateTimeAlt = FormatDateSiteGvt(dateTimeRawValue);
                    if (DateTimeAlt.HasValue)
                    {
                        publicationDate = DateTimeAlt.Value;
                    }
                    // The fixed format is tried only when FormatDateSiteGvt also failed. After it
                    // come the fr-CA abbreviated-weekday format with whitespace allowed, then a
                    // current-culture parse.
                    if (publicationDate.Year <= 1800 &&
                    !DateTime.TryParseExact(
                        dateTimeRawValue,
                        CustomUtcDateTimeFormat,
                        provider: null,
                        style: DateTimeStyles.None,
                        out publicationDate))
                    {
                        if (!DateTime.TryParseExact(
                                                    dateTimeRawValue,
                                                    dateTimeFormat,
                                                    frenchCulture,
                                                    dateTimeStyle,
                                                    out publicationDate))
                        {
                            if (!DateTime.TryParse(
                                                        dateTimeRawValue,
                                                        out publicationDate))
                            {
                                // If every parser fails, the current UTC time is returned in the
                                // same "R" format.
                                var ttt = DateTime.UtcNow;
                                return ttt.ToUniversalTime().ToString("R", CultureInfo.InvariantCulture);
                            }

                        }
                    }
                }


                // This also replaces dates that parse successfully but have a year of 1800 or
                // earlier.
                if (publicationDate.Year <= 1800)
                {
                    publicationDate = DateTime.UtcNow;
                }

                  // ToUniversalTime treats an Unspecified kind as local time, so parsed values
                  // without an offset are shifted by the server's offset before formatting.
                  return publicationDate.ToUniversalTime().ToString("R", CultureInfo.InvariantCulture);
            }
            return dateTimeRawValue;
        }




    }
}
