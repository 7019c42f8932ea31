// Part of the server stand-in (see Program.cs): the kiosk and queue requests (tasks, opening check,
// ticket insertion, appointment confirmation, votes, queue lists, ticket image and voice) answered
// from the data folder.
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.WebUtilities;
using SkiaSharp;

namespace ServerStandIn;

/// <summary>
/// Queue and kiosk requests. The queue is inscriptions.json (tickets and appointments of every
/// site); tasks.json, tasktypes.json and counters.json describe what is served where.
/// Statuses are the player's: 13 waiting, 14 being served, 15 done, 16 absent, 51 appointment to
/// confirm, 56 called.
/// </summary>
public static class Kiosk
{
    private const int Waiting = 13, Serving = 14, Done = 15, ToConfirm = 51, Called = 56;
    private const string Tickets = "inscriptions.json";

    public static void MapKiosk(this WebApplication app, DataStore data)
    {
        JsonObject? SiteOf(int id) => data.Items("sites.json").FirstOrDefault(s => s.I("IDSite") == id);
        JsonObject? AccountOf(int id) => data.Items("accounts.json").FirstOrDefault(a => a.I("IDCompte") == id);
        JsonObject? TaskOf(int id) => data.Items("tasks.json").FirstOrDefault(t => t.I("IDTache") == id);
        bool Serves(JsonObject task, int site) => task["Sites"] is not JsonArray sites || sites.Any(s => s?.GetValue<int>() == site);
        // Tasks of an account served at a site, limited to the list given ("" = all).
        IEnumerable<JsonObject> TasksAt(int compte, int site, string? list)
        {
            var ids = Json.Ids(list);
            return data.Items("tasks.json").Where(t => (compte <= 0 || t.I("IDFCompte") == compte) && Serves(t, site) && (ids.Count == 0 || ids.Contains(t.I("IDTache"))));
        }
        IEnumerable<JsonObject> TicketsAt(int site) => data.Items(Tickets).Where(t => t.I("IDFSite") == site);
        JsonObject? CounterOf(int id) => data.Items("counters.json").FirstOrDefault(c => c.I("IDGuichet") == id);
        static string Minutes(int m) => m + " min";

        // ------------------------------------------------ tasks and parameters

        app.MapGet("/apinos/kiosk/checkHorraireSite/{compte:int}/{site:int}/{type:int}", (int compte, int site, int type) =>
        {
            var s = SiteOf(site);
            return Results.Json(s != null && s.I("IDCompte") == compte && Hours.IsOpen(s));
        });

        app.MapGet("/apinos/kiosk/ListTache/{compte:int}/{site:int}/{lng}/{taches?}", (int compte, int site, string lng, string? taches) =>
            Results.Json(TasksAt(compte, site, taches).Select(t => new
            {
                IDTache = t.I("IDTache"),
                IDFCompte = t.I("IDFCompte"),
                Libelle = t.Loc("Libelle", lng),
                Code_Tache = t.S("Code_Tache") ?? string.Empty,
                Infos = t.Loc("Infos", lng),
                Statut_Tache = t.I("Statut_Tache"),
                Type_Tache = t.I("Type_Tache"),
                Date_Creation = t.Date("Date_Creation"),
                Date_Modification = t.Date("Date_Modification"),
                Auteur = t.S("Auteur"),
                AmplitudeRDV = t.I("AmplitudeRDV"),
                AdditionalInfos = t.S("AdditionalInfos"),
                TaskProperties = t.S("TaskProperties"),
            })));

        app.MapGet("/apinos/kiosk/ListTypeTache2/{compte:int}/{site:int}/{lng}/{taches?}", (int compte, int site, string lng, string? taches) =>
        {
            var types = TasksAt(compte, site, taches).Select(t => t.I("Type_Tache")).Distinct().ToHashSet();
            return Results.Json(data.Items("tasktypes.json").Where(tt => types.Contains(tt.I("Type_Tache"))).Select(tt => new
            {
                Type_Tache = tt.I("Type_Tache"),
                TypeTache = tt.Loc("Label", lng),
                Lng = lng,
                IDFCompte = compte,
                IDFSite = site,
            }));
        });

        // Parameters of an account: "Params": {"name": value or {"FR": ..., "EN": ...}}.
        IResult Param(int compte, string name, string? lng)
        {
            var parameters = AccountOf(compte)?["Params"] as JsonObject;
            return parameters != null && parameters.ContainsKey(name) ? Results.Json(parameters.Loc(name, lng)) : Results.Content("null", "application/json");
        }
        app.MapGet("/apinos/kiosk/GetParam/{compte:int}/{name}", (int compte, string name) => Param(compte, name, null));
        app.MapGet("/apinos/kiosk/GetParam/{compte:int}/{name}/{lng}", (int compte, string name, string lng) => Param(compte, name, lng));

        app.MapGet("/apinos/kiosk/SetPrinterStatus/{compte:int}/{site:int}/{device:int}/{code:int}/{immat}", (int compte, int site, int device, int code, string immat) =>
        {
            var d = data.Items("devices.json").FirstOrDefault(x => x.I("IDDevice") == device && x.I("IDCompte") == compte && Json.Immat(x.S("Immat")) == Json.Immat(immat));
            if (d == null) return Results.Json(false);
            data.AppendLine("received/printer-status.jsonl", new JsonObject
            {
                ["AtUtc"] = DateTime.UtcNow.ToString("o"), ["IDCompte"] = compte, ["IDSite"] = site, ["IDDevice"] = device, ["Code"] = code, ["Immat"] = immat,
            });
            return Results.Json(true);
        });

        // ------------------------------------------------ tickets

        app.MapPost("/api/CalledTicket/InsertInscription", async (InsertQuery p, IHubContext<TicketsLiveHub> hub, PlayerRegistry players) =>
        {
            var task = TaskOf(p.idTache);
            if (task == null || !Serves(task, p.idSite))
                return Results.Json(new { IDInscription = 0L, NumTicket = (string?)null });
            var ticket = data.Update(Tickets, all =>
            {
                var list = all.OfType<JsonObject>().ToList();
                long id = list.Select(t => t.L("IDInscription")).DefaultIfEmpty(1000).Max() + 1;
                // Numbers run per task and site: the task's code and the last number given plus one (1 after 999).
                string code = task.S("Code_Tache") ?? string.Empty;
                int last = list.Where(t => t.I("IDTache") == p.idTache && t.I("IDFSite") == p.idSite)
                    .Select(t => t.S("NumTicket") ?? string.Empty)
                    .Select(n => n.StartsWith(code, StringComparison.OrdinalIgnoreCase) && int.TryParse(n[code.Length..], out int k) ? k : 0)
                    .DefaultIfEmpty(0).Max();
                int number = last % 999 + 1;
                var created = new JsonObject
                {
                    ["IDInscription"] = id,
                    ["IDFCompte"] = task.I("IDFCompte"),
                    ["IDFSite"] = p.idSite,
                    ["IDTache"] = p.idTache,
                    ["NumTicket"] = code + number.ToString("D3"),
                    ["Statut_Inscription"] = Waiting,
                    ["Type_Inscription"] = 1,
                    ["Date_RDV"] = DateTime.UtcNow.ToString("o"),
                    ["Date_Modification"] = DateTime.UtcNow.ToString("o"),
                    ["FullName"] = string.Join(" ", new[] { p.Prenom, p.Nom }.Where(s => !string.IsNullOrWhiteSpace(s))),
                    ["UserLNG"] = p.UserLNG,
                    ["Device"] = p.device,
                    ["Ip"] = p.ip,
                    ["RefExterne"] = p.RefExterne,
                    ["AddProp"] = p.addprop,
                    ["DataToParseIfNeeded"] = p.DataToParseIfNeeded,
                };
                all.Add(created);
                return created;
            });
            // Players of the site refresh their queue widgets on NEWTICKET.
            var sender = new { TicketID = ticket.L("IDInscription"), SiteID = p.idSite, CompteID = task.I("IDFCompte"), TaskID = p.idTache, KnownStatus = Waiting, Type = 1 };
            foreach (var player in players.Connected.Where(x => x.IDSite == p.idSite))
                await hub.Clients.Client(player.ConnectionId).SendAsync("AfficherMessage", player.TicketId,
                    new { MessageTitle = "NEWTICKET", MessageTexte = ticket.S("NumTicket"), MessageEnvoyeLe = DateTime.UtcNow, MessageExpediteur = sender });
            return Results.Json(new { IDInscription = ticket.L("IDInscription"), NumTicket = ticket.S("NumTicket") });
        });

        // An appointment (status 51) is confirmed by its code: it joins the queue (status 13).
        // 1 confirmed, -1 unknown code, -3 several appointments, 0 outside the confirmation window.
        app.MapGet("/apinos/kiosk/ConfirmRDV/{code}/{compte:int}/{site:int}", (string code, int compte, int site) =>
        {
            var (result, ticketId) = data.Update(Tickets, all =>
            {
                var found = all.OfType<JsonObject>().Where(t => t.I("IDFSite") == site && t.I("IDFCompte") == compte
                    && string.Equals(t.S("RDVCode"), code, StringComparison.OrdinalIgnoreCase)
                    && (t.I("Statut_Inscription") == ToConfirm || t.B("Confirmed"))).ToList();
                if (found.Count == 0) return (-1, 0L);
                if (found.Count > 1) return (-3, 0L);
                var rdv = found[0];
                // The window is the account's MinConfirmRDV..MaxConfirmRDV, in hours from the appointment.
                if (rdv.Date("Date_RDV") is DateTime at)
                {
                    var parameters = AccountOf(compte)?["Params"] as JsonObject;
                    double min = parameters?["MinConfirmRDV"] != null ? parameters.D("MinConfirmRDV") : -1, max = parameters?["MaxConfirmRDV"] != null ? parameters.D("MaxConfirmRDV") : 1;
                    var now = DateTime.UtcNow;
                    if (now < at.ToUniversalTime().AddHours(min) || now > at.ToUniversalTime().AddHours(max)) return (0, 0L);
                }
                if (rdv.I("Statut_Inscription") == ToConfirm)
                {
                    rdv["Statut_Inscription"] = Waiting;
                    rdv["Confirmed"] = true;
                    rdv["Date_Confirmation"] = DateTime.UtcNow.ToString("o");
                    rdv["Date_Modification"] = DateTime.UtcNow.ToString("o");
                }
                return (1, rdv.L("IDInscription"));
            });
            return Results.Json(new { CodeRetour = result, TicketID = ticketId });
        });

        app.MapPost("/api/InscriptionQualification/InsertInscription", (JsonObject survey) =>
        {
            survey["AtUtc"] = DateTime.UtcNow.ToString("o");
            data.AppendLine("received/qualifications.jsonl", survey);
            return Results.Json(true);
        });

        // ------------------------------------------------ queue widgets

        (int Wait, int Operation) Durations(JsonObject task, List<JsonObject> tickets)
        {
            var mine = tickets.Where(t => t.I("IDTache") == task.I("IDTache")).ToList();
            var waits = mine.Where(t => t.Date("Date_Reception_Agent") != null && t.Date("Date_RDV") != null)
                .Select(t => (t.Date("Date_Reception_Agent")!.Value - t.Date("Date_RDV")!.Value).TotalMinutes).ToList();
            var ops = mine.Where(t => t.Date("Date_Fin") != null && t.Date("Date_Reception_Agent") != null)
                .Select(t => (t.Date("Date_Fin")!.Value - t.Date("Date_Reception_Agent")!.Value).TotalMinutes).ToList();
            int op = ops.Count > 0 ? (int)Math.Round(ops.Average()) : task.I("AvgServiceMinutes");
            return (waits.Count > 0 ? (int)Math.Round(waits.Average()) : 0, op);
        }

        app.MapPost("/api/CalledTicket/StatParTachePublic", (StatQuery p) =>
        {
            var tickets = TicketsAt(p.IDSite).ToList();
            return Results.Json(TasksAt(p.IDCompte, p.IDSite, p.ListTaches).Select(t =>
            {
                var (wait, op) = Durations(t, tickets);
                return new { DureeOperationL = Minutes(op), DureeAttenteL = Minutes(wait), DureeOperation = (int?)op, DureeAttente = (int?)wait, IDFTache = (int?)t.I("IDTache"), lblTache = t.Loc("Libelle", p.Lng), Code_Tache = t.S("Code_Tache") };
            }));
        });

        // Expected wait: people waiting times the service duration, shared by the site's counters serving the task.
        app.MapPost("/api/CalledTicket/TempParTachePrevuPublic", (StatQuery p) =>
        {
            var tickets = TicketsAt(p.IDSite).ToList();
            var counters = data.Items("counters.json").Where(c => c.I("IDFSite") == p.IDSite).ToList();
            return Results.Json(TasksAt(p.IDCompte, p.IDSite, p.ListTaches).Select(t =>
            {
                var (_, op) = Durations(t, tickets);
                int serving = Math.Max(1, counters.Count(c => c["Tasks"] is not JsonArray ts || ts.Any(x => x?.GetValue<int>() == t.I("IDTache"))));
                int waiting = tickets.Count(x => x.I("IDTache") == t.I("IDTache") && x.I("Statut_Inscription") == Waiting);
                int expected = (int)Math.Ceiling(waiting * op / (double)serving);
                return new { DureeAttenteL = Minutes(expected), DureeAttente = (int?)expected, IDFTache = t.I("IDTache"), lblTache = t.Loc("Libelle", p.Lng), Code_Tache = t.S("Code_Tache"), DureeOperationL = Minutes(op), DureeOperation = (int?)op };
            }));
        });

        object Row(JsonObject t)
        {
            var counter = CounterOf(t.I("IDGuichet"));
            return new
            {
                IDInscription = t.L("IDInscription"),
                Date_RDV = t.Date("Date_RDV") ?? DateTime.MinValue,
                Date_Reception_Agent = t.Date("Date_Reception_Agent"),
                IDFSite = t.I("IDFSite"),
                Libelle_Guichet = counter.S("Libelle_Guichet"),
                NumTicket = t.S("NumTicket"),
                Code_Guichet = counter.S("Code_Guichet"),
                IDGuichet = t.I("IDGuichet"),
                IDTache = t.I("IDTache"),
                Date_Modification = t.Date("Date_Modification") ?? t.Date("Date_RDV") ?? DateTime.MinValue,
                FullName = t.S("FullName"),
                Statut_Inscription = t.I("Statut_Inscription"),
                Type_Inscription = t.I("Type_Inscription"),
                OtherCallingInfoProp = t.S("OtherCallingInfoProp"),
                LastCallDate = t.Date("LastCallDate") ?? t.Date("Date_Reception_Agent"),
                UserLNG = t.S("UserLNG"),
            };
        }
        IEnumerable<JsonObject> Filtered(QueueQuery p)
        {
            var tasks = Json.Ids(p.ListTaches);
            var counters = Json.Ids(p.Lstguichet);
            return TicketsAt(p.IDSite).Where(t => (tasks.Count == 0 || tasks.Contains(t.I("IDTache"))) && (counters.Count == 0 || t.I("IDGuichet") == 0 || counters.Contains(t.I("IDGuichet"))));
        }
        app.MapPost("/api/CalledTicket/SelectQueueWaitingFileVirtuelle", (QueueQuery p) =>
            Results.Json(Filtered(p).Where(t => t.I("Statut_Inscription") == Waiting).OrderBy(t => t.Date("Date_Confirmation") ?? t.Date("Date_RDV")).Select(Row)));
        app.MapPost("/api/CalledTicket/SelectQueueCalledFileVirtuelle", (QueueQuery p) =>
            Results.Json(Filtered(p).Where(t => t.I("Statut_Inscription") is Called or Serving).OrderByDescending(t => t.Date("LastCallDate") ?? t.Date("Date_Reception_Agent")).Select(Row)));
        // One row a counter: the last ticket it called.
        app.MapPost("/api/CalledTicket/SelectQueueCalledFileUnique", (QueueQuery p) =>
            Results.Json(Filtered(p).Where(t => t.I("IDGuichet") > 0 && t.I("Statut_Inscription") is Called or Serving or Done)
                .GroupBy(t => t.I("IDGuichet"))
                .Select(g => g.OrderByDescending(t => t.Date("LastCallDate") ?? t.Date("Date_Reception_Agent")).First())
                .Select(t => new
                {
                    IDInscription = t.I("IDInscription"),
                    Date_RDV = t.Date("Date_RDV"),
                    Date_Reception_Agent = t.Date("Date_Reception_Agent"),
                    IDFSite = t.I("IDFSite"),
                    Date_Fin = t.Date("Date_Fin"),
                    Libelle_Guichet = CounterOf(t.I("IDGuichet")).S("Libelle_Guichet"),
                    NumTicket = t.S("NumTicket"),
                    Code_Guichet = CounterOf(t.I("IDGuichet")).S("Code_Guichet"),
                    IDGuichet = t.I("IDGuichet"),
                    IDTache = t.I("IDTache"),
                    Date_Modification = t.Date("Date_Modification"),
                    FullName = t.S("FullName"),
                    Statut_Inscription = t.I("Statut_Inscription"),
                })));

        // ------------------------------------------------ ticket print

        // The lines printed on a ticket: account, site, task, number, date, people ahead.
        List<string>? TicketLines(long id, string? lng)
        {
            var ticket = data.Items(Tickets).FirstOrDefault(t => t.L("IDInscription") == id);
            if (ticket == null) return null;
            var task = TaskOf(ticket.I("IDTache"));
            var site = SiteOf(ticket.I("IDFSite"));
            int ahead = TicketsAt(ticket.I("IDFSite")).Count(t => t.I("IDTache") == ticket.I("IDTache") && t.I("Statut_Inscription") == Waiting && t.L("IDInscription") < id);
            bool fr = !string.Equals(lng, "EN", StringComparison.OrdinalIgnoreCase);
            var at = Hours.SiteNow(site, ticket.Date("Date_RDV")?.ToUniversalTime());
            return new List<string>
            {
                AccountOf(ticket.I("IDFCompte")).S("Name") ?? string.Empty,
                site.S("Name") ?? string.Empty,
                task.Loc("Libelle", lng),
                ticket.S("NumTicket") ?? string.Empty,
                at.ToString(fr ? "dd/MM/yyyy HH:mm" : "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
                fr ? $"Personnes avant vous : {ahead}" : $"People ahead of you: {ahead}",
            };
        }

        app.MapGet("/Ticket.aspx", (long IDInscription, string? LNG_public, int? widthmm) =>
        {
            var lines = TicketLines(IDInscription, LNG_public);
            if (lines == null) return Results.NotFound();
            string width = widthmm is int mm ? $"{mm}mm" : "72mm";
            var html = new StringBuilder($"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{WebUtility.HtmlEncode(lines[3])}</title></head>")
                .Append($"<body style=\"width:{width};margin:0;font-family:Arimo,sans-serif;text-align:center\">")
                .Append($"<div>{WebUtility.HtmlEncode(lines[0])}</div><div>{WebUtility.HtmlEncode(lines[1])}</div>")
                .Append($"<div style=\"font-size:1.4em\">{WebUtility.HtmlEncode(lines[2])}</div>")
                .Append($"<div id=\"numticket\" style=\"font-size:4em;font-weight:bold\">{WebUtility.HtmlEncode(lines[3])}</div>")
                .Append($"<div>{WebUtility.HtmlEncode(lines[4])}</div><div>{WebUtility.HtmlEncode(lines[5])}</div></body></html>");
            return Results.Content(html.ToString(), "text/html", Encoding.UTF8);
        });

        // PNG of the ticket page named by url (a Ticket.aspx address), drawn at 8 dots a millimetre.
        app.MapGet("/httphandlers/HandlerTicket.ashx", (string? url) =>
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || !uri.AbsolutePath.EndsWith("/Ticket.aspx", StringComparison.OrdinalIgnoreCase))
                return Results.BadRequest("url must be a Ticket.aspx address");
            var q = QueryHelpers.ParseQuery(uri.Query);
            long.TryParse(q.GetValueOrDefault("IDInscription"), out long id);
            var lines = TicketLines(id, q.GetValueOrDefault("LNG_public"));
            if (lines == null) return Results.NotFound();
            int mm = int.TryParse(q.GetValueOrDefault("widthmm"), out int w) ? w : 72;
            return Results.File(TicketPng(lines, mm * 8), "image/png");
        });

        // ------------------------------------------------ voice

        // WAV of the text spoken by espeak-ng with the account's voice settings ("Voice": {...});
        // signature=true adds the voiceSignature header (a hash of those settings).
        app.MapGet("/httphandlers/HandlerAudio.ashx", async (HttpContext ctx, string? TextToSpeak, string? VoiceLNG, int IDCompte, bool? signature) =>
        {
            var voice = AccountOf(IDCompte)?["Voice"] as JsonObject ?? new JsonObject();
            string lng = (VoiceLNG ?? "FR").ToLowerInvariant();
            if (signature == true)
                ctx.Response.Headers["voiceSignature"] = Signature(IDCompte, lng, voice);
            if (string.IsNullOrEmpty(TextToSpeak))
                return signature == true ? Results.Ok() : Results.BadRequest("TextToSpeak is empty");
            string wav = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N") + ".wav");
            try
            {
                var psi = new ProcessStartInfo("espeak-ng") { RedirectStandardError = true, RedirectStandardOutput = true };
                foreach (string a in new[] { "-v", voice.Loc("Voice", lng) is { Length: > 0 } v ? v : lng, "-s", (voice["VoiceRate"] != null ? voice.I("VoiceRate") : 160).ToString(),
                                             "-a", (voice["VoiceVolume"] != null ? voice.I("VoiceVolume") : 100).ToString(), "-w", wav, "--", TextToSpeak })
                    psi.ArgumentList.Add(a);
                using var process = Process.Start(psi)!;
                await process.WaitForExitAsync();
                if (process.ExitCode != 0 || !File.Exists(wav))
                    return Results.Problem("espeak-ng failed: " + await process.StandardError.ReadToEndAsync(), statusCode: 500);
                return Results.File(await File.ReadAllBytesAsync(wav), "audio/wav");
            }
            catch (System.ComponentModel.Win32Exception)
            {
                return Results.Problem("espeak-ng is not installed (Debian package espeak-ng)", statusCode: 503);
            }
            finally
            {
                File.Delete(wav);
            }
        });
    }

    /// <summary>16 lowercase hex characters of the SHA-256 of the voice settings written "key=value;..." in key order.</summary>
    private static string Signature(int compte, string lng, JsonObject voice)
    {
        var inputs = new SortedDictionary<string, string>(StringComparer.Ordinal)
        {
            ["IDCompte"] = compte.ToString(CultureInfo.InvariantCulture),
            ["Lng"] = lng,
        };
        foreach (var (key, value) in voice)
            inputs[key] = value is JsonObject ? voice.Loc(key, lng) : value?.ToString() ?? string.Empty;
        byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(string.Join(";", inputs.Select(p => p.Key + "=" + p.Value))));
        return Convert.ToHexStringLower(hash)[..16];
    }

    private static byte[] TicketPng(List<string> lines, int width)
    {
        var sizes = new[] { 24f, 24f, 34f, 110f, 24f, 24f };
        int height = 30 + (int)sizes.Sum(s => s * 1.4f) + 30;
        using var surface = SKSurface.Create(new SKImageInfo(width, height));
        var canvas = surface.Canvas;
        canvas.Clear(SKColors.White);
        using var paint = new SKPaint { Color = SKColors.Black, IsAntialias = true };
        float y = 30;
        for (int i = 0; i < lines.Count; i++)
        {
            using var font = new SKFont(SKTypeface.FromFamilyName(null, i == 3 ? SKFontStyle.Bold : SKFontStyle.Normal), sizes[i]);
            y += sizes[i] * 1.2f;
            canvas.DrawText(lines[i], width / 2f, y, SKTextAlign.Center, font, paint);
            y += sizes[i] * 0.2f;
        }
        using var image = surface.Snapshot();
        using var png = image.Encode(SKEncodedImageFormat.Png, 100);
        return png.ToArray();
    }

    private sealed record InsertQuery(int idTache, int idSite, string? device, string? ip, string? UserLNG, string? addprop,
        string? Nom, string? Prenom, string? RefExterne, string? DataToParseIfNeeded);
    private sealed record StatQuery(int IDSite, int IDCompte, string? ListTaches, string? Lstguichet, string? Lng);
    private sealed record QueueQuery(int IDSite, string? ListTaches, string? Lstguichet, string? Lng, int CacheDurationSeconds,
        bool displayBusyCounter, bool ModeFileUnique, string? options);
}
