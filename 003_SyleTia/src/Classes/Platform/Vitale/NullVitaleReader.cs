using LorsaRo.DTO.Vitale;
using SyleTia.Classes.Abstractions;
using System.Threading.Tasks;

namespace SyleTia.Classes.Platform.Vitale;

/// <summary>
/// Implémentation no-op pour les plateformes sans lecteur Vitale :
/// stub propre qui permet à la facade de s'exécuter sans le module Vitale.
/// </summary>
public sealed class NullVitaleReader : IVitaleReader
{
    /// <summary>
    /// Reports not initialized and read failure, so callers treat the card reader as absent.
    /// </summary>
    public bool IsInitialized => false;
    public Task<bool> CreateAssetsAsync() => Task.FromResult(false);
    public Task<T_AsnDonneesVitale?> ReadAsync(short tempsAttente) => Task.FromResult<T_AsnDonneesVitale?>(null);
    public void Finir() { }
}
