// Part of the server stand-in (see Program.cs): the screen widgets' requests (server time, weather,
// opening hours, catalogue texts and data sources, RSS tables and feeds, web pages, fonts, currency
// rates) answered from the data folder.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.WebUtilities;

namespace ServerStandIn;

/// <summary>What the screen widgets ask: server time, weather, opening hours, catalogue texts and
/// tables, the grid's RSS.ashx query, news feeds and fonts.</summary>
public static class Widgets
{
    /// <summary>Key text the player encrypts the RSS.ashx query string with.</summary>
    public const string DefaultRssKey = "<query-string-key>";

    public static void MapWidgets(this WebApplication app, DataStore data)
    {
        var inv = CultureInfo.InvariantCulture;

        app.MapGet("/GetServerTime.ashx", (bool? ToUniversalTime) =>
            Results.Text(ToUniversalTime == true
                ? DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", inv)
                : DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", inv)));

        // Forecast XML (weatherdata/location, weatherdata/forecast/time...) from weather/*.json:
        // the file whose GeonameId or Name matches; its days start today.
        app.MapGet("/httphandlers/HandlerMeteo.ashx", (string? Location, string? lng, string? GeonameId) =>
        {
            string city = (Location ?? string.Empty).Split(',')[0].Trim();
            var place = Directory.Exists(data.PathOf("weather"))
                ? Directory.GetFiles(data.PathOf("weather")!, "*.json").Select(f => data.Object("weather/" + Path.GetFileName(f)))
                    .FirstOrDefault(w => !string.IsNullOrWhiteSpace(GeonameId) ? w.S("GeonameId") == GeonameId.Trim()
                                         : string.Equals(w.S("Name"), city, StringComparison.OrdinalIgnoreCase))
                : null;
            if (place == null)
                return Results.Content(new XElement("error", new XElement("cod", 404), new XElement("message", "city not found")).ToString(), "text/xml", Encoding.UTF8, 404);
            DateTime today = DateTime.UtcNow.Date;
            var forecast = new XElement("forecast");
            int i = 0;
            foreach (var day in (place["Days"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                forecast.Add(new XElement("time", new XAttribute("day", today.AddDays(i++).ToString("yyyy-MM-dd", inv)),
                    new XElement("symbol", new XAttribute("number", day.I("Symbol")), new XAttribute("name", day.Loc("Condition", lng)), new XAttribute("var", day.S("Icon") ?? string.Empty)),
                    new XElement("precipitation", new XAttribute("value", day.D("PrecipitationMm").ToString(inv))),
                    new XElement("windSpeed", new XAttribute("mps", day.D("WindMps").ToString(inv))),
                    new XElement("temperature", new XAttribute("day", day.D("Temp").ToString(inv)), new XAttribute("min", day.D("Min").ToString(inv)), new XAttribute("max", day.D("Max").ToString(inv))),
                    new XElement("humidity", new XAttribute("value", day.I("Humidity")), new XAttribute("unit", "%"))));
            }
            var doc = new XElement("weatherdata",
                new XElement("location", new XElement("name", place.S("Name")), new XElement("country", place.S("Country")),
                    new XElement("location", new XAttribute("geobaseid", place.S("GeonameId") ?? string.Empty))),
                forecast);
            return Results.Content(doc.ToString(), "text/xml", Encoding.UTF8);
        });

        // Opening hours of the device's site, as the text the scroller shows.
        app.MapGet("/handlerhoraires.ashx", (string? DeviceIdentity, string? LNG) =>
        {
            var device = data.Items("devices.json").FirstOrDefault(d => Json.Immat(d.S("Immat")) == Json.Immat(DeviceIdentity) && Json.Immat(DeviceIdentity).Length > 0);
            var site = device == null ? null : data.Items("sites.json").FirstOrDefault(s => s.I("IDSite") == device.I("IDSite"));
            return site == null ? Results.NotFound() : Results.Text(Hours.Text(site, LNG));
        });

        // Catalogue of a screen: sources/{layout}/{widget}.txt (text) and .json (table).
        static string LayoutOf(string? path) => (path ?? string.Empty).Replace('\\', '/').TrimEnd('/').Split('/').Last();
        app.MapGet("/api/screen/text", (string? path, string? w) =>
        {
            string? text = Safe(w) ? data.Text("sources", LayoutOf(path), w + ".txt") : null;
            return text == null ? Results.NotFound() : Results.Text(text);
        });
        app.MapGet("/api/screen/datasource", (string? path, string? w) =>
        {
            var source = Safe(w) ? data.Read($"sources/{LayoutOf(path)}/{w}.json") : null;
            return source == null ? Results.NotFound() : Xml(DataSetXml(source, new XElement("source", $"{LayoutOf(path)}/{w}"), null));
        });

        // RSS.ashx?q=...: the grid's query, encrypted. It is not run: its FROM (or the procedure's
        // name) names a table of tables/, and its column list picks the columns shown.
        app.MapGet("/RSS.ashx", (string? q) =>
        {
            Dictionary<string, Microsoft.Extensions.Primitives.StringValues> query;
            try { query = QueryHelpers.ParseQuery(Decrypt(q ?? string.Empty, DefaultRssKey)); }
            catch (Exception e) when (e is FormatException or CryptographicException or ArgumentException) { return Results.BadRequest("undecryptable q"); }
            if (!string.Equals(query.GetValueOrDefault("AKtype").ToString(), "select", StringComparison.OrdinalIgnoreCase))
                return Results.BadRequest("AKtype=select only");
            string sql = query.GetValueOrDefault("AKmySQLQuery2").ToString();
            bool isProc = string.Equals(query.GetValueOrDefault("AKisProc").ToString(), "true", StringComparison.OrdinalIgnoreCase);
            var (table, columns, top) = ParseSelect(sql, isProc);
            var rows = table == null ? null : data.Read($"tables/{table}.json");
            if (rows == null)
                return Results.NotFound($"no table '{table}' in the data folder");
            var header = new XElement("query", sql);
            return Xml(DataSetXml(rows, header, columns, top));
        });

        // News feeds for the text scroller's newssource: feeds/{name}.json as RSS 2.0.
        app.MapGet("/feeds/{name}.rss", (string name) =>
        {
            var feed = Safe(name) ? data.Read($"feeds/{name}.json") : null;
            if (feed == null) return Results.NotFound();
            var channel = new XElement("channel", new XElement("title", feed.S("Title")), new XElement("link", feed.S("Link") ?? string.Empty), new XElement("description", feed.S("Description") ?? string.Empty));
            foreach (var item in (feed["Items"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                channel.Add(new XElement("item", new XElement("title", item.S("Title")), new XElement("description", item.S("Description") ?? string.Empty),
                    new XElement("pubDate", (item.Date("Date") ?? DateTime.UtcNow).ToUniversalTime().ToString("r", inv))));
            return Results.Content(new XElement("rss", new XAttribute("version", "2.0"), channel).ToString(), "application/rss+xml", Encoding.UTF8);
        });

        // Web pages for the web browser widget (type="iframe"): pages/{name}.html as it is.
        app.MapGet("/pages/{name}.html", (string name) =>
        {
            string? html = Safe(name) ? data.Text("pages", name + ".html") : null;
            return html == null ? Results.NotFound() : Results.Content(html, "text/html", Encoding.UTF8);
        });

        // Fonts: fonts/fonts.json lists the families; a face is listed only when its file is in
        // fonts/{compte}/ (compte 0 = shared by every account).
        IResult FontList(int compte)
        {
            var catalog = data.Object("fonts/fonts.json");
            var families = new JsonArray();
            foreach (var fam in (catalog["Families"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().Where(f => f.I("compte") == 0 || f.I("compte") == compte))
            {
                var faces = (fam["faces"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                    .Where(f => Safe(f.S("ttf")) && File.Exists(data.PathOf("fonts", fam.I("compte").ToString(), f.S("ttf"))))
                    .Select(f => f.DeepClone()).ToArray();
                if (faces.Length == 0) continue;
                var copy = (JsonObject)fam.DeepClone();
                copy["faces"] = new JsonArray(faces);
                families.Add(copy);
            }
            return Results.Json(new JsonObject { ["def"] = catalog.S("Default"), ["families"] = families });
        }
        IResult FontFile(int compte, string? f)
        {
            string? path = Safe(f) && Regex.IsMatch(f!, @"\.(ttf|otf|woff2)$", RegexOptions.IgnoreCase) ? data.PathOf("fonts", compte.ToString(), f) : null;
            return path != null && File.Exists(path) ? Results.File(path, f!.EndsWith(".otf", StringComparison.OrdinalIgnoreCase) ? "font/otf" : f.EndsWith(".woff2", StringComparison.OrdinalIgnoreCase) ? "font/woff2" : "font/ttf") : Results.NotFound();
        }
        app.MapGet("/api/Fonts/list", (int compte) => FontList(compte));
        app.MapGet("/api/Fonts/file", (int compte, string? f) => FontFile(compte, f));
        app.MapGet("/httphandlers/HandlerFonts.ashx", (string? @do, int compte, string? f) =>
            @do == "list" ? FontList(compte) : @do == "file" ? FontFile(compte, f) : Results.BadRequest());

        // ECB daily reference rates (the "devises" widget), for a player whose proxy setting
        // points here: only a proxy request (absolute URI in the request line) for the ECB host,
        // answered in the ECB's XML shape from rates.json ({"Date", "Rates": {"USD": 1.0842, ...}}).
        app.MapGet("/stats/eurofxref/eurofxref-daily.xml", (HttpContext ctx) =>
        {
            string raw = ctx.Features.Get<IHttpRequestFeature>()?.RawTarget ?? string.Empty;
            if (!raw.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || !string.Equals(ctx.Request.Host.Host, EcbHost, StringComparison.OrdinalIgnoreCase))
                return Results.NotFound();
            var file = data.Object("rates.json");
            var rates = file["Rates"] as JsonObject ?? new JsonObject();
            XNamespace gesmes = "http://www.gesmes.org/xml/2002-08-01", ns = "http://www.ecb.int/vocabulary/2002-08-01/eurofxref";
            var day = new XElement(ns + "Cube", new XAttribute("time", file.S("Date") ?? DateTime.UtcNow.ToString("yyyy-MM-dd", inv)));
            foreach (var rate in rates)
                day.Add(new XElement(ns + "Cube", new XAttribute("currency", rate.Key), new XAttribute("rate", rates.D(rate.Key).ToString(inv))));
            return Xml(new XElement(gesmes + "Envelope", new XAttribute(XNamespace.Xmlns + "gesmes", gesmes), new XAttribute("xmlns", ns.NamespaceName),
                new XElement(gesmes + "subject", "Reference rates"), new XElement(gesmes + "Sender", new XElement(gesmes + "name", "European Central Bank")),
                new XElement(ns + "Cube", day)));
        });
    }

    /// <summary>Host of the ECB rates feed the player's Devises widget reads (plain http).</summary>
    public const string EcbHost = "www.ecb.europa.eu";

    /// <summary>A plain name: letters, digits, '.', '_' and '-', no path.</summary>
    public static bool Safe(string? name) => !string.IsNullOrEmpty(name) && Regex.IsMatch(name, @"^[\w][\w.\- ]*$") && !name.Contains("..");

    private static IResult Xml(XElement root) => Results.Content(root.ToString(), "text/xml", Encoding.UTF8);

    /// <summary>
    /// Reverses the player's EncryptDecryptQueryStringController: URL-safe Base64 of IV + cipher,
    /// AES-256-CBC with the SHA-256 of the key text.
    /// </summary>
    public static string Decrypt(string q, string key)
    {
        string b64 = q.Replace('-', '+').Replace('_', '/');
        b64 = b64.PadRight(b64.Length + (4 - b64.Length % 4) % 4, '=');
        byte[] payload = Convert.FromBase64String(b64);
        using var aes = Aes.Create();
        aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
        return Encoding.UTF8.GetString(aes.DecryptCbc(payload.AsSpan(16), payload.AsSpan(0, 16)));
    }

    /// <summary>The table a SELECT reads (or a procedure's name), its column list (null for *) and its TOP.</summary>
    public static (string? Table, List<(string Source, string Name)>? Columns, int Top) ParseSelect(string sql, bool isProc)
    {
        static string Bare(string s) => s.Trim().Trim('[', ']', '"', '`').Split('.').Last().Trim('[', ']', '"', '`');
        if (isProc)
        {
            var proc = Regex.Match(sql, @"^\s*(?:exec(?:ute)?\s+)?(?<name>[\[\]\w.]+)", RegexOptions.IgnoreCase);
            return (proc.Success ? Bare(proc.Groups["name"].Value) : null, null, 0);
        }
        var m = Regex.Match(sql, @"^\s*select\s+(?:top\s*\(?\s*(?<top>\d+)\s*\)?\s+)?(?<cols>.+?)\s+from\s+(?<table>[\[\]\w.""`]+)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        if (!m.Success) return (null, null, 0);
        string table = Bare(m.Groups["table"].Value);
        int top = m.Groups["top"].Success ? int.Parse(m.Groups["top"].Value) : 0;
        string cols = m.Groups["cols"].Value.Trim();
        if (cols == "*") return (table, null, top);
        var columns = cols.Split(',').Select(c =>
        {
            var alias = Regex.Match(c, @"^(?<src>.+?)\s+(?:as\s+)?(?<alias>[\[\]\w""`]+)\s*$", RegexOptions.IgnoreCase);
            return alias.Success ? (Bare(alias.Groups["src"].Value), Bare(alias.Groups["alias"].Value)) : (Bare(c), Bare(c));
        }).ToList();
        return (Regex.IsMatch(table, @"^\w+$") ? table : null, columns, top);
    }

    /// <summary>
    /// The XML a DataSet reads back as the player expects: a DynamicQuery table (the query and the
    /// attribution) and an item table with the rows. <paramref name="source"/> is a JSON array of
    /// rows or {"Attribution": ..., "Rows": [...]}.
    /// </summary>
    public static XElement DataSetXml(JsonNode source, XElement header, List<(string Source, string Name)>? columns, int top = 0)
    {
        var rows = (source as JsonArray ?? source["Rows"] as JsonArray ?? new JsonArray()).OfType<JsonObject>();
        if (top > 0) rows = rows.Take(top);
        var head = new XElement("DynamicQuery", header);
        if (source is JsonObject o && o.S("Attribution") is string attribution)
            head.Add(new XElement("attribution", attribution));
        var root = new XElement("rss", head);
        foreach (var row in rows)
        {
            var item = new XElement("item");
            var pairs = columns != null
                ? columns.Select(c => (c.Name, row.FirstOrDefault(p => string.Equals(p.Key, c.Source, StringComparison.OrdinalIgnoreCase)).Value))
                : row.Select(p => (Name: p.Key, p.Value));
            foreach (var (name, value) in pairs)
                item.Add(new XElement(XmlConvert.EncodeLocalName(name), value?.ToString() ?? string.Empty));
            root.Add(item);
        }
        return root;
    }
}

/// <summary>A site's opening hours ("Hours": [{"Day": 1..7 (Monday..Sunday), "Open", "Close"}],
/// "Exceptions": [{"Date", "Open"?, "Close"?}]) and its time zone.</summary>
public static class Hours
{
    /// <summary>The site's local time of <paramref name="utc"/>, by default now.</summary>
    public static DateTime SiteNow(JsonObject site, DateTime? utc = null)
    {
        DateTime at = utc ?? DateTime.UtcNow;
        try { return TimeZoneInfo.ConvertTimeBySystemTimeZoneId(at, site.S("TimeZone") ?? "UTC"); }
        catch (TimeZoneNotFoundException) { return at; }
    }

    private static IEnumerable<(TimeSpan Open, TimeSpan Close)> Ranges(IEnumerable<JsonObject> rows) =>
        rows.Select(r => (Open: TimeSpan.TryParse(r.S("Open"), out var o) ? o : TimeSpan.Zero, Close: TimeSpan.TryParse(r.S("Close"), out var c) ? c : TimeSpan.Zero))
            .Where(r => r.Close > r.Open).OrderBy(r => r.Open);

    /// <summary>The ranges of one date: its exception if any, else its weekday's hours.</summary>
    public static List<(TimeSpan Open, TimeSpan Close)> Of(JsonObject site, DateTime date)
    {
        var exceptions = (site["Exceptions"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().Where(e => e.Date("Date")?.Date == date.Date).ToList();
        if (exceptions.Count > 0) return Ranges(exceptions).ToList();
        int day = date.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)date.DayOfWeek;
        return Ranges((site["Hours"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().Where(h => h.I("Day") == day)).ToList();
    }

    public static bool IsOpen(JsonObject site)
    {
        var now = SiteNow(site);
        return Of(site, now).Any(r => now.TimeOfDay >= r.Open && now.TimeOfDay < r.Close);
    }

    /// <summary>The week's hours, days with the same ranges grouped, then the exceptions of the next 14 days.</summary>
    public static string Text(JsonObject site, string? lng)
    {
        CultureInfo culture;
        try { culture = new CultureInfo(string.IsNullOrWhiteSpace(lng) ? "fr" : lng.ToLowerInvariant()); }
        catch (CultureNotFoundException) { culture = new CultureInfo("fr"); }
        bool fr = culture.TwoLetterISOLanguageName == "fr";
        string RangeText(List<(TimeSpan Open, TimeSpan Close)> r) => r.Count == 0 ? (fr ? "fermé" : "closed")
            : string.Join(", ", r.Select(x => $"{x.Open:hh\\:mm} - {x.Close:hh\\:mm}"));
        string DayName(int d) => culture.TextInfo.ToTitleCase(culture.DateTimeFormat.DayNames[d % 7]);

        var sb = new StringBuilder(fr ? "Horaires d'ouverture" : "Opening hours");
        var week = Enumerable.Range(1, 7).Select(d => (Day: d, Text: RangeText(Ranges((site["Hours"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().Where(h => h.I("Day") == d)).ToList()))).ToList();
        for (int i = 0; i < week.Count;)
        {
            int j = i;
            while (j + 1 < week.Count && week[j + 1].Text == week[i].Text) j++;
            sb.Append(Environment.NewLine).Append("- ").Append(DayName(week[i].Day));
            if (j > i) sb.Append(" - ").Append(DayName(week[j].Day));
            sb.Append(" : ").Append(week[i].Text);
            i = j + 1;
        }
        var today = SiteNow(site).Date;
        var upcoming = (site["Exceptions"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
            .Select(e => e.Date("Date")?.Date).Where(d => d >= today && d < today.AddDays(14)).Distinct().OrderBy(d => d).ToList();
        if (upcoming.Count > 0)
        {
            sb.Append(Environment.NewLine).Append(Environment.NewLine).Append(fr ? "Exceptions :" : "Exceptions:");
            foreach (var d in upcoming)
                sb.Append(Environment.NewLine).Append("- ").Append(d!.Value.ToString("D", culture)).Append(" : ").Append(RangeText(Of(site, d.Value)));
        }
        return sb.ToString();
    }
}
