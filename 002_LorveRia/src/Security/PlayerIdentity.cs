using System;

namespace LorveRia.Security;

/// <summary>
/// Identité de l'appareil lecteur, telle que le fournisseur la rend.
/// </summary>
public sealed class PlayerIdentitySnapshot
{
    public string ServerRoot { get; set; }
    public string AppName { get; set; }
    public int IDDevice { get; set; }
    public int IDSite { get; set; }
    public int IDCompte { get; set; }
    public string LibelleDevice { get; set; }
    public string ImmatDevice { get; set; }
}

public static class PlayerIdentity
{
    /// <summary>
    /// Secret par défaut, sans valeur de protection.
    /// </summary>
    public const string PlaceholderSecret = "PLAYER-AUDIT-PLACEHOLDER-SECRET";

    /// <summary>
    /// Rend l'identité courante, ou null quand elle est inconnue — l'appel
    /// part alors sans preuve.
    /// </summary>
    public static Func<PlayerIdentitySnapshot> Provider;

    /// <summary>
    /// Cached platform suffix; a failure to read it falls back to "U" and stays cached.
    /// </summary>
    private static string _platformCode;

    /// <summary>
    /// Discriminant d'application au format `flavor-platform` : le flavor
    /// déclaré par le client et la plateforme du processus courant.
    /// Chaîne vide si le flavor est nul.
    /// </summary>
    public static string AppCode(string flavor)
    {
        // Null or empty flavor gives an empty code without reading the platform.
        if (string.IsNullOrEmpty(flavor)) return string.Empty;
        if (_platformCode == null)
        {
            try { _platformCode = OSVersionInfo.GetPlatformCode(); }
            catch { _platformCode = "U"; }
        }
        // For example flavor "kiosk" on platform "L" gives "kiosk-L".
        return flavor + "-" + _platformCode;
    }

    /// <summary>
    /// By default the signing secret is the placeholder, until the host replaces this delegate.
    /// </summary>
    public static Func<string> SecretProvider = () => PlaceholderSecret;
}
