/*
 * Builds signed proof headers for the player's HTTP calls. BuildHeaders turns an identity snapshot
 * into PlayerAuthFields, signs them with the secret from PlayerIdentity.SecretProvider and
 * collects the headers PlayerAuthSigner writes. TryBuildForCurrent reads the identity from
 * PlayerIdentity.Provider and returns null instead of throwing. Static state shared by all threads
 * limits logging, so a repeated reason for missing headers is logged once, and the recovery after
 * it once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace LorveRia.Security;

/// <summary>
/// Construit les en-têtes de preuve du lecteur.
/// </summary>
public static class PlayerAuthStamp
{
    /// <summary>
    /// Reason last logged for missing headers; null after a successful build, so the same reason
    /// can be logged again after recovery.
    /// </summary>
    private static string _lastNoStampReason;
    /// <summary>
    /// Set to 1 by the first successful build in the process.
    /// </summary>
    private static int _firstStampLogged;

    /// <summary>En-têtes selon l'identité *fournie*. Lève sans rien attraper.</summary>
    public static IDictionary<string, string> BuildHeaders(PlayerIdentitySnapshot id)
    {
        if (id == null) throw new ArgumentNullException(nameof(id));

        var f = new PlayerAuthFields
        {
            Device  = id.IDDevice.ToString(CultureInfo.InvariantCulture),
            Site    = id.IDSite.ToString(CultureInfo.InvariantCulture),
            Compte  = id.IDCompte.ToString(CultureInfo.InvariantCulture)
        };

        f.Version = AssemblyInfoHelper.GetAppVersion ?? string.Empty;
        f.App     = PlayerIdentity.AppCode(id.AppName);
        // Free-text fields are URL-escaped so spaces or accented characters can travel in header
        // values.
        f.OS      = Uri.EscapeDataString(GetClientOs());
        f.Name    = Uri.EscapeDataString(id.LibelleDevice ?? string.Empty);
        f.Immat   = Uri.EscapeDataString(id.ImmatDevice ?? string.Empty);
        // UTC to the second, ISO 8601 with a Z suffix.
        f.Ts      = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);

        var secret = PlayerIdentity.SecretProvider?.Invoke();
        var sig = PlayerAuthSigner.Sign(f, secret);

        // Ordinal keys; a name written twice keeps its last value.
        var headers = new Dictionary<string, string>(10, StringComparer.Ordinal);
        PlayerAuthSigner.WriteHeaders(f, sig, (name, value) => { headers[name] = value; });
        return headers;
    }

    /// <summary>
    /// En-têtes pour l'appareil courant, ou null sans bruit si l'identité
    /// n'est pas posée ou si l'appareil est encore à IDDevice <= 0. La
    /// première pose et le rétablissement après une coupure sont tracés une
    /// fois.
    /// </summary>
    public static IDictionary<string, string> TryBuildForCurrent()
    {
        try
        {
            var provider = PlayerIdentity.Provider;
            if (provider == null) { TraceNoStamp("aucun fournisseur d'identite pose"); return null; }

            var id = provider();
            if (id == null) { TraceNoStamp("fournisseur d'identite a rendu null"); return null; }
            // A non-positive IDDevice means the device has no server ID yet, so no headers are
            // built.
            if (id.IDDevice <= 0) { TraceNoStamp("appareil non enrole (IDDevice=" + id.IDDevice.ToString(CultureInfo.InvariantCulture) + ")"); return null; }

            var headers = BuildHeaders(id);
            TraceStampRestored();
            return headers;
        }
        catch (Exception ex) { TraceNoStamp("exception " + ex.GetType().Name, ex); return null; }
    }

    private static void TraceNoStamp(string reason, Exception ex = null)
    {
        // Exchange stores the new reason and returns the previous one atomically; the same reason
        // twice in a row logs nothing, so three calls without a provider log one line.
        if (System.Threading.Interlocked.Exchange(ref _lastNoStampReason, reason) == reason) return;
        if (ex != null) LorveRia.Controller.TracerLog.WriteLogError("[PLAYER-AUTH] en-tetes X-Belvario non poses : " + reason, ex);
        else LorveRia.Controller.TracerLog.WriteLogInfo("[PLAYER-AUTH] en-tetes X-Belvario non poses : " + reason);
    }

    private static void TraceStampRestored()
    {
        if (System.Threading.Interlocked.Exchange(ref _firstStampLogged, 1) == 0)
            LorveRia.Controller.TracerLog.WriteLogInfo("[PLAYER-AUTH] en-tetes X-Belvario poses (premiere fois pour ce processus)");

        // Clearing the reason logs the end of a failure episode once and lets a later identical
        // failure be logged again.
        var last = System.Threading.Interlocked.Exchange(ref _lastNoStampReason, null);
        if (last != null)
            LorveRia.Controller.TracerLog.WriteLogInfo("[PLAYER-AUTH] en-tetes X-Belvario de nouveau poses (episode precedent : " + last + ")");
    }

    private static string _osCache;
    private static string GetClientOs()
    {
        // Computed on first use; a failure caches an empty string and is not retried.
        if (_osCache == null)
        {
            try { _osCache = OSVersionInfo.GetOSVersionInfo()?.FullName ?? string.Empty; }
            catch { _osCache = string.Empty; }
        }
        return _osCache;
    }
}
