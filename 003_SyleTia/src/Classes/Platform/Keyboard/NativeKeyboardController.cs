using System;

namespace SyleTia.Classes.Platform.Keyboard
{
    /// <summary>
    /// Clavier natif de la plateforme (IME Android) : l'hôte pose les hooks. Tant qu'ils manquent,
    /// le player utilise son propre clavier à l'écran.
    /// </summary>
    public static class NativeKeyboardController
    {
        /// <summary>Posé par l'hôte : affiche le clavier natif pour le champ qui a le focus.</summary>
        public static Action? Show { get; set; }

        /// <summary>Posé par l'hôte : masque le clavier natif.</summary>
        public static Action? Hide { get; set; }

        /// <summary>Posé par l'hôte : vrai si le clavier natif est affiché.</summary>
        public static Func<bool>? IsImeVisible { get; set; }

        /// <summary>Vrai quand l'hôte sait afficher et masquer un clavier natif.</summary>
        public static bool IsNativeAvailable => Show is not null && Hide is not null;
    }
}
