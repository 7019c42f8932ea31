namespace SyleTia.Classes.Abstractions
{
    /// <summary>
    /// Verrou qui empêche l'écran de s'éteindre ou de passer en économiseur tant que le player tourne.
    /// </summary>
    public interface IDisplayWakeLock
    {
        /// <summary>Libellé du mécanisme utilisé, pour le journal.</summary>
        string Description { get; }

        /// <summary>Pose le verrou (idempotent).</summary>
        void Acquire();

        /// <summary>Lâche le verrou et rend à l'écran son comportement normal (idempotent).</summary>
        void Release();
    }
}
