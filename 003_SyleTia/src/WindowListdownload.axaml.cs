using Avalonia.Controls;
using SyleTia.Classes.Helper;
using System;

namespace SyleTia;

/// <summary>
/// <para>
/// Window hébergeant le composant DownloadsView.
/// </para>
/// </summary>
public partial class WindowListdownload : Window
{
    public WindowListdownload()
    {
        // 🔥 Appliquer la culture capturée au lancement
        WindowHelper.SetAppCulture(this);

        // Culture is set before loading so the resource-bound title uses the app's culture.
        InitializeComponent();

        WindowHelper.ApplySecondaryWindowPolicy(this);
        // Gestion modale propre
        WindowHelper.ActivateOtherWdw(this);

        // The window has no system decorations, so the view's request is its usual way to close.
        DownloadsViewHost.RequestClose += OnViewRequestClose;
    }

    // ----------------------------------------------------------------
    // rappel de la fermeture de la window
    private void OnViewRequestClose(object? sender, EventArgs e)
    {
        Close();
    }

    protected override void OnClosing(WindowClosingEventArgs e)
    {
        // The handler is removed on every close path, not only when the view asks to close.
        base.OnClosing(e);

        // On se défait de l'appel lors de la fermeture de la window par la croix
        DownloadsViewHost.RequestClose -= OnViewRequestClose;

        // Libère la fenêtre mère
        WindowHelper.ResetFromOtherWdw(this);
    }
}
