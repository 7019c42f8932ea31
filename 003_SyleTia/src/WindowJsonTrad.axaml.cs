using Avalonia.Controls;
using SyleTia.Classes.Helper;
using System;

namespace SyleTia;

/// <summary>
/// <para>
/// Window dédiée à l'armée des traducteurs Json.
/// </para>
/// <para>
/// Documentation générée le 2026-02-12 05:13:15
/// </para>
/// </summary>
public partial class WindowJsonTrad : Window
{
    // ------------------------------------------------------------------
    // Constructeur
    // ------------------------------------------------------------------
    public WindowJsonTrad()
    {
        // 🔥 Appliquer la culture capturée au lancement
        WindowHelper.SetAppCulture(this);

        // Culture is set before this call so the x:Static resource title and view texts load in
        // the app's culture.
        InitializeComponent();

        WindowHelper.ApplySecondaryWindowPolicy(this);
        // Gestion modale propre
        WindowHelper.ActivateOtherWdw(this);

        // Lets the view end the dialog itself; the window has no system decorations, so the view
        // supplies the way out.
        JsonTradViewHost.RequestClose += OnViewRequestClose;
    }

    // ------------------------------------------------------------------
    // Handler de fermeture
    // ------------------------------------------------------------------
    private void OnViewRequestClose(object? sender, EventArgs e)
    {
        // La vue a demandé la fermeture → on ferme la fenêtre hôte
        Close();
    }

    protected override void OnClosing(WindowClosingEventArgs e)
    {
        base.OnClosing(e);
        // Detached here so a later RequestClose from the view cannot call Close on this window
        // again.
        JsonTradViewHost.RequestClose -= OnViewRequestClose;

        // Libère la fenêtre mère
        WindowHelper.ResetFromOtherWdw(this);
    }
}
