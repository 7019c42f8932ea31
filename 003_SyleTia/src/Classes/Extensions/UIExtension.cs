using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.TextFormatting;
using Avalonia.VisualTree;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Extensions;

// ------------------------------------------------------------------
// TextBox (Text porté par Avalonia)
// ------------------------------------------------------------------

public static class UIExtension
{
    public static string TextOrEmpty(this TextBox textBox)
    {
        return textBox?.Text ?? string.Empty;
    }

    public static double FontSizeAdjust(this double elm)
    {
        ScaleTransform scls = WindowHelper.GetMainView()?.ContentScaler;

        // The larger of the two scale axes is used, so text is never shrunk when the view is
        // stretched in one direction only.
        double globalscale = scls is null ? 1 : (scls.ScaleX < scls.ScaleY ? scls.ScaleY : scls.ScaleX);

        double retour = elm * globalscale;

        // Results of 1 or more are truncated to whole pixels: 13.7 gives 13. Positive values below
        // 1 are kept as they are, and zero or negative gives 1.
        if ((int)retour > 0)
        {
            return (int)retour;
        }
        else
        {
            if (retour > 0)
            {
                return retour;
            }
            else
            {
                return 1;
            }
        }
    }

    /// <summary>
    /// This walks the visual tree depth-first and yields matches before their descendants; it keeps
    /// descending below a match.
    /// </summary>
    public static IEnumerable<T> FindChildren<T>(this AvaloniaObject source) where T : AvaloniaObject
    {
        if (source is null)
        {
            yield break;
        }

        IEnumerable<AvaloniaObject> children = GetChildObjects(source);

        foreach (AvaloniaObject child in children)
        {
            if (child is not null && child is T)
            {
                yield return (T)child;
            }

            foreach (T descendant in FindChildren<T>(child))
            {
                yield return descendant;
            }
        }
    }

    /// <summary>Retourne les enfants visuels directs d'un objet Avalonia.</summary>
    public static IEnumerable<AvaloniaObject> GetChildObjects(this AvaloniaObject parent)
    {
        if (parent is null)
        {
            yield break;
        }

        // A non-Visual parent makes this cast null; the call is then made with a null receiver.
        foreach (Visual child in (parent as Visual).GetVisualChildren())
        {
            if (child is not null)
            {
                yield return child;
            }
        }
    }

    /// <summary>
    /// Retourne le parent d'un objet Avalonia, en gérant les cas ou le parent est un
    /// ContentControl ou si le seul lien est le parent visuel.
    /// </summary>
    public static AvaloniaObject GetParentObject(this AvaloniaObject child)
    {
        if (child is null)
        {
            return null;
        }

        // For a ContentControl the logical Parent is returned even if it is null; the visual
        // parent is not tried.
        if (child is ContentControl cc)
        {
            return cc.Parent;
        }

        // Pour les Control, privilegier le parent logique (Panel.Children etc.)
        if (child is Control ctrl && ctrl.Parent is not null)
        {
            return ctrl.Parent;
        }

        // This falls back to the visual parent for template parts, which have no logical parent.
        return (child as Visual).GetVisualParent();
    }

    public static bool RemoveChild(this AvaloniaObject parent, Control child)
    {
        if (parent is not null)
        {
            switch (parent)
            {
                case Panel panel:
                    // For a Panel this reports true even when the child was not among its
                    // children.
                    panel.Children.Remove(child);
                    return true;

                case Decorator decorator when ReferenceEquals(decorator.Child, child):
                    decorator.Child = null;
                    return true;

                case ContentPresenter cp when ReferenceEquals(cp.Content, child):
                    cp.Content = null;
                    return true;

                case ContentControl cc when ReferenceEquals(cc.Content, child):
                    cc.Content = null;
                    return true;
            }
        }
        else
        {
            // Plus d'orphelinage : l'élément est forcément retiré de son parent logique,
            // ce qui libère les TextLayout qu'il détient et évite le rejeu des commandes
            // de dessin face à un TextLayout disposé.
            switch (child)
            {
                case Panel panel:
                    TextLayoutReleaseHelper.ClearChildrenReleasingText(panel);
                    return true;

                case Decorator decorator:
                    decorator.Child = null;
                    return true;
                case ContentPresenter cp:
                    cp.Content = null;
                    return true;
                case ContentControl cc:
                    cc.Content = null;
                    return true;
                default:
                    // Any other non-null child reports success although nothing is changed.
                    if (child is not null)
                    {
                        return true;
                    }

                    break;
            }
        }
        return false;
    }

    /// <summary>
    /// Indique si un AvaloniaObject (Control) est contenu dans un ParentItem
    /// </summary>
    /// <param name="ParentItem">Parent.</param>
    /// <param name="thechild">Thechild.</param>
    public static bool ContainsExt(this AvaloniaObject ParentItem, AvaloniaObject thechild)
    {
        // For a Control this only checks that it has some visual parent; ParentItem is not
        // consulted.
        if (thechild is not null && thechild is Control)
        {
            return (thechild as Visual).GetVisualParent() is not null;
        }

        string TheChildName = string.Empty;

        if (thechild is not null)
        {
            try
            {
                // This point is reached only with a non-Control, so the cast always throws and is
                // wrapped with the message below.
                TheChildName = ((Control)thechild).Name;
            }
            catch (System.Exception error)
            {
                throw new System.Exception("ContainsExt can't get a name", error);
            }
        }
        else
        {
            return false;
        }

        return ParentContainsChildByName(ParentItem, TheChildName);
    }

    /// <summary>
    /// Ferme un popup, le retire de son parent puis vide son contenu.
    /// </summary>
    public static void KillPopUp(this Popup popup)
    {
        if (popup is null)
        {
            return;
        }

        if (popup.IsOpen)
        {
            popup.IsOpen = false;
        }

        // The popup is detached through its logical parent before its content is dropped. A null
        // Parent falls into the orphan branch of RemoveChild, which clears the child content.
        popup.Parent.RemoveChild(popup);
        popup.Child = null;
    }

    /// <summary>
    /// Retire un élément : par son parent visuel s'il s'agit d'un Control, sinon de ParentItem
    /// par nom puis par reference.
    /// </summary>
    /// <param name="ParentItem">Parent item.</param>
    /// <param name="thechild">Thechild.</param>
    /// <returns><c>true</c>, if UI element was removed, <c>false</c> otherwise.</returns>
    public static bool RemoveUIElementMB(this Avalonia.Controls.Controls ParentItem, AvaloniaObject thechild)
    {
        // For a Control, removal goes through its visual parent and reports true whatever
        // RemoveChild returned; ParentItem is ignored.
        if (thechild is not null && thechild is Control)
        {
            RemoveChild((thechild as Visual).GetVisualParent(), thechild as Control);
            return true;
        }

        bool retour = false;

        if (ParentItem is null || thechild is null)
        {
            return retour;
        }

        // 1) retrait par nom : repli historique
        // 2) retrait par reference si rien n'a ete retire par nom
        string thechildname = string.Empty;

        if (thechild is not null)
        {
            try
            {
                // Only non-Controls reach here, so this cast always throws.
                thechildname = ((Control)thechild).Name;
            }
            catch (System.Exception error)
            {
                throw new System.Exception("RemoveUIElement can't get a name", error);
            }
        }

        if (!string.IsNullOrEmpty(thechildname))
        {
            for (int k = 0; k < ParentItem.Count; k++)
            {
                // Only the first item with a matching name is removed.
                if (ParentItem[k].Name == thechildname)
                {
                    ParentItem.RemoveAt(k);
                    retour = true;
                    PlayerErrorHelper.WriteLogInfo($"RemoveUIElementMB : élément retiré par NOM (repli historique) - name:{thechildname}");

                    break;
                }
            }
        }

        if (!retour)
        {
            // When removal by reference is the only path, the method still returns false.
            ParentItem.Remove((Control)thechild);
        }

        return retour;
    }

    /// <summary>
    /// Retourne la taille d'affichage reelle d'un controle, en tenant compte de la
    /// mise à l'échelle globale de l'ecran (Whiteboard pour equivalent WPF).
    /// En Avalonia le dimensionnement passe par la proprietee <see cref="ScaleTransform"/>
    /// de la <see cref="Control.RenderTransform"/> de la fenetre principale.
    /// </summary>
    public static Size GetDisplaySize(this Control sender)
    {
        // If the main view or its scaler is missing, unscaled Width and Height are returned, and
        // these may be NaN when not set explicitly.
        Size retour = new Size(sender.Width, sender.Height);

        try
        {
            MainView mw = WindowHelper.GetMainView();

            if (mw?.ContentScaler != null)
            {
                retour = new Size(
                    sender.Width * mw.ContentScaler.ScaleX,
                    sender.Height * mw.ContentScaler.ScaleY);
            }
            else
            {
                PlayerErrorHelper.WriteLogInfo("Warning MainView is null or ContentScaler null in GetDisplaySize");
            }
        }
        catch (System.Exception error)
        {
            PlayerErrorHelper.SendError("ERROR GetDisplaySize ", error);
        }

        return retour;
    }

    public static bool ParentContainsChildByName(AvaloniaObject parentObject, string childName)
    {
        bool retour = false;

        try
        {
            // Any exception during the search counts as "not found".
            retour = FindChildByName<AvaloniaObject>(parentObject, childName) is not null;
        }
        catch
        {
            retour = false;
        }

        return retour;
    }

    /// <summary>
    /// Méthde de recherche d'un élément par nom dans un parent.
    /// </summary>
    /// <typeparam name="T">Type d'elem.</typeparam>
    /// <param name="parent">Parent.</param>
    /// <param name="childName">Child name.</param>
    public static T FindChildByName<T>(this AvaloniaObject parent, string childName) where T : AvaloniaObject
    {
        if (parent is null || string.IsNullOrEmpty(childName))
        {
            return null;
        }

        foreach (AvaloniaObject child in GetChildObjects(parent))
        {
            // Only named Controls can match; the search is depth-first and returns the first hit.
            if (child is T candidate && candidate is Control ctrl && ctrl.Name == childName)
            {
                return candidate;
            }

            T result = FindChildByName<T>(child, childName);
            if (result is not null)
            {
                return result;
            }
        }
        return null;
    }

    /// <summary>Retourne tous les descendants visuels d'un type donne.</summary>
    public static IEnumerable<T> FindVisualChildren<T>(this AvaloniaObject depObj) where T : AvaloniaObject
    {
        return depObj is not null ? FindChildren<T>(depObj) ?? Enumerable.Empty<T>() : Enumerable.Empty<T>();
    }

    public static T FindParent<T>(AvaloniaObject child) where T : AvaloniaObject
    {
        // This starts at the parent, so the child itself is never returned. A null child throws
        // here.
        AvaloniaObject parentObject = child.GetParentObject();

        if (parentObject is null)
        {
            return null;
        }

        if (parentObject is T parent)
        {
            return parent;
        }

        return FindParent<T>(parentObject);
    }
}
