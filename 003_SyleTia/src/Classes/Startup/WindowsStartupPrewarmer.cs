/*
 * Warms up Windows startup once: a full-screen topmost splash covers the screen while an 8x8
 * hidden host window on the player screen holds first a throwaway WebView2Adapter and then a muted
 * intro video, so these first-time initializations happen here. RunInternalAsync drives the
 * sequence on the UI thread, and each prewarm step adds a control to the host panel, waits, then
 * hands it to RemoveAndDispose. Failures are reported through PlayerErrorHelper and swallowed.
 * Both windows are closed in a finally, so the returned task does not fault from these steps.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Media;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Platform.Web;

namespace SyleTia.Classes.Startup;

/// <summary>
/// Chauffe de démarrage sous Windows : derrière un splash plein écran, crée un WebView2 éphémère
/// puis lance la vidéo d'intro dans une fenêtre hôte cachée, afin que le premier affichage
/// du reader ne paie pas ces initialisations. Exécutée une seule fois.
/// </summary>
internal static class WindowsStartupPrewarmer
{
    /// <summary>
    /// Starts at 0 and is flipped to 1 atomically, so only the first caller runs the prewarm, even
    /// when several callers arrive at once.
    /// </summary>
    private static int _done;

    public static Task RunAsync() => RunInternalAsync();

    private static async Task RunInternalAsync()
    {
        // Later calls return a completed task at once, without waiting for the first run to
        // finish.
        if (Interlocked.Exchange(ref _done, 1) != 0) return;

        Window? host = null;
        Window? splash = null;
        try
        {
            // 1) Splash plein écran visible durant la chauffe.
            splash = new Window
            {
                WindowState = WindowState.FullScreen,
                Topmost = true,
                ShowInTaskbar = false,
                CanResize = false,
                Content = new SplashView()
            };
            WindowHelper.PlaceOnPlayerScreen(splash);
            splash.Show();

            // 2) Host caché (8x8, position (0,0)) → reçoit le WebView2 éphémère
            //    + la vidéo prewarm pendant la chauffe.
            host = new Window
            {
                Width = 8,
                Height = 8,
                ShowInTaskbar = false,
                ShowActivated = false,
                Position = new Avalonia.PixelPoint(0, 0),
                Topmost = false,
                CanResize = false
            };
            WindowHelper.PlaceOnPlayerScreen(host);
            var hostPanel = new Panel();
            host.Content = hostPanel;
            host.Show();

            PlayerErrorHelper.WriteLogInfo("[WEBVIEW-PROF] Windows startup prewarm >>> (splash + host caché)");
            // ConfigureAwait(true) here and below keeps continuations on the UI thread, which the
            // Avalonia windows and controls require.
            await Task.Delay(150).ConfigureAwait(true);

            await PrewarmWebViewAsync(hostPanel).ConfigureAwait(true);
            await PrewarmVideoAsync(hostPanel).ConfigureAwait(true);

            PlayerErrorHelper.WriteLogInfo("[WEBVIEW-PROF] Windows startup prewarm <<< terminé");
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.SendError("WindowsStartupPrewarmer.RunAsync", ex);
        }
        finally
        {
            // Each close has its own try, so a failing host close still lets the splash close. The
            // splash closes last and stays up until the hidden work is torn down.
            try { host?.Close(); } catch (Exception ex) { PlayerErrorHelper.SendError("WindowsStartupPrewarmer host.Close", ex); }
            try { splash?.Close(); } catch (Exception ex) { PlayerErrorHelper.SendError("WindowsStartupPrewarmer splash.Close", ex); }
        }
    }

    private static async Task PrewarmWebViewAsync(Panel host)
    {
        WebView2Adapter? wv = null;
        try
        {
            wv = new WebView2Adapter("__prewarm_webview")
            {
                Width = 8,
                Height = 8
            };
            host.Children.Add(wv);
            // WaitAsync gives up after 15 s with a TimeoutException, but it does not stop the
            // underlying readiness task.
            await wv.EnsureReadyAsync().WaitAsync(TimeSpan.FromSeconds(15)).ConfigureAwait(true);
            await wv.NavigateToStringAsync("<html><body></body></html>").ConfigureAwait(true);
            // Keeps the loaded empty page alive for 400 ms before the view is torn down.
            await Task.Delay(400).ConfigureAwait(true);
        }
        catch (Exception ex) when (ex is TimeoutException || ex is OperationCanceledException)
        {
            PlayerErrorHelper.SendError("WindowsStartupPrewarmer WebView — timeout Ready", ex);
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.SendError("WindowsStartupPrewarmer WebView", ex);
        }
        finally
        {
            // Runs on success, timeout or error. wv is still null if the constructor threw, and
            // RemoveAndDispose then does nothing.
            RemoveAndDispose(host, wv, "WebView");
        }
    }

    private static async Task PrewarmVideoAsync(Panel host)
    {
        var path = Path.Combine(AppContext.BaseDirectory, "videos", "IZIntro_2.mp4");
        // A missing file only skips the video step, because the WebView step has already run.
        if (!File.Exists(path))
        {
            PlayerErrorHelper.WriteLogInfo("[WEBVIEW-PROF] Windows startup prewarm — vidéo intro absente (" + path + "), chauffe vidéo sauté");
            return;
        }

        VideoPlayerControl? vp = null;
        try
        {
            vp = new VideoPlayerControl { Width = 8, Height = 8 };
            host.Children.Add(vp);
            vp.SetMediaNoAudio(new Uri(path));
            vp.Play();
            // Plays muted for 1.5 s, after which the control is removed and disposed.
            await Task.Delay(1500).ConfigureAwait(true);
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.SendError("WindowsStartupPrewarmer Video", ex);
        }
        finally
        {
            RemoveAndDispose(host, vp, "Video");
        }
    }

    /// <summary>
    /// Removes the control from the panel before disposing it, and disposes only controls that
    /// implement IDisposable. Errors are reported instead of thrown, so the callers' finally blocks
    /// always complete.
    /// </summary>
    private static void RemoveAndDispose(Panel host, Control? control, string tag)
    {
        if (control == null) return;
        try
        {
            host.Children.Remove(control);
            (control as IDisposable)?.Dispose();
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.SendError("WindowsStartupPrewarmer " + tag + " dispose", ex);
        }
    }
}
