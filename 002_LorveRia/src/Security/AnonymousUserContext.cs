namespace LorveRia.Security;

/// <summary>
/// Singleton d'IUserContext pour les chemins sans utilisateur résolu.
/// Tous les champs valent 0 / chaîne vide / false, sauf <c>Lng</c> qui vaut "FR".
/// </summary>
public sealed class AnonymousUserContext : IUserContext
{
    /// <summary>
    /// The private constructor makes this the only instance.
    /// </summary>
    public static readonly AnonymousUserContext Instance = new();

    private AnonymousUserContext() { }

    /// <summary>
    /// Every permission flag is false and every ID is 0, so a check on any right fails for this
    /// user.
    /// </summary>
    public bool IsAuthenticated   => false;
    public int    IDAgent         => 0;
    public int    IDFCompte       => 0;
    public int    IDFSite         => 0;
    public int    Droit           => 0;
    public string Identifiant     => string.Empty;
    /// <summary>
    /// This matches the "FR" DefaultLNG of CompteSnapshot.Empty, so anonymous paths resolve to the
    /// same language.
    /// </summary>
    public string Lng             => "FR";
    public string ConnectionString => string.Empty;
    public bool   IsAdmin               => false;
    public bool   IsChefDeCentre        => false;
    public bool   IsAgent               => false;
    public bool   IsSuperUser           => false;
    public bool   CanGoToMultiMedia     => false;
}
