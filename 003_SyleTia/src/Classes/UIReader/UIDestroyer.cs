using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;
using SyleTia.Classes.Extensions;
using SyleTia.Classes.Helper;
using System;
using System.Collections;
using Avalonia.Media;
using SyleTia.Controls;

namespace SyleTia.Classes.UIReader;

/// <summary>
/// Libère récursivement le graphe d'objets d'une fenêtre, pour aider le GC à rendre la mémoire.
/// </summary>
public class UIDestroyer
{
    #region Constructors

    public UIDestroyer()
    {
    }
    #endregion

    #region Methods

    /// <summary>
    /// Décharge récursivement les objets UI d'un graphe logique, puis les éléments UI eux-mêmes.
    /// </summary>
    /// <param name="cv">Canvas contenant la version principale</param>
    public void DestroyUILogicalTreeAndElements(Canvas cv)
    {
        // Descendants are collected children-first, and the loop walks the list backwards, so each
        // parent is destroyed before its children. For cv → A → B the list is [B, A], which
        // destroys A and then B. cv itself is never destroyed.
        ArrayList logicalTreeBuffer = new ArrayList();
        if (cv != null)
        {
            logicalTreeBuffer = GetLogicalTree(10000, cv, logicalTreeBuffer);
        }

        if (logicalTreeBuffer != null)
        {
            int index = logicalTreeBuffer.Count - 1;
            while (index >= 0)
            {
                object ctrl = logicalTreeBuffer[index];
                try
                {
                    if (ctrl is TextBlock tb)
                    {
                        Helper.TextLayoutReleaseHelper.Release(tb);
                    }
                    DestroyObject(ctrl, cv);
                }
                catch (Exception destroyEx)
                {
                    // Un widget défaillant ne doit pas empêcher le démontage des suivants
                    // (ex. un Panel absent du visual tree au moment du Children.Remove). Trace + continue,
                    // y compris pour le TextBlock dont le Release précède la destruction. (A-AVA-082)
                    PlayerErrorHelper.SendError("UIDestroyer.DestroyObject a levé pour l'élément '" + ctrl?.GetType().Name + "' — poursuite du démontage des autres widgets (A-AVA-082)", destroyEx);
                }

                index--;
            }

            logicalTreeBuffer.Clear();
        }
        logicalTreeBuffer = null;
    }

    #endregion

    #region methodsp
    /// <summary>
    /// Execute le destruction de tous les enfants ou choses liées à l'objet passé en paramètre.
    /// 
    /// Assure la libération des handlers de certains types d'objets comme les éléments défilants des publicités. 
    /// </summary>
    /// <param name="ctrl">visual appeleur</param>
    /// <param name="cvCanvas">Canvas de base</param>
    private void DestroyObject(object ctrl, Canvas cvCanvas)
    {
        // Les niveaux pris en compte sont:
        //  Visual : Traite en fonction : Popup -> Close du popup; Control.Remove(ctrl)
        //  et EventHandler + nullref de l'objet (le gc prend le relai)
        switch (ctrl)
        {
            case string _:
                ctrl = null;
                return;
        }

        //Pour fermer à l'exterieur les popup ouverts dans l'appplication
        if (ctrl is Popup popup)
        {
            // Closed first so an open popup does not outlive the tree being torn down.
            if (popup.IsOpen) popup.IsOpen = false;
        }

        //oblige les classe utilisée par les class publicitaire à ne pas laisser d'objet ouvert
        if (ctrl is BelvarioScrollableElement izEl)
        {
            izEl.Dispose();
        }

        if (ctrl is Control ctrIznull)
        {
            if (ctrl is AvaloniaObject avaloniaControl)
            {
                // Removed from the canvas and from its visual parent. A control with no visual
                // parent left is only removed from the canvas.
                cvCanvas.Children.Remove(avaloniaControl as Control);
                (avaloniaControl as Visual).GetVisualParent()?.RemoveChild(ctrIznull);
            }
            else
                cvCanvas.Children.Remove(ctrIznull);

            // Handlers are removed only after the control is detached.
            EventHandlerRemover.RemoveAllEventHandlers(ctrl);
        }

        ctrl = null;
    }


    /// <summary>
    /// Obtient tous les enfants visuels logiques de l'élément donné.
    /// </summary>
    /// <param name="depth">profondeur courant de la pile récursive</param>
    /// <param name="obj">objet examiné</param>
    /// <param name="objlist">liste accumulée des enfants, renvoyée complétée</param>
    public ArrayList GetLogicalTree(int depth, object obj, ArrayList objlist)
    {
        // Non-Avalonia objects add nothing and are not descended into.
        if (!(obj is AvaloniaObject))
        {
            return objlist;
        }

        foreach (var child in (obj as ILogical).GetLogicalChildren())
        {
            objlist = GetLogicalTree(depth + 1, child, objlist);
            // The child is added after its own subtree, which gives the children-first order the
            // destroy loop relies on.
            objlist.Add(child);
        }
        return objlist;
    }





    #endregion
}
