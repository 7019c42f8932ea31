using System;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using SyleTia.Classes.Platform.Overlay;

namespace SyleTia.Controls.UI
{
    /// <summary>
    /// Hôte interne des overlays modaux — voie de repli de
    /// <see cref="BelvarioOverlay"/> via <see cref="IBelvarioOverlaySurface"/>.
    /// Un scrim translucide couvre la zone et le contenu y est centré ; un
    /// seul overlay à la fois, le nouveau remplace l'ancien. Un clic sur le
    /// scrim ferme l'overlay si <see cref="DismissOnScrimClick"/> est vrai.
    /// </summary>
    public partial class OverlayHost : UserControl, IBelvarioOverlaySurface
    {
        public event EventHandler Dismissed;

        public OverlayHost()
        {
            InitializeComponent();

            // Pointer presses on the content bubble up to the scrim Grid. The handler filters them
            // by Source.
            Scrim.PointerPressed += OnScrimPointerPressed;
        }

        /// <summary>
        /// Visibility is the only shown-state. Show and Hide toggle it.
        /// </summary>
        public bool IsShown => IsVisible;

        /// <summary>Fermeture via clic scrim</summary>
        public bool DismissOnScrimClick { get; set; }

        /// <inheritdoc/>
        void IBelvarioOverlaySurface.Show(Control contenu, bool fermerAuClicExterieur)
        {
            // The scrim-click setting is overwritten on every Show through the interface, so it
            // applies to that overlay only.
            DismissOnScrimClick = fermerAuClicExterieur;
            Show(contenu);
        }

        /// <summary>
        /// Affiche un contenu comme unique overlay modal — REMPLACE le
        /// contenu en place si un overlay est déjà ouvert.
        /// API simple : <c>var question = new QuestionPanel(); question.DonneReponse += …; Host.Show(question);</c>
        /// </summary>
        public void Show(Control content)
        {
            // A null content leaves the current overlay untouched, and does not hide it.
            if (content == null)
                return;

            // Détacher le contenu de son parent logique précédent (autre
            // ContentControl ou Panel) avant de le rattacher à l'hôte.
            if (content.Parent is ContentControl old && old != Host)
            {
                // A control can have only one logical parent, so it must be detached before being
                // assigned to Host.Content.
                old.Content = null;
            }
            else if (content.Parent is Panel previous)
            {
                previous.Children.Remove(content);
            }

            // Assigning the new content replaces any overlay already in place, without raising
            // Dismissed.
            Host.Content = content;
            IsVisible = true;
        }

        /// <summary>
        /// Masque l'overlay sans lever <see cref="Dismissed"/>.
        /// </summary>
        public void Hide()
        {
            // Hides first, then releases the content so it can be reparented elsewhere.
            IsVisible = false;
            Host.Content = null;
        }

        /// <inheritdoc/>
        public void RequestDismiss()
        {
            Hide();
            Dismissed?.Invoke(this, EventArgs.Empty);
        }

        private void OnScrimPointerPressed(object sender, PointerPressedEventArgs e)
        {
            // Only presses directly on the translucent background close the overlay. Clicks inside
            // the content have a different Source.
            if (!DismissOnScrimClick || e.Source != Scrim)
                return;

            RequestDismiss();
            // Marks the press as handled so it does not continue to ancestors after the overlay
            // closes.
            e.Handled = true;
        }
    }
}
