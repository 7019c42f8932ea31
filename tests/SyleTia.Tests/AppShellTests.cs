/*
 * Checks the shell's start-up storage, the main window's screen modes and the translation editor,
 * each run on the UI thread through the TestSetup helpers after TestSetup.UseSettings has set the
 * configuration. The storage test checks that EnsureStorageReadyAsync reports success and leaves a
 * database with a T_Download table under the configured data location. The window tests switch
 * modes in sequence on one shown window and read back its state before closing it. The editor test
 * writes a translation file, edits and saves a row, then rewrites the file and refreshes, polling
 * with WaitFor because the view updates asynchronously.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Microsoft.Data.Sqlite;
using SyleTia.Classes;

namespace SyleTia.Tests;

public class AppShellTests
{
    [Fact]
    public async Task StartPath_CreatesTheDataFolderAndTheDownloadsDatabase()
    {
        var settings = TestSetup.UseSettings("http://127.0.0.1:1/");

        // An empty string is the success result; anything else would be an error text, which the
        // next assertion would show.
        string result = await TestSetup.OnUiAsync(() => new App().EnsureStorageReadyAsync());

        Assert.Equal(string.Empty, result);
        string dataFolder = AppContextParams.BelvarioPlayerDataFolder;
        Assert.StartsWith(settings.dataLocation, dataFolder);
        string db = Path.Combine(dataFolder, "MBplayerDB.db");
        Assert.True(File.Exists(db));
        using var conn = new SqliteConnection("Data Source=" + db);
        conn.Open();
        using var cmd = conn.CreateCommand();
        // sqlite_master lists schema objects, so a count of 1 proves the table exists; SQLite
        // returns count(*) as a 64-bit integer, hence the long cast.
        cmd.CommandText = "SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = 'T_Download'";
        Assert.Equal(1L, (long)cmd.ExecuteScalar());
    }

    [Fact]
    public async Task WindowCommands_SwitchBetweenFullScreenAndWindowed()
    {
        TestSetup.UseSettings("http://127.0.0.1:1/");

        var states = await TestSetup.OnUi(() =>
        {
            var window = new MainWindow();
            window.Show();
            window.WindowScreen("FullScreen");
            var full = window.WindowState;
            window.WindowScreen("SingleBorderWindow");
            // MinWidth must also be positive, otherwise Width >= MinWidth would hold for any
            // width.
            var windowed = (window.WindowState, window.Width, window.MinWidth);
            window.Close();
            return (full, windowed);
        });

        Assert.Equal(WindowState.FullScreen, states.full);
        Assert.Equal(WindowState.Normal, states.windowed.WindowState);
        Assert.True(states.windowed.Width >= states.windowed.MinWidth && states.windowed.MinWidth > 0);
    }

    [Fact]
    public async Task WindowCommands_BorderedAfterBorderless_GetsItsBorderBack()
    {
        TestSetup.UseSettings("http://127.0.0.1:1/");

        var border = await TestSetup.OnUi(() =>
        {
            var window = new MainWindow();
            window.Show();
            // Borderless mode goes first, so the assertion shows that bordered mode itself sets a
            // 3-pixel border rather than keeping one left from the start.
            window.WindowScreen("None");
            window.WindowScreen("SingleBorderWindow");
            var thickness = window.BorderThickness;
            window.Close();
            return thickness;
        });

        Assert.Equal(new Avalonia.Thickness(3), border);
    }

    [Fact]
    public async Task JsonTrad_SavesAnEditedLabel_AndReloadsTheFile()
    {
        TestSetup.UseSettings("http://127.0.0.1:1/");
        // The view reads this file from the data folder; it is written before the view is built so
        // the grid has rows to load.
        string file = Path.Combine(AppContextParams.BelvarioPlayerDataFolder, "_CustomTrad_FR.json");
        File.WriteAllText(file, "{\"LNG\":\"fr\",\"Guichet\":\"Guichet\",\"NumTicket\":\"Ticket\"}");

        string saved = await TestSetup.OnUiAsync(async () =>
        {
            var view = new JsonTradView();
            var window = new Window { Content = view };
            window.Show();
            var grid = view.FindControl<DataGrid>("dataGridJsonTrad");
            await WaitFor(() => grid.ItemsSource?.Cast<JsonTradView.MyKeyValue>().Any() == true);
            // Single fails if the key is missing or repeated; the value is changed on the row
            // object itself, which Save must then write out.
            grid.ItemsSource.Cast<JsonTradView.MyKeyValue>().Single(r => r.Key == "Guichet").Value = "Comptoir";
            view.FindControl<Button>("BtnSave").RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            await WaitFor(() => File.ReadAllText(file).Contains("Comptoir"));

            // The file is changed on disk behind the view, so Refresh must read it again rather
            // than keep the edited rows.
            File.WriteAllText(file, "{\"LNG\":\"fr\",\"Guichet\":\"Caisse\"}");
            view.FindControl<Button>("BtnRefresh").RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            await WaitFor(() => grid.ItemsSource.Cast<JsonTradView.MyKeyValue>().Any(r => r.Value == "Caisse"));
            window.Close();
            return "ok";
        });

        Assert.Equal("ok", saved);
    }

    /// <summary>
    /// Polls up to 100 times at 50 ms, about five seconds, then asserts once more so that a timeout
    /// fails the test.
    /// </summary>
    private static async Task WaitFor(Func<bool> condition)
    {
        for (int i = 0; i < 100 && !condition(); i++)
            await Task.Delay(50);
        Assert.True(condition());
    }
}
