// Stand-in for the player's management server: the back office that pairs devices, hands them
// their screens (HTML layouts), playlists, media, widget data and kiosk tickets, and pushes
// SignalR messages to them. It is not that server: it answers every request from the files of its
// data folder (--data DIR, default the data folder beside this project) and from the request
// itself, and keeps what players send under the data folder (received/). It listens on
// 127.0.0.1 only, on the port given at its start: --urls http://127.0.0.1:PORT.
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.SignalR;
using System.Text.RegularExpressions;
using ServerStandIn;

var builder = WebApplication.CreateBuilder(args);

string? urls = builder.Configuration["urls"];
if (string.IsNullOrWhiteSpace(urls))
{
    Console.Error.WriteLine("usage: ServerStandIn --urls http://127.0.0.1:PORT [--data DIR]");
    return 2;
}
foreach (string url in urls.Split(';', StringSplitOptions.RemoveEmptyEntries))
{
    if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || uri.Host != "127.0.0.1")
    {
        Console.Error.WriteLine($"ServerStandIn listens on 127.0.0.1 only, not on '{url}'.");
        return 2;
    }
}

var data = new DataStore(DataStore.Locate(builder.Configuration["data"]));
builder.Services.AddSingleton(data);
builder.Services.AddSingleton<PlayerRegistry>();
builder.Services.AddSignalR();
// Answers keep the property names of the data files and of the player's models (no camelCase).
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);

var app = builder.Build();
app.Logger.LogInformation("ServerStandIn on {Urls}, data folder {Data}", urls, data.Root);

// Some player calls are built as root + "/apinos/..." with a root that already ends in '/'.
app.Use((ctx, next) =>
{
    string? path = ctx.Request.Path.Value;
    if (path != null && path.Contains("//"))
        ctx.Request.Path = new PathString(Regex.Replace(path, "/{2,}", "/"));
    return next();
});
app.Use(async (ctx, next) =>
{
    await next();
    app.Logger.LogInformation("{Method} {Path}{Query} -> {Status}", ctx.Request.Method, ctx.Request.Path, ctx.Request.QueryString, ctx.Response.StatusCode);
});
app.UseRouting();

// ---------------------------------------------------------------- identity and pairing

JsonObject? DeviceByImmat(string? immat) =>
    string.IsNullOrEmpty(Json.Immat(immat)) ? null
    : data.Items("devices.json").FirstOrDefault(d => Json.Immat(d.S("Immat")) == Json.Immat(immat));
JsonObject? Account(int id) => data.Items("accounts.json").FirstOrDefault(a => a.I("IDCompte") == id);
JsonObject? Site(int id) => data.Items("sites.json").FirstOrDefault(s => s.I("IDSite") == id);

app.MapGet("/apinos/kiosk/GetDeviceInfo/{immat}", (string immat) =>
{
    var device = DeviceByImmat(immat);
    if (device == null)
        return Results.Content("null", "application/json");
    var account = Account(device.I("IDCompte"));
    var site = Site(device.I("IDSite"));
    return Results.Json(new
    {
        IDCompte = device.I("IDCompte"),
        IDSite = device.I("IDSite"),
        LibelleMateriel = device.S("LibelleMateriel"),
        CompteCountry = account.S("Country") ?? "FR",
        SiteCountry = site.S("Country") ?? account.S("Country") ?? "FR",
        TypeCompte = account.I("TypeCompte"),
        ModeDemo = account.B("ModeDemo"),
        AppUpdateURL = account.S("AppUpdateURL"),
        IDDevice = device.I("IDDevice"),
    });
});

// DoDeviceAssociation: the code typed on the player ("@1234") names a device record; a right code
// binds the player's immat to that record (and unbinds it from any other one).
app.MapGet("/httphandlers/handlerupdate.ashx", (HttpRequest req) =>
{
    string query = req.Query["Query"].ToString();
    if (query.Equals("DoDeviceAssociation", StringComparison.OrdinalIgnoreCase))
    {
        string immat = req.Query["deviceImmat"].ToString().Trim();
        string code = req.Query["deviceCode"].ToString().Trim().TrimStart('@');
        if (Json.Immat(immat).Length == 0 || code.Length == 0)
            return Results.Text("false");
        bool bound = data.Update("devices.json", devices =>
        {
            var target = devices.OfType<JsonObject>().FirstOrDefault(d =>
                string.Equals((d.S("PairingCode") ?? string.Empty).Trim().TrimStart('@'), code, StringComparison.OrdinalIgnoreCase));
            if (target == null) return false;
            foreach (var other in devices.OfType<JsonObject>().Where(d => d != target && Json.Immat(d.S("Immat")) == Json.Immat(immat)))
                other["Immat"] = null;
            target["Immat"] = immat;
            target["PairedAtUtc"] = DateTime.UtcNow.ToString("o");
            return true;
        });
        app.Logger.LogInformation("DoDeviceAssociation immat={Immat} code={Code} -> {Bound}", immat, code, bound);
        return Results.Text(bound ? "true" : "false");
    }
    if (query.Equals("GetIDCompteFromImmatDevice", StringComparison.OrdinalIgnoreCase))
    {
        int compte = DeviceByImmat(req.Query["ImmatDevice"])?.I("IDCompte") ?? 0;
        return req.Query["json"] == "true" ? Results.Json(compte) : Results.Text(compte.ToString());
    }
    return Results.BadRequest("unknown Query");
});

app.MapGet("/api/IZServer/Version", () => Results.Json(data.Object("server.json").S("Version") ?? "stand-in"));

// ---------------------------------------------------------------- screens

app.MapPost("/api/CalledTicket/GetPublicScreenList", (ScreenQuery p, HttpRequest req) =>
{
    // "{ServerRoot}" in a layout or its properties becomes this server's root as the player reached it.
    string root = $"{req.Scheme}://{req.Host}/";
    var device = DeviceByImmat(p.DeviceIdentity);
    if (device == null)
        return Results.Json(new[] { new ScreenAnswer(string.Empty, "||NFDKO") });
    var screens = (device["Screens"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
        .Where(s => !string.IsNullOrWhiteSpace(s.S("Layout"))).ToList();
    if (screens.Count == 0)
        return Results.Json(new[] { new ScreenAnswer(string.Empty, "||ERRKO") });

    ScreenAnswer Build(JsonObject screen)
    {
        string name = screen.S("Layout")!;
        int duration = Math.Max(1, screen.I("Duration"));
        var props = new List<string>
        {
            "InterfaceName=" + Uri.EscapeDataString(name),
            $"MB_ScreenPath=/{device.I("IDCompte")}/layouts/{Uri.EscapeDataString(name)}",
            "DEx_ScreenDuration=" + duration,
        };
        string? own = data.Text("layouts", name + ".properties")?.Trim().TrimStart('?').Replace("{ServerRoot}", root);
        if (!string.IsNullOrEmpty(own)) props.Add(own.Replace("\r", string.Empty).Replace("\n", "&"));
        props.AddRange((device["Commands"] as JsonArray ?? new JsonArray()).Select(c => c?.ToString() ?? string.Empty).Where(c => c.Length > 0));
        string? html = data.Text("layouts", name + ".html");
        string content = html == null ? name + "||NFDKO" : p.AddHTML ? html.Replace("{ServerRoot}", root) : string.Empty;
        return new ScreenAnswer(string.Join("&", props), content);
    }

    // The buffer call asks for the screens to come, to download their media ahead.
    if (p.BufferScreenNB > 0)
        return Results.Json(screens.Take(p.BufferScreenNB.Value).Select(Build));
    // Otherwise the screen of the moment: the device's screens take turns, each for its Duration.
    int total = screens.Sum(s => Math.Max(1, s.I("Duration")));
    long t = DateTimeOffset.UtcNow.ToUnixTimeSeconds() % total;
    foreach (var screen in screens)
    {
        t -= Math.Max(1, screen.I("Duration"));
        if (t < 0) return Results.Json(new[] { Build(screen) });
    }
    return Results.Json(new[] { Build(screens[0]) });
});

app.MapPost("/api/CalledTicket/GetMediaElementList", (MediaQuery p) =>
{
    var wanted = (p.plids ?? System.Array.Empty<int>()).ToList();
    var lists = data.Items("playlists.json")
        .Where(l => wanted.Contains(l.I("Id")) && (p.idcompte <= 0 || l.I("IDCompte") == p.idcompte))
        .OrderBy(l => wanted.IndexOf(l.I("Id")));
    var answer = new List<JsonObject>();
    foreach (var list in lists)
    {
        short order = 0;
        foreach (var item in (list["Items"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
        {
            // A file of the media folder is served by HandlerDownload.ashx; a Url is given as it is.
            string? file = item.S("File");
            string src = file != null ? "HandlerDownload.ashx?FilePath=" + Uri.EscapeDataString(file) : item.S("Url") ?? string.Empty;
            string type = item.S("Type") ?? (file != null ? DataStore.ContentType(file) : "text/html");
            string scaling = item.S("Scaling") ?? "uniform";
            answer.Add(new JsonObject
            {
                ["0"] = new JsonObject { ["src"] = src, ["type"] = type },
                ["config"] = new JsonObject
                {
                    ["id"] = item.S("Id") ?? $"{list.I("Id")}-{order}",
                    ["belvarioScaling"] = scaling,
                    ["title"] = item.S("Title") ?? Path.GetFileName(file ?? src),
                    ["desc"] = item.S("Description") ?? string.Empty,
                    ["annotation"] = item.S("Annotation") ?? string.Empty,
                    ["width"] = p.width,
                    ["height"] = p.height,
                    ["poster"] = item.S("Poster"),
                    ["duration"] = item.D("Duration"),
                    ["imageScaling"] = scaling,
                    ["videoScaling"] = scaling,
                    ["volume"] = item.D("Volume"),
                    ["ordering"] = order++,
                },
            });
        }
    }
    return Results.Json(answer);
});

// Files of the media folder, by path (HandlerDownload) or image name (HandlerImg); HEAD gives
// Content-Length and Last-Modified, which the player compares with its copy.
IResult Media(string? rel)
{
    string? path = data.PathOf("media", rel);
    return path != null && File.Exists(path)
        ? Results.File(path, DataStore.ContentType(path), lastModified: File.GetLastWriteTimeUtc(path), enableRangeProcessing: true)
        : Results.NotFound();
}
app.MapMethods("/HandlerDownload.ashx", new[] { "GET", "HEAD" }, (HttpRequest req) => Media(req.Query["FilePath"]));
app.MapMethods("/httphandlers/HandlerImg.ashx", new[] { "GET", "HEAD" }, (HttpRequest req) => Media(req.Query["img"]));

app.MapGet("/HandlerFlagMediaPlayed.ashx", (HttpRequest req) =>
{
    var line = new JsonObject { ["AtUtc"] = DateTime.UtcNow.ToString("o") };
    foreach (var key in new[] { "DeviceIdentity", "ControlName", "FileUrl", "FileTitle", "FileInfo", "FileID" })
        line[key] = req.Query[key].ToString();
    data.AppendLine("received/media-played.jsonl", line);
    return Results.Text("OK");
});

app.MapPost("/api/CalledTicket/UploadScreenShotFile", (ScreenShot p) =>
{
    if (p.f == null || p.f.Length == 0)
        return Results.BadRequest();
    string name = Path.GetFileName(p.fileName ?? string.Empty);
    if (name.Length == 0) name = $"screenshot-{DateTime.UtcNow:yyyyMMddHHmmss}.png";
    return Results.Json(data.SaveBytes($"received/screenshots/{p.idcompte}/{name}", p.f));
});

// ---------------------------------------------------------------- real time

app.MapGet("/api/realtime/kind", () => Results.Json(new { kind = "core", hub = "TicketsLiveHub", path = "/signalr" }));
app.MapHub<TicketsLiveHub>("/signalr");

// Sends AfficherMessage(ticketid, DevicesMessage) to the connected players (to one immat when given).
app.MapPost("/standin/send", async (OutgoingMessage m, PlayerRegistry players, IHubContext<TicketsLiveHub> hub) =>
{
    var targets = players.Connected.Where(p => m.Immat == null || Json.Immat(p.Immat) == Json.Immat(m.Immat)).ToList();
    var message = new { m.MessageTitle, m.MessageTexte, MessageEnvoyeLe = DateTime.UtcNow, m.MessageExpediteur };
    foreach (var player in targets)
        await hub.Clients.Client(player.ConnectionId).SendAsync("AfficherMessage", player.TicketId, message);
    return Results.Json(new { sent = targets.Count, to = targets.Select(t => t.Immat) });
});
app.MapGet("/standin/players", (PlayerRegistry players) => Results.Json(players.Connected));

app.MapPost("/apinos/kiosk/DeviceRequestResponse", (JsonObject response) =>
{
    string id = Regex.Replace(response.S("RequestId") ?? DateTime.UtcNow.ToString("yyyyMMddHHmmssfff"), @"[^\w.-]", "_");
    data.Save($"received/device-responses/{id}.json", response);
    return Results.Ok();
});

app.MapPost("/api/Device/RegisterRustDesk", (JsonObject registration) =>
{
    string immat = Json.Immat(registration.S("ImmatDevice"));
    // The remote-access password is not kept.
    if (registration.ContainsKey("RustDeskPassword")) registration["RustDeskPassword"] = "***";
    data.Save($"received/rustdesk/{(immat.Length > 0 ? immat : "unknown")}.json", registration);
    return Results.Ok(true);
});

app.MapWidgets(data);
app.MapKiosk(data);

app.Run();
return 0;

record ScreenQuery(string? queryString, int? TimerCheck, string? DeviceIdentity, string? MB_ScreenPath, int? BufferScreenNB,
    string? PlayerVersion, string? OSInfo, bool AddHTML = true, string? PreviewMode = null, int? idtpl = null);
record ScreenAnswer(string Properties, string Content);
record MediaQuery(int[]? plids, int idcompte, double width, double height, string? pl_version, bool isWebPreview);
record ScreenShot(byte[]? f, int idcompte, string? fileName, string? options);
record OutgoingMessage(string MessageTitle, string MessageTexte, JsonObject? MessageExpediteur, string? Immat);
