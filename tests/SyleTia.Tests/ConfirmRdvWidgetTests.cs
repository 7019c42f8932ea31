using System.Net;
using System.Net.Sockets;
using System.Text;
using Avalonia.Controls;
using Avalonia.VisualTree;
using SkiaSharp;

namespace SyleTia.Tests;

public class ConfirmRdvWidgetTests
{
    /// <summary>
    /// Shows the <c>confirmrdv</c> widget (printing on confirmation) on the player's screen, types
    /// <paramref name="code"/> on its keypad and touches its check button, until the result message shows.
    /// The server knows appointment 4821 (ticket 1005) only, as the stand-in answers ConfirmRDV. Returns the
    /// confirmations asked of the server and whether the ticket reached the loopback printer.
    /// </summary>
    private static async Task<(List<string> Asked, bool Printed)> TypeAndConfirmAsync(string code)
    {
        var printer = new TcpListener(IPAddress.Loopback, 0);
        printer.Start();
        using var bitmap = new SKBitmap(576, 16);
        byte[] ticketPng = bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray();
        await using var screen = await PlayerScreen.ShowAsync(
            "<uc:widget id=\"confirmrdv1\" type=\"confirmrdv\" printticketonok=\"1\"></uc:widget>", "LNG=FR",
            (path, _) => path.Contains("/HandlerTicket.ashx") && path.Contains("1005") ? (200, ticketPng)
                : path.Contains("/kiosk/ConfirmRDV/") ? (200, Encoding.UTF8.GetBytes(path.Contains("/ConfirmRDV/4821/1/1")
                    ? "{\"CodeRetour\":1,\"TicketID\":1005}" : "{\"CodeRetour\":-1,\"TicketID\":0}"))
                : (200, Encoding.UTF8.GetBytes("null")),
            s => { s.PrinterTransport = "Tcp"; s.PrinterTarget = "127.0.0.1:" + ((IPEndPoint)printer.LocalEndpoint).Port; });
        try
        {
            var field = await screen.WaitForAsync(w => PlayerScreen.Find<TextBox>(w).FirstOrDefault(t => t.IsEffectivelyVisible));
            await screen.TouchAsync(field);
            foreach (char digit in code)
                await screen.TouchAsync(await screen.WaitForAsync(w => PlayerScreen.Find<Button>(w).FirstOrDefault(b => b.Content as string == digit.ToString())));
            Assert.Equal(code, await TestSetup.OnUi(() => field.Text));
            var check = await TestSetup.OnUi(() => ((Panel)field.Parent).Children.OfType<Button>().Single());
            // Without the desktop's overlay window the keypad covers the screen: a first touch outside it closes it.
            await screen.TouchAsync(check);
            await screen.WaitForAsync(w => w.MainViewHost.BelvarioOverlay.IsShown ? null : "closed");
            await screen.TouchAsync(check);
            await screen.WaitForAsync(w => w.MainViewHost.BelvarioOverlay.ContenuAffiche?.GetVisualDescendants().OfType<TextBlock>()
                .FirstOrDefault(t => !string.IsNullOrWhiteSpace(t.Text)));
            bool printed = await screen.WaitForAsync(_ => printer.Pending() || screen.Server.Received.Any(r => r.Path.Contains("/HandlerTicket.ashx")) ? "" : null, code == "4821" ? 10 : 1)
                .ContinueWith(t => t.IsCompletedSuccessfully);
            return (screen.Server.Received.Where(r => r.Path.Contains("/kiosk/ConfirmRDV/")).Select(r => r.Path.Split("/ConfirmRDV/")[1]).ToList(), printed);
        }
        finally
        {
            printer.Stop();
        }
    }

    [Fact]
    public async Task KnownCodeTypedOnTheKeypad_IsConfirmed_AndItsTicketPrinted()
    {
        var (asked, printed) = await TypeAndConfirmAsync("4821");

        Assert.Equal(new[] { "4821/1/1" }, asked);
        Assert.True(printed);
    }

    [Fact]
    public async Task WrongCode_IsAskedAbout_AndNothingIsPrinted()
    {
        var (asked, printed) = await TypeAndConfirmAsync("9999");

        Assert.Equal(new[] { "9999/1/1" }, asked);
        Assert.False(printed);
    }
}
