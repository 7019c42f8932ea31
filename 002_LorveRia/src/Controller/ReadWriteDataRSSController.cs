using LorveRia.Diagnostics;
using LorveRia.Web;
using LorsaRo.Extensions;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml;

namespace LorveRia.Controller
{
    public static class ReadWriteDataRSSController
    {
        /// <summary>
        /// Log-and-mail gate of the query fault on the embedded path
        /// <c>AKtype=select&amp;AKisProc=false&amp;AKmySQLQuery2=…</c>
        /// (<see cref="GetDataSet"/>): one occurrence and one mail per episode.
        /// </summary>
        internal static readonly EpisodeLogGate EmbeddedQueryErrorGate = new EpisodeLogGate();

        public const string ItemTableName = "item";
        public const string HeaderTableName = "DynamicQuery";
        private const string AttributionElement = "attribution";

        /// <summary>
        /// Log-and-mail gate of the grid feed read
        /// (<see cref="GetGridFeedFromUrlAsync"/>) : one occurrence and one mail per
        /// episode.
        /// </summary>
        internal static readonly EpisodeLogGate GridFeedErrorGate = new EpisodeLogGate();

        /// <summary>
        /// Traitement pour dynamiser l'affichage Video(1ere colonne), Prix1(2.em colonne), Prix2(3.eme colonne) en lignes et Colonne en entete
        /// </summary>
        public static DataTable ToPivotTable<T, TColumn, TRow, TData>(this IEnumerable<T> source, Func<T, TColumn> columnSelector, Expression<Func<T, TRow>> rowSelector, Func<IEnumerable<T>, TData> dataSelector)
        {
            var table = new DataTable();
            var rowName = ((MemberExpression)rowSelector.Body).Member.Name;
            table.Columns.Add(new DataColumn(rowName));
            var columns = source.Select(columnSelector).Distinct();

            foreach (var column in columns)
                table.Columns.Add(new DataColumn(column.ToString()));

            var rows = source.GroupBy(rowSelector.Compile())
                             .Select(rowGroup => new
                             {
                                 Key = rowGroup.Key,
                                 Values = columns.GroupJoin(
                                     rowGroup,
                                     c => c,
                                     r => columnSelector(r),
                                     (c, columnGroup) => dataSelector(columnGroup))
                             });

            foreach (var row in rows)
            {
                var dataRow = table.NewRow();
                var values = row.Values.Cast<object>().ToList();
                values.Insert(0, row.Key);
                dataRow.ItemArray = values.ToArray();
                table.Rows.Add(dataRow);                
            }            

            return table;
        }


        /// <summary>
        /// The query, its parameters and the mode are packed into one encrypted query string
        /// appended to rssUrl, then fetched and parsed as XML. Returns null on any failure.
        /// </summary>
        static DataSet GetDataSet(string rssUrl, string isproc,string querry, Dictionary<string, string> parameters = null)
        {
            string requestparams = string.Empty;
            if (parameters != null)
            {
                foreach (var item in parameters)
                {
                    // Only values are URL-encoded; keys go in as they are.
                    requestparams = requestparams + "&" + item.Key + "=" + WebUtility.UrlEncode(item.Value);
                }
            }
            
            
            string custquery = $"AKtype=select&AKisProc={isproc.ToLower()}&AKmySQLQuery2={WebUtility.UrlEncode(querry) + requestparams}";
            custquery = EncryptDecryptQueryStringController.Encrypt(custquery, "<query-string-key>");
            custquery = rssUrl + custquery;
            var ds = new DataSet();
            try
            {
                ds.ReadXml(custquery);
            }
            catch (Exception exc)
            {
                // One occurrence and a single mail per episode (consecutive failures appear as one, to the management mailbox).
                var genre = exc.GetType().FullName;
                // The gate key joins the exception type and the full encrypted URL, so each
                // distinct query and error type forms its own episode.
                if (EmbeddedQueryErrorGate.ShouldLog(genre + "|" + custquery, out long echecsAbsorbes))
                {
                    var absorbesTexte = echecsAbsorbes > 0 ? $" ({echecsAbsorbes} échec(s) identique(s) non remonté(s) depuis la trace précédente)" : string.Empty;
                    ErrorController.ManagedMailError(exc, rssUrl + "<rssUrl  rss_query>   " + custquery + absorbesTexte);
                }
                return null;
            }

            return ds;
        }

        public static DataTable GetDataTable(string rssUrl, string isproc, string querry, Dictionary<string, string> parameters = null)
        {
            DataSet ds = GetDataSet(rssUrl, isproc, querry, parameters);
            return ds != null ? SelectItemTable(ds) : null;
        }

        /// <summary>
        /// Reponse RSS standard : la query est rangee dans <c>DynamicQuery</c>,
        /// l'element d'attribution eventuel dans <c>attribution</c>.
        /// </summary>
        public static DataTable SelectItemTable(DataSet ds)
        {
            // Returns null for a null set; otherwise a table, possibly an empty new one.
            if (ds == null)
            {
                return null;
            }
            if (ds.Tables.Contains(ItemTableName))
            {
                return ds.Tables[ItemTableName];
            }
            // Compatibilite : ancien aspx sans table nommee.
            return ds.Tables.Count > 2 ? ds.Tables[2] : new DataTable();
        }

        /// <summary>
        /// Contenu généré dynamic à partir d une url
        /// Data base
        /// </summary>
        public sealed class GridFeed
        {
            public DataTable Rows { get; set; }

            /// <summary>
            /// Attribution du catalogue (DynamicQuery.attribution) ; vide sur les formats
            /// non identifiés.
            /// </summary>
            public string Attribution { get; set; } = string.Empty;
        }

        /// <summary>
        /// Never returns null. On failure, Rows is null and Attribution stays empty. Rows can also
        /// be an empty table when the XML has no item table.
        /// </summary>
        public static async Task<GridFeed> GetGridFeedFromUrlAsync(string url)
        {
            var feed = new GridFeed();
            try
            {
                DataSet ds;
                string imodXml = await _texteClient.GetStringAsync(url).ConfigureAwait(false);

                ds = new DataSet();
                using (var sr = new StringReader(imodXml))
                {
                    using (XmlReader reader = XmlReader.Create(sr))
                    {
                        ds.ReadXml(reader);

                        //Attribution de l'element DynamicQuery.
                        feed.Rows = SelectItemTable(ds);
                        if (ds.Tables.Contains(HeaderTableName))
                        {
                            var header = ds.Tables[HeaderTableName];
                            if (header.Rows.Count > 0 && header.Columns.Contains(AttributionElement))
                            {
                                var raw = header.Rows[0][AttributionElement];
                                // Both DBNull and null become an empty string.
                                feed.Attribution = raw == DBNull.Value ? string.Empty : raw?.ToString() ?? string.Empty;
                            }
                        }
                    }
                }

                return feed;
            }
            catch (Exception exc)
            {
                // One occurrence and a single mail per episode (consecutive failures appear as one, to the management mailbox).
                var genre = exc.GetType().FullName;
                if (GridFeedErrorGate.ShouldLog(genre + "|" + url, out long echecsAbsorbes))
                {
                    var absorbesTexte = echecsAbsorbes > 0 ? $" ({echecsAbsorbes} échec(s) identique(s) non remonté(s) depuis la trace précédente)" : string.Empty;
                    ErrorController.ManagedMailError(exc, "GetGridFeedFromUrlAsync <url> " + url + absorbesTexte);
                }
                feed.Rows = null;
                return feed;
            }
        }

        /// <summary>
        /// Outcome of a read of the <c>.Text</c> source of the catalog : the HTTP status
        /// reached, the text returned on success, and the reason when no text was obtained.
        /// </summary>
        public sealed class CatalogTextResult
        {
            /// <summary>Transport outcome or HTTP status, 0 = no response at all.</summary>
            public const int NoResponse = 0;

            /// <summary>
            /// A non-success status discards any text given, so HasText is true only for a 2xx
            /// status with a non-empty body.
            /// </summary>
            public CatalogTextResult(int httpStatus, string text)
            {
                HttpStatus = httpStatus;
                Text = IsSuccess(httpStatus) ? text ?? string.Empty : string.Empty;
                FailureMotif = DescribeFailure(httpStatus, Text);
            }

            /// <summary>Status reached upstream, or NoResponse when it never answered.</summary>
            public int HttpStatus { get; }

            /// <summary>Payload word for word, empty unless the status is a success.</summary>
            public string Text { get; }

            /// <summary>True when a payload was obtained.</summary>
            public bool HasText => FailureMotif == null;

            /// <summary>
            /// Why no payload was obtained, null when it was : no response, route 404,
            /// any other error status, or empty response.
            /// </summary>
            public string FailureMotif { get; }

            /// <summary>
            /// Why the read did not yield a payload, null when it did. A 404 is named as a missing
            /// catalogue route, the other error statuses carry their code, and an empty successful
            /// response is reported as such.
            /// </summary>
            public static string DescribeFailure(int httpStatus, string text)
            {
                if (httpStatus == NoResponse)
                    return "aucune reponse du serveur (reseau, delai ou exception)";
                // Checked before the generic error case, so 404 gets its own message.
                if (httpStatus == 404)
                    return "route absente (HTTP 404) — le serveur ne porte pas le catalogue de sources (serveur legacy ?)";
                if (!IsSuccess(httpStatus))
                    return "erreur serveur (HTTP " + httpStatus + ")";
                return string.IsNullOrEmpty(text) ? "source muette (reponse vide)" : null;
            }

            /// <summary>
            /// Traces the outcome of this read — once per URL and per motif :
            /// later identical outcomes for the same URL are not traced again,
            /// and a successful read clears the URL so that a new failure is traced.
            /// </summary>
            public void TraceOnce(string origin, string url)
            {
                // A null URL shares the empty-string key with other null URLs.
                var key = url ?? string.Empty;
                if (HasText)
                {
                    _lastTracedMotifByUrl.TryRemove(key, out _);
                    return;
                }

                string previous = null;
                // The exchange is atomic per key. Two threads hitting the same new motif at once
                // may both see previous as null and both trace.
                _lastTracedMotifByUrl.AddOrUpdate(key, FailureMotif, (_, old) => { previous = old; return FailureMotif; });
                if (previous == FailureMotif)
                    return;

                // Only the first occurrence of a motif is traced, and so is each change of motif.
                // For example 404, 404, 500 traces twice.
                TracerLog.WriteLogInfo($"[A-AVA-230] {origin} : texte du catalogue NON resolu — {FailureMotif} — url='{url}'");
            }

            static bool IsSuccess(int httpStatus) => httpStatus >= 200 && httpStatus <= 299;

            static readonly ConcurrentDictionary<string, string> _lastTracedMotifByUrl = new ConcurrentDictionary<string, string>();
        }

        //Client dedie au catalogue : deadline courte (15 s), embarque le PlayerAuthHandler.
        readonly static HttpClient _texteClient = new HttpClient(new PlayerAuthHandler
        {
            InnerHandler = new HttpClientHandler()
        })
        {
            // Shared by the grid feed and catalogue reads, so both are bounded by 15 seconds and
            // both go through the player auth handler.
            Timeout = TimeSpan.FromSeconds(15)
        };

        /// <summary>Building of the catalog read URLs.</summary>
        public static class CatalogUrls
        {
            /// <summary>Normalized payload of the source.</summary>
            public static string Data(string serverRoot, string screenPath, string widgetId)
                => $"{serverRoot}api/screen/datasource?path={Encode(screenPath)}&w={Encode(widgetId)}";

            /// <summary>
            /// The <c>.Text</c> payload of the source.
            /// </summary>
            public static string Text(string serverRoot, string screenPath, string widgetId)
                => $"{serverRoot}api/screen/text?path={Encode(screenPath)}&w={Encode(widgetId)}";

            /// <summary>A catalog URL may only be built out of a root and a source identified.</summary>
            public static bool CanBuild(string serverRoot, string screenPath, string widgetId)
                => !string.IsNullOrWhiteSpace(serverRoot)
                && !string.IsNullOrWhiteSpace(screenPath)
                && !string.IsNullOrWhiteSpace(widgetId);

            static string Encode(string v) => WebUtility.UrlEncode(v ?? string.Empty);
        }

        /// <summary>
        /// <c>.Text</c> source of the widget : reads the URL and returns the status reached
        /// and, on success, the text ; on any exception, a result with no response.
        /// </summary>
        public static async Task<CatalogTextResult> GetCatalogTextAsync(string url)
        {
            try
            {
                //GetAsync explicite : le statut est lu avant le corps, pour distinguer
                //un amont en erreur d'une reponse vide.
                using (var response = await _texteClient.GetAsync(url).ConfigureAwait(false))
                {
                    // The body of an error response is never read; the status alone is used.
                    var text = response.IsSuccessStatusCode
                        ? await response.Content.ReadAsStringAsync().ConfigureAwait(false)
                        : null;
                    return new CatalogTextResult((int)response.StatusCode, text);
                }
            }
            catch (Exception exc)
            {
                // One occurrence and a single mail per episode (consecutive failures appear as one, to the management mailbox).
                var genre = exc.GetType().FullName;
                if (CatalogTextErrorGate.ShouldLog(genre + "|" + url, out long echecsAbsorbes))
                {
                    var absorbesTexte = echecsAbsorbes > 0 ? $" ({echecsAbsorbes} échec(s) identique(s) non remonté(s) depuis la trace précédente)" : string.Empty;
                    ErrorController.ManagedMailError(exc, "GetCatalogTextAsync <url> " + url + absorbesTexte);
                }
                // Timeouts and transport errors are folded into NoResponse, which DescribeFailure
                // reports as no reply from the server.
                return new CatalogTextResult(CatalogTextResult.NoResponse, null);
            }
        }

        /// <summary>
        /// Log-and-mail gate of the catalog-text read
        /// (<see cref="GetCatalogTextAsync"/>) : one occurrence and one mail per
        /// episode.
        /// </summary>
        internal static readonly EpisodeLogGate CatalogTextErrorGate = new EpisodeLogGate();

        public static async Task<DataTable> GetDataTableAsync(string rssUrl, string isproc, string querry, Dictionary<string, string> parameters = null)
        {
            // The synchronous XML fetch runs on the thread pool to keep the caller from blocking.
            // Context capture is not disabled here.
            DataSet ds = await Task.Run(()=> GetDataSet(rssUrl, isproc, querry, parameters));
            return ds != null ? SelectItemTable(ds) : null;
        }
    }
}
