using System;
using Avalonia;

namespace SyleTia.Classes.Platform.Overlay
{
    /// <summary>
    /// Fenêtre top-level native sœur qui porte un overlay au-dessus de la fenêtre principale
    /// (fabriquée par <see cref="BelvarioOverlayPlatform.CreerFenetreNative"/>). Dispose la ferme
    /// sans lever <see cref="ClosedByPlatform"/>.
    /// </summary>
    public interface IBelvarioOverlayWindow : IDisposable
    {
        /// <summary>Vrai tant que la fenêtre est visible.</summary>
        bool EstAffichee { get; }

        /// <summary>Vrai si la fenêtre est la fenêtre active.</summary>
        bool EstActive { get; }

        /// <summary>Levé quand la plateforme a fermé la fenêtre d'elle-même (clic extérieur, désactivation).</summary>
        event EventHandler ClosedByPlatform;

        /// <summary>Change la taille de la fenêtre (DIP) et la recentre.</summary>
        void Redimensionner(Size tailleDip);
    }
}
