using System.Text.Json;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.VisualTree;
using Avalonia.Threading;
using LorsaRo.DTO.DigitalSignage;

namespace SyleTia.Tests;

/// <summary>
/// The player's main window, shown as the desktop program shows it, polling a loopback server that
/// answers its screen list with one layout (the widgets are built by the player from that layout) and
/// every other request with <c>answer</c>.
/// </summary>
public sealed class PlayerScreen : IAsyncDisposable
{
    public LoopbackServer Server { get; }
    public MainWindow Window { get; private set; }

    private PlayerScreen(LoopbackServer server) => Server = server;

    /// <summary>The windows opened since the test process started (the lifetime, never started, keeps no list).</summary>
    private static readonly List<Window> Opened = new();

    static PlayerScreen() => Avalonia.Controls.Window.WindowOpenedEvent.AddClassHandler(typeof(Window), (w, _) => Opened.Add((Window)w));

    /// <summary>The open window of type <typeparamref name="T"/>, once the player has shown one.</summary>
    public static T OpenWindow<T>() where T : Window => Opened.OfType<T>().LastOrDefault(w => w.IsVisible);

    /// <summary>Presses <paramref name="key"/> on the main window, as the user does on the player's keyboard.</summary>
    public Task PressAsync(Key key) => TestSetup.OnUi(() =>
    {
        Window.KeyPress(key, RawInputModifiers.None, PhysicalKey.None, null);
        Window.KeyRelease(key, RawInputModifiers.None, PhysicalKey.None, null);
        return true;
    });

    /// <param name="widgets">The widgets' HTML, put in a 1200×580 zone of a 1280×720 layout.</param>
    /// <param name="answer">Answers the other requests (path, body): null for a 404.</param>
    /// <param name="screenList">The server's answer to the screen list, when not the layout with the widgets.</param>
    public static async Task<PlayerScreen> ShowAsync(string widgets, string properties, Func<string, string, (int, byte[])> answer,
        Action<LorsaRo.Models.Shared.SELNONORAppSettings> settings = null, string screenList = null)
    {
        string layout = "<html><body style=\"width:1280px;height:720px;\"><div id=\"mainpubliccontent\">"
            + "<div id=\"zone1\" style=\"position:absolute;left:40px;top:110px;width:1200px;height:580px;font-size:28px;\">"
            + widgets + "</div></div></body></html>";
        string screens = screenList ?? JsonSerializer.Serialize(new[] { new ContentToDisplay { Properties = properties, Content = layout } });
        var server = new LoopbackServer((req, body, _) => req.Url.AbsolutePath.EndsWith("/GetPublicScreenList")
            ? (200, System.Text.Encoding.UTF8.GetBytes(screens))
            : answer(req.Url.PathAndQuery, body) is var (status, bytes) && bytes != null ? (status, bytes) : (404, Array.Empty<byte>()));
        TestSetup.UseSettings(server.Root, s =>
        {
            s.IDCompte = 1;
            s.IDSite = 1;
            s.ImmatDevice = "AA-BB-CC-DD-EE-FF";
            settings?.Invoke(s);
        });
        // The program has just started (an older launch time makes the main view restart the app).
        SyleTia.Classes.AppContextParams.LastLaunchTime = DateTime.UtcNow;
        var screen = new PlayerScreen(server);
        screen.Window = await TestSetup.OnUi(() =>
        {
            var window = new MainWindow { Width = 1280, Height = 720 };
            ((ClassicDesktopStyleApplicationLifetime)Application.Current.ApplicationLifetime).MainWindow = window;
            window.Show();
            return window;
        });
        return screen;
    }

    /// <summary>
    /// Waits (<paramref name="seconds"/> at most) until <paramref name="find"/> gives a value, keeping the player's
    /// UI thread running meanwhile (the headless UI thread only runs while a test waits on it).
    /// </summary>
    public Task<T> WaitForAsync<T>(Func<MainWindow, T> find, int seconds = 10) where T : class => TestSetup.OnUiAsync(async () =>
    {
        for (int i = 0; i < seconds * 20; i++)
        {
            if (find(Window) is T found)
                return found;
            await Task.Delay(50);
        }
        throw new TimeoutException($"not seen in {seconds} s; requests: " + string.Join(", ", Server.Received.Select(r => r.Path)));
    });

    /// <summary>The controls of type <typeparamref name="T"/> on the screen.</summary>
    public static IEnumerable<T> Find<T>(MainWindow window) => window.GetVisualDescendants().OfType<T>();

    /// <summary>Touches <paramref name="control"/> at its centre, as a finger on the kiosk's screen does.</summary>
    public Task TouchAsync(Control control) => TestSetup.OnUi(() =>
    {
        var top = TopLevel.GetTopLevel(control);
        var centre = control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), top).Value;
        top.MouseDown(centre, MouseButton.Left);
        top.MouseUp(centre, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();
        return true;
    });

    public async ValueTask DisposeAsync()
    {
        await TestSetup.OnUi(() =>
        {
            Window?.Close();
            ((ClassicDesktopStyleApplicationLifetime)Application.Current.ApplicationLifetime).MainWindow = null;
            return true;
        });
        Server.Dispose();
    }
}
