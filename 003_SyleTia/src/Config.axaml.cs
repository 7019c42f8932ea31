/*
 * Hosts the settings view in a secondary window that coexists with MainWindow and closes when the
 * hosted view raises RequestClose. On load, it gives both windows the default action cursor and
 * sizes itself to 88 % of the player screen's working area, centred; on close, it hides the cursor
 * on both.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Platform;
using SyleTia.Classes;
using SyleTia.Classes.Helper;
using System;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Windows.Input;

namespace SyleTia
{
    /// <summary>
    /// Interaction logic for Config.xaml
    /// Hôte mince qui héberge ConfigViewNext : ici ne reste que le cadre fenêtre
    /// et la gestion du curseur avec MainWindow.
    /// </summary>
    public partial class Config : Window
    {
        private const double ScreenCoverageRatio = 0.88;

        // Settings = fenêtre secondaire, coexiste avec MainWindow
        public Config()
        {
            // The culture is set before InitializeComponent, so the XAML is built under it.
            WindowHelper.SetAppCulture(this, null);
            InitializeComponent();
            WindowHelper.ApplySecondaryWindowPolicy(this);
            WindowHelper.ActivateOtherWdw(this);
            // Câblage sur l'instance fixe nommée ConfigViewNextHost dans le XAML.
            ConfigViewNextHost.RequestClose += OnConfigViewNextRequestClose;
        }

        private void OnConfigViewNextRequestClose(object sender, EventArgs e) => this.Close();
        protected override void OnClosing(WindowClosingEventArgs e)
        {
            base.OnClosing(e);
            // Unsubscribing after base.OnClosing stops the hosted view from holding a reference
            // back to this window.
            ConfigViewNextHost.RequestClose -= OnConfigViewNextRequestClose;
            WindowHelper.ResetFromOtherWdw(this);
        }


        /// <summary>
        /// Cursor None hides the pointer on MainWindow (when one exists) and on this window.
        /// </summary>
        private void Config_Closed(object sender, EventArgs e)
        {
            MainWindow mw = WindowHelper.GetMainWindow();
            if (mw != null)
                mw.Cursor = new Avalonia.Input.Cursor(StandardCursorType.None);
            Cursor = new Avalonia.Input.Cursor(StandardCursorType.None);
        }

        private void Config_Loaded(object sender, EventArgs e)
        {
            MainWindow mw = WindowHelper.GetMainWindow();
            if (mw != null)
                mw.Cursor = WindowHelper.DefaultActionCursor;
            Cursor = WindowHelper.DefaultActionCursor;
            AdjustWindowSize();
        }

        // Dimensionne la fenêtre à 88 % de la zone de travail de l'écran du player, centrée.
        private void AdjustWindowSize()
        {
            try
            {
                Avalonia.Platform.Screen screen = WindowHelper.PlayerScreen();
                if (screen == null) return;

                // A scaling of zero or below is treated as 1.0, to avoid dividing by zero.
                double scaling = screen.Scaling <= 0 ? 1.0 : screen.Scaling;
                // WorkingArea is in physical pixels; dividing by scaling gives DIPs. Example: 1920
                // px at 1.5 → 1280 DIP, and 1280 × 0.88 = 1126.4 wide.
                double dipW = screen.WorkingArea.Width / scaling;
                double dipH = screen.WorkingArea.Height / scaling;

                // The computed size is never allowed below the window's MinWidth or MinHeight.
                Width = System.Math.Max(MinWidth, dipW * ScreenCoverageRatio);
                Height = System.Math.Max(MinHeight, dipH * ScreenCoverageRatio);

                // The spare DIPs are converted back to pixels and halved; with the example above,
                // (1280 − 1126.4) × 1.5 / 2 = 115.2, truncated to a 115 px offset from
                // WorkingArea.X.
                Position = new PixelPoint(
                    screen.WorkingArea.X + (int)(((dipW - Width) * scaling) / 2),
                    screen.WorkingArea.Y + (int)(((dipH - Height) * scaling) / 2));
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("Config.AdjustWindowSize", ex);
            }
        }
    }
}
