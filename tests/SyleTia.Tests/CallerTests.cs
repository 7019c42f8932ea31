using System.Text;
using Avalonia.Controls;

namespace SyleTia.Tests;

public class CallerTests
{
    [Fact]
    public async Task PublicCaller_ShowsTheCalledTicket_AndItsCounter()
    {
        // As the server stand-in answers SelectQueueCalledFileVirtuelle (Kiosk.cs): ticket A007 called to counter "Guichet 2".
        string called = "[{\"IDInscription\":1007,\"Date_RDV\":\"" + DateTime.UtcNow.AddMinutes(-10).ToString("o") + "\",\"IDFSite\":1,"
            + "\"Libelle_Guichet\":\"Guichet 2\",\"NumTicket\":\"A007\",\"Code_Guichet\":\"G2\",\"IDGuichet\":2,\"IDTache\":1,"
            + "\"Date_Modification\":\"" + DateTime.UtcNow.ToString("o") + "\",\"FullName\":null,\"Statut_Inscription\":56,\"Type_Inscription\":1,"
            + "\"LastCallDate\":\"" + DateTime.UtcNow.ToString("o") + "\",\"UserLNG\":\"FR\"}]";
        // Only the called-queue request gets the ticket; CalledTicket requests get an empty list,
        // and everything else gets "null".
        await using var screen = await PlayerScreen.ShowAsync(
            "<uc:widget id=\"caller1\" type=\"publiccaller\" fieldlist=\"NumTicket,Guichet\"></uc:widget>", "LNG=FR&lstTaches=1,2",
            (path, _) => (200, Encoding.UTF8.GetBytes(path.EndsWith("/SelectQueueCalledFileVirtuelle") ? called : path.Contains("/CalledTicket/") ? "[]" : "null")));

        var shown = await screen.WaitForAsync(w =>
        {
            // Only visible text blocks count, so text that is built but hidden does not end the
            // wait.
            var texts = PlayerScreen.Find<TextBlock>(w).Where(t => t.IsEffectivelyVisible).Select(t => t.Text).ToList();
            // The list is returned only once both the ticket and its counter label are shown
            // together.
            return texts.Contains("A007") && texts.Contains("Guichet 2") ? texts : null;
        });

        Assert.Contains("A007", shown);
    }
}
