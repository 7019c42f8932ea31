using LorveRia.Controller;
using SyleTia.Classes.PlayerConfig;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.Json;

#pragma warning disable SYSLIB0014 // WebRequest.DefaultWebProxy : obsolète dans le SDK, conservé pour le chemin WebRequest.

namespace SyleTia.Classes.Helper;

/// <summary>
/// Helper Proxy : applique le verdict <see cref="ResolvedProxySettings"/> rendu par
/// <see cref="ProxySettingsResolver"/> au proxy global <see cref="HttpClient.DefaultProxy"/>
/// et à <see cref="WebRequest.DefaultWebProxy"/>.
///
/// Sémantique : Direct ⇒ connexion directe ; System ⇒ proxies natifs capturés au boot ;
/// Custom ⇒ proxy saisi, avec repli direct s'il est invalide.
/// </summary>
public class ProxyHelper
{
    /// <summary>
    /// Separates host, user and password in the legacy serverProxy string. ProxySettingsResolver
    /// uses it to split that string.
    /// </summary>
    public const string ProxyDataSeparator = "[!AK!]";

    /// <summary>Résolution du proxy appliquée ; <c>null</c> tant que <see cref="SetUpProxy"/> n'a pas abouti.</summary>
    public static ResolvedProxySettings? Current { get; private set; }

    /// <summary>Proxies système capturés au BOOT, avant tout basculement : le mode System repart
    /// toujours des proxies natifs, quel que soit le mode précédent (Direct/Custom).</summary>
    private static IWebProxy? _pristineHttpClientProxy;
    private static IWebProxy? _pristineWebRequestProxy;
    private static bool _pristineCaptured;
    private static readonly object _pristineLock = new();

    private static void CapturePristineProxiesOnce()
    {
        // Double-checked lock: the outer check skips the lock after the first capture. Later calls
        // never overwrite the native proxies.
        if (_pristineCaptured) return;
        lock (_pristineLock)
        {
            if (_pristineCaptured) return;
            // Must run before Apply changes these globals, or mode System would restore a proxy
            // that Apply had already replaced.
            _pristineHttpClientProxy = HttpClient.DefaultProxy; // snapshot des valeurs natives du process
            _pristineWebRequestProxy = WebRequest.DefaultWebProxy;
            _pristineCaptured = true;
            PlayerErrorHelper.WriteLogInfo(
                $"[PROXY] proxy systeme capture au boot : httpClient={_pristineHttpClientProxy?.GetType().Name ?? "<null>"} webRequest={_pristineWebRequestProxy?.GetType().Name ?? "<null>"}");
        }
    }

    /// <summary>
    /// Résout le proxy depuis les réglages et l'applique. Rend false en cas d'échec (erreur envoyée).
    /// </summary>
    public static bool SetUpProxy()
    {
        try
        {
            // Capture unique des proxies natifs, avant qu'ils ne soient écrasés.
            CapturePristineProxiesOnce();

            // Settings can be null before they load. Resolve then gets a null mode and falls back
            // to its default rules.
            var resolved = ProxySettingsResolver.Resolve(
                SettingsHelper.AppSettings?.proxyMode,
                AppContextParams.ServerProxy,
                SettingsHelper.SettingsFileExistedAtBoot,
                OperatingSystem.IsAndroid());
            // Apply runs before Current is set. If Apply throws, Current keeps its previous value
            // and the method returns false.
            Apply(resolved);
            Current = resolved;
            PlayerErrorHelper.WriteLogInfo("[PROXY] " + resolved);
            // This is written here because logging during ReadBootCustomProxy is not relied on
            // that early in boot.
            if (BootProxyReadError is not null)
                PlayerErrorHelper.WriteLogError(
                    "[PROXY] lecture precoce pour le SDK d'erreurs en echec : sa couche Java sort en direct",
                    BootProxyReadError);
            if (!string.IsNullOrEmpty(resolved.Warning))
                PlayerErrorHelper.WriteLogInfo("[PROXY] reserve : " + resolved.Warning);
            return true;
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.SendError("ProxyHelper.SetUpProxy", ex);
            return false;
        }
    }

    /// <summary>
    /// Applique le verdict aux deux chemins HTTP du Player : HttpClient.DefaultProxy et WebRequest.DefaultWebProxy.
    /// </summary>
    private static void Apply(ResolvedProxySettings resolved)
    {
        switch (resolved.Mode)
        {
            case ProxyMode.System:
                // On re-affecte les proxies natifs capturés au boot.
                HttpClient.DefaultProxy = _pristineHttpClientProxy!;
                WebRequest.DefaultWebProxy = _pristineWebRequestProxy;
                break;
            // A Custom result with IsValid false falls through to the default branch.
            case ProxyMode.Custom when resolved.IsValid:
                var custom = BuildProxy(resolved.Host, resolved.User, resolved.Password);
                if (custom is not null)
                {
                    HttpClient.DefaultProxy = custom;
                    WebRequest.DefaultWebProxy = custom;
                }
                else
                {
                    // Repli en connexion directe.
                    PlayerErrorHelper.SendError("ProxyHelper.Apply",
                        new Exception("mode Custom valide mais BuildProxy a rendu null — repli direct"));
                    // Direct on both paths. WebRequest uses null, while HttpClient gets an empty
                    // WebProxy, which has no address and so bypasses any proxy.
                    WebRequest.DefaultWebProxy = null;
                    HttpClient.DefaultProxy = new WebProxy();
                }
                break;
            default: // Direct, Custom sans hôte valide ou mode inconnu
                if (resolved.Mode == ProxyMode.Custom && !resolved.IsValid)
                    PlayerErrorHelper.SendError("ProxyHelper.Apply",
                        new Exception($"mode Custom INVALIDE ({resolved.InvalidReason}) — repli connexion directe"));
                // Connexion directe sur les deux chemins. Sur HttpClient, un WebProxy vide (pas null).
                WebRequest.DefaultWebProxy = null; // reset explicite : proxyMode=Custom puis Direct ne doit rien fuiter
                HttpClient.DefaultProxy = new WebProxy();
                break;
        }
    }

    /// <summary>Host du proxy Custom valide, sinon string.Empty.</summary>
    public static string GetProxyHost()
    {
        // Before SetUpProxy succeeds, this resolves again from the current settings without
        // applying the result.
        var resolved = Current ?? ProxySettingsResolver.Resolve(
            SettingsHelper.AppSettings?.proxyMode,
            AppContextParams.ServerProxy,
            SettingsHelper.SettingsFileExistedAtBoot,
            OperatingSystem.IsAndroid());
        return resolved.Mode == ProxyMode.Custom && resolved.IsValid ? resolved.Host : string.Empty;
    }

    /// <summary>
    /// Découpe la chaîne legacy Host[!AK!]User[!AK!]Pass des réglages.
    /// </summary>
    public static void GetProxyParamsProxy(out string host, out string user, out string pass)
    {
        // Starts every out value as empty, so callers get string.Empty on both parts if parsing
        // throws.
        host = user = pass = string.Empty;
        try
        {
            ProxySettingsResolver.ParseLegacyProxyString(AppContextParams.ServerProxy, out host, out user, out pass);
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.SendError("ProxyHelper.GetProxyParamsProxy", ex);
        }
    }

    /// <summary>
    /// Lit le fichier de réglages au boot et rend le proxy Custom qu'il impose, prêt à affecter ;
    /// null si aucun fichier lisible, si le mode n'est pas Custom ou si l'adresse est invalide.
    /// </summary>
    public static WebProxy? ReadBootCustomProxy()
    {
        try
        {
            // A null path means no readable settings file, so no Custom proxy is forced.
            var path = SettingsFileLocator.ResolveBootReadablePath();
            if (path is null)
                return null;

            string? raw;
            string? rawServer;
            using (var fs = File.OpenRead(path))
            using (var doc = JsonDocument.Parse(fs))
            {
                // Only string values are read. A missing key or one of another JSON type counts as
                // absent.
                raw = ReadRawString(doc.RootElement, "proxyMode");
                rawServer = ReadRawString(doc.RootElement, "serverProxy");
            }

            // settingsFileExisted is true because a file was just read. This matches the default
            // rules of Resolve for an existing install.
            var resolved = ProxySettingsResolver.Resolve(raw, rawServer, settingsFileExisted: true, OperatingSystem.IsAndroid());
            if (resolved.Mode != ProxyMode.Custom || !resolved.IsValid)
                return null;
            return BuildProxy(resolved.Host, resolved.User, resolved.Password);
        }
        catch (Exception ex)
        {
            // L'erreur est conservée pour être journalisée par SetUpProxy.
            BootProxyReadError = ex;
            // The exception is only kept here. SetUpProxy logs it, so that call has to come after
            // this one.
            return null;
        }
    }

    /// <summary>Échec de la lecture des réglages au boot ; null si la lecture n'a pas échoué.</summary>
    public static Exception? BootProxyReadError { get; private set; }

    private static string? ReadRawString(JsonElement root, string key)
        => root.TryGetProperty(key, out var p) && p.ValueKind == JsonValueKind.String ? p.GetString() : null;

    /// <summary>
    /// Construit un WebProxy : credentials explicites si utilisateur et mot de passe sont renseignés,
    /// sinon credentials par défaut.
    /// </summary>
    public static WebProxy? BuildProxy(string host, string user, string pass)
    {
        if (string.IsNullOrWhiteSpace(host))
            return null;
        if (!Uri.TryCreate(host.Trim().Replace("https://", "http://"), UriKind.Absolute, out var uri))
        {
            PlayerErrorHelper.SendError("ProxyHelper.BuildProxy", new Exception($"URL proxy invalide : '{host}'"));
            return null;
        }
        var p = new WebProxy(uri);
        // Explicit credentials need both the user and the password. A half-filled pair falls back
        // to the default credentials.
        if (!string.IsNullOrWhiteSpace(user) && !string.IsNullOrWhiteSpace(pass))
            p.Credentials = new NetworkCredential(user.Trim(), pass.Trim());
        else
            p.UseDefaultCredentials = true;
        return p;
    }
}
