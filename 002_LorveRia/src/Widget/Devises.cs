/*
 * Provides euro exchange rates from the ECB daily XML feed, as either XmlDocument or
 * DevisesElement lists. The raw XML is held in the shared MemoryCache under one key for 10200
 * seconds. It is stored only after TryParseRates confirms it is a rate document. The async path
 * goes GetDevisesListAsync, GetDevisesAsync, then GetZalvarioDevises, which reads the cache or
 * fetches the feed. The sync GetDevises does the same with XmlDocument.Load. Unusable answers are
 * logged and become an empty document or list. GetAllRatesFor rebases the euro rates on another
 * currency.
 */
using LorveRia.Controller;
using LorveRia.Web;
using LorsaRo.DTO.DigitalSignage;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;

namespace LorveRia.Widget
{
    public class Devises
    {
        /// <summary>
        /// One feed address serves both the sync XmlDocument.Load path and the async ConnectionWeb
        /// path.
        /// </summary>
        readonly string webserviceDevises = "http://www.ecb.europa.eu/stats/eurofxref/eurofxref-daily.xml";

        /// <summary>Cache key of the ECB rates XML.</summary>
        private const string CacheKeyDevisesXml = "GetDevises_";

        public Devises()
        {

        }

        /// <summary>
        /// Cached rates XML, null when absent.
        /// </summary>
        private static string ReadCachedDevisesXml()
        {
            // A missing entry or a non-string value both give null, which callers treat as a cache
            // miss.
            return UseFullItems.GetCacheObject()[CacheKeyDevisesXml] as string;
        }

        /// <summary>
        /// Caches <paramref name="xml"/> only when it is an ECB rate response.
        /// </summary>
        private static bool WriteCachedDevisesXml(string xml)
        {
            // Validation comes before storage, so only parseable rate XML reaches the cache.
            // Empty, malformed or unexpected text returns false and leaves the cache unchanged.
            if (!TryParseRates(xml, out _, out _))
            {
                return false;
            }
            UseFullItems.GetCacheObject().Set(CacheKeyDevisesXml, xml, DateTimeOffset.Now.AddSeconds(10200.0));
            return true;
        }

        private static bool IsRatesDocument(XmlDocument doc)
        {
            // The rates are expected as children of the first child of the root's third child. An
            // out-of-range index yields null, which the null-conditional chain turns into "not a
            // rate document".
            XmlNodeList? rates = doc?.DocumentElement?.ChildNodes[2]?.ChildNodes[0]?.ChildNodes;
            if (rates == null || rates.Count == 0)
            {
                return false;
            }
            foreach (XmlNode node in rates)
            {
                // One child without both currency and rate attributes, or any non-element child,
                // rejects the whole document.
                if (node is not XmlElement element || !element.HasAttribute("currency") || !element.HasAttribute("rate"))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Parse an ECB payload, with a reason on why not.</summary>
        private static bool TryParseRates(string? xml, out XmlDocument? doc, out string reason)
        {
            doc = null;
            reason = string.Empty;
            // Blank input fails with an empty reason, which lets callers skip logging for an
            // answer already reported elsewhere.
            if (string.IsNullOrWhiteSpace(xml))
            {
                return false;
            }
            var parsed = new XmlDocument();
            try
            {
                parsed.LoadXml(xml);
            }
            catch (System.Xml.XmlException e)
            {
                reason = "réponse non-XML (" + e.Message + ")";
                return false;
            }
            if (!IsRatesDocument(parsed))
            {
                reason = "structure inattendue, ce n'est pas une réponse de taux BCE";
                return false;
            }
            doc = parsed;
            return true;
        }

        private async Task<XmlDocument> GetDevisesAsync()
        {
            // One place decides what counts as an answer
            if (TryParseRates(await GetZalvarioDevises(), out var parsed, out var reason))
            {
                return parsed!;
            }
            // An unusable answer gives an empty document
            if (!string.IsNullOrWhiteSpace(reason))
            {
                // An empty reason means GetZalvarioDevises returned an empty string, so nothing
                // more is logged here.
                TracerLog.WriteLogInfo("Devises.GetDevisesAsync : réponse ECB ignorée, " + reason);
            }
            return new XmlDocument();
        }

        /// <summary>Liste de devises EUR
        /// pour clients online</summary>
        /// <returns></returns>
        public async Task<List<DevisesElement>> GetDevisesListAsync()
        {
            var doc = await GetDevisesAsync();
            // The empty document returned on failure has no DocumentElement, so callers get an
            // empty list.
            if (doc?.DocumentElement == null)
            {
                return new List<DevisesElement>();
            }
            // Same node path that IsRatesDocument validated, so the indexes here are known to
            // resolve.
            var nodes = doc.DocumentElement.ChildNodes[2].ChildNodes[0].ChildNodes;


            var rates = new List<DevisesElement>();

            foreach (XmlNode node in nodes)
            {
                var code = node.Attributes["currency"].Value;
                // A rate that fails to parse is kept with value 0 instead of being dropped.
                double.TryParse(node.Attributes["rate"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double rate);
                rates.Add(new DevisesElement() { Code = code, Valeur = rate });
            }
            return rates.OrderBy(o => o.Code).ToList();
        }

        /// <summary>Changer la devise prise en référence
        /// pour clients online</summary>
        /// <param name="deviseref">Devise à prendre en référence</param>
        public async Task<List<DevisesElement>> GetDevisesListAsync(string deviseref)
        {
            var all = await GetDevisesListAsync();
            // ECB rates are already per euro, so a blank reference or "EUR" needs no conversion.
            if (string.IsNullOrWhiteSpace(deviseref) || deviseref == "EUR")
            {
                return all;
            }
            var dictRates = all.ToDictionary(d => d.Code, d => d.Valeur);
            // A reference currency absent from the feed also returns the euro-based list
            // unchanged. This check also keeps GetAllRatesFor from hitting a missing key.
            if (!dictRates.ContainsKey(deviseref))
            {
                return all;
            }
            return GetAllRatesFor(deviseref, dictRates).Select(kv => new DevisesElement { Code = kv.Key, Valeur = kv.Value }).OrderBy(o => o.Code).ToList();
        }

        /// <summary>Liste de devises EUR
        /// pour clients offline</summary>
        public XmlDocument GetDevises()
        {
            var doc = new XmlDocument();
            var cachedXml = ReadCachedDevisesXml();
            // On a cache miss, the feed is loaded synchronously, checked, and its OuterXml cached.
            // A load failure or wrong structure returns an empty document without caching.
            if (cachedXml == null)
            {
                try
                {
                    doc.Load(webserviceDevises);
                }
                catch (Exception ex)
                {
                    TracerLog.WriteLogInfo("Devises.GetDevises : réponse BCE inexploitable, ignorée (" + ex.Message + ")");
                    return new XmlDocument();
                }
                if (!IsRatesDocument(doc))
                {
                    TracerLog.WriteLogInfo("Devises.GetDevises : réponse BCE ignorée, structure inattendue, ce n'est pas une réponse de taux BCE");
                    return new XmlDocument();
                }
                WriteCachedDevisesXml(doc.OuterXml);
                return doc;
            }
            // The cached text is parsed again so that a fresh XmlDocument is returned.
            if (TryParseRates(cachedXml, out var parsed, out var reason))
            {
                return parsed!;
            }
            // Unusable cached content is ignored
            TracerLog.WriteLogInfo("Devises.GetDevises : contenu mémorisé inexploitable, ignoré, " + reason);
            return new XmlDocument();
        }

        public async Task<string> GetZalvarioDevises()
        {
            var cachedXml = ReadCachedDevisesXml();
            if (cachedXml != null)
            {
                return cachedXml;
            }
            // ConfigureAwait(false) lets the continuation run without the caller's synchronisation
            // context.
            var xml = await ConnectionWeb.ReadWebServiceAsStringAsync(webserviceDevises, false).ConfigureAwait(continueOnCapturedContext: false);
            // The fetched text is returned only if it passed validation and was cached. Otherwise
            // the caller receives an empty string.
            if (WriteCachedDevisesXml(xml))
            {
                return xml;
            }
            // Log what was received when it is not a rate response
            if (!string.IsNullOrWhiteSpace(xml))
            {
                TracerLog.WriteLogInfo("Devises.GetZalvarioDevises : réponse BCE ignorée, ce n'est pas une réponse de taux (" + xml.Length + " caractères)");
            }
            return string.Empty;
        }

        static readonly string[] ChoosableCurrencies = new[] { "EUR", "USD", "JPY", "CZK", "DKK", "GBP", "HUF", "PLN", "RON", "SEK", "CHF", "ISK", "NOK", "TRY", "AUD", "BRL", "CAD", "CNY", "HKD", "IDR", "ILS", "INR", "KRW", "MXN", "MYR", "NZD", "PHP", "SGD", "THB", "ZAR" };

        public string[] GetAllChosableCurrencies()
        {
            // A copy is returned so callers cannot change the shared static array.
            return (string[])ChoosableCurrencies.Clone();
        }

        public Dictionary<string, double> GetAllRatesFor(string source_currency, Dictionary<string, double> base_values_eur)
        {
            var result = new Dictionary<string, double>();
            // Each euro rate is divided by the source currency's rate, and EUR becomes 1 / rate.
            // With USD 1.10 and JPY 160 rebased on USD, EUR gives about 0.909 and JPY about
            // 145.45. The source currency itself is left out. It must be a key of the dictionary.
            var coeff = base_values_eur[source_currency];
            result.Add("EUR", 1 / coeff);
            foreach (var key in base_values_eur.Keys)
            {
                if (key == source_currency)
                    continue;
                result.Add(key, (base_values_eur[key] / coeff));
            }
            return result;
        }
    }
}
