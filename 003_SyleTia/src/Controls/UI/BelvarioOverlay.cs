using System;
using Avalonia;
using Avalonia.Controls;
using SyleTia.Classes.Platform.Overlay;
using SyleTia.Classes.Helper;

namespace SyleTia.Controls.UI
{
    /// <summary>
    /// Façade d'overlay modal. Deux voies partagent la même API : une
    /// fenêtre top-level native sœur (fabriquée par
    /// <see cref="BelvarioOverlayPlatform"/> ou par une fabrique injectée), qui se
    /// dessine au-dessus d'un contrôle natif occupant la zone, et, en repli,
    /// l'hôte interne <see cref="IBelvarioOverlaySurface"/>.
    /// Un seul overlay est affiché à la fois : un nouvel affichage remplace
    /// le précédent.
    /// </summary>
    public sealed class BelvarioOverlay
    {
        /// <summary>
        /// Only one native window is tracked at a time. It is non-null only while the native path
        /// owns the current overlay.
        /// </summary>
        private readonly IBelvarioOverlaySurface _hoteInterne;
        private readonly Func<Control, BelvarioOverlayOptions, IBelvarioOverlayWindow> _fabriqueInjectee;
        private IBelvarioOverlayWindow _fenetreNative;
        private bool _afficheEnInterne;
        private bool _survitAuChangementDEcran;

        /// <param name="hoteInterne">
        /// Hôte interne, utilisé quand la voie fenêtre native est écartée ou
        /// indisponible.
        /// </param>
        /// <param name="fabriqueNative">
        /// Si fournie, elle remplace
        /// <see cref="BelvarioOverlayPlatform.CreerFenetreNative"/> ; renvoyer
        /// <c>null</c> force le repli interne.
        /// </param>
        public BelvarioOverlay(IBelvarioOverlaySurface hoteInterne,
            Func<Control, BelvarioOverlayOptions, IBelvarioOverlayWindow> fabriqueNative = null)
        {
            _hoteInterne = hoteInterne ?? throw new ArgumentNullException(nameof(hoteInterne));
            _fabriqueInjectee = fabriqueNative;
            _hoteInterne.Dismissed += OnHoteInterneDismissed;
        }

        /// <summary>
        /// Fermeture venue de l'<em>hôte interne</em> : neutralise l'état puis
        /// propage l'événement façade (l'hôte a déjà caché son contenu — la
        /// façade ne re-Hide pas l'hôte). Une fermeture de la fenêtre native
        /// passe par <see cref="OnNativeWindowClosedByPlatform"/>.
        /// </summary>
        private void OnHoteInterneDismissed(object sender, EventArgs e)
        {
            // Ignores dismissals the host raises while the facade is not on the internal path, for
            // example when the host is dismissed directly while a native window is showing.
            if (!_afficheEnInterne)
                return;

            // The flag is cleared before raising the event, so a handler that calls Show or reads
            // IsShown sees the overlay as closed.
            _afficheEnInterne = false;
            Dismissed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Levé après une fermeture venue de l'hôte interne, de la
        /// plateforme ou de <see cref="RequestDismiss"/>.</summary>
        public event EventHandler Dismissed;

        /// <summary>
        /// Levé quand le contenu affiché vient d'être retiré par
        /// <see cref="Hide"/> — y compris lors d'un remplacement, d'une
        /// fermeture par la plateforme ou de <see cref="RequestDismiss"/>.
        /// </summary>
        public event EventHandler<Control> ContentClosed;

        /// <summary>
        /// A native window that exists but reports itself as not displayed does not count as shown.
        /// </summary>
        public bool IsShown => (_fenetreNative?.EstAffichee ?? false) || _afficheEnInterne;

        /// <summary>
        /// Vrai si l'overlay courant est affiché dans une fenêtre native sœur.
        /// </summary>
        public bool UtiliseFenetreNative => _fenetreNative != null;

        /// <summary>
        /// Vrai si la fenêtre native existe et est active. Toujours faux hors
        /// voie native (<see cref="UtiliseFenetreNative"/>).
        /// </summary>
        public bool FenetreNativeEstActive => _fenetreNative?.EstActive ?? false;

        /// <summary>
        /// Le contenu actuellement affiché (ou <c>null</c>).
        /// </summary>
        public Control ContenuAffiche { get; private set; }

        /// <summary>
        /// Vrai si <paramref name="contenu"/> est le contenu affiché et que
        /// l'overlay est visible.
        /// </summary>
        public bool EstAffiche(Control contenu)
            => contenu != null && ReferenceEquals(ContenuAffiche, contenu) && IsShown;

        /// <summary>
        /// Affiche <paramref name="contenu"/> comme unique overlay actif.
        /// Remplace l'éventuel overlay en cours ; un remplacement ne déclenche
        /// pas <see cref="Dismissed"/>.
        /// </summary>
        /// <param name="contenu">Contrôle Avalonia à afficher.</param>
        /// <param name="options">Réglages ; <c>null</c> = <see cref="BelvarioOverlayOptions.Defaut"/>.</param>
        public void Show(Control contenu, BelvarioOverlayOptions options = null)
        {
            if (contenu == null)
                return;

            options ??= BelvarioOverlayOptions.Defaut;
            // Clears the previous overlay first, so its content receives ContentClosed and its
            // native window is disposed before a new one is created. Replacement therefore never
            // raises Dismissed.
            Hide();

            // Voie fenêtre native, sauf si les options imposent l'hôte
            // interne ; la fabrique injectée est prioritaire.
            Func<Control, BelvarioOverlayOptions, IBelvarioOverlayWindow> fabrique =
                options.Voie == BelvarioOverlayVoie.HoteInterneUniquement
                    ? null
                    : (_fabriqueInjectee ?? BelvarioOverlayPlatform.CreerFenetreNative);

            if (fabrique != null)
            {
                IBelvarioOverlayWindow fenetreNative = null;
                try
                {
                    // A throwing factory is logged and handled like a null result, so Show falls
                    // back to the internal host instead of propagating the exception.
                    fenetreNative = fabrique(contenu, options);
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.WriteLogError(
                        "[BelvarioOverlay] fabrique de fenetre native en echec", ex);
                }

                if (fenetreNative != null)
                {
                    // The handler compares its sender with _fenetreNative, so events from windows
                    // that have since been replaced are ignored.
                    fenetreNative.ClosedByPlatform += OnNativeWindowClosedByPlatform;
                    _fenetreNative = fenetreNative;
                    ContenuAffiche = contenu;
                    _survitAuChangementDEcran = options.SurvitAuChangementDEcran;
                    // The native path skips the internal host entirely, and _afficheEnInterne
                    // stays false.
                    return;
                }

                PlayerErrorHelper.WriteLogInfo(
                    "[BelvarioOverlay] fenetre native indisponible — repli sur l'hote in-tree (invisible si un controle natif occupe la zone, cf. A-AVA-177)");
            }

            // Voie hôte interne (repli). Placement non honoré : l'hôte centre
            // le contenu sur son scrim.
            if (options.Placement != BelvarioOverlayPlacement.CentreEcran)
                PlayerErrorHelper.WriteLogInfo(
                    $"[BelvarioOverlay] placement {options.Placement} non honore par l'hote in-tree — contenu centre");

            // On this path only FermerAuClicExterieur is passed on. The placement has been logged
            // above as not honoured.
            _hoteInterne.Show(contenu, options.FermerAuClicExterieur);
            _afficheEnInterne = true;
            ContenuAffiche = contenu;
            _survitAuChangementDEcran = options.SurvitAuChangementDEcran;
        }

        /// <summary>
        /// Met à jour la taille de la fenêtre native. Sans effet sur la voie
        /// hôte interne ; sûr à appeler hors affichage.
        /// </summary>
        public void Redimensionner(Size tailleDip)
            => _fenetreNative?.Redimensionner(tailleDip);

        /// <summary>
        /// Taille déclarée (<c>Width</c>/<c>Height</c>) du contrôle. Retourne
        /// <c>null</c> si le contrôle est absent ou si une dimension n'est pas
        /// définie ou pas positive.
        /// </summary>
        public static Size? TailleDeclaree(Control controle)
        {
            if (controle == null)
                return null;

            double w = controle.Width;
            double h = controle.Height;
            if (double.IsNaN(w) || double.IsNaN(h))
                return null;
            if (w <= 0 || h <= 0)
                return null;

            return new Size(w, h);
        }

        /// <summary>
        /// Masque l'overlay : ferme la fenêtre native éventuelle, masque
        /// l'hôte interne s'il était utilisé et lève
        /// <see cref="ContentClosed"/> pour le contenu retiré.
        /// <see cref="Dismissed"/> n'est PAS déclenché.
        /// </summary>
        public void Hide()
        {
            // The field is cleared before Dispose, so a ClosedByPlatform raised during disposal
            // fails the sender check and does not trigger a second Hide.
            var fenetreNative = _fenetreNative;
            _fenetreNative = null;

            try
            {
                if (fenetreNative != null)
                    fenetreNative.ClosedByPlatform -= OnNativeWindowClosedByPlatform;
                fenetreNative?.Dispose();
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("[BelvarioOverlay] fermeture de la fenetre native", ex);
            }
            finally
            {
                // Runs in finally so the internal state and the displayed content are reset even
                // when unsubscribing or disposing the native window throws.
                if (_afficheEnInterne)
                {
                    _afficheEnInterne = false;
                    _hoteInterne.Hide();
                }
                var contenu = ContenuAffiche;
                ContenuAffiche = null;
                _survitAuChangementDEcran = false;
                // ContentClosed is raised only when content was displayed, so calling Hide twice
                // raises it once.
                if (contenu != null)
                {
                    try
                    {
                        // Subscriber exceptions are logged and swallowed so Hide always finishes,
                        // and so Show can continue after its own Hide.
                        ContentClosed?.Invoke(this, contenu);
                    }
                    catch (Exception ex)
                    {
                        PlayerErrorHelper.WriteLogError(
                            "[BelvarioOverlay] abonne ContentClosed en echec", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Masque l'overlay seulement si <paramref name="contenu"/> est le contenu affiché : un
        /// overlay qui l'a remplacé entre-temps reste ouvert.
        /// </summary>
        public void Hide(Control contenu)
        {
            if (EstAffiche(contenu))
                Hide();
        }

        /// <summary>
        /// Ferme l'overlay s'il est encore affiché <b>et</b> n'est pas marqué
        /// <see cref="BelvarioOverlayOptions.SurvitAuChangementDEcran"/> — filet
        /// contre les overlays restés ouverts au démontage d'un écran.
        /// </summary>
        public void FermerSiLieALEcran()
        {
            // Does nothing when nothing is shown, or when the current overlay was shown with
            // SurvitAuChangementDEcran.
            if (!IsShown || _survitAuChangementDEcran)
                return;

            PlayerErrorHelper.WriteLogInfo(
                $"[BelvarioOverlay] overlay encore ouvert au demontage d'ecran — ferme par le filet (contenu={ContenuAffiche?.GetType().Name ?? "null"})");
            Hide();
        }

        /// <summary>La plateforme a fermé la fenêtre native de son propre chef :
        /// on remet l'état façade à zéro et on signale <see cref="Dismissed"/>.
        /// Ignore une fermeture venant d'une fenêtre déjà remplacée.</summary>
        private void OnNativeWindowClosedByPlatform(object sender, EventArgs e)
        {
            // Drops closures from a window that is no longer current, whether it was replaced or
            // already hidden.
            if (!ReferenceEquals(sender, _fenetreNative))
                return;

            PlayerErrorHelper.WriteLogInfo(
                $"[BelvarioOverlay] fenetre native fermee par la plateforme (contenu={ContenuAffiche?.GetType().Name ?? "null"})");
            // Hide runs before Dismissed, so handlers see IsShown false and ContenuAffiche null.
            Hide();
            Dismissed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Fermeture programmatique <i>par le contenu</i> lui-même
        /// (ex. bouton de fermeture) : masque l'overlay et lève
        /// <see cref="Dismissed"/> s'il était affiché.</summary>
        public void RequestDismiss()
        {
            // Captured before Hide, because Hide resets the state that IsShown reads. Dismissed
            // fires only if something was actually open.
            bool etaitAffiche = IsShown;

            Hide();
            if (etaitAffiche)
                Dismissed?.Invoke(this, EventArgs.Empty);
        }
    }
}
