using System.Text;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;
using LorsaRo.Extensions;

namespace SyleTia.Tests;

public class PairingTests
{
    /// <summary>In the Config window (F1), types <paramref name="code"/> in the association tab and touches "Associer player".</summary>
    private static async Task<string> AssociateAsync(PlayerScreen screen, string code)
    {
        // F1 has been pressed, and the same Config window is found again on the second call.
        var config = await screen.WaitForAsync(_ => PlayerScreen.OpenWindow<Config>());
        // The view filled from the settings (it shows the device's identity).
        var box = await screen.WaitForAsync(_ => config.GetVisualDescendants().OfType<ConfigViewNext>().FirstOrDefault() is { } view
            && view.FindControl<TextBox>("InputTextBoxImmatDevice").Text is { Length: > 0 } ? view.FindControl<TextBox>("InputCodePlayer") : null);
        // The tab is selected first so that the box is on screen when touched.
        await screen.TouchAsync(await TestSetup.OnUi(() => box.FindLogicalAncestorOfType<TabItem>()));
        // The layout is updated so that the box has bounds for a touch at its centre.
        await screen.TouchAsync(await TestSetup.OnUi(() => { config.UpdateLayout(); return box; }));
        // The text goes to the box that the touch focused.
        await TestSetup.OnUi(() => { config.KeyTextInput(code); return true; });
        // The Border around the box holds a single button, "Associer player".
        await screen.TouchAsync(await TestSetup.OnUi(() => box.FindLogicalAncestorOfType<Border>().GetVisualDescendants().OfType<Button>().Single()));
        // The view empties the code box once the server has answered.
        return await screen.WaitForAsync(_ => box.Text == "" ? box.FindNameScope().Find<TextBlock>("TestRetour").Text : null);
    }

    [Fact]
    public async Task Association_IsAcceptedForTheServersCode_AndRefusedForAnother()
    {
        var codes = new List<string>();
        await using var screen = await PlayerScreen.ShowAsync("", "LNG=FR", (path, _) =>
        {
            if (!path.Contains("/handlerupdate.ashx?Query=DoDeviceAssociation&"))
                return (404, null);
            // The code arrives with '@' before it, as "@4821".
            string code = System.Web.HttpUtility.ParseQueryString(path[path.IndexOf('?')..])["deviceCode"];
            codes.Add(code);
            // Only "@4821" is accepted; the body is "true" or "false".
            return (200, Encoding.UTF8.GetBytes(code == "@4821" ? "true" : "false"));
        }, s => s.ImmatDevice = ""); // not paired yet: the Config view shows its association card

        await screen.PressAsync(Key.F1);
        string refused = await AssociateAsync(screen, "1111");
        // This runs in the same window after the refusal; the box must be empty again before each
        // code.
        string accepted = await AssociateAsync(screen, "4821");
        // Closed so that OpenWindow, which skips invisible windows, does not return it to a later
        // test.
        await TestSetup.OnUi(() => { PlayerScreen.OpenWindow<Config>().Close(); return true; });

        Assert.Equal(new[] { "@1111", "@4821" }, codes);
        // ImmatDevice is empty, so the messages carry this machine's formatted MAC address.
        string immat = SyleTia.Classes.Helper.PlayerAppHelper.GetMACAddress().FormatMacAddress();
        Assert.Equal(string.Format(SyleTia.Resources.Resources.AssoKO, immat), refused);
        Assert.Equal(string.Format(SyleTia.Resources.Resources.AssoOK, immat), accepted);
    }
}
