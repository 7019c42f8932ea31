using System;

namespace SyleTia.Classes.Abstractions
{
    /// <summary>
    /// Signale les changements de configuration des écrans (résolution, orientation, branchement).
    /// </summary>
    public interface IDisplayChangeNotifier
    {
        /// <summary>Levé à chaque changement d'écran constaté, éventuellement hors du thread UI.</summary>
        event Action OnDisplayChanged;

        /// <summary>Libellé du mécanisme utilisé, pour le journal.</summary>
        string Description { get; }

        /// <summary>Commence la surveillance (idempotent).</summary>
        void Start();

        /// <summary>Arrête la surveillance (idempotent).</summary>
        void Stop();
    }
}
