/*
 * Turns a URL into PNG bytes sized for a thermal ticket by loading the page in a WebView placed in
 * an off-screen host window, all on the UI thread. RenderUrlToPngAsync posts the work to the
 * dispatcher and hands the result back through a TaskCompletionSource, turning every failure into
 * null. RenderOnUiAsync injects the html2canvas library and the script from BuildKickoffJs, then
 * polls window globals until the script publishes a PNG data URL or an "ERR:" message.
 * DecodeJsString unwraps the JSON-quoted strings that script execution returns.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Threading;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Printer;

namespace SyleTia.Classes.Platform.Web;

/// <summary>
/// Rendu ticket via WebView + html2canvas (html2canvas.min.js embarqué).
/// Le JS applique le facteur de remplissage, compose le rendu centré sur fond blanc à la largeur cible,
/// puis renvoie un PNG base64 (toDataURL) relu ici par sondage asynchrone.
/// Une fenêtre hôte hors-écran est créée pour chaque rendu puis fermée.
/// </summary>
public sealed class WebViewHtml2CanvasRenderer : IHtmlToImageRenderer
{
    /// <summary>
    /// Holds the html2canvas source after the first render, so the asset is read from resources
    /// only once.
    /// </summary>
    private static string? _libCache;

    private static string LoadLib()
    {
        if (_libCache != null) return _libCache;
        using var s = Avalonia.Platform.AssetLoader.Open(new Uri("avares://SyleTia/Assets/html2canvas.min.js"));
        using var r = new System.IO.StreamReader(s);
        _libCache = r.ReadToEnd();
        return _libCache;
    }

    /// <summary>
    /// The returned task completes with null rather than faulting or being canceled: exceptions,
    /// including cancellation, are caught in the posted delegate and logged.
    /// </summary>
    public Task<byte[]?> RenderUrlToPngAsync(string url, int targetWidthDots, CancellationToken ct = default)
    {
        // RunContinuationsAsynchronously keeps the caller's continuation from running inline on
        // the UI thread inside TrySetResult.
        var tcs = new TaskCompletionSource<byte[]?>(TaskCreationOptions.RunContinuationsAsynchronously);
        Dispatcher.UIThread.Post(async () =>
        {
            try { tcs.TrySetResult(await RenderOnUiAsync(url, targetWidthDots, ct).ConfigureAwait(true)); }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("WebViewHtml2CanvasRenderer.RenderUrlToPngAsync", ex);
                tcs.TrySetResult(null);
            }
        });
        return tcs.Task;
    }

    /// <summary>
    /// Must run on the UI thread because it creates a Window and a WebView. ConfigureAwait(true)
    /// keeps every continuation there.
    /// </summary>
    private static async Task<byte[]?> RenderOnUiAsync(string url, int targetWidthDots, CancellationToken ct)
    {
        var tNav = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        var wv = new WebView2Adapter("ticketLocalRender");
        // Subscribed before navigation so an early completion is not missed. TrySetResult ignores
        // any later NavigationCompleted events.
        void OnNav(object? s, WebBrowserNavigationEventArgs e) => tNav.TrySetResult(e.IsSuccess);
        wv.NavigationCompleted += OnNav;
        var host = new Window
        {
            // Fenêtre hôte hors-écran, transparente, hors barre des tâches et sans décorations.
            Width = 1, Height = 1, WindowStartupLocation = WindowStartupLocation.Manual,
            Position = new Avalonia.PixelPoint(-32000, -32000),
            ShowInTaskbar = false, ShowActivated = false, Topmost = false, Opacity = 0,
            Background = Brushes.Transparent, Content = wv, WindowDecorations = WindowDecorations.None
        };
        try
        {
            // The host is shown before readiness is awaited. If readiness takes longer than 12 s,
            // or cancellation happens, an exception is thrown and the caller returns null.
            host.Show();
            await wv.EnsureReadyAsync().WaitAsync(TimeSpan.FromSeconds(12), ct).ConfigureAwait(true);
            // Windows : une fois la WebView prête, la fenêtre hôte est cachée.
            if (OperatingSystem.IsWindows()) host.Hide();
            await wv.NavigateAsync(url).ConfigureAwait(true);
            // A navigation timeout is only logged and rendering is still attempted. Cancellation
            // is not caught here and propagates.
            try { await tNav.Task.WaitAsync(TimeSpan.FromSeconds(12), ct).ConfigureAwait(true); }
            catch (TimeoutException) { PlayerErrorHelper.WriteLogInfo("WebViewHtml2Canvas: nav timeout, tentative quand même"); }

            // The library must be injected before the kickoff script, which calls html2canvas. The
            // kickoff script returns immediately, so completion is detected by polling.
            await wv.ExecuteScriptAsync(LoadLib()).ConfigureAwait(true);
            await wv.ExecuteScriptAsync(BuildKickoffJs(targetWidthDots, ThermalTicketMetrics.FillFactor())).ConfigureAwait(true);

            // At most 100 polls spaced 200 ms apart, so roughly 20 s of waiting plus script
            // round-trips before giving up with null.
            for (int i = 0; i < 100; i++)
            {
                ct.ThrowIfCancellationRequested();
                await Task.Delay(200, ct).ConfigureAwait(true);
                // The expression yields an empty string until the script sets a result. An empty
                // result means "not ready yet" and skips to the next poll.
                var raw = await wv.ExecuteScriptAsync("window.__ticketResult||''").ConfigureAwait(true);
                var dataUrl = DecodeJsString(raw);
                if (string.IsNullOrEmpty(dataUrl)) continue;
                var diag = DecodeJsString(await wv.ExecuteScriptAsync("window.__ticketDiag||''").ConfigureAwait(true));
                // The script reports failures as "ERR:" followed by the JS message. The image/font
                // diagnostic trail is logged with it.
                if (dataUrl.StartsWith("ERR:", StringComparison.Ordinal))
                {
                    PlayerErrorHelper.WriteLogInfo($"WebViewHtml2Canvas JS error: {dataUrl} attente=[{diag}]");
                    return null;
                }
                // The expected shape is "data:image/png;base64,<payload>". Splitting at the first
                // comma isolates the payload.
                int comma = dataUrl.IndexOf(',');
                if (comma > 0 && dataUrl.StartsWith("data:image", StringComparison.Ordinal))
                {
                    // Malformed base64 throws here, and the caller turns that into null.
                    var bytes = Convert.FromBase64String(dataUrl.Substring(comma + 1));
                    PlayerErrorHelper.WriteLogInfo($"WebViewHtml2Canvas OK target={targetWidthDots} bytes={bytes.Length} attente=[{diag}]");
                    return bytes;
                }
            }
            PlayerErrorHelper.WriteLogInfo("WebViewHtml2Canvas: timeout (aucun résultat)");
            return null;
        }
        finally
        {
            // Each cleanup step has its own try, so a failure in one still lets the window close
            // and the WebView be disposed.
            try { wv.NavigationCompleted -= OnNav; } catch { }
            try { host.Close(); } catch { }
            try { wv.Dispose(); } catch { }
        }
    }

    /// <summary>
    /// Builds an async self-invoking script that ends with "void 0", so ExecuteScriptAsync does not
    /// wait for the render itself. Numbers are formatted with the invariant culture so the JS
    /// literals use '.'; "0.####" keeps up to four decimals. Worked example, assuming
    /// CssBodyWidthPx returned 288 for a target of 576 with a fill of 0.9: scale = 576 × 0.9 / 288
    /// = 1.8. The capture is about 518 px wide and is centered with dx = round((576 − 518) / 2) =
    /// 29. The script waits at most 4 s for images, 2 s for decoding, 3 s for font faces and 1 s
    /// for fonts.ready.
    /// </summary>
    private static string BuildKickoffJs(int targetWidthDots, double fill)
    {
        // The page body is forced to this CSS width. That width is also passed to html2canvas as
        // both width and windowWidth, so layout and capture agree.
        int cssBodyW = ThermalTicketMetrics.CssBodyWidthPx(targetWidthDots);
        string tw = targetWidthDots.ToString(System.Globalization.CultureInfo.InvariantCulture);
        string cw = cssBodyW.ToString(System.Globalization.CultureInfo.InvariantCulture);
        string fillStr = fill.ToString("0.####", System.Globalization.CultureInfo.InvariantCulture);
        return
        "window.__ticketResult='';\n" +
        "(async function(){\n" +
        "  var ev=window.__mbImgEv=[];" +
        "  function now(){return Math.round(performance.now());}" +
        "  function bound(p,ms){return Promise.race([p,new Promise(function(r){setTimeout(r,ms);})]);}\n" +
        "  try{\n" +
        "    document.documentElement.style.visibility='hidden';\n" +
        "    var style=document.createElement('style');\n" +
        //on masque les scrollbars
        "    style.innerHTML=`\n" +
        "        html, body {\n" +
        "            margin:0 !important;\n" +
        "            padding:0 !important;\n" +
        "            overflow:hidden !important;\n" +
        "            scrollbar-width:none !important;\n" +
        "        }\n" +
        "        ::-webkit-scrollbar { display:none !important; }\n" +
        "    `;\n" +
        "    document.head.appendChild(style);\n" +
        "    document.documentElement.style.overflow='hidden';\n" +
        "    document.body.style.overflow='hidden';\n" +
        // forcer largeur CSS
        "    var CSSW=" + cw + ";\n" +
        "    document.body.style.width=CSSW+'px';\n" +
        "    document.documentElement.style.width=CSSW+'px';\n" +
        // supprime tout scroll horizontal résiduel
        "    document.body.style.position='fixed';\n" +
        "    document.body.style.top='0';\n" +
        "    document.body.style.left='0';\n" +
        "    var imgs=[].slice.call(document.images||[]);" +
        "    imgs.forEach(function(im,i){ev.push('S'+i+':'+(im.complete?1:0)+'/'+im.naturalWidth+'@'+now());" +
        "      im.addEventListener('load',function(){ev.push('L'+i+'@'+now());});" +
        "      im.addEventListener('error',function(){ev.push('E'+i+'@'+now());});});" +
        "    await Promise.all(imgs.map(function(im){return im.complete?true:new Promise(function(res){im.addEventListener('load',function(){res(true)});im.addEventListener('error',function(){res(true)});setTimeout(res,4000);});}));" +
        "    await bound(Promise.all(imgs.map(function(im){return (im.decode&&im.naturalWidth>0)?im.decode().catch(function(){}):true;})),2000);" +
        "    ev.push('I@'+now());" +
        // webfonts : attente du chargement des faces utilisées + fonts.ready (best-effort), bornée dans le temps.
        "    if(document.fonts&&document.body){" +
        "      var faces={};" +
        "      [document.body].concat([].slice.call(document.body.querySelectorAll('*'))).forEach(function(el){" +
        "        var cs=getComputedStyle(el);faces[cs.fontStyle+' '+cs.fontWeight+' 16px '+cs.fontFamily]=1;});" +
        "      var keys=Object.keys(faces);" +
        "      await bound(Promise.all(keys.map(function(k){return document.fonts.load(k).catch(function(){});})),3000);" +
        "      await bound(document.fonts.ready,1000);" +
        "      var pending=0;document.fonts.forEach(function(f){if(f.status==='loading')pending++;});" +
        "      ev.push('F'+keys.length+'/p'+pending+'@'+now());" +
        "    }\n" +
        "    window.__ticketDiag=ev.join(' ');\n" +
        "    var body=document.body;\n" +
        "    var TARGET=" + tw + ";var FILL=" + fillStr + ";\n" +
        //échelle pour que la largeur CSS occupe TARGET*FILL points
        "    var scale=(TARGET*FILL)/CSSW; if(!isFinite(scale)||scale<=0){scale=1;}\n" +
        // scrollX/scrollY=0 : sans ça html2canvas clip le rendu à la zone visible.
        "    document.documentElement.style.visibility='visible';\n" +
        "    var canvas=await html2canvas(body,{\n" +
        "        scale:scale,\n" +
        "        useCORS:true,\n" +
        "        backgroundColor:'#ffffff',\n" +
        "        logging:false,\n" +
        "        windowWidth:CSSW,\n" +
        "        width:CSSW,\n" +
        "        scrollX:0,\n" +
        "        scrollY:0\n" +
        "    });\n" +
        "    var out=document.createElement('canvas');\n" +
        "    out.width=Math.round(TARGET);\n" +
        //la hauteur n'est pas retaillée : le contenu garde sa hauteur naturelle.
        "    out.height=canvas.height;\n" +
        //compose dans un canvas de largeur TARGET, fond blanc, contenu centré
        "    var cx=out.getContext('2d');\n" +
        "    cx.fillStyle='#ffffff';\n" +
        "    cx.fillRect(0,0,out.width,out.height);\n" +
        "    var dx=Math.round((out.width-canvas.width)/2);\n" +
        "    if(dx<0){dx=0;}\n" +
        "    cx.drawImage(canvas,dx,0);\n" +
        "    window.__ticketResult=out.toDataURL('image/png');\n" +
        "  }catch(e){\n" +
        "    window.__ticketDiag=ev.join(' ');\n" +
        "    window.__ticketResult='ERR:'+((e&&e.message)?e.message:(''+e));\n" +
        "  }\n" +
        "})();void 0;";
    }

    // ExecuteScriptAsync retourne du JSON : les strings sont sérialisées entre guillemets ; on déballe une fois.
    private static string DecodeJsString(string? raw)
    {
        // Null or empty becomes an empty string, which the polling loop treats as no result yet.
        if (string.IsNullOrEmpty(raw)) return string.Empty;
        var s = raw.Trim();
        // A JSON string literal is unescaped with System.Text.Json. If that fails, only the
        // surrounding quotes are stripped and the content is left unescaped.
        if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"')
        {
            try { return System.Text.Json.JsonSerializer.Deserialize<string>(s) ?? string.Empty; }
            catch { return s.Substring(1, s.Length - 2); }
        }
        // Unquoted values such as "null" are returned trimmed but otherwise unchanged.
        return s;
    }
}
