namespace LorveRia.Security;

/// <summary>
/// Singleton d'ICompteContext pour les chemins sans compte résolu.
/// Tout retourne <see cref="CompteSnapshot.Empty"/>, qui n'a aucun owner (IDOwner).
/// </summary>
public sealed class AnonymousCompteContext : ICompteContext
{
    /// <summary>
    /// The private constructor makes this the only instance.
    /// </summary>
    public static readonly AnonymousCompteContext Instance = new();

    private AnonymousCompteContext() { }

    /// <summary>
    /// A single completed task is cached and reused, so GetAsync never allocates or awaits
    /// anything.
    /// </summary>
    private static readonly Task<CompteSnapshot> _empty =
        Task.FromResult(CompteSnapshot.Empty);

    public Task<CompteSnapshot> GetAsync() => _empty;
}
