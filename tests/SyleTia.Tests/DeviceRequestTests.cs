using System.Text.Json;
using LorsaRo.DTO.DevicesCommunication;
using LorveRia.RestCaller;

namespace SyleTia.Tests;

public class DeviceRequestTests
{
    [Fact]
    public async Task GetConfigByMac_PostsTheSettingsWithSecretsMasked()
    {
        // The server takes the processor's reply post and answers "true".
        using var server = new LoopbackServer((_, _) => (200, "true"));
        string settings = Path.GetTempFileName();
        // The secrets sit at the top level, inside a nested object, and inside the proxy string
        // after its [!AK!] separators.
        File.WriteAllText(settings, "{\"serverRoot\":\"http://srv/\",\"PrinterPassword\":\"p4ss\",\"Mail\":{\"smtpPwd\":\"x\"},"
            + "\"serverProxy\":\"http://proxy:8080[!AK!]user[!AK!]secret\"}");
        var context = new DeviceRequestContext
        {
            Client = new HttpClient(),
            CurrentServerRoot = () => server.Root,
            ImmatDevice = "AA-BB",
            DeviceId = 7,
            SettingsFilePath = () => settings,
        };
        // ReplyServerRoot is where the response is posted, here the same loopback server.
        var request = new DeviceRequest { Command = "GETCONFIGBYMAC", RequestId = "r1", ReplyServerRoot = server.Root };

        var response = await DeviceRequestProcessor.HandleAsync(request, context, null);

        Assert.True(response.Success);
        // Exactly one request is expected: the response posted to ResponseRoute.
        var (path, body) = Assert.Single(server.Received);
        Assert.Equal("/" + DeviceRequestProcessor.ResponseRoute, path);
        var posted = JsonSerializer.Deserialize<DeviceRequestResponse>(body);
        Assert.Equal("r1", posted.RequestId);
        var sent = JsonDocument.Parse(posted.SettingsJson).RootElement;
        Assert.Equal("http://srv/", sent.GetProperty("serverRoot").GetString());
        Assert.Equal(DeviceSettingsMasker.Mask, sent.GetProperty("PrinterPassword").GetString());
        Assert.Equal(DeviceSettingsMasker.Mask, sent.GetProperty("Mail").GetProperty("smtpPwd").GetString());
        // Only the last [!AK!]-separated field is replaced, and with "***" rather than Mask; the
        // proxy URL and user are kept.
        Assert.Equal("http://proxy:8080[!AK!]user[!AK!]***", sent.GetProperty("serverProxy").GetString());
        // The raw body is searched as well, so the secret shows up nowhere, not only outside the
        // masked fields.
        Assert.DoesNotContain("p4ss", body);
    }

    [Fact]
    public async Task GetConfigByMac_WithoutSettingsFile_AnswersReadFailed()
    {
        using var server = new LoopbackServer((_, _) => (200, "true"));
        // The missing file must give SettingsReadFailedOutcome with no settings JSON, not an
        // exception.
        var context = new DeviceRequestContext { Client = new HttpClient(), SettingsFilePath = () => "/nonexistent/settings.json" };
        var request = new DeviceRequest { Command = "GETCONFIGBYMAC", RequestId = "r2", ReplyServerRoot = server.Root };

        var response = await DeviceRequestProcessor.HandleAsync(request, context, null);

        Assert.False(response.Success);
        Assert.Equal(DeviceRequestProcessor.SettingsReadFailedOutcome, response.Outcome);
        Assert.Null(response.SettingsJson);
    }

    private static async Task<(ServerUrlSwitchResult Result, string Applied)> SwitchTo(int idDeviceOnNewServer)
    {
        // Only GetDeviceInfo for AA-BB under /apinos/kiosk/ is answered, with the device id under
        // test; anything else gets 404.
        using var newServer = new LoopbackServer((req, _) => req.Url.AbsolutePath == "/apinos/kiosk/GetDeviceInfo/AA-BB"
            ? (200, JsonSerializer.Serialize(new DeviceIdentityInfo { IDDevice = idDeviceOnNewServer, IDCompte = 3 }))
            : (404, ""));
        string applied = null;
        // The current device id is 7. The apply callback records the URL it receives, so null
        // means nothing was applied.
        var result = await ServerUrlSwitch.TrySwitchAsync(new HttpClient(), "http://old.example/", newServer.Root, "AA-BB", 7,
            (url, info) => { applied = url; return Task.CompletedTask; });
        return (result, applied);
    }

    [Fact]
    public async Task ServerUrlSwitch_RefusesAServerThatKnowsAnotherDevice()
    {
        // 99 is not the current device id 7.
        var (result, applied) = await SwitchTo(99);

        Assert.Equal(ServerUrlSwitchOutcome.DeviceMismatch, result.Outcome);
        Assert.False(result.IsApplied);
        Assert.Null(applied);
    }

    [Fact]
    public async Task ServerUrlSwitch_AppliesAServerThatKnowsTheSameDevice()
    {
        var (result, applied) = await SwitchTo(7);

        Assert.Equal(ServerUrlSwitchOutcome.Applied, result.Outcome);
        // The callback gets the normalized URL, not the raw root that was passed in.
        Assert.Equal(result.NormalizedUrl, applied);
    }
}
