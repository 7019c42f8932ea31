using System.Net;
using System.Text;
using SyleTia.Classes;
using SyleTia.Classes.DownloadManagement;
using SyleTia.DAL;

namespace SyleTia.Tests;

public class DownloadTests
{
    private static readonly byte[] Picture = Encoding.ASCII.GetBytes("\x89PNG picture bytes of the screen");

    /// <summary>A server with one screen showing one image.</summary>
    private static LoopbackServer ScreenWithOneImage(Func<string> root) => new((req, _, resp) =>
    {
        string path = req.Url.AbsolutePath.ToLowerInvariant();
        if (path.EndsWith("/api/calledticket/getpublicscreenlist"))
            return (200, Encoding.UTF8.GetBytes("[{\"Properties\":\"InterfaceName=s1\",\"Content\":\"<html><body style=\\\"width:100px;height:100px;\\\">"
                + "<div id=\\\"mainpubliccontent\\\"><img id=\\\"i1\\\" src=\\\"" + root() + "media/pic.png\\\" style=\\\"width:10px;\\\" /></div></body></html>\"}]"));
        // The player asks an absolute media URL under the server root as it is, other paths through HandlerDownload.ashx.
        if (path == "/media/pic.png" || path.EndsWith("/handlerdownload.ashx") && (req.QueryString["FilePath"] ?? "").EndsWith("pic.png"))
        {
            resp.ContentType = "image/png";
            resp.Headers[HttpResponseHeader.LastModified] = new DateTime(2024, 5, 1, 8, 0, 0, DateTimeKind.Utc).ToString("R");
            return (200, Picture);
        }
        return (404, Array.Empty<byte>());
    });

    [Fact]
    public async Task BufferScreens_DownloadsTheScreensImage_AndRecordsIt()
    {
        LoopbackServer server = null;
        server = ScreenWithOneImage(() => server.Root);
        using var _ = server;
        TestSetup.UseSettings(server.Root, s => { s.IDCompte = 3; s.IDSite = 4; s.ImmatDevice = "AA-BB-CC-DD-EE-FF"; });
        await TestSetup.OnUiAsync(() => new App().EnsureStorageReadyAsync());

        // ToLocalPath gives the file's place under the data root (the folder holding the player's data folder).
        string local = Path.Combine(Path.GetDirectoryName(AppContextParams.BelvarioPlayerDataFolder), (server.Root + "media/pic.png").ToLocalPath());
        Assert.StartsWith(AppContextParams.BelvarioPlayerDataFolder, local);
        // On the UI thread, as the main view and the Config view call it.
        await TestSetup.OnUiAsync(async () =>
        {
            await DownloadManager.BufferScreens(2);
            await WaitFor(() => File.Exists(local) && new FileInfo(local).Length == Picture.Length, () => string.Join(" ", server.Received.Select(r => r.Path)));
            return 0;
        });
        Assert.Equal(Picture, File.ReadAllBytes(local));
        var rows = await SQLiteDownloads.SelectAllAsync();
        Assert.Contains(rows, r => (r.SPath ?? "").Contains("pic.png"));
    }

    private static async Task WaitFor(Func<bool> condition, Func<string> seen)
    {
        for (int i = 0; i < 100 && !condition(); i++)
            await Task.Delay(50);
        Assert.True(condition(), "requests: " + seen());
    }
}
