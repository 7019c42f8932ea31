using System.Text;
using Avalonia.Platform;
using SyleTia.Classes.Helper;

namespace SyleTia.Tests;

public class FontSyncTests
{
    /// <summary>
    /// A real TTF from the app's assets, so the saved file can be compared byte for byte.
    /// </summary>
    private static Task<byte[]> ArimoBytes() => TestSetup.OnUi(() =>
    {
        using var stream = AssetLoader.Open(new Uri("avares://SyleTia/Assets/Fonts/Socle/arimo-400.ttf"));
        using var copy = new MemoryStream();
        stream.CopyTo(copy);
        return copy.ToArray();
    });

    [Fact]
    public async Task Sync_FetchesTheAccountsFontList_AndItsFiles()
    {
        byte[] ttf = await ArimoBytes();
        // Both routes answer only for compte=5, which the player sends because IDCompte is 5.
        using var server = new LoopbackServer((req, _, resp) => req.Url.AbsolutePath switch
        {
            "/api/Fonts/list" when req.QueryString["compte"] == "5" => (200, Encoding.UTF8.GetBytes(
                "{\"def\":\"Arimo\",\"families\":[{\"family\":\"Maison\",\"label\":\"Maison\",\"group\":\"sans\",\"stack\":\"Maison, sans-serif\","
                + "\"aliases\":[],\"compte\":5,\"faces\":[{\"weight\":400,\"italic\":false,\"ttf\":\"maison-400.ttf\"}]}]}")),
            "/api/Fonts/file" when req.QueryString["compte"] == "5" && req.QueryString["f"] == "maison-400.ttf" => (200, ttf),
            _ => (404, Array.Empty<byte>()),
        });
        TestSetup.UseSettings(server.Root, s => s.IDCompte = 5);

        // The count is the number of font files fetched.
        int downloaded = await PlayerFontSync.SyncAsync();

        Assert.Equal(1, downloaded);
        string fonts = Path.Combine(PlayerFontLoader.LocalConfigDataRoot(), "5", "fonts");
        // Files go under the account's folder (LocalConfigDataRoot/5/fonts), next to the saved
        // fonts.json list.
        Assert.Equal(ttf, File.ReadAllBytes(Path.Combine(fonts, "maison-400.ttf")));
        Assert.Contains("\"Maison\"", File.ReadAllText(Path.Combine(fonts, "fonts.json")));
    }

    [Fact]
    public async Task Sync_KeepsAFontAlreadyInTheDataFolder()
    {
        // No file route exists here, and the file check below rests on the absence of any request
        // for one.
        using var server = new LoopbackServer((req, _) => req.Url.AbsolutePath == "/api/Fonts/list"
            ? (200, "{\"families\":[{\"family\":\"Maison\",\"compte\":5,\"faces\":[{\"weight\":400,\"ttf\":\"maison-400.ttf\"}]}]}")
            : (404, ""));
        TestSetup.UseSettings(server.Root, s => s.IDCompte = 5);
        string fonts = Directory.CreateDirectory(Path.Combine(PlayerFontLoader.LocalConfigDataRoot(), "5", "fonts")).FullName;
        // Any content counts: a 3-byte file already in place is enough for the font not to be
        // fetched.
        File.WriteAllBytes(Path.Combine(fonts, "maison-400.ttf"), new byte[] { 1, 2, 3 });

        int downloaded = await PlayerFontSync.SyncAsync();

        Assert.Equal(0, downloaded);
        Assert.DoesNotContain(server.Received, r => r.Path.StartsWith("/api/Fonts/file"));
    }
}
