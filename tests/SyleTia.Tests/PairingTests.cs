using System.Reflection;
using Avalonia.Controls;
using LorsaRo.Extensions;

namespace SyleTia.Tests;

public class PairingTests
{
    /// <summary>The Config view's association (DORegisterDevice, behind "Associer player") with a typed code.</summary>
    private static Task<string> Associate(string serverRoot, string code) => TestSetup.OnUiAsync(async () =>
    {
        var view = new ConfigViewNext();
        view.FindControl<TextBox>("InputTextBoxServerRoot").Text = serverRoot;
        view.FindControl<TextBox>("InputCodePlayer").Text = code;
        await (Task)typeof(ConfigViewNext).GetMethod("DORegisterDevice", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, null);
        return view.FindControl<TextBlock>("TestRetour").Text;
    });

    [Fact]
    public async Task Association_IsAcceptedForTheServersCode_AndRefusedForAnother()
    {
        var codes = new List<string>();
        using var server = new LoopbackServer((req, _) =>
        {
            if (!req.Url.AbsolutePath.EndsWith("/handlerupdate.ashx") || req.QueryString["Query"] != "DoDeviceAssociation")
                return (404, "");
            codes.Add(req.QueryString["deviceCode"]);
            return (200, req.QueryString["deviceCode"] == "@4821" ? "true" : "false");
        });
        TestSetup.UseSettings(server.Root);

        string refused = await Associate(server.Root, "1111");
        string accepted = await Associate(server.Root, "4821");

        Assert.Equal(new[] { "@1111", "@4821" }, codes);
        string immat = SyleTia.Classes.Helper.PlayerAppHelper.GetMACAddress().FormatMacAddress();
        Assert.Equal(string.Format(SyleTia.Resources.Resources.AssoKO, immat), refused);
        Assert.Equal(string.Format(SyleTia.Resources.Resources.AssoOK, immat), accepted);
    }
}
