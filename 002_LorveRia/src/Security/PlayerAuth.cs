/*
 * Signs player requests with HMAC-SHA256 and carries the signed fields in headers. A sender fills
 * PlayerAuthFields, calls Sign with a shared secret, then WriteHeaders passes the nine fields plus
 * the signature to a caller-supplied setter. A receiver rebuilds the fields with ReadFields and a
 * getter, so it can recompute Sign with the same secret for comparison with the Auth header.
 */
namespace LorveRia.Security;

/// <summary>
/// 9 champs transportés dans la chaîne canonique signée en HMAC-SHA256 par le player.
/// </summary>
public sealed class PlayerAuthFields
{
    public string Device { get; set; }
    public string Site { get; set; }
    public string Compte { get; set; }
    public string Version { get; set; }
    public string App { get; set; }
    public string OS { get; set; }
    public string Name { get; set; }
    public string Immat { get; set; }
    public string Ts { get; set; }
}

/// <summary>
/// Helper statique de signature / lecture de headers pour l'authentification HMAC
/// du player. Format : 9 headers <c>X-Belvario-*</c> + 1 header <c>X-Belvario-Auth</c> =
/// 64 hex chars (HMAC-SHA256). Timestamp <c>yyyy-MM-ddTHH:mm:ssZ</c>.
/// </summary>
public static class PlayerAuthSigner
{
    public const string HeaderDevice = "X-Belvario-Device";
    public const string HeaderSite = "X-Belvario-Site";
    public const string HeaderCompte = "X-Belvario-Compte";
    public const string HeaderVersion = "X-Belvario-Version";
    public const string HeaderApp = "X-Belvario-App";
    public const string HeaderOS = "X-Belvario-OS";
    public const string HeaderName = "X-Belvario-Name";
    public const string HeaderImmat = "X-Belvario-Immat";
    public const string HeaderTs = "X-Belvario-Ts";
    public const string HeaderAuth = "X-Belvario-Auth";
    public const string TimestampFormat = "yyyy-MM-ddTHH:mm:ssZ";

    /// <summary>
    /// Joins the nine fields with '|' in a fixed order, and both sides must use this exact order
    /// and separator or the signatures differ. string.Join turns a null field into an empty
    /// segment, so Device "D1", Site "S2" and seven null fields give "D1|S2|||||||".
    /// </summary>
    public static string BuildCanonical(PlayerAuthFields f)
    {
        return string.Join('|',
            f.Device, f.Site, f.Compte, f.Version, f.App,
            f.OS, f.Name, f.Immat, f.Ts);
    }

    public static string Sign(PlayerAuthFields f, string secret)
    {
        return ComputeHmacHex(BuildCanonical(f), secret);
    }

    /// <summary>
    /// Auth is written last, after the nine fields, and the caller's setter decides how a null
    /// value is stored.
    /// </summary>
    public static void WriteHeaders(PlayerAuthFields f, string auth, Action<string, string> set)
    {
        set(HeaderDevice, f.Device);
        set(HeaderSite, f.Site);
        set(HeaderCompte, f.Compte);
        set(HeaderVersion, f.Version);
        set(HeaderApp, f.App);
        set(HeaderOS, f.OS);
        set(HeaderName, f.Name);
        set(HeaderImmat, f.Immat);
        set(HeaderTs, f.Ts);
        set(HeaderAuth, auth);
    }

    /// <summary>
    /// Each field is exactly what get returns for its header. A missing header that yields null
    /// still becomes an empty segment in the canonical string.
    /// </summary>
    public static PlayerAuthFields ReadFields(Func<string, string> get)
    {
        return new PlayerAuthFields
        {
            Device = get(HeaderDevice),
            Site = get(HeaderSite),
            Compte = get(HeaderCompte),
            Version = get(HeaderVersion),
            App = get(HeaderApp),
            OS = get(HeaderOS),
            Name = get(HeaderName),
            Immat = get(HeaderImmat),
            Ts = get(HeaderTs),
        };
    }

    /// <summary>
    /// A null secret or message is hashed as empty. The 32-byte digest is written as lowercase
    /// two-digit hex per byte using invariant culture, which gives 64 characters, so byte 0x0A
    /// becomes "0a".
    /// </summary>
    public static string ComputeHmacHex(string canonical, string secret)
    {
        var keyBytes = System.Text.Encoding.UTF8.GetBytes(secret ?? string.Empty);
        using var hmac = new System.Security.Cryptography.HMACSHA256(keyBytes);
        var msgBytes = System.Text.Encoding.UTF8.GetBytes(canonical ?? string.Empty);
        var hash = hmac.ComputeHash(msgBytes);
        var sb = new System.Text.StringBuilder(hash.Length * 2);
        foreach (var b in hash)
        {
            sb.Append(b.ToString("x2", System.Globalization.CultureInfo.InvariantCulture));
        }
        return sb.ToString();
    }
}
