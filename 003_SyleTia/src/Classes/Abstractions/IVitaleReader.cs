using System.Threading.Tasks;
using LorsaRo.DTO.Vitale;

namespace SyleTia.Classes.Abstractions
{
    /// <summary>
    /// Lecteur de carte Vitale de la plateforme.
    /// </summary>
    public interface IVitaleReader
    {
        /// <summary>Vrai une fois le module de lecture initialisé.</summary>
        bool IsInitialized { get; }

        /// <summary>Prépare les fichiers nécessaires au module de lecture ; vrai en cas de succès.</summary>
        Task<bool> CreateAssetsAsync();

        /// <summary>
        /// Lit les données d'identification de la carte, en attendant au plus
        /// <paramref name="tempsAttente"/> ; null si aucune carte n'est lue.
        /// </summary>
        Task<T_AsnDonneesVitale> ReadAsync(short tempsAttente);

        /// <summary>Termine la session du module de lecture.</summary>
        void Finir();
    }
}
