using SyleTia.Classes;
using SyleTia.Classes.Helper;

namespace SyleTia.Tests;

public class MainDisplayTests
{
    private const string Properties = "InterfaceName=s1&LNG=fr";

    [Fact]
    public async Task ScreenList_IsShownAndPersisted_AndAnErrorAnswerFallsBackToIt()
    {
        string shown, data;
        // Every request except the screen list gets 404.
        await using (var screen = await PlayerScreen.ShowAsync("", Properties, (_, _) => (404, null)))
        {
            string screenJson = Path.Combine(AppContextParams.BelvarioPlayerDataFolder, "screen.json");
            shown = (await screen.WaitForAsync(w => w.StrCurrentScreen)).Content;
            // Waits until screen.json holds the layout, so it is on disk before the player stops.
            await screen.WaitForAsync(_ => File.Exists(screenJson) && File.ReadAllText(screenJson).Contains("InterfaceName=s1") ? screenJson : null);
            // The data folder is kept so that the second start reads the same files.
            data = SettingsHelper.AppSettings.dataLocation;
        }

        // The player started again, on the same data, while the server answers its screen list with the error marker.
        await using var again = await PlayerScreen.ShowAsync("", "", (_, _) => (404, null), s => s.dataLocation = data,
            "[{\"Properties\":\"\",\"Content\":\"||ERRKO\"}]");
        var fallback = await again.WaitForAsync(w => w.StrCurrentScreen);

        Assert.Contains("mainpubliccontent", shown);
        Assert.Equal(shown, fallback.Content);
        // The properties also come from the saved list, not from this start's empty ones.
        Assert.Equal(Properties, fallback.Properties);
    }
}
