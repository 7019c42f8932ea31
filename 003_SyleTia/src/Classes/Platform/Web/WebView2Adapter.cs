/*
 * Wraps an Avalonia NativeWebView in a ContentControl that implements IWebBrowserAdapter. The
 * constructor subscribes to the native events. OnEnvironmentRequested sets per-platform options
 * such as proxy, language, profile folder and runtime folder before the engine starts.
 * OnAdapterCreated marks the adapter ready, completes EnsureReadyAsync and replays the last
 * navigation requested before then. Navigation events keep the page-loaded flag and reapply the
 * zoom factor after each successful load. Static hooks supply Android configuration, teardown and
 * per-document scripts, while WebView2DocumentScript installs per-document scripts on Windows
 * through a direct COM vtable call.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Platform;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Platform.Input;

namespace SyleTia.Classes.Platform.Web
{
    public sealed class WebView2Adapter : ContentControl, IWebBrowserAdapter
    {
        /// <summary>
        /// Incremented by each constructor and decremented once per adapter in Dispose; read
        /// through LiveInstanceCount.
        /// </summary>
        private static int _liveInstances;

        /// <summary>
        /// Never decremented, so any nonzero value means an adapter has been constructed. Each
        /// instance takes the next value as its ordinal, starting at 1.
        /// </summary>
        private static long _creationOrdinalSeq;

        private readonly long _creationOrdinal;

        /// <summary>
        /// Switched from 0 to 1 by Interlocked.Exchange so that the prewarmer runs at most once per
        /// process.
        /// </summary>
        private static int _providerPrewarmDone;

        private readonly NativeWebView _nwv;
        private bool _isReady;
        private bool _disposed;
        /// <summary>
        /// Each pending field keeps only the latest request made before OnAdapterCreated. Neither
        /// clears the other, so when both are set the HTML is loaded and the URL is dropped.
        /// </summary>
        private string? _pendingUrl;
        private string? _pendingHtml;

        public static Action<NativeWebView>? AndroidConfigurator { get; set; }

        public static Action<NativeWebView>? AndroidWebViewReaper { get; set; }

        public static Action<NativeWebView, string>? AndroidWebViewMuter { get; set; }

        /// <summary>
        /// Lets the Android hook act on the native view before teardown; a hook exception is
        /// reported and not rethrown.
        /// </summary>
        public void MuteNativeDelegationBeforeTeardown(string reason)
        {
            try
            {
                AndroidWebViewMuter?.Invoke(_nwv, reason);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("WebView2Adapter.MuteNativeDelegationBeforeTeardown", ex);
            }
        }

        public static Action? AndroidWebViewPrewarmer { get; set; }

        public static Func<NativeWebView, string, bool>? AndroidDocumentStartScriptInstaller { get; set; }

        public static int LiveInstanceCount => Volatile.Read(ref _liveInstances);

        public static void PrewarmAndroidProvider()
        {
            if (AndroidWebViewPrewarmer == null)
            {
                return;
            }

            // Prewarming is skipped once any adapter has been constructed, even if it has already
            // been disposed.
            if (Volatile.Read(ref _creationOrdinalSeq) > 0)
            {
                return;
            }

            // Exchange returns the previous value, so only the first caller sees 0. The flag stays
            // set even if the prewarmer throws, so it is never retried.
            if (Interlocked.Exchange(ref _providerPrewarmDone, 1) != 0)
            {
                return;
            }

            try
            {
                AndroidWebViewPrewarmer();
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("WebView2Adapter.PrewarmAndroidProvider", ex);
            }
        }

        /// <summary>
        /// A field initializer, so timing starts at construction; OnAdapterCreated stops it and
        /// logs construction-to-ready time.
        /// </summary>
        private readonly Stopwatch _creationStopwatch = Stopwatch.StartNew();

        public WebView2Adapter(string name, bool focusable = true)
        {
            Name = name;

            // Focusable false also makes OnAdapterCreated apply native input pass-through.
            _nwv = new NativeWebView { Focusable = focusable };

            Content = _nwv;

            _nwv.EnvironmentRequested += OnEnvironmentRequested;
            _nwv.AdapterCreated += OnAdapterCreated;

            _nwv.NavigationStarted += OnNavigationStarted;
            _nwv.NavigationCompleted += OnNavigationCompleted;

            Interlocked.Increment(ref _liveInstances);

            _creationOrdinal = Interlocked.Increment(ref _creationOrdinalSeq);
        }

        public bool IsReady => _isReady;
        public bool IsPageLoaded => _pageLoaded;
        /// <summary>
        /// Null until the native control has a Source.
        /// </summary>
        public string? CurrentUrl => _nwv.Source?.AbsoluteUri;

        public NativeWebView InnerWebView => _nwv;

        public event EventHandler<WebBrowserNavigationEventArgs>? NavigationStarting;
        public event EventHandler<WebBrowserNavigationEventArgs>? NavigationCompleted;
        public event EventHandler? Ready;

        private void OnEnvironmentRequested(object? sender, WebViewEnvironmentRequestedEventArgs e)
        {
            // Logs or reports when the environment is created before the proxy was requested or
            // finished configuring.
            EmbeddedBrowserProxy.VerifierOrdonnancement("WebView2Adapter '" + Name + "'");

            try
            {
                e.EnableDevTools = false;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("WebView2Adapter.OnEnvironmentRequested EnableDevTools", ex);
            }

            string? locale = BrowserLanguage.CurrentTag();

            try
            {
                // All Windows settings share one try block, so an exception stops the remaining
                // Windows steps; the Android block below still runs.
                if (OperatingSystem.IsWindows() && e is WindowsWebView2EnvironmentRequestedEventArgs winArgs)
                {
                    var args = new System.Collections.Generic.List<string>();

                    ProxyMode navMode = ProxyHelper.Current?.Mode ?? ProxyMode.Direct;

                    string navHote = ProxyHelper.GetProxyHost();

                    if (navMode == ProxyMode.Custom && !String.IsNullOrWhiteSpace(navHote))
                    {
                        args.Add("--proxy-server=" + navHote.Trim().TrimEnd('/'));
                    }
                    else if (navMode != ProxyMode.System)
                    {
                        args.Add("--no-proxy-server");
                    }

                    args.Add("--use-fake-ui-for-media-stream");

                    if (AppContextParams.WebViewForceSoftwareVideoEnabled)
                    {
                        args.Add("--disable-accelerated-video-decode");
                    }

                    args.Add(SingleInstanceApplication.GetChromiumExtraCommand());

                    if (locale != null)
                    {
                        args.Add("--lang=" + locale);
                    }

                    // All arguments are joined by single spaces into one string.
                    winArgs.AdditionalBrowserArguments = String.Join(" ", args);

                    PlayerErrorHelper.WriteLogInfo("WebView2Adapter: AdditionalBrowserArguments = " + winArgs.AdditionalBrowserArguments);

                    // The profile folder under WebUserDataFolder is chosen by BrowserLanguage from
                    // the locale and the device tag.
                    winArgs.UserDataFolder = BrowserLanguage.UserDataFolderFor(
                        Path.Combine(AppContextParams.BelvarioPlayerDataFolder, "WebUserDataFolder"),
                        locale,
                        BrowserLanguage.DeviceTag());

                    PlayerErrorHelper.WriteLogInfo(
                        $"[A-AVA-255] '{Name}' : langue navigateur={locale ?? "(systeme)"} (Lng='{AppContextParams.Lng}'), profil={winArgs.UserDataFolder}");

                    string? edgeFolder = SingleInstanceApplication.GetFixedEdgeRuntimeFolder();

                    // The executable folder is overridden only when a fixed folder is returned;
                    // otherwise the default lookup stays.
                    if (edgeFolder != null)
                    {
                        winArgs.BrowserExecutableFolder = edgeFolder;
                    }

                    if (AppContextParams.WebViewOffscreenCompositionEnabled)
                    {
                        winArgs.ExperimentalOffscreen = true;

                        PlayerErrorHelper.WriteLogInfo(
                            $"[WEBOFFSCREEN] '{Name}' : ExperimentalOffscreen=true demandé (flag WebViewOffscreenComposition=On, A-AVA-136).");
                    }
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("WebView2Adapter.OnEnvironmentRequested Windows", ex);
            }

            try
            {
                if (OperatingSystem.IsAndroid() && e is AndroidWebViewEnvironmentRequestedEventArgs androidArgs)
                {
                    androidArgs.DomStorageEnabled = true;

                    // Language is applied through the platform hook only when both a locale and
                    // the hook exist.
                    if (locale != null && BrowserLanguage.PlatformApply != null)
                    {
                        BrowserLanguage.PlatformApply(locale);

                        PlayerErrorHelper.WriteLogInfo(
                            $"[A-AVA-255] '{Name}' : langue navigateur={locale} (Lng='{AppContextParams.Lng}')");
                    }
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("WebView2Adapter.OnEnvironmentRequested Android", ex);
            }
        }

        private void OnAdapterCreated(object? sender, EventArgs e)
        {
            // After Dispose, readiness and pending navigation are not applied, so a canceled
            // _readyTcs stays canceled.
            if (_disposed)
            {
                return;
            }

            _creationStopwatch.Stop();

            string runtime = OperatingSystem.IsAndroid() ? "Android" :
                             OperatingSystem.IsWindows() ? "Windows" :
                             OperatingSystem.IsLinux() ? "Linux" : "Other";

            PlayerErrorHelper.WriteLogInfo(
                $"[WEBVIEW-PROF] {runtime} instance #{_creationOrdinal} attach→ready={_creationStopwatch.ElapsedMilliseconds}ms name={Name}");

            if (OperatingSystem.IsAndroid())
            {
                try
                {
                    AndroidConfigurator?.Invoke(_nwv);
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("WebView2Adapter.OnAdapterCreated AndroidConfigurator", ex);
                }
            }

            // Pass-through is applied here because it needs the native adapter, which exists only
            // from this point.
            if (!_nwv.Focusable)
            {
                NativeInputPassThrough.Apply(_nwv, "Chrome_WidgetWin_0", Name ?? "webview");
            }

            // The flag and the task are set before Ready fires, so handlers see IsReady true. A
            // navigation they start runs first and is then followed by the replay of any pending
            // request below.
            _isReady = true;
            _readyTcs.TrySetResult(true);
            Ready?.Invoke(this, EventArgs.Empty);

            if (_pendingHtml != null)
            {
                _nwv.NavigateToString(_pendingHtml);
                _pendingHtml = null;
            }
            else if (_pendingUrl != null)
            {
                // An invalid pending URL is dropped without a log, the same as in NavigateAsync.
                if (Uri.TryCreate(_pendingUrl, UriKind.Absolute, out var uri))
                {
                    _nwv.Navigate(uri);
                }
                _pendingUrl = null;
            }
        }

        private void OnNavigationStarted(object? sender, WebViewNavigationStartingEventArgs e)
        {
            // Cleared at each start, so SetZoomFactor during a navigation only stores the factor
            // and OnNavigationCompleted applies it.
            _pageLoaded = false;
            NavigationStarting?.Invoke(this, new WebBrowserNavigationEventArgs(
                true, e.Request?.AbsoluteUri, 0));
        }

        private void OnNavigationCompleted(object? sender, WebViewNavigationCompletedEventArgs e)
        {
            // A failed navigation leaves the page marked not loaded and applies no zoom.
            _pageLoaded = e.IsSuccess;
            if (e.IsSuccess)
            {
                ApplyZoomToCurrentPage();
            }
            NavigationCompleted?.Invoke(this, new WebBrowserNavigationEventArgs(
                e.IsSuccess, _nwv.Source?.AbsoluteUri, 0));
        }

        /// <summary>
        /// Returns a completed task at once and does not wait for the load. When ready, a relative
        /// or malformed URL such as "page.html" is ignored.
        /// </summary>
        public Task NavigateAsync(string url)
        {
            if (_isReady)
            {
                if (Uri.TryCreate(url, UriKind.Absolute, out var uri))
                {
                    _nwv.Navigate(uri);
                }
            }
            else
            {
                _pendingUrl = url;
            }
            return Task.CompletedTask;
        }

        public Task NavigateToStringAsync(string html)
        {
            if (_isReady)
            {
                _nwv.NavigateToString(html);
            }
            else
            {
                _pendingHtml = html;
            }
            return Task.CompletedTask;
        }

        public void Reload() => _nwv.Refresh();
        public void GoBack() => _nwv.GoBack();
        public void GoForward() => _nwv.GoForward();

        /// <summary>
        /// Passed straight to the native control, with no readiness or disposal check.
        /// </summary>
        public Task<string?> ExecuteScriptAsync(string script) =>
            _nwv.InvokeScript(script);

        /// <summary>
        /// Windows uses the COM helper, Android uses the installer hook, and other platforms log
        /// and return false. ConfigureAwait(true) resumes on the caller's context.
        /// </summary>
        public async Task<bool> AddScriptToEveryDocumentAsync(string script)
        {
            if (_disposed)
            {
                return false;
            }

            if (OperatingSystem.IsWindows())
            {
                return await WebView2DocumentScript.AddAsync(_nwv, script, Name ?? "webview").ConfigureAwait(true);
            }

            if (OperatingSystem.IsAndroid())
            {
                Func<NativeWebView, string, bool>? installer = AndroidDocumentStartScriptInstaller;
                if (installer == null)
                {
                    return false;
                }

                try
                {
                    return installer(_nwv, script);
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.WriteLogError("[WEB-DOCSCRIPT] échec du hook Android widget='" + Name + "'", ex);
                    return false;
                }
            }

            PlayerErrorHelper.WriteLogInfo("[WEB-DOCSCRIPT] plateforme sans script par document widget='" + Name + "' : script non posé");
            return false;
        }

        /// <summary>
        /// Kept even when no page is loaded, so that the next successful navigation applies it.
        /// </summary>
        private double _zoomFactor = 1.0;
        /// <summary>
        /// Written by the navigation handlers and read by IsPageLoaded and SetZoomFactor.
        /// </summary>
        private volatile bool _pageLoaded;
        /// <summary>
        /// RunContinuationsAsynchronously keeps awaiting code from running inline inside
        /// OnAdapterCreated or Dispose.
        /// </summary>
        private readonly TaskCompletionSource<bool> _readyTcs = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public void SetZoomFactor(double factor)
        {
            _zoomFactor = factor;
            if (_pageLoaded)
            {
                // Example: 1.0004 counts as 1.0 and clears the body zoom, while 1.25 goes to
                // ApplyZoomToCurrentPage and sets '1.25'.
                if (Math.Abs(_zoomFactor - 1.0) < 0.001)
                {
                    // Only faults are reported; the script result is ignored.
                    _nwv.InvokeScript("document.body.style.zoom = ''")
                        .ContinueWith(t => PlayerErrorHelper.SendError("WebView2Adapter zoom script failed", t.Exception?.GetBaseException()),
                                      TaskContinuationOptions.OnlyOnFaulted);
                    return;
                }
                ApplyZoomToCurrentPage();
            }
        }

        private void ApplyZoomToCurrentPage()
        {
            // A factor within 0.001 of 1.0 is not applied here; SetZoomFactor clears the zoom of
            // a loaded page when the factor returns to 1.0.
            if (Math.Abs(_zoomFactor - 1.0) < 0.001)
            {
                return;
            }

            // The invariant culture keeps a decimal point, so 1.5 is written as '1.5' even under a
            // locale that uses a comma.
            _nwv.InvokeScript($"document.body.style.zoom = '{_zoomFactor.ToString(CultureInfo.InvariantCulture)}'")
                .ContinueWith(t => PlayerErrorHelper.SendError("WebView2Adapter zoom script failed", t.Exception?.GetBaseException()),
                              TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Completes when OnAdapterCreated runs. If Dispose comes first, the task is canceled and
        /// awaiting it throws; after readiness, Dispose leaves it completed.
        /// </summary>
        public Task EnsureReadyAsync()
        {
            return _readyTcs.Task;
        }

        public void Dispose()
        {
            // A repeated call returns here, so the live counter is decremented only once per
            // adapter.
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            bool wasReady = _isReady;

            _isReady = false;

            _readyTcs.TrySetCanceled();

            int live = Interlocked.Decrement(ref _liveInstances);

            Stopwatch stopwatchDispose = Stopwatch.StartNew();

            string runtime = OperatingSystem.IsAndroid() ? "Android" :
                             OperatingSystem.IsWindows() ? "Windows" :
                             OperatingSystem.IsLinux() ? "Linux" : "Other";

            PlayerErrorHelper.WriteLogInfo(
                $"[WEBVIEW-PROF] {runtime} instance #{_creationOrdinal} dispose >>> live={live} etaitPret={wasReady} name={Name}");

            // Handlers are removed before the reaper and native disposal run, so no native event
            // reaches this adapter during teardown.
            _nwv.EnvironmentRequested -= OnEnvironmentRequested;
            _nwv.AdapterCreated -= OnAdapterCreated;
            _nwv.NavigationStarted -= OnNavigationStarted;
            _nwv.NavigationCompleted -= OnNavigationCompleted;

            try
            {
                AndroidWebViewReaper?.Invoke(_nwv);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("WebView2Adapter.Dispose AndroidWebViewReaper", ex);
            }

            // The native control is detached from this ContentControl before it is disposed.
            Content = null;

            // The text for the closing log line, replaced by the exception type name if native
            // disposal throws.
            string mode = _nwv is IDisposable ? "dispose" : "NON-IDisposable (liberation par GC)";

            try
            {
                (_nwv as IDisposable)?.Dispose();
            }
            catch (Exception ex)
            {
                mode = "ECHEC " + ex.GetType().Name;
                PlayerErrorHelper.SendError("WebView2Adapter.Dispose natif", ex);
            }

            PlayerErrorHelper.WriteLogInfo(
                $"[WEBVIEW-PROF] {runtime} instance #{_creationOrdinal} dispose <<< natif={_nwv.GetType().Name} {mode} {stopwatchDispose.ElapsedMilliseconds}ms live={live}");

            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Installs a script to run in each new document of the native WebView2 core on Windows, by
    /// calling a method read from the core object's vtable. A managed completion handler is exposed
    /// as a COM interface for the callback. Every failure is logged and yields false rather than an
    /// exception.
    /// </summary>
    [SupportedOSPlatform("windows")]
    internal static class WebView2DocumentScript
    {
        /// <summary>
        /// Vtable index; the byte offset read is 27 * IntPtr.Size, 216 on a 64-bit process.
        /// </summary>
        private const int AddScriptSlot = 27;

        private static readonly TimeSpan CompletionTimeout = TimeSpan.FromSeconds(10);

        public static async Task<bool> AddAsync(NativeWebView nwv, string script, string widgetName)
        {
            IntPtr core = IntPtr.Zero;

            try
            {
                // A platform handle of any other type leaves core zero, which is handled just
                // below.
                if (nwv.TryGetPlatformHandle() is IWindowsWebView2PlatformHandle platform)
                {
                    core = platform.CoreWebView2;
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("[WEB-DOCSCRIPT] handle WebView2 illisible widget='" + widgetName + "'", ex);
                return false;
            }

            if (core == IntPtr.Zero)
            {
                PlayerErrorHelper.WriteLogInfo("[WEB-DOCSCRIPT] pas de WebView2 sous ce navigateur widget='" + widgetName + "' : script non posé");
                return false;
            }

            var handler = new CompletedHandler();

            IntPtr pHandler = IntPtr.Zero;

            try
            {
                // The first pointer-sized value of a COM object is its vtable pointer.
                IntPtr vtbl = Marshal.ReadIntPtr(core);

                var add = Marshal.GetDelegateForFunctionPointer<AddScriptFn>(
                    Marshal.ReadIntPtr(vtbl, AddScriptSlot * IntPtr.Size));

                // GetComInterfaceForObject returns a pointer with an added reference, which the
                // finally block releases whatever path is taken.
                pHandler = Marshal.GetComInterfaceForObject(handler, typeof(ICompletedHandler));

                int hr = add(core, script, pHandler);

                // A negative HRESULT means the call itself failed, so no callback is awaited.
                if (hr < 0)
                {
                    PlayerErrorHelper.WriteLogError(
                        $"[WEB-DOCSCRIPT] AddScriptToExecuteOnDocumentCreated refusé hr=0x{hr:X8} widget='{widgetName}'",
                        Marshal.GetExceptionForHR(hr) ?? new COMException("AddScriptToExecuteOnDocumentCreated", hr));
                    return false;
                }

                Task<int> done = handler.Completion;

                // Example: with no callback within 10 s, this returns false; a late callback only
                // completes the task, and its result is ignored.
                if (await Task.WhenAny(done, Task.Delay(CompletionTimeout)).ConfigureAwait(true) != done)
                {
                    PlayerErrorHelper.WriteLogInfo($"[WEB-DOCSCRIPT] pas de réponse de WebView2 en {CompletionTimeout.TotalSeconds:0} s widget='{widgetName}'");
                    return false;
                }

                // done has already completed here, so Result returns without blocking.
                int result = done.Result;

                // The callback's error code is checked separately, because the call can succeed
                // while the asynchronous work fails.
                if (result < 0)
                {
                    PlayerErrorHelper.WriteLogError(
                        $"[WEB-DOCSCRIPT] script refusé par WebView2 hr=0x{result:X8} widget='{widgetName}'",
                        Marshal.GetExceptionForHR(result) ?? new COMException("AddScriptToExecuteOnDocumentCreated", result));
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("[WEB-DOCSCRIPT] échec de l'appel COM widget='" + widgetName + "'", ex);
                return false;
            }
            finally
            {
                if (pHandler != IntPtr.Zero)
                {
                    Marshal.Release(pHandler);
                }
            }
        }

        [ComVisible(true)]
        private sealed class CompletedHandler : ICompletedHandler
        {
            private readonly TaskCompletionSource<int> _tcs = new(TaskCreationOptions.RunContinuationsAsynchronously);

            public Task<int> Completion => _tcs.Task;

            /// <summary>
            /// Keeps only the first error code and ignores the id; returning 0 reports success to
            /// the native caller.
            /// </summary>
            public int Invoke(int errorCode, string id)
            {
                _tcs.TrySetResult(errorCode);
                return 0;
            }
        }

        /// <summary>
        /// StdCall matches COM methods, and the script is marshalled as a UTF-16 string pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int AddScriptFn(IntPtr self, [MarshalAs(UnmanagedType.LPWStr)] string javaScript, IntPtr handler);

        /// <summary>
        /// PreserveSig keeps the int return as-is instead of turning it into an exception.
        /// </summary>
        [ComImport]
        [Guid("b99369f3-9b11-47b5-bc6f-8e7895fcea17")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface ICompletedHandler
        {
            [PreserveSig]
            int Invoke(int errorCode, [MarshalAs(UnmanagedType.LPWStr)] string id);
        }
    }
}
