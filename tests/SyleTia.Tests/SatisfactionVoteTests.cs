using System.Text.Json;
using SyleTia.Classes.Helper;

namespace SyleTia.Tests;

public class SatisfactionVoteTests
{
    [Fact]
    public async Task SatisfactionVote_IsPostedToInsertInscription_WithTheSiteAndAccount()
    {
        // Every request gets "true", so the vote call succeeds whatever it posts.
        using var server = new LoopbackServer((_, _) => (200, "true"));
        TestSetup.UseSettings(server.Root, s => { s.IDCompte = 3; s.IDSite = 4; });

        await PlayerApiHelper.SendSatisfactionVoteAsync(4.5f, "Très bien", 77);

        // The filter ignores any other request the call makes, so only the vote post is counted.
        var (path, body) = Assert.Single(server.Received, r => r.Path.Contains("InscriptionQualification"));
        Assert.Equal("/api/InscriptionQualification/InsertInscription", path);
        var vote = JsonDocument.Parse(body).RootElement;
        Assert.Equal(3, vote.GetProperty("IDFCompte").GetInt32());
        Assert.Equal(4, vote.GetProperty("IDFSite").GetInt32());
        // 4.5 is exact as a float, so it compares equal as a double.
        Assert.Equal(4.5, vote.GetProperty("Note").GetDouble());
        Assert.Equal(77, vote.GetProperty("IDTicket").GetInt64());
        Assert.Equal("Très bien", vote.GetProperty("Comments").GetString());
    }
}
