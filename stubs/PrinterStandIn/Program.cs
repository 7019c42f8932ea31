// Stand-in for the network ticket printer (transport "Tcp", raw port, "host:port"): a printer is a
// device, so this is a plain one. It listens on 127.0.0.1:PORT and keeps the bytes of each
// connection (one print job) in OUTDIR/job-NNN.bin, one line on the console per job. It does not
// answer the client. With --png it turns a job file's ESC/POS raster (GS v 0 blocks) back into a
// 1-bit PNG, so a person can see what would have been printed.
//
//   PrinterStandIn PORT OUTDIR
//   PrinterStandIn --png JOB.bin [OUT.png]
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;

if (args.Length >= 2 && args[0] == "--png")
{
    string output = args.Length >= 3 ? args[2] : Path.ChangeExtension(args[1], ".png");
    (int width, int height) = RasterPng.Decode(File.ReadAllBytes(args[1]), output);
    Console.WriteLine($"{output}: {width} x {height} dots");
    return 0;
}
if (args.Length != 2 || !int.TryParse(args[0], out int port))
{
    Console.Error.WriteLine("usage: PrinterStandIn PORT OUTDIR | PrinterStandIn --png JOB.bin [OUT.png]");
    return 2;
}

string folder = Path.GetFullPath(args[1]);
Directory.CreateDirectory(folder);
// Numbering goes on after the jobs already in the folder.
int jobNumber = Directory.GetFiles(folder, "job-*.bin")
    .Select(f => int.TryParse(Path.GetFileNameWithoutExtension(f)[4..], out int n) ? n : 0)
    .DefaultIfEmpty(0).Max();

var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"printer stand-in on 127.0.0.1:{port}, jobs in {folder}");

while (true)
{
    TcpClient client = await listener.AcceptTcpClientAsync();
    int number = Interlocked.Increment(ref jobNumber);
    _ = Task.Run(async () =>
    {
        using (client)
        {
            // A job ends when the sender closes the connection.
            using var job = new MemoryStream();
            await client.GetStream().CopyToAsync(job);
            string path = Path.Combine(folder, $"job-{number:000}.bin");
            await File.WriteAllBytesAsync(path, job.ToArray());
            Console.WriteLine($"{DateTime.Now:HH:mm:ss} job {number:000} from {client.Client.RemoteEndPoint}: {job.Length} bytes -> {path}");
        }
    });
}

static class RasterPng
{
    /// <summary>Joins the job's GS v 0 blocks (ESC/POS: 1 = black dot) into one PNG; other commands are skipped.</summary>
    public static (int width, int height) Decode(byte[] job, string pngPath)
    {
        var rows = new List<byte[]>();
        int bytesPerRow = 0;
        int i = 0;
        while (i + 8 <= job.Length)
        {
            if (job[i] != 0x1D || job[i + 1] != 0x76 || job[i + 2] != 0x30) { i++; continue; }
            int xBytes = job[i + 4] | (job[i + 5] << 8);
            int yDots = job[i + 6] | (job[i + 7] << 8);
            i += 8;
            bytesPerRow = Math.Max(bytesPerRow, xBytes);
            for (int r = 0; r < yDots && i + xBytes <= job.Length; r++, i += xBytes)
                rows.Add(job[i..(i + xBytes)]);
        }
        if (rows.Count == 0)
            throw new InvalidDataException("no GS v 0 raster block in the job");

        // PNG grey 1-bit: 1 = white, so the dots are inverted; each row starts with filter 0.
        using var raw = new MemoryStream();
        using (var z = new ZLibStream(raw, CompressionLevel.Optimal, leaveOpen: true))
            foreach (byte[] row in rows)
            {
                z.WriteByte(0);
                for (int b = 0; b < bytesPerRow; b++)
                    z.WriteByte((byte)~(b < row.Length ? row[b] : 0));
            }

        var header = new byte[13];
        WriteBigEndian(header, 0, (uint)(bytesPerRow * 8));
        WriteBigEndian(header, 4, (uint)rows.Count);
        header[8] = 1; // bit depth; colour type 0 (grey), compression, filter, interlace 0
        using var png = File.Create(pngPath);
        png.Write([0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A]);
        WriteChunk(png, "IHDR", header);
        WriteChunk(png, "IDAT", raw.ToArray());
        WriteChunk(png, "IEND", []);
        return (bytesPerRow * 8, rows.Count);
    }

    private static void WriteChunk(Stream png, string type, byte[] data)
    {
        var buffer = new byte[12 + data.Length];
        WriteBigEndian(buffer, 0, (uint)data.Length);
        Encoding.ASCII.GetBytes(type, 0, 4, buffer, 4);
        data.CopyTo(buffer, 8);
        WriteBigEndian(buffer, 8 + data.Length, Crc32(buffer.AsSpan(4, 4 + data.Length)));
        png.Write(buffer);
    }

    private static void WriteBigEndian(byte[] buffer, int offset, uint value)
    {
        for (int k = 0; k < 4; k++)
            buffer[offset + k] = (byte)(value >> (24 - 8 * k));
    }

    // CRC-32 (polynomial 0xEDB88320) over chunk type and data, as PNG asks.
    private static uint Crc32(ReadOnlySpan<byte> bytes)
    {
        uint crc = 0xFFFFFFFF;
        foreach (byte b in bytes)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++)
                crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
        }
        return ~crc;
    }
}
