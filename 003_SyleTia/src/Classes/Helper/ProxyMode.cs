namespace SyleTia.Classes.Helper;

/// <summary>
/// Mode de sortie réseau du Player (jetons persistés : voir <see cref="ProxySettingsResolver"/>).
/// </summary>
public enum ProxyMode
{
    /// <summary>Connexion directe, sans proxy.</summary>
    Direct,

    /// <summary>Proxy du système (indisponible sur Android).</summary>
    System,

    /// <summary>Proxy saisi dans les réglages (adresse, identifiant, mot de passe).</summary>
    Custom
}
