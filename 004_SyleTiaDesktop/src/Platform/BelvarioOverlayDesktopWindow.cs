using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Platform.Overlay;

namespace SyleTia.Desktop.Platform
{
    /// <summary>
    /// Desktop overlay: a borderless, transparent, topmost <see cref="Window"/> holding a control, placed over the
    /// main window (full size, centered or anchored on a control). Errors are logged, never thrown.
    /// Native desktop implementation of <see cref="IBelvarioOverlayWindow"/>.
    /// </summary>
    internal sealed class BelvarioOverlayDesktopWindow : IBelvarioOverlayWindow
    {
        /// <summary>
        /// Set to null by Dispose; every member checks for null so calls after Dispose do nothing.
        /// </summary>
        private Window? _fenetre;
        /// <summary>
        /// Screen pixels per DIP of the owner at creation time, forced to 1 when it is 0 or less so
        /// positions never collapse to the origin.
        /// </summary>
        private readonly double _echelle;
        /// <summary>
        /// Once true, ClosedByPlatform is no longer raised, so closing from Dispose is never
        /// reported as a platform close.
        /// </summary>
        private bool _disposing;

        // Outside click on the host window: a press (tunnel) on the owner window closes the overlay,
        // even when the overlay window keeps being active.
        private Window? _owner;
        /// <summary>
        /// Kept so the exact same delegate can be passed to RemoveHandler; non-null also means the
        /// press is armed.
        /// </summary>
        private EventHandler<Avalonia.Input.PointerPressedEventArgs>? _ownerPressHandler;

        /// <summary>
        /// A scale of 0 or less is treated as 1, so the scaled offsets used by Positionner are
        /// never zeroed.
        /// </summary>
        private BelvarioOverlayDesktopWindow( Window fenetre, double echelle )
        { _fenetre = fenetre; _echelle = echelle <= 0 ? 1 : echelle; }

        /// <inheritdoc />
        public bool EstAffichee => _fenetre?.IsVisible ?? false;

        /// <inheritdoc />
        public event EventHandler? ClosedByPlatform;

        /// <summary>
        /// Arms the outside press: a press on the owner window closes the overlay. Idempotent.
        /// </summary>
        internal void AttachOutsidePress( Window owner )
        {
            // A second call while armed is ignored, so the owner never receives two handlers.
            if( owner is null || _ownerPressHandler is not null ) { return; }
            _owner = owner;
            // A press on the host does not deactivate the overlay window, so a press (tunnel) on the host
            // is treated as an outside click; a press on the overlay itself does not reach this handler.
            _ownerPressHandler = ( _, _ ) =>
            { DetachOutsidePress(); var fenetre = _fenetre; if( fenetre is null ) { return; }
              // Content is cleared before Close so the caller's control is released and can be
              // attached to another parent.
              try { fenetre.Content = null; fenetre.Close(); } catch( Exception error ) { PlayerErrorHelper.WriteLogError( "[BelvarioOverlay] fermeture au clic exterieur (sans activation)", error ); }
              // Raised even if Close threw, so subscribers always learn the overlay is gone.
              RaiseClosedByPlatform(); };
            // Tunnel with handledEventsToo catches the press even when a control under the pointer
            // marks it handled; the press is still delivered to the host.
            owner.AddHandler( Avalonia.Input.InputElement.PointerPressedEvent, _ownerPressHandler, Avalonia.Interactivity.RoutingStrategies.Tunnel, handledEventsToo: true );
        }

        private void DetachOutsidePress()
        {
            var owner = _owner; var handler = _ownerPressHandler;
            // Fields are cleared before RemoveHandler so a second detach, or one started from
            // inside the handler, does nothing.
            _owner = null; _ownerPressHandler = null;
            if( owner is not null && handler is not null ) { try { owner.RemoveHandler( Avalonia.Input.InputElement.PointerPressedEvent, handler ); } catch { } }
        }

        /// <summary>Notifies subscribers that the window was closed by the platform itself (outside click or
        /// deactivation). Does nothing once <see cref="Dispose"/> has started.</summary>
        internal void RaiseClosedByPlatform()
        {
            // Dispose sets this before closing the window, so closing from Dispose never notifies.
            if( _disposing ) { return; }
            // A subscriber's exception is logged, so the close path always finishes.
            try { ClosedByPlatform?.Invoke( this, EventArgs.Empty ); }
            catch( Exception error ) { PlayerErrorHelper.WriteLogError( "[BelvarioOverlay] abonne ClosedByPlatform en echec", error ); }
        }

        /// <inheritdoc />
        public bool EstActive => _fenetre?.IsActive ?? false;

        /// <inheritdoc />
        public void Redimensionner( Size tailleDip )
        {
            // A zero or negative size is ignored, leaving the window unchanged.
            if( _fenetre is null || tailleDip.Width <= 0 || tailleDip.Height <= 0 ) { return; }
            try
            {
                // May be null when the overlay was never shown with an owner; Positionner then
                // leaves the position alone.
                var proprietaire = _fenetre.Owner as Window; // owner set when the window was shown
                _fenetre.Width = tailleDip.Width;
                _fenetre.Height = tailleDip.Height;
                // pleinEcran is false on purpose so the new size is centered instead of snapped to
                // the owner's origin.
                Positionner( _fenetre, proprietaire, ancre: null, placement: BelvarioOverlayPlacement.FullScreen, pleinEcran: false, _echelle ); // no anchor → centered
            }
            catch( Exception error ) { PlayerErrorHelper.WriteLogError( "[BelvarioOverlay] redimensionnement de la fenetre desktop", error ); }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Detach the outside press BEFORE closing; no ClosedByPlatform notification is raised from here on.
            _disposing = true;
            // Detached before Close so the host handler cannot close the window a second time or
            // report it.
            DetachOutsidePress();
            var fenetre = _fenetre;
            // Cleared before closing so a second Dispose, or the property getters, find no window.
            _fenetre = null;
            if( fenetre is null ) { return; }
            try { fenetre.Content = null; fenetre.Close(); }
            catch( Exception error )
            { PlayerErrorHelper.WriteLogError( "[BelvarioOverlay] fermeture de la fenetre desktop", error ); }
        }

        /// <summary>
        /// Builds and opens the overlay window over the main window. null if there is no main window,
        /// the size is empty or the creation failed (logged).
        /// </summary>
        public static IBelvarioOverlayWindow? Creer( Control contenu, BelvarioOverlayOptions options )
        {
            // Returns null rather than throwing; the caller must handle a missing overlay.
            if( contenu is null ) { return null; }
            Window? fenetre = null;
            try
            {
                var proprietaire = FenetrePrincipale(); if( proprietaire is null ) { return null; }
                // The scale is captured once here; if the owner later moves to a display with a
                // different scaling, placements still use this value.
                var echelle = proprietaire.RenderScaling <= 0 ? 1 : proprietaire.RenderScaling;
                var (largeur, hauteur) = CalculerTaille( options, proprietaire );
                // A minimized or not yet laid out owner has empty bounds, so no window is created.
                if( largeur <= 0 || hauteur <= 0 ) { return null; }

                // Manual startup location and manual sizing so Positionner alone decides where the
                // window goes and how large it is.
                fenetre = new Window
                {
                    WindowDecorations = WindowDecorations.None,
                    ShowInTaskbar = false,
                    CanResize = false,
                    Topmost = true,
                    Background = null,
                    TransparencyLevelHint = new[] { WindowTransparencyLevel.Transparent },
                    SizeToContent = SizeToContent.Manual,
                    Width = largeur,
                    Height = hauteur,
                    WindowStartupLocation = WindowStartupLocation.Manual,

                    // The overlay takes the focus only when the caller asks for it (PrendLeFocus).
                    ShowActivated = options.PrendLeFocus,
                    Content = contenu,
                };

                // Positioned before Show so the window never appears at a default place first.
                Positionner( fenetre, proprietaire, options.AncrageSur, options.Placement, options.PleinEcran, echelle );
                // Created before the handlers below because the closures capture it.
                var wrap = new BelvarioOverlayDesktopWindow( fenetre, echelle );

                if( options.FermerAuClicExterieur )
                {
                    // Losing activation counts as an outside click: the first deactivation closes the window
                    // and notifies ClosedByPlatform.
                    EventHandler? surDesactivation = null;
                    // Unsubscribes itself on the first call, so later deactivations after Close do
                    // not run it again.
                    surDesactivation = ( _, _ ) =>
                    {
                        fenetre.Deactivated -= surDesactivation;
                        try { fenetre.Content = null; fenetre.Close(); }
                        catch( Exception error ) { PlayerErrorHelper.WriteLogError( "[BelvarioOverlay] fermeture au clic exterieur", error ); }
                        wrap.RaiseClosedByPlatform();
                    };
                    fenetre.Deactivated += surDesactivation;
                    // A press on the host window also closes the overlay; the press itself is not swallowed.
                    wrap.AttachOutsidePress( proprietaire );
                }

                // NON-modal, non-blocking display.
                fenetre.Show( proprietaire );
                // Both closing paths (deactivation and host press) can fire; Close on an already
                // closed window is caught and logged.
                return wrap;
            }
            catch( Exception error )
            {
                PlayerErrorHelper.WriteLogError( "[BelvarioOverlay] creation de la fenetre desktop", error );
                // A half-built window is released and closed so no invisible topmost window stays
                // open.
                try { if( fenetre is not null ) { fenetre.Content = null; fenetre.Close(); } } catch { }
                return null;
            }
        }

        /// <summary>
        /// Null outside the classic desktop lifetime or before the main window exists.
        /// </summary>
        private static Window? FenetrePrincipale()
            => ( Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime )?.MainWindow;

        private static (double largeur, double hauteur) CalculerTaille( BelvarioOverlayOptions options, Window proprietaire ) // DIP
        {
            var largeurFenetre = proprietaire.Bounds.Width;
            var hauteurFenetre = proprietaire.Bounds.Height;
            if( largeurFenetre <= 0 || hauteurFenetre <= 0 ) { return ( 0, 0 ); }
            if( options.PleinEcran ) { return ( largeurFenetre, hauteurFenetre ); }
            if( options.Taille is { } taille && taille.Width > 0 && taille.Height > 0 ) { return ( taille.Width, taille.Height ); }
            // Default size, e.g. an 1000×800 owner gives 700×400.
            return ( largeurFenetre * 0.7, hauteurFenetre * 0.5 ); // default size
        }

        /// <summary>
        /// Placement (en DIP Avalonia) : plein ecran = origine de la fenetre cible ; sinon centre ;
        /// ancre = au-dessus ou au-dessous de l'ancre, rattrapee dans la fenetre.
        /// </summary>
        private static void Positionner( Window fenetre, Window? proprietaire, Control? ancre, BelvarioOverlayPlacement placement, bool pleinEcran, double echelle )
        {
            if( proprietaire is null ) { return; }

            // Position is in physical pixels while Bounds is in DIP, hence the scaling at the end.
            var origine = proprietaire.Position; // PixelPoint = physical screen coordinates
            var largeurFenetre = proprietaire.Bounds.Width;
            var hauteurFenetre = proprietaire.Bounds.Height;

            if( pleinEcran ) { fenetre.Position = origine; return; }

            // Centered by default (also the fallback when the anchor cannot be resolved)
            var closeLeft = Math.Max( 0, ( largeurFenetre - fenetre.Width ) / 2 );     // DIP, relative to the owner window
            var closeTop = Math.Max( 0, ( hauteurFenetre - fenetre.Height ) / 2 );    // DIP, relative to the owner window

            // Anchored placement: left-aligned on the anchor control, vertical position resolved by
            // `OverlayAnchorPlacement.ResolveTop` (above or below the anchor).
            var placementAjuste = placement == BelvarioOverlayPlacement.FixedAbove || placement == BelvarioOverlayPlacement.FixedBelow;
            if( placementAjuste && ancre is not null )
            {
                // Null when the anchor is not in the owner's visual tree; the overlay then stays
                // centered.
                var pointAncre = ancre.TranslatePoint( new Avalonia.Point( 0, 0 ), proprietaire ); // DIP, client coordinates of the owner window
                if( pointAncre is { } point )
                {
                    closeLeft = point.X; // left aligned to the anchor
                    // Left alignment can push the overlay past the right edge; the clamp below
                    // brings it back.
                    closeTop = OverlayAnchorPlacement.ResolveTop( placement == BelvarioOverlayPlacement.FixedBelow, point.Y, point.Y + ancre.Bounds.Height, fenetre.Height, hauteurFenetre );
                }
                else
                {
                    PlayerErrorHelper.WriteLogInfo( "[BelvarioOverlay] ancrage impossible (ancre detachee du TopLevel proprietaire) — repli au centre" );
                }
            }

            // Final clamp: the overlay always stays fully inside the owner window.
            closeLeft = Math.Max( 0, Math.Min( closeLeft, Math.Max( 0, largeurFenetre - fenetre.Width ) ) );
            // When the overlay is larger than the owner the upper bound becomes 0, so it sticks to
            // the top-left corner.
            closeTop = Math.Max( 0, Math.Min( closeTop, Math.Max( 0, hauteurFenetre - fenetre.Height ) ) );

            // PixelPoint attend des coordonnees ECRAN ABSOLUES : origine de la fenetre + offset client converti en
            // pixels PHYSIQUES (TopLevel.Position et RenderScaling sont deux espaces distincts : un offset DIP doit etre
            // mis a l'echelle, sinon avec une mise a l'echelle Windows >100% l'overlay ancre deborde de la fenetre).
            fenetre.Position = new Avalonia.PixelPoint(
                origine.X + (int)Math.Round( closeLeft * echelle ),
                origine.Y + (int)Math.Round( closeTop * echelle ) );
        }
    }
}
