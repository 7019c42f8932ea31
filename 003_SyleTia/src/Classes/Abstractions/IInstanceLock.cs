using System;

namespace SyleTia.Classes.Abstractions
{
    /// <summary>
    /// Verrou d'instance unique : un seul player par session utilisateur.
    /// </summary>
    public interface IInstanceLock : IDisposable
    {
        /// <summary>Libellé du verrou (nom du mutex, chemin du fichier…), pour le journal.</summary>
        string Description { get; }

        /// <summary>
        /// Prend le verrou ; faux si une autre instance le détient déjà.
        /// </summary>
        bool TryAcquire();

        /// <summary>Lâche le verrou s'il est détenu (idempotent).</summary>
        void Release();
    }
}
