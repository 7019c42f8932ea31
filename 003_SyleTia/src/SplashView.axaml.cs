/*
 * Builds a splash user control from its XAML markup and logs one info line once constructed.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using SyleTia.Classes.Helper;
using SyleTia.Resources;

namespace SyleTia;

public partial class SplashView : UserControl
{
    public SplashView()
    {
        InitializeComponent();
        // Runs after InitializeComponent, so the log follows layout loading.
        PlayerErrorHelper.WriteLogInfo("[BootSplash] SplashView affiché (attente rotation avant MainView)");
    }
}
