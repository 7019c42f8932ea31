using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Headless;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Themes.Fluent;
using LorsaRo.Models.Shared;
using SyleTia.Classes.Helper;

// The player keeps its settings and contexts in static members: tests run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SyleTia.Tests;

/// <summary>Headless Avalonia for the tests that build controls, and the player's settings they read.</summary>
public static class TestSetup
{
    public class TestApp : Application
    {
        // Skia draws text as in the player, so the player's font collection serves every face;
        // popups are windows of their own, as on the desktop (the floating keyboard has no parent).
        public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<TestApp>()
            .UseSkia()
            .UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false, OverlayPopups = false });

        // The program's App.axaml styles: Fluent, and the data grid's theme (the grids draw no rows without it).
        public override void Initialize()
        {
            Styles.Add(new FluentTheme());
            Styles.Add(new StyleInclude((Uri)null) { Source = new Uri("avares://Avalonia.Controls.DataGrid/Themes/Fluent.xaml") });
        }

        // A desktop lifetime, as the program has: a test showing the player's MainWindow makes it the
        // lifetime's main window, where the widgets look for their screen. Closing windows ends nothing.
        public override void RegisterServices()
        {
            ApplicationLifetime = new ClassicDesktopStyleApplicationLifetime { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            base.RegisterServices();
        }

        // As the player's start does: its font pack registered before the first render.
        public override void OnFrameworkInitializationCompleted() =>
            PlayerFontLoader.RegisterLocalPackAtBoot(PlayerFontLoader.LocalConfigDataRoot(), 0);
    }

    // One application for the whole run, as the program has one (per-test isolation would make a new
    // application for each dispatch, dropping the player's windows, timers and font pack between them).
    private static HeadlessUnitTestSession _session;

    /// <summary>Runs <paramref name="action"/> on the UI thread of a headless application.</summary>
    public static Task<T> OnUi<T>(Func<T> action)
    {
        _session ??= HeadlessUnitTestSession.StartNew(typeof(TestApp), AvaloniaTestIsolationLevel.PerAssembly);
        return _session.Dispatch(action, CancellationToken.None);
    }

    /// <summary>Runs the asynchronous <paramref name="action"/> on the UI thread of a headless application.</summary>
    public static Task<T> OnUiAsync<T>(Func<Task<T>> action)
    {
        _session ??= HeadlessUnitTestSession.StartNew(typeof(TestApp), AvaloniaTestIsolationLevel.PerAssembly);
        return _session.Dispatch(action, CancellationToken.None);
    }

    /// <summary>Fresh player settings pointing at <paramref name="serverRoot"/>, with the data folder in a temporary folder.</summary>
    public static SELNONORAppSettings UseSettings(string serverRoot, Action<SELNONORAppSettings> change = null)
    {
        var settings = new SELNONORAppSettings
        {
            serverRoot = serverRoot,
            dataLocation = Directory.CreateTempSubdirectory("syletia-tests").FullName,
        };
        change?.Invoke(settings);
        SettingsHelper.AppSettings = settings;
        return settings;
    }
}
