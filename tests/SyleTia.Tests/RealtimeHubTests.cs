using System.Text.Json;
using LorsaRo.DTO.DevicesCommunication;
using LorveRia.Realtime;
using LorveRia.RestCaller;
using LorveRia.Web;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using SyleTia.Classes;
using SyleTia.Classes.Realtime;

namespace SyleTia.Tests;

/// <summary>The hub players join at /signalr, as the server's; it only pushes to them.</summary>
public sealed class TicketsLiveHub : Hub
{
}

public class RealtimeHubTests
{
    private const string Immat = "AA-BB-CC-DD-EE-FF";

    /// <summary>
    /// An ASP.NET Core server on 127.0.0.1 announcing the Core hub at /signalr and keeping the
    /// device request answers it receives.
    /// </summary>
    private sealed class HubServer : IAsyncDisposable
    {
        private readonly WebApplication _app;
        public List<string> Answers { get; } = new();
        public string Root { get; }
        public IHubContext<TicketsLiveHub> Hub => _app.Services.GetRequiredService<IHubContext<TicketsLiveHub>>();

        private HubServer(WebApplication app, string root) { _app = app; Root = root; }

        public static async Task<HubServer> StartAsync()
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            builder.Services.AddSignalR();
            var app = builder.Build();
            HubServer server = null;
            app.MapGet("/api/realtime/kind", () => Results.Json(new { kind = "core", hub = "TicketsLiveHub", path = "/signalr" }));
            app.MapHub<TicketsLiveHub>("/signalr");
            app.MapPost("/apinos/kiosk/DeviceRequestResponse", async (HttpRequest request) =>
            {
                string body = await new StreamReader(request.Body).ReadToEndAsync();
                lock (server.Answers) server.Answers.Add(body);
                return Results.Json(true);
            });
            await app.StartAsync();
            string address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            server = new HubServer(app, address.TrimEnd('/') + "/");
            return server;
        }

        public async ValueTask DisposeAsync() => await _app.DisposeAsync();
    }

    /// <summary>The player's realtime client joined to <paramref name="server"/> as the player starts it.</summary>
    private static async Task<SignalRManagerV2> JoinedTo(HubServer server)
    {
        TestSetup.UseSettings(server.Root, s => { s.ImmatDevice = Immat; s.IDCompte = 3; s.IDSite = 4; });
        // Connection attempts wait for the network and for the last HTTP failure to be 2 s old.
        AppContextParams.NetWorkConnectionState = true;
        HttpConnectionWatcher.Instance.FailedConnection = new DateTime(2000, 1, 1);
        var manager = new SignalRManagerV2();
        await manager.ResolveClientKindFromServerAsync();
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(15));
        await manager.StartConnSignalR(timeout.Token);
        return manager;
    }

    private static async Task WaitFor(Func<bool> condition)
    {
        for (int i = 0; i < 200 && !condition(); i++)
            await Task.Delay(50);
    }

    /// <summary>
    /// Runs <paramref name="test"/> with the player's realtime client joined to a fresh hub server, on the
    /// UI thread: the client reports its state to the main view through it, as in the player.
    /// </summary>
    private static Task Joined(Func<HubServer, Task> test) => TestSetup.OnUiAsync(async () =>
    {
        await using var server = await HubServer.StartAsync();
        var manager = await JoinedTo(server);
        try
        {
            Assert.Equal(SignalRClientKind.Core, manager.ClientKind);
            Assert.True(manager.IsConnected);
            await test(server);
        }
        finally
        {
            manager.Destroy();
        }
        return true;
    });

    [Fact]
    public Task GetConfigByMac_FromTheHub_PostsTheSettingsAnswer() => Joined(async server =>
    {
        await server.Hub.Clients.All.SendAsync("AfficherMessage", 0L,
            new DevicesMessage { MessageTitle = $"GETCONFIGBYMAC|r1|{server.Root}|", MessageTexte = Immat });

        await WaitFor(() => { lock (server.Answers) return server.Answers.Count > 0; });
        var body = Assert.Single(server.Answers);
        var posted = JsonSerializer.Deserialize<DeviceRequestResponse>(body);
        Assert.Equal("r1", posted.RequestId);
        Assert.Equal("GETCONFIGBYMAC", posted.Command);
        Assert.Equal(Immat, posted.ImmatDevice);
        Assert.Equal(server.Root, posted.ServerUrl);
    });

    [Fact]
    public Task DeviceRequest_ForAnotherDevice_IsIgnored() => Joined(async server =>
    {
        // The other device's request comes first: had it been handled, its answer would be sent before ours.
        await server.Hub.Clients.All.SendAsync("AfficherMessage", 0L,
            new DevicesMessage { MessageTitle = $"GETCONFIGBYMAC|other|{server.Root}|", MessageTexte = "11-22-33-44-55-66" });
        await server.Hub.Clients.All.SendAsync("AfficherMessage", 0L,
            new DevicesMessage { MessageTitle = $"GETCONFIGBYMAC|mine|{server.Root}|", MessageTexte = Immat });

        await WaitFor(() => { lock (server.Answers) return server.Answers.Count > 0; });
        await Task.Delay(300);
        var body = Assert.Single(server.Answers);
        Assert.Equal("mine", JsonSerializer.Deserialize<DeviceRequestResponse>(body).RequestId);
    });
}
