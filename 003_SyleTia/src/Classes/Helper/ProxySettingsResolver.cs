using System;

namespace SyleTia.Classes.Helper;

/// <summary>
/// Résolution du proxy du Player à partir de la paire de réglages (proxyMode, serverProxy).
///
/// Mode par défaut quand aucun jeton de mode reconnu n'est lu :
///  - Installation neuve (aucun fichier de réglages) : System, sauf sur Android (Direct).
///  - Installation existante : adresse de proxy renseignée ⇒ Custom, sinon Direct.
/// Un mode explicite reconnu l'emporte toujours. System n'est pas supporté sur Android : repli Direct.
/// </summary>
public static class ProxySettingsResolver
{
    /// <summary>Jetons de mode persistés.</summary>
    public const string TokenDirect = "Direct";
    public const string TokenSystem = "System";
    public const string TokenCustom = "Custom";

    public static string ToToken(ProxyMode mode) => mode switch
    {
        ProxyMode.System => TokenSystem,
        ProxyMode.Custom => TokenCustom,
        _ => TokenDirect,
    };

    /// <summary>
    /// Résout le mode et l'adresse du proxy ; l'adresse Custom doit être une URI HTTP valide (IsValid).
    /// </summary>
    public static ResolvedProxySettings Resolve(string? storedMode, string? serverProxy, bool settingsFileExisted, bool isAndroid)
    {
        // Parsed before the mode is known, because a filled host drives the default choice for an
        // existing install.
        ParseLegacyProxyString(serverProxy, out var host, out var user, out var pass);

        ProxyMode requested;
        string sourceExplanation;
        if (TryParseToken(storedMode, out requested))
        {
            sourceExplanation = "mode lu dans les reglages";
        }
        else
        {
            // Default rules, used only when there is no recognised mode token. A fresh install
            // uses System, or Direct on Android. An existing install uses Custom if a host is set,
            // and Direct otherwise.
            if (!settingsFileExisted)
            {
                requested = isAndroid ? ProxyMode.Direct : ProxyMode.System;
                sourceExplanation = "installation neuve (aucun fichier de reglages) -> defaut de plateforme";
            }
            else if (!string.IsNullOrWhiteSpace(host))
            {
                requested = ProxyMode.Custom;
                sourceExplanation = "parc existant, adresse de proxy renseignee -> Custom";
            }
            else
            {
                requested = ProxyMode.Direct;
                sourceExplanation = "parc existant, aucune adresse de proxy -> Direct";
            }

            // A non-empty but unknown mode token is noted in the explanation, so the log shows
            // that a value was ignored.
            if (!string.IsNullOrWhiteSpace(storedMode))
                sourceExplanation = "valeur de mode non reconnue -> deduction ; " + sourceExplanation;
        }

        // Le mode System n'est pas supporté sur Android : repli Direct avec réserve.
        if (requested == ProxyMode.System && isAndroid)
        {
            return ResolvedProxySettings.Valid(
                ProxyMode.Direct, string.Empty, string.Empty, string.Empty,
                sourceExplanation + " ; System -> Direct (non supporte sur cette plateforme)",
                warning: "mode System demande sur Android : non supporte pour le HTTP applicatif");
        }

        // Direct and System carry no host or credentials, even when serverProxy holds them.
        if (requested != ProxyMode.Custom)
            return ResolvedProxySettings.Valid(requested, string.Empty, string.Empty, string.Empty, sourceExplanation);

        // Custom : adresse de proxy valide obligatoire.
        if (string.IsNullOrWhiteSpace(host))
            return ResolvedProxySettings.Invalid(requested, "adresse de proxy absente", sourceExplanation);
        if (!TryNormalizeProxyHost(host, out var normalized))
            return ResolvedProxySettings.Invalid(requested, "adresse de proxy invalide ou non HTTP", sourceExplanation);

        string? warning = null;
        var noUser = string.IsNullOrWhiteSpace(user);
        var noPass = string.IsNullOrWhiteSpace(pass);
        // Only one of the user or password is set. The result stays valid with a warning, and
        // BuildProxy then uses the default credentials.
        if (noUser != noPass) // couple incomplet : on garde ce qui est renseigné, avec une réserve.
            warning = noUser ? "mot de passe sans identifiant" : "identifiant sans mot de passe";

        return ResolvedProxySettings.Valid(requested, normalized, user, pass, sourceExplanation, warning);
    }

    /// <summary>Parse un jeton de mode persisté (casse libre). False si vide/inconnu — l'appelant déduit.</summary>
    public static bool TryParseToken(string? token, out ProxyMode mode)
    {
        // Preset to Direct so that the out value is set on a false return. Callers ignore it in
        // that case.
        mode = ProxyMode.Direct;
        if (string.IsNullOrWhiteSpace(token)) return false;
        var t = token.Trim();
        if (string.Equals(t, TokenDirect, StringComparison.OrdinalIgnoreCase)) { mode = ProxyMode.Direct; return true; }
        if (string.Equals(t, TokenSystem, StringComparison.OrdinalIgnoreCase)) { mode = ProxyMode.System; return true; }
        if (string.Equals(t, TokenCustom, StringComparison.OrdinalIgnoreCase)) { mode = ProxyMode.Custom; return true; }
        return false;
    }

    /// <summary>
    /// Découpe la chaîne legacy séparée par '[!AK!]' : host (trimé), utilisateur, mot de passe. Jamais d'exception.
    /// Utilisateur et mot de passe ne sont pas trimés.
    /// </summary>
    public static void ParseLegacyProxyString(string? raw, out string host, out string user, out string pass)
    {
        host = user = pass = string.Empty;
        if (string.IsNullOrWhiteSpace(raw)) return;
        // Splits on the whole separator string. Parts beyond the third are ignored. "h[!AK!]u"
        // gives host "h", user "u" and an empty password.
        var parts = raw.Split(new[] { ProxyHelper.ProxyDataSeparator }, StringSplitOptions.None);
        if (parts.Length > 0) host = parts[0].Trim();
        if (parts.Length > 1) user = parts[1];
        if (parts.Length > 2) pass = parts[2];
    }

    /// <summary>Normalise l'adresse du proxy en URI http ; false si invalide ou non HTTP.</summary>
    public static bool TryNormalizeProxyHost(string? host, out string normalized)
    {
        normalized = string.Empty;
        if (string.IsNullOrWhiteSpace(host)) return false;
        var h = host.Trim();
        if (h.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            h = "http://" + h["https://".Length..];
        if (!Uri.TryCreate(h, UriKind.Absolute, out var uri)) return false;
        if (uri.Scheme != Uri.UriSchemeHttp) return false;
        normalized = uri.ToString();
        return true;
    }
}
