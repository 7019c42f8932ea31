// Part of the server stand-in (see Program.cs): the SignalR hub the players connect to, and the
// list of connected players that /standin/send and /standin/players use.
using System.Collections.Concurrent;
using Microsoft.AspNetCore.SignalR;

namespace ServerStandIn;

/// <summary>
/// The hub players join at /signalr (query: ticketid, idcompte, idsite, deviceImmat). The stand-in
/// only pushes to it (AfficherMessage, from POST /standin/send); players call nothing on it.
/// </summary>
public sealed class TicketsLiveHub(PlayerRegistry players) : Hub
{
    public override Task OnConnectedAsync()
    {
        var q = Context.GetHttpContext()?.Request.Query;
        long.TryParse(q?["ticketid"], out long ticketId);
        int.TryParse(q?["idcompte"], out int compte);
        int.TryParse(q?["idsite"], out int site);
        players.Add(new ConnectedPlayer(Context.ConnectionId, ticketId, compte, site, q?["deviceImmat"].ToString() ?? string.Empty, DateTime.UtcNow));
        return base.OnConnectedAsync();
    }

    public override Task OnDisconnectedAsync(Exception? exception)
    {
        players.Remove(Context.ConnectionId);
        return base.OnDisconnectedAsync(exception);
    }
}

public sealed record ConnectedPlayer(string ConnectionId, long TicketId, int IDCompte, int IDSite, string Immat, DateTime ConnectedAtUtc);

/// <summary>Players connected to the hub, by connection.</summary>
public sealed class PlayerRegistry
{
    private readonly ConcurrentDictionary<string, ConnectedPlayer> _players = new();
    public void Add(ConnectedPlayer p) => _players[p.ConnectionId] = p;
    public void Remove(string connectionId) => _players.TryRemove(connectionId, out _);
    public IEnumerable<ConnectedPlayer> Connected => _players.Values.OrderBy(p => p.ConnectedAtUtc);
}
