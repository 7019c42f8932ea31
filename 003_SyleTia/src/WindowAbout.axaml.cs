using Avalonia.Controls;
using SyleTia.Classes.Helper;
using System;

namespace SyleTia;

/// <summary>
/// <para>
/// Window hébergeant le composant AboutView.
/// </para>
/// <para>
/// Documentation générée le 2026-02-15 23:15:43
/// </para>
/// </summary>
public partial class WindowAbout : Window
{
    // ------------------------------------------------------------------
    // Constructeur
    // ------------------------------------------------------------------
    public WindowAbout()
    {
        // 🔥 Appliquer la culture capturée au lancement
        WindowHelper.SetAppCulture(this);

        // Builds the AboutViewHost field; the subscription below needs it, so RequestClose must
        // not be wired before this call.
        InitializeComponent();

        WindowHelper.ApplySecondaryWindowPolicy(this);
        // Gestion modale propre
        WindowHelper.ActivateOtherWdw(this);

        // Écouter la demande de fermeture exposée par la vue
        AboutViewHost.RequestClose += OnViewRequestClose;
    }

    // ------------------------------------------------------------------
    // Handlers
    private void OnViewRequestClose(object? sender, EventArgs e)
    {
        // La vue a demandé la fermeture → on ferme la fenêtre hôte
        Close();
    }

    /// <summary>
    /// Runs for both the view's close request and any other close, so cleanup lives here rather
    /// than in the handler.
    /// </summary>
    protected override void OnClosing(WindowClosingEventArgs e)
    {
        base.OnClosing(e);
        // Unsubscribed on every close path so the view no longer holds this window through its
        // RequestClose event.
        AboutViewHost.RequestClose -= OnViewRequestClose;

        // Libère la fenêtre mère
        WindowHelper.ResetFromOtherWdw(this);
    }
}
