/*
 * Shows the updater view in a secondary window that closes when the view raises RequestClose. It
 * applies the app culture and the secondary-window policy on open, and reverses the other-window
 * activation when closing.
 */
using System;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using SyleTia.Classes.Helper;

namespace SyleTia;

public partial class WindowUpdater : Window
{
    public WindowUpdater()
    {
        WindowHelper.SetAppCulture(this, null);
        InitializeComponent();
        WindowHelper.ActivateOtherWdw(this);

        UpdaterViewHost.RequestClose += OnViewRequestClose;
        WindowHelper.ApplySecondaryWindowPolicy(this);
    }

    private void OnViewRequestClose(object? sender, EventArgs e) => Close();

    protected override void OnClosing(WindowClosingEventArgs e)
    {
        base.OnClosing(e);
        // Detaching here stops a later RequestClose from calling Close on a window that is already
        // closing.
        UpdaterViewHost.RequestClose -= OnViewRequestClose;
        WindowHelper.ResetFromOtherWdw(this);
    }
}
