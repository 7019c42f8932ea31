using System.Text.Json;
using Avalonia.Controls;
using Avalonia.Media;
using SyleTia.Classes.Helper;

namespace SyleTia.Tests;

public class ScreenShotTests
{
    [Fact]
    public async Task DoScreenShot_UploadsTheShownControl_AsAJpegNamedAfterTheDevice()
    {
        using var server = new LoopbackServer((req, _) => req.Url.AbsolutePath == "/api/CalledTicket/UploadScreenShotFile" ? (200, "\"ok\"") : (404, ""));
        TestSetup.UseSettings(server.Root, s => { s.IDCompte = 3; s.ImmatDevice = "AA-BB-CC-DD-EE-FF"; });

        bool sent = await TestSetup.OnUiAsync(async () =>
        {
            var window = new Window { Width = 40, Height = 30, Content = new Border { Background = Brushes.Red } };
            window.Show();
            // The window closes even when the screenshot throws, so it is not left open for later
            // tests.
            try { return await new ScreenShotManager().DoScreenShot(window); }
            finally { window.Close(); }
        });

        Assert.True(sent);
        var (path, body) = Assert.Single(server.Received);
        Assert.Equal("/api/CalledTicket/UploadScreenShotFile", path);
        var posted = JsonDocument.Parse(body).RootElement;
        byte[] jpeg = posted.GetProperty("f").GetBytesFromBase64();
        // FF D8 FF opens every JPEG file.
        Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF }, jpeg.Take(3).ToArray());
        // The name is the device id, an underscore, 14 digits and .jpg.
        Assert.Matches(@"^AA-BB-CC-DD-EE-FF_\d{14}\.jpg$", posted.GetProperty("fileName").GetString());
        Assert.Equal(3, posted.GetProperty("idcompte").GetInt32());
    }
}
