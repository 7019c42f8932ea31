using System;

namespace SyleTia
{
    /// <summary>
    /// Vue outil (À propos, Téléchargements, Traductions, Mise à jour) qui peut être posée dans le
    /// calque d'outils d'un hôte (<see cref="ConfigViewNext"/>) ou dans sa propre fenêtre. La vue
    /// ne se ferme jamais elle-même : elle le demande, et l'hôte qui s'est abonné décide.
    /// </summary>
    public interface IHostedDialogView
    {
        /// <summary>La vue demande à être fermée (bouton Fermer, Échap, fin de traitement).</summary>
        event EventHandler RequestClose;
    }
}
