using System;
using Avalonia.Controls;

namespace SyleTia.Classes.Platform.Overlay
{
    /// <summary>
    /// Point d'injection de la fenêtre native d'overlay : l'hôte de la plateforme (ex. Program du
    /// desktop) y pose sa fabrique au démarrage. Sans fabrique, les overlays passent par l'hôte interne.
    /// </summary>
    public static class BelvarioOverlayPlatform
    {
        /// <summary>
        /// Fabrique de la fenêtre native pour un contenu et ses options ; elle peut renvoyer
        /// <c>null</c> (fenêtre impossible) pour forcer le repli interne.
        /// </summary>
        public static Func<Control, BelvarioOverlayOptions, IBelvarioOverlayWindow> CreerFenetreNative { get; set; }

        /// <summary>Vrai quand la plateforme a posé une fabrique de fenêtre native.</summary>
        public static bool SupporteFenetreNative => CreerFenetreNative != null;
    }
}
