/*
 * Sends a ticket image through the browser print manager to a TCP printer played by a loopback
 * listener, then inspects the raw bytes it received for the default ESC/POS raster output and for
 * the StarPRNT dialect. Other tests cover a refused connection and a no-print request. Settings
 * are replaced before each manager is created. Each test waits for the manager's PrintEndReach
 * event through a TaskCompletionSource before checking the outcome.
 */
using System.Net;
using System.Net.Sockets;
using SkiaSharp;
using SyleTia.Classes.Printer;

namespace SyleTia.Tests;

public class PrintingTests
{
    /// <summary>A PNG of width×8 pixels, black on its left half, white on its right half.</summary>
    private static byte[] HalfBlackPng(int width)
    {
        using var bitmap = new SKBitmap(width, 8);
        // The canvas is disposed before encoding, so the drawing is complete when the bitmap is
        // encoded; the black rectangle covers the left 288 of 576 columns.
        using (var canvas = new SKCanvas(bitmap))
        {
            canvas.Clear(SKColors.White);
            canvas.DrawRect(0, 0, width / 2, 8, new SKPaint { Color = SKColors.Black });
        }
        return bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray();
    }

    /// <summary>Prints <see cref="HalfBlackPng"/> (576 dots) to a loopback 80 mm TCP printer and returns the bytes it received.</summary>
    private static async Task<byte[]> PrintHalfBlackPngOverTcpAsync(string dialect, bool partialCut = true)
    {
        // Port 0 lets the OS pick a free port, which is read back from LocalEndpoint to build the
        // printer target.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        Task<byte[]> received = Task.Run(async () =>
        {
            using TcpClient client = await listener.AcceptTcpClientAsync();
            using var ms = new MemoryStream();
            // Reads until the printer side closes the connection, so the task completes only after
            // the whole job has been sent.
            await client.GetStream().CopyToAsync(ms);
            return ms.ToArray();
        });
        TestSetup.UseSettings("http://127.0.0.1:1/", s =>
        {
            s.PrinterTransport = "Tcp";
            s.PrinterTarget = "127.0.0.1:" + port;
            s.PrinterPaperWidthMm = 80;
            s.PrinterPartialCut = partialCut;
            // With no dialect the setting keeps its default, which the ESC/POS test shows produces
            // GS v 0 raster output.
            if (dialect != null)
                s.PrinterDialect = dialect;
        });
        var manager = new PrintFromBrowserManager { Mindelayinsecondes = 0 };
        var end = new TaskCompletionSource<PrintFromBrowserArgs>();
        // TrySetResult keeps only the first end event if the manager raises it more than once.
        manager.PrintEndReach += (_, e) => end.TrySetResult(e);

        await manager.PrintImageBytesAsync(HalfBlackPng(576));

        Assert.True((await end.Task).IsOk);
        byte[] bytes = await received.WaitAsync(TimeSpan.FromSeconds(10));
        listener.Stop();
        return bytes;
    }

    [Fact]
    public async Task TicketPng_ReachesTheNetworkPrinter_AsEscPosRaster()
    {
        byte[] bytes = await PrintHalfBlackPngOverTcpAsync(dialect: null);
        // The output must start with ESC @, the printer initialisation.
        Assert.Equal(new byte[] { 0x1B, 0x40 }, bytes[..2]);
        int header = IndexOf(bytes, new byte[] { 0x1D, 0x76, 0x30, 0x00 });
        Assert.True(header > 0, "no GS v 0 raster block");
        // After GS v 0 m come xL xH, the little-endian bytes per row, then yL yH, so the image
        // data starts 8 bytes after the header; 576 dots give 72 bytes per row.
        int bytesPerRow = bytes[header + 4] | bytes[header + 5] << 8;
        Assert.Equal(576 / 8, bytesPerRow);
        byte[] firstRow = bytes[(header + 8)..(header + 8 + bytesPerRow)];
        // Black pixels are set bits, so the first 36 bytes of the row are 0xFF and the last 36 are
        // 0x00.
        Assert.All(firstRow[..(bytesPerRow / 2)], b => Assert.Equal(0xFF, b));
        Assert.All(firstRow[(bytesPerRow / 2)..], b => Assert.Equal(0x00, b));
    }

    [Fact]
    public async Task PrinterRefusingTheConnection_EndsThePrintAsFailed()
    {
        // Starting and then stopping a listener leaves a port with nothing listening, so the
        // manager's connect attempt is refused.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int closedPort = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        TestSetup.UseSettings("http://127.0.0.1:1/", s =>
        {
            s.PrinterTransport = "Tcp";
            s.PrinterTarget = "127.0.0.1:" + closedPort;
        });
        var manager = new PrintFromBrowserManager { Mindelayinsecondes = 0 };
        var end = new TaskCompletionSource<PrintFromBrowserArgs>();
        manager.PrintEndReach += (_, e) => end.TrySetResult(e);

        await manager.PrintImageBytesAsync(HalfBlackPng(576));

        Assert.False((await end.Task.WaitAsync(TimeSpan.FromSeconds(10))).IsOk);
    }

    [Fact]
    public async Task StarPrntDialect_SendsStarRasterLines_InsteadOfGsV0()
    {
        byte[] bytes = await PrintHalfBlackPngOverTcpAsync(dialect: "StarPrnt");
        // ESC @, ESC * r A (raster mode), ESC * r P 0 NUL (continuous page), then one 'b' nL nH line per row.
        byte[] start = { 0x1B, 0x40, 0x1B, 0x2A, 0x72, 0x41, 0x1B, 0x2A, 0x72, 0x50, 0x30, 0x00 };
        Assert.Equal(start, bytes[..start.Length]);
        // 72 fits in nL, so nH in the line header checked next is 0.
        int bytesPerRow = 576 / 8;
        Assert.Equal(new byte[] { 0x62, (byte)bytesPerRow, 0x00 }, bytes[start.Length..(start.Length + 3)]);
        byte[] firstRow = bytes[(start.Length + 3)..(start.Length + 3 + bytesPerRow)];
        Assert.All(firstRow[..(bytesPerRow / 2)], b => Assert.Equal(0xFF, b));
        Assert.All(firstRow[(bytesPerRow / 2)..], b => Assert.Equal(0x00, b));
        Assert.True(IndexOf(bytes, new byte[] { 0x1B, 0x2A, 0x72, 0x42 }) > 0, "no ESC * r B (end of raster)");
        // No ESC/POS raster header may appear anywhere in the Star output.
        Assert.Equal(-1, IndexOf(bytes, new byte[] { 0x1D, 0x76, 0x30, 0x00 }));
    }

    [Fact]
    public async Task StarPrntDialect_WithPartialCutOff_EndsWithAFullCutAfterFeed()
    {
        byte[] bytes = await PrintHalfBlackPngOverTcpAsync(dialect: "StarPrnt", partialCut: false);
        // ESC d 2: feed to the cutter, then full cut (ESC d 3 would only cut partially).
        Assert.Equal(new byte[] { 0x1B, 0x64, 0x02 }, bytes[^3..]);
    }

    [Fact]
    public async Task TicketOfANoPrintTask_SendsNothingToThePrinter_AndEndsAsNoPrintAsked()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        TestSetup.UseSettings("http://127.0.0.1:1/", s =>
        {
            s.PrinterTransport = "Tcp";
            s.PrinterTarget = "127.0.0.1:" + port;
        });
        var manager = new PrintFromBrowserManager { Mindelayinsecondes = 0 };
        var end = new TaskCompletionSource<PrintFromBrowserArgs>();
        manager.PrintEndReach += (_, e) => end.TrySetResult(e);

        // The registration widget passes disallowPrint when the ticket's task is listed in noPrintTaches.
        await manager.LaunchPrintingProcessAsync("http://127.0.0.1:1/Ticket.aspx?IDInscription=77", disallowPrint: true);

        var result = await end.Task.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal("No Print Asked", result.Message);
        Assert.True(result.IsOk);
        // Pending is false when no connection is queued, which shows the manager never opened the
        // printer socket.
        Assert.False(listener.Pending(), "the printer was contacted");
        listener.Stop();
    }

    private static int IndexOf(byte[] data, byte[] pattern)
    {
        // Plain forward scan that returns the first match or -1; the loop bound skips windows that
        // would run past the end of the data.
        for (int i = 0; i + pattern.Length <= data.Length; i++)
            if (data.AsSpan(i, pattern.Length).SequenceEqual(pattern))
                return i;
        return -1;
    }
}
