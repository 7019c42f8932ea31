using Avalonia;
using Avalonia.Controls;
using Avalonia.Collections;
using Avalonia.VisualTree;
using System;
using System.Linq;

namespace SyleTia.Classes.Helper
{
    /// <summary>
    /// Libération explicite des TextLayout des TextBlock avant recyclage des conteneurs.
    /// La voie publique utilisée : Measure avec une contrainte nulle puis InvalidateMeasure().
    /// À appeler depuis les sites de nettoyage/reconstruction, avant de vider les conteneurs.
    /// </summary>
    public static class TextLayoutReleaseHelper
    {
        // Zero size constraint used to force a measure-empty pass.
        private static readonly Size ZeroConstraint = new Size(0, 0);

        /// <summary>
        /// Forcer la libération du TextLayout d'un TextBlock précis : mesure vide puis invalidation.
        /// </summary>
        public static void Release(TextBlock tb)
        {
            if (tb == null) return;
            // A pass is run only when measure is invalid; a valid measure needs only the
            // invalidation below.
            if (!tb.IsMeasureValid)
            {
                tb.Measure(ZeroConstraint);
            }
            tb.InvalidateMeasure();
        }

        /// <summary>
        /// Releases TextLayout for the control itself (when a TextBlock) and all its TextBlock descendants.
        /// Intended for cleanup paths before recycling heavy controls.
        /// </summary>
        public static void ReleaseTree(Control root)
        {
            if (root == null) return;
            try
            {
                if (root is TextBlock tb)
                {
                    Release(tb);
                }

                // Copied to a list before releasing, since measure and invalidation may change the
                // visual tree during enumeration.
                foreach (var child in root.GetVisualDescendants().OfType<TextBlock>().ToList())
                {
                    Release(child);
                }
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed so cleanup can go on to clear the containers.
                PlayerErrorHelper.WriteLogError("[A117-RELEASE] libération des TextLayout ignorée", e);
            }
        }

        /// <summary>
        /// Clears panel children after releasing their TextLayout.
        /// </summary>
        public static void ClearChildrenReleasingText(this Panel panel)
        {
            if (panel == null) return;
            // Children are released while still attached, then cleared; reversing the order would
            // detach them first.
            foreach (var child in panel.Children.ToList())
            {
                ReleaseTree(child);
            }
            panel.Children.Clear();
        }
    }
}
