using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SyleTia.Tests;

/// <summary>
/// A small HTTP server on 127.0.0.1 for tests: answers each request with the function it is
/// given and keeps the bodies it received.
/// </summary>
public sealed class LoopbackServer : IDisposable
{
    private readonly HttpListener _listener = new();
    private readonly Func<HttpListenerRequest, string, HttpListenerResponse, (int Status, byte[] Body)> _answer;
    public List<(string Path, string Body)> Received { get; } = new();
    public string Root { get; }

    public LoopbackServer(Func<HttpListenerRequest, string, (int Status, string Body)> answer)
        : this((req, body, _) => { var (status, reply) = answer(req, body); return (status, Encoding.UTF8.GetBytes(reply ?? string.Empty)); })
    {
    }

    /// <summary>A server answering with bytes; the function may set response headers (a HEAD answer sends no body).</summary>
    public LoopbackServer(Func<HttpListenerRequest, string, HttpListenerResponse, (int Status, byte[] Body)> answer)
    {
        _answer = answer;
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Root = $"http://127.0.0.1:{port}/";
        _listener.Prefixes.Add(Root);
        _listener.Start();
        _ = Task.Run(LoopAsync);
    }

    private async Task LoopAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await _listener.GetContextAsync(); }
            catch (Exception) { return; }
            string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
            lock (Received) Received.Add((ctx.Request.Url.PathAndQuery, body));
            ctx.Response.ContentType = "application/json";
            var (status, bytes) = _answer(ctx.Request, body, ctx.Response);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentLength64 = bytes.Length;
            if (ctx.Request.HttpMethod != "HEAD")
                await ctx.Response.OutputStream.WriteAsync(bytes);
            ctx.Response.Close();
        }
    }

    public void Dispose() => _listener.Close();
}
