using System;
using System.IO;
using System.Text;
using Avalonia;
using Avalonia.Logging;
using LorveRia;
using SyleTia.Classes.Helper;

namespace SyleTia.Desktop
{
    /// <summary>
    /// Desktop entry point: installer hooks run first, then the shared layer's platform factories
    /// are wired, and only then does the Avalonia lifetime start.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Avalonia's Win32 backend and WebView2 expect the UI thread to be a single-threaded
        /// apartment.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            // Declared before anything else so helpers that report the app assembly see the
            // desktop executable and not a shared library.
            AssemblyInfoHelper.DeclareAppAssembly( typeof( Program ).Assembly );

            // Run() must come first in Main: when the process is launched for an install, update
            // or uninstall hook, Velopack handles it there and may exit before any UI is created.
            Velopack.VelopackApp.Build()
                                .OnFirstRun(v =>
                                {
                                    // IsFirstStart is set before AddAutoStart so anything the
                                    // auto-start setup reads already sees the first-run state.
                                    SquirrelHelper.IsFirstStart = true;
                                    SquirrelHelper.AddAutoStart();

                                })
                                .OnAfterInstallFastCallback(v =>
                                {

                                    // v may be null; the null-conditional passes null on to the
                                    // helper instead of throwing inside the installer hook.
                                    SquirrelHelper.OnInstallFastCallback( v?.ToString() );
                                })
                                .OnAfterUpdateFastCallback(v =>
                                {
                                })
                                .OnBeforeUninstallFastCallback(v =>
                                {
                                    // Runs inside Velopack's uninstall hook, before the files are
                                    // removed.
                                    SquirrelHelper.OnUninstallFastCallback();
                                })
                                .Run();

            // Wire the Printer HTML renderer factory at app boot. On Desktop the WebView +
            // html2canvas renderer is used; the factory creates a new renderer on each call.
            SyleTia.Classes.Printer.PrintFromBrowserManager.HtmlToImageRendererFactory =
                () => new SyleTia.Classes.Platform.Web.WebViewHtml2CanvasRenderer();

            // Wire the native overlay window factory at app boot: on Desktop the overlay is a lightweight
            // Avalonia Window positioned over the main window, which owns it.
            SyleTia.Classes.Platform.Overlay.BelvarioOverlayPlatform.CreerFenetreNative =
                ( contenu, options ) =>
                    Platform.BelvarioOverlayDesktopWindow.Creer( contenu, options );

            // Wire the native input pass-through for the DOM overlay inside the WebView: the WebView hosts its
            // content in a native child window which would otherwise swallow the clicks meant for popups above it.
            // The platform implementation lives here — the shared layer never references Win32.
            SyleTia.Classes.Platform.Input.NativeInputPassThrough.PlatformApply =
                Platform.WindowsNativeInputPassThrough.Apply;

            // Wire the PC/SC smart-card backend on Windows (winscard.dll): a new reader on each
            // call, and its status for the configuration screen. Elsewhere nothing is assigned,
            // so the status stays Unsupported and the eID path goes through Egelke.
            if( OperatingSystem.IsWindows() )
            {
                SyleTia.Classes.SmartCard.SmartCardReaderManager.ReaderFactory =
                    () => new SyleTia.Native.Windows.IsoPcsc();
                SyleTia.Classes.SmartCard.SmartCardReaderManager.StatusProvider =
                    SyleTia.Native.Windows.IsoPcsc.GetStatus;
            }

            // Blocks until the last window closes; the factories above must be assigned
            // before this point, since the shared layer reads them once the UI is running.
            BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);
        }

        // Avalonia configuration, don't remove; also used by visual designer.
        public static AppBuilder BuildAvaloniaApp()
        {
            // Inter font first, then the player's default font family on top of it.
            AppBuilder builder = AppBuilder.Configure<App>()
                .UsePlatformDetect()
                .WithInterFont()
                .WithBelvarioDefaultFontFamily()
                .LogToTrace( LogEventLevel.Warning );

            // Optional composition tuning read from the settings file; Avalonia defaults are kept when the keys are absent.
            //   "CompositionMaxDirtyRects": int
            //   "CompositionDirtyRectMergeEagerness": int
            //   "CompositionUseRegionDirtyRects": "On"
            int compMaxRects = ReadIntFromSettings( "CompositionMaxDirtyRects", -1 );
            // -1 is the "absent" sentinel: any value of 0 or more, including 0, counts as set and
            // overrides Avalonia's default.
            int compMerge = ReadIntFromSettings( "CompositionDirtyRectMergeEagerness", -1 );
            // Only the string "On" (any case) enables this; true, 1 or "Yes" leave it off.
            bool compRegion = ReadFlagFromSettings( "CompositionUseRegionDirtyRects" );
            // CompositionOptions is attached only when at least one key is present, so a settings
            // file without these keys keeps Avalonia's own defaults.
            if( compMaxRects >= 0 || compMerge >= 0 || compRegion )
            { var comp = new Avalonia.Rendering.Composition.CompositionOptions();
              if( compMaxRects >= 0 ) { comp.MaxDirtyRects = compMaxRects; }
              if( compMerge >= 0 ) { comp.DirtyRectMergeEagerness = compMerge; }
              if( compRegion ) { comp.UseRegionDirtyRectClipping = true; }
              builder = builder.With( comp );
              // The report records the raw values, so -1 there means the key was absent and was
              // not applied.
              SyleTia.Classes.Diagnostics.RenderBootReport.RecordRequested( $"CompositionOptions: maxRects={compMaxRects} eagerness={compMerge} region={compRegion}" ); }

            // Win32 options are collected here and applied once at the end.
            Win32PlatformOptions win32Options = null;

            // Hardware acceleration (flag UseHardwareAcceleration, default on): when false, Windows renders in Software only.
            // The optional flag "RenderingBackendWgl" selects the WGL backend with a Software fallback and overlay popups.
            if( OperatingSystem.IsWindows() && !ReadUseHardwareAccelerationFromSettings() )
              { win32Options = new Win32PlatformOptions { RenderingMode = new[] { Win32RenderingMode.Software } };
                // Software only, with no fallback list: an explicit false never gets GPU
                // rendering, and it takes precedence over RenderingBackendWgl.
                SyleTia.Classes.Diagnostics.RenderBootReport.RecordRequested( "RenderingMode=[Software] (flag UseHardwareAcceleration=false)" ); }
            else if( OperatingSystem.IsWindows() && ReadFlagFromSettings( "RenderingBackendWgl" ) )
              { win32Options = new Win32PlatformOptions { RenderingMode = new[] { Win32RenderingMode.Wgl, Win32RenderingMode.Software }, OverlayPopups = true };
                // Wgl is tried first and Software is the fallback if it fails; OverlayPopups draws
                // popups inside the main window instead of as separate native windows.
                SyleTia.Classes.Diagnostics.RenderBootReport.RecordRequested( "RenderingMode=[Wgl, Software] + OverlayPopups (flag RenderingBackendWgl=On)" ); }

            // Flag "Win32CompositionMode" (Win32PlatformOptions.CompositionMode, "Off" or absent → no change).
            //  The requested mode is put first, followed by the other modes. Ignored when a Software/Wgl
            //  rendering mode was chosen above (no composition there).
            if( OperatingSystem.IsWindows() )
              { string compositionMode = ReadStringFromSettings( "Win32CompositionMode" );
                // Empty, whitespace or "Off" in any case means no change.
                if( !string.IsNullOrWhiteSpace( compositionMode ) && !string.Equals( compositionMode, "Off", StringComparison.OrdinalIgnoreCase ) )
                  { if( win32Options is not null )
                      { SyleTia.Classes.Diagnostics.RenderBootReport.RecordRequested( $"Win32CompositionMode={compositionMode} IGNORÉ (backend Software/Wgl : pas de composition)" ); }
                    else if( Enum.TryParse<Win32CompositionMode>( compositionMode, true, out var compMode ) && Enum.IsDefined( compMode ) )
                      { Win32CompositionMode[] all = { Win32CompositionMode.WinUIComposition, Win32CompositionMode.DirectComposition, Win32CompositionMode.RedirectionSurface };
                        // The requested mode comes first and the rest keep their fixed order, e.g.
                        // "DirectComposition" gives [DirectComposition, WinUIComposition,
                        // RedirectionSurface].
                        var order = new System.Collections.Generic.List<Win32CompositionMode> { compMode }; foreach( var x in all ) { if( x != compMode ) { order.Add( x ); } }
                        // A new options object is safe here because this branch runs only when
                        // win32Options is still null, so no rendering-mode choice is overwritten.
                        win32Options = new Win32PlatformOptions { CompositionMode = order };
                        SyleTia.Classes.Diagnostics.RenderBootReport.RecordRequested( $"CompositionMode=[{string.Join( ", ", order )}] (flag Win32CompositionMode={compositionMode})" ); }
                    else
                      { SyleTia.Classes.Diagnostics.RenderBootReport.RecordRequested( $"Win32CompositionMode='{compositionMode}' INCONNU — ignoré (valeurs : WinUIComposition, DirectComposition, RedirectionSurface, LowLatencyDxgiSwapChain)" ); } } }
            // Applied once, so at most one Win32PlatformOptions is ever registered.
            if( win32Options is not null ) { builder = builder.With( win32Options ); }
            return builder;
        }

        // Reads a flag value ("On") from the settings file found by `SettingsFileLocator` —
        // defensive: on any error (missing or invalid file) returns `false` = Avalonia defaults unchanged.
        private static bool ReadFlagFromSettings( string key )
        {
            // Each reader opens and parses the settings file again; a missing, locked or malformed
            // file falls through to the default.
            try
            { string path = SyleTia.Classes.PlayerConfig.SettingsFileLocator.ResolveBootReadablePath();
              if( path is null ) { return false; }
              using var stream = File.OpenRead( path );
              using var doc = System.Text.Json.JsonDocument.Parse( stream );
              return doc.RootElement.TryGetProperty( key, out var el ) && el.ValueKind == System.Text.Json.JsonValueKind.String &&
                     string.Equals( el.GetString(), "On", StringComparison.OrdinalIgnoreCase ); }
            catch { return false; }
        }

        // Reads a string value (e.g. "Win32CompositionMode") from the `SettingsFileLocator` settings file — defensive: on any failure → null = Avalonia defaults unchanged.
        private static string ReadStringFromSettings( string key )
        {
            try
            { string path = SyleTia.Classes.PlayerConfig.SettingsFileLocator.ResolveBootReadablePath();
              if( path is null ) { return null; }
              using var stream = File.OpenRead( path );
              using var doc = System.Text.Json.JsonDocument.Parse( stream );
              // Only JSON strings count; a number or boolean under the key gives null.
              return doc.RootElement.TryGetProperty( key, out var el ) && el.ValueKind == System.Text.Json.JsonValueKind.String ? el.GetString() : null; }
            catch { return null; }
        }

        // Reads an int value (e.g. "CompositionMaxDirtyRects") from the `SettingsFileLocator` settings file — defensive: on any failure → `def`.
        private static int ReadIntFromSettings( string key, int def )
        {
            try
            { string path = SyleTia.Classes.PlayerConfig.SettingsFileLocator.ResolveBootReadablePath();
              if( path is null ) { return def; }
              using var stream = File.OpenRead( path );
              using var doc = System.Text.Json.JsonDocument.Parse( stream );
              // Floats, strings and values outside the Int32 range all give def, e.g. 3.5 or "4" →
              // def.
              return doc.RootElement.TryGetProperty( key, out var el ) && el.ValueKind == System.Text.Json.JsonValueKind.Number && el.TryGetInt32( out var v ) ? v : def; }
            catch { return def; }
        }

        // Reads the value "UseHardwareAcceleration" (true/false) from the settings file found by `SettingsFileLocator` —
        // defensive: only an explicit `false` disables acceleration; on any error → `true`.
        private static bool ReadUseHardwareAccelerationFromSettings()
        {
            try
            { string path = SyleTia.Classes.PlayerConfig.SettingsFileLocator.ResolveBootReadablePath();
              if( path is null ) { return true; }
              using var stream = File.OpenRead( path );
              using var doc = System.Text.Json.JsonDocument.Parse( stream );
              // Only a JSON literal false turns acceleration off; "false" as a string, 0 or null
              // keep it on.
              return !( doc.RootElement.TryGetProperty( "UseHardwareAcceleration", out var el ) && el.ValueKind == System.Text.Json.JsonValueKind.False ); }
            catch { return true; }
        }

    }
}
