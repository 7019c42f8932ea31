using System.Net;

namespace SyleTia.Classes.Helper;

/// <summary>
/// Verdict du proxy, construit par
/// <see cref="ProxySettingsResolver.Resolve"/> à partir de la paire de réglages <c>(proxyMode, serverProxy)</c>.
/// </summary>
public sealed class ResolvedProxySettings
{
    /// <summary>
    /// Nulls become string.Empty, so callers never need to test these properties for null.
    /// </summary>
    private ResolvedProxySettings(ProxyMode mode, string host, string user, string password,
                                  bool isValid, string? invalidReason, string? warning, string explanation)
    {
        Mode = mode;
        Host = host ?? string.Empty;
        User = user ?? string.Empty;
        Password = password ?? string.Empty;
        IsValid = isValid;
        InvalidReason = invalidReason ?? string.Empty;
        Warning = warning ?? string.Empty;
        Explanation = explanation ?? string.Empty;
    }

    /// <summary>Mode effectif.</summary>
    public ProxyMode Mode { get; }

    /// <summary>Host normalisé — non vide seulement quand <see cref="Mode"/>=Custom et <see cref="IsValid"/>.</summary>
    public string Host { get; }

    /// <summary>Utilisateur du proxy, ou string.Empty.</summary>
    public string User { get; }

    /// <summary>Mot de passe du proxy, ou string.Empty.</summary>
    public string Password { get; }

    /// <summary>False si le mode Custom n'a pas d'adresse de proxy valide.</summary>
    public bool IsValid { get; }

    /// <summary>Raison de l'invalidité ; string.Empty si valide.</summary>
    public string InvalidReason { get; }

    /// <summary>Réserve notée sans bloquer ; string.Empty si aucune.</summary>
    public string Warning { get; }

    /// <summary>Explication de l'origine du mode retenu.</summary>
    public string Explanation { get; }

    /// <summary>True si utilisateur et mot de passe sont tous deux renseignés.</summary>
    public bool HasExplicitCredentials =>
        !string.IsNullOrWhiteSpace(User) && !string.IsNullOrWhiteSpace(Password);

    /// <summary>Credentials explicites si utilisables, null sinon.</summary>
    public NetworkCredential? GetCredentials()
        => HasExplicitCredentials ? new NetworkCredential(User.Trim(), Password.Trim()) : null;

    internal static ResolvedProxySettings Valid(ProxyMode mode, string host, string user, string password, string explanation,
                                                string? warning = null)
        => new(mode, host, user, password, isValid: true, invalidReason: null, warning, explanation);

    /// <summary>
    /// Host, user and password are passed as null on purpose. The constructor turns them into
    /// string.Empty.
    /// </summary>
    internal static ResolvedProxySettings Invalid(ProxyMode mode, string reason, string explanation)
        => new(mode, null!, null!, null!, isValid: false, invalidReason: reason, warning: null, explanation);

    /// <summary>
    /// Summary for the log. It prints the credential state but never the user or password.
    /// </summary>
    public override string ToString()
    {
        var s = $"mode={Mode}";
        if (Mode == ProxyMode.Custom)
            s += $" host={(string.IsNullOrEmpty(Host) ? "<vide>" : Host)} credentials=" + (HasExplicitCredentials ? "explicites" : "aucun");
        if (!IsValid)
            s += $" INVALIDE({InvalidReason})";
        if (!string.IsNullOrEmpty(Warning))
            s += $" reserve({Warning})";
        return s + " — " + Explanation;
    }
}
