using Avalonia.Controls;

namespace SyleTia
{
    /// <summary>
    /// Vue capable d'accueillir une boîte de message en popup dans son propre arbre visuel.
    /// <see cref="Classes.Helper.MessageBoxHelper"/> remonte au contenu affiché dans l'overlay
    /// et, s'il implémente cette interface, lui passe <see cref="MessageBoxHost"/> comme owner
    /// de <c>ShowAsPopupAsync</c>.
    /// </summary>
    public interface IMessageBoxHost
    {
        /// <summary>Conteneur, posé au-dessus du contenu de la vue, dans lequel la boîte s'affiche.</summary>
        ContentControl MessageBoxHost { get; }
    }
}
