using System.Reflection;
using LorsaRo.DTO.DigitalSignage;
using SyleTia.Classes;

namespace SyleTia.Tests;

public class MainDisplayTests
{
    private const string Layout = "<html><body style=\"width:100px;height:100px;\"><div id=\"mainpubliccontent\"></div></body></html>";

    /// <summary>The main view's poll of the screen list (GetCurrentScreenToDisplayFromHandler, private).</summary>
    private static Task<ContentToDisplay> Poll(MainView view) =>
        (Task<ContentToDisplay>)typeof(MainView).GetMethod("GetCurrentScreenToDisplayFromHandler", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(view, new object[] { 0, null });

    [Fact]
    public async Task ScreenList_IsShownAndPersisted_AndAnErrorAnswerFallsBackToIt()
    {
        bool serverFails = false;
        using var server = new LoopbackServer((req, _) => req.Url.AbsolutePath.EndsWith("/GetPublicScreenList", StringComparison.OrdinalIgnoreCase)
            ? (200, serverFails
                ? "[{\"Properties\":\"\",\"Content\":\"||ERRKO\"}]"
                : System.Text.Json.JsonSerializer.Serialize(new[] { new ContentToDisplay { Properties = "InterfaceName=s1&LNG=fr", Content = Layout } }))
            : (404, ""));
        TestSetup.UseSettings(server.Root, s => { s.IDCompte = 3; s.IDSite = 4; s.ImmatDevice = "AA-BB-CC-DD-EE-FF"; });
        string screenJson = Path.Combine(AppContextParams.BelvarioPlayerDataFolder, "screen.json");

        var (first, fallback) = await TestSetup.OnUiAsync(async () =>
        {
            var view = new MainView();
            var shown = await Poll(view);
            view.StrCurrentScreen = shown;
            for (int i = 0; i < 100 && !File.Exists(screenJson); i++)
                await Task.Delay(50);
            serverFails = true;
            return (shown, await Poll(view));
        });

        Assert.Equal(Layout, first.Content);
        Assert.Equal("InterfaceName=s1&LNG=fr", first.Properties);
        Assert.True(File.Exists(screenJson));
        Assert.Equal(Layout, fallback.Content);
        Assert.Equal(first.Properties, fallback.Properties);
    }
}
