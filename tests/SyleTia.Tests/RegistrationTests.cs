/*
 * Runs the registration widget end to end on the player screen against a loopback server and a
 * loopback printer. Touching a task button must insert a ticket and print it, take the identity
 * from an eID card, cache the spoken ticket sentence, or ask for a prompted field.
 * TouchFirstTaskAsync shows the widget with two tasks and answers each server path with canned
 * JSON, a black ticket PNG or a silent WAV. It then touches the button for task 1 and waits for
 * the print job before collecting the insertion request and the request log.
 */
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using Avalonia.Controls;
using Avalonia.VisualTree;
using SkiaSharp;

namespace SyleTia.Tests;

public class RegistrationTests
{
    /// <summary>
    /// Shows the kiosk layout's <c>inscriptionbasic</c> widget on the player's screen, touches its first task
    /// button, and returns the ticket insertion the loopback server received, the bytes the loopback printer got and
    /// the requests the server received by the time <paramref name="until"/> holds.
    /// </summary>
    private static async Task<(JsonElement Insert, byte[] Printed, List<string> Requests)> TouchFirstTaskAsync(
        bool eidRequired = false, string tellerMode = "Never", Func<bool> until = null)
    {
        // The printer accepts one connection, and its read task ends only when the print manager
        // closes the socket.
        var printer = new TcpListener(IPAddress.Loopback, 0);
        printer.Start();
        Task<byte[]> printed = Task.Run(async () =>
        {
            using TcpClient client = await printer.AcceptTcpClientAsync();
            using var ms = new MemoryStream();
            await client.GetStream().CopyToAsync(ms);
            return ms.ToArray();
        });
        // An all-black 576 by 16 ticket, so the printed raster carries 72 bytes for each of its 16
        // rows.
        using var bitmap = new SKBitmap(576, 16);
        bitmap.Erase(SKColors.Black);
        byte[] ticketPng = bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray();
        // A WAV of silence, as the stand-in's HandlerAudio answers.
        byte[] wav = new byte[1044];
        // Only the RIFF and WAVEfmt markers are written; every other byte, including the size
        // fields, stays zero.
        Encoding.ASCII.GetBytes("RIFF").CopyTo(wav, 0);
        Encoding.ASCII.GetBytes("WAVEfmt ").CopyTo(wav, 8);
        // As the server stand-in answers (Kiosk.cs): open site, two tasks, ticket A001, the ticket's PNG, the voice.
        await using var screen = await PlayerScreen.ShowAsync(
            "<uc:widget id=\"inscription1\" type=\"inscriptionbasic\" allowselectionconfirmbox=\"NEVER\" cardmanagement=\"eid\" tickettellermode=\"" + tellerMode + "\"></uc:widget>",
            "LNG=FR&lstTaches=1,2",
            (path, _) => path.Contains("/HandlerTicket.ashx") ? (200, ticketPng) : path.Contains("/HandlerAudio.ashx?TextToSpeak=") ? (200, wav) : (200, Encoding.UTF8.GetBytes(
                path.Contains("/kiosk/checkHorraireSite/") ? "true"
                : path.Contains("/kiosk/ListTache/") ? "[{\"IDTache\":1,\"IDFCompte\":1,\"Libelle\":\"Accueil\",\"Code_Tache\":\"A\",\"Infos\":\"\",\"Statut_Tache\":1,\"Type_Tache\":1},"
                    + "{\"IDTache\":2,\"IDFCompte\":1,\"Libelle\":\"État civil\",\"Code_Tache\":\"B\",\"Infos\":\"\",\"Statut_Tache\":1,\"Type_Tache\":2}]"
                : path.Contains("/kiosk/ListTypeTache2/") ? "[]"
                : path.EndsWith("/CalledTicket/InsertInscription") ? "{\"IDInscription\":1001,\"NumTicket\":\"A001\"}"
                : "null")),
            s =>
            {
                s.IsEidRequired = eidRequired;
                s.PrinterTransport = "Tcp";
                s.PrinterTarget = "127.0.0.1:" + ((IPEndPoint)printer.LocalEndpoint).Port;
            });
        try
        {
            // The task button is found by its DataRow command parameter with IDTache 1, not by its
            // caption.
            var task = await screen.WaitForAsync(w => PlayerScreen.Find<Button>(w).FirstOrDefault(b => b.CommandParameter is DataRow row && row["IDTache"].ToString() == "1"));
            await screen.TouchAsync(task);
            // WaitForAsync returns the print task once it has finished and until, if given, holds;
            // the second await then takes the bytes.
            byte[] bytes = await await screen.WaitForAsync(_ => printed.IsCompleted && (until == null || until()) ? printed : null);
            // Exactly one insertion request must have reached the server, and its body is the JSON
            // returned to the caller.
            var (_, body) = Assert.Single(screen.Server.Received, r => r.Path.EndsWith("/CalledTicket/InsertInscription"));
            // Paths are unescaped so tests can match the ticket number inside a TextToSpeak query.
            return (JsonDocument.Parse(body).RootElement, bytes, screen.Server.Received.Select(r => Uri.UnescapeDataString(r.Path)).ToList());
        }
        finally
        {
            // Stopped in finally so the printer port is released even when a wait or an assertion
            // fails.
            printer.Stop();
        }
    }

    [Fact]
    public async Task TouchingATaskButton_InsertsATicketForThatTask_AndPrintsIt()
    {
        var (insert, printed, _) = await TouchFirstTaskAsync();

        Assert.Equal(1, insert.GetProperty("idTache").GetInt32());
        Assert.Equal(1, insert.GetProperty("idSite").GetInt32());
        Assert.Equal(new byte[] { 0x1B, 0x40 }, printed[..2]);
        // The printed output must exceed 576/8 × 16 = 1152 bytes, the size of the raster data for
        // the 16 black rows alone.
        Assert.True(printed.Length > 576 / 8 * 16, $"{printed.Length} bytes printed");
    }

    [Fact]
    public async Task WithAnEidCardInTheReader_TheTicketTakesTheCardsName()
    {
        string card = Path.Combine(Directory.CreateTempSubdirectory("syletia-eid").FullName, "card.json");
        // The card's identity JSON goes into a fresh temp folder, and the environment variable set
        // next points the card reading at that file.
        File.WriteAllText(card, "{\"identity\":{\"surname\":\"Peeters\",\"firstNames\":\"Jan\",\"nationalNr\":\"85073003328\"}}");
        Environment.SetEnvironmentVariable("EID_STANDIN_CARD", card);
        try
        {
            var (insert, _, _) = await TouchFirstTaskAsync(eidRequired: true);

            Assert.Equal("Peeters", insert.GetProperty("Nom").GetString());
            Assert.Equal("Jan", insert.GetProperty("Prenom").GetString());
            Assert.Equal("85073003328", insert.GetProperty("RefExterne").GetString());
        }
        finally
        {
            // Cleared in finally so later tests do not read the same card.
            Environment.SetEnvironmentVariable("EID_STANDIN_CARD", null);
        }
    }

    [Fact]
    public async Task TicketSpokenAlways_FetchesTheSentenceWithTheTicketNumber_IntoTheVoiceCache()
    {
        string voices() => Path.Combine(SyleTia.Classes.AppContextParams.VoicesFolder, "FR");
        // Counts as cached once the FR voice folder holds a .wav whose name contains the ticket
        // number A001.
        bool cached() => Directory.Exists(voices()) && Directory.GetFiles(voices(), "*A001*.wav").Length > 0;

        // Passing cached as until makes the helper wait for the voice file as well as for the
        // print.
        var (_, _, requests) = await TouchFirstTaskAsync(tellerMode: "Always", until: cached);

        Assert.Contains(requests, r => r.Contains("/HandlerAudio.ashx?TextToSpeak=") && r.Contains("A001"));
        Assert.True(cached());
    }

    [Fact]
    public async Task TouchingATaskWithAPromptTag_WithoutDataRequired_AsksForThatField()
    {
        // The task's infos carry one prompt tag, written without the optional data-Required attribute.
        string infos = "<i class=\\\"prompttagcmd\\\" data-FieldName=\\\"AK_Email\\\" data-FieldLabel=\\\"Email\\\" data-Type=\\\"Email\\\" data-TypeInput=\\\"Textbox\\\"></i>";
        // Each \\\" in infos becomes \" in the JSON answer, which decodes to a plain quote, so
        // Infos holds ordinary HTML attributes.
        await using var screen = await PlayerScreen.ShowAsync(
            "<uc:widget id=\"inscription1\" type=\"inscriptionbasic\" allowselectionconfirmbox=\"IFNECESSARY\"></uc:widget>",
            "LNG=FR&lstTaches=1",
            (path, _) => (200, Encoding.UTF8.GetBytes(
                path.Contains("/kiosk/checkHorraireSite/") ? "true"
                : path.Contains("/kiosk/ListTache/") ? "[{\"IDTache\":1,\"IDFCompte\":1,\"Libelle\":\"Accueil\",\"Code_Tache\":\"A\",\"Infos\":\"" + infos + "\",\"Statut_Tache\":1,\"Type_Tache\":1}]"
                : path.Contains("/kiosk/ListTypeTache2/") ? "[]"
                : "null")));

        var task = await screen.WaitForAsync(w => PlayerScreen.Find<Button>(w).FirstOrDefault(b => b.CommandParameter is DataRow row && row["IDTache"].ToString() == "1"));
        await screen.TouchAsync(task);
        // The field is searched in the overlay's displayed content as a TextBox whose ancestor is
        // tagged with the AK_Email prompt element; WaitForAsync repeats the search until it
        // returns one.
        var field = await screen.WaitForAsync(w => w.MainViewHost.BelvarioOverlay.ContenuAffiche?.GetVisualDescendants().OfType<TextBox>().FirstOrDefault(tb =>
            tb.GetVisualAncestors().OfType<Control>().Any(c => c.Tag is LorsaRo.DTO.Inscription.PromptElm { FieldName: "AK_Email" })));

        Assert.NotNull(field);
    }
}
