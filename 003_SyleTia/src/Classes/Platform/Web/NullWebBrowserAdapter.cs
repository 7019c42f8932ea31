/*
 * Implements IWebBrowserAdapter with no browser behind it. It never reports ready or loaded, has
 * no URL, and ignores navigation, zoom and disposal. It returns null from scripts and false when
 * asked to install a per-document script. Its two events are declared but never raised.
 */
using System;
using System.Threading.Tasks;
using SyleTia.Classes.Abstractions;

namespace SyleTia.Classes.Platform.Web
{
    public sealed class NullWebBrowserAdapter : IWebBrowserAdapter
    {
        public event EventHandler<WebBrowserNavigationEventArgs>? NavigationStarting;
        public event EventHandler<WebBrowserNavigationEventArgs>? NavigationCompleted;

        public bool IsReady => false;
        public bool IsPageLoaded => false;
        public string? CurrentUrl => null;

        public Task NavigateAsync(string url) => Task.CompletedTask;
        public Task NavigateToStringAsync(string html) => Task.CompletedTask;
        public void Reload() { }
        public void GoBack() { }
        public void GoForward() { }
        public Task<string?> ExecuteScriptAsync(string script) => Task.FromResult<string?>(null);

        public Task<bool> AddScriptToEveryDocumentAsync(string script) => Task.FromResult(false);

        public void SetZoomFactor(double factor) { }
        public void Dispose() { }
    }
}
