using System.Text;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.VisualTree;
using LorveRia;

namespace SyleTia.Tests;

/// <summary>The windows the main window opens from its keys.</summary>
public class ToolWindowTests
{
    private static List<string> Texts(Window window) =>
        window.GetVisualDescendants().OfType<TextBlock>().Where(t => t.IsEffectivelyVisible).Select(t => t.Text ?? "").ToList();

    [Fact]
    public async Task F12_OpensAbout_ShowingThePlayersAndTheServersVersions()
    {
        await using var screen = await PlayerScreen.ShowAsync("", "LNG=FR",
            (path, _) => path.EndsWith("/api/IZServer/Version") ? (200, Encoding.UTF8.GetBytes("\"9.8.7\"")) : (404, null));

        await screen.PressAsync(Key.F12);
        // Waits for the server's version, since it appears only after the About window's request
        // is answered.
        var texts = await screen.WaitForAsync(_ => PlayerScreen.OpenWindow<WindowAbout>() is { } about
            && Texts(about) is var t && t.Any(x => x.Contains("9.8.7")) ? t : null);

        // The player's own version must appear beside the server's.
        Assert.Contains(texts, t => t.Contains(AssemblyInfoHelper.GetAppVersion));
        PlayerScreen.OpenWindow<WindowAbout>()?.Close();
    }

    [Fact]
    public async Task F6_OpensTheUpdater_WhichSaysUpdatesAreUnavailableHere()
    {
        await using var screen = await PlayerScreen.ShowAsync("", "LNG=FR", (_, _) => (404, null));

        await screen.PressAsync(Key.F6);
        var updater = await screen.WaitForAsync(_ => PlayerScreen.OpenWindow<WindowUpdater>() is { } w
            && Texts(w).Contains(SyleTia.Resources.Resources.UpdateUnavailable) ? w : null);

        // Read on the UI thread, where the window's visuals live.
        var buttons = await TestSetup.OnUi(() => updater.GetVisualDescendants().OfType<Button>().Where(b => b.IsEffectivelyVisible).Select(b => b.Name).ToList());
        Assert.DoesNotContain("BtnDoUpdate", buttons);
        // Closed on the UI thread so no updater window remains for later tests.
        await TestSetup.OnUi(() => { updater.Close(); return true; });
    }
}
