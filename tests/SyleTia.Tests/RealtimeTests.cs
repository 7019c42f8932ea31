using LorveRia.Realtime;
using SyleTia.Classes.Realtime;

namespace SyleTia.Tests;

public class RealtimeTests
{
    private static async Task<SignalRManagerV2> ProbedAgainst(int status, string body)
    {
        // Only the kind probe gets the chosen status; every other path answers 404.
        using var server = new LoopbackServer((req, _) => req.Url.AbsolutePath == "/api/realtime/kind" ? (status, body) : (404, ""));
        TestSetup.UseSettings(server.Root);
        var manager = new SignalRManagerV2();
        await manager.ResolveClientKindFromServerAsync();
        return manager;
    }

    [Fact]
    public async Task ServerInTrouble_KeepsTheClassicHub_Provisionally()
    {
        // A 503 leaves the kind at Classic but marks it provisional rather than settled.
        var manager = await ProbedAgainst(503, "");

        Assert.Equal(SignalRClientKind.Classic, manager.ClientKind);
        Assert.True(manager.IsClientKindProvisional);
    }
}
