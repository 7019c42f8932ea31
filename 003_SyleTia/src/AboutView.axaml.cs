using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using LorveRia;
using LorsaRo.Constantes;
using SyleTia.Classes;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Platform;
using System;
using System.Runtime.CompilerServices;

namespace SyleTia;
public partial class AboutView : UserControl, IHostedDialogView
{
	// Set by OnDetached; lets the async OnLoaded bail out after the await
	// before touching a detached TextBlock.
	private bool _detached;
	public event EventHandler? RequestClose;
	public AboutView()
	{
		InitializeComponent();
		ApplyUiScale();
		KeyDown += HandleKeyDownEvent;
		Loaded += OnLoaded;
		DetachedFromVisualTree += OnDetached;
	}
	private void ApplyUiScale()
	{
		try
		{
			// The view counts as window-hosted under a classic desktop lifetime or on a touch
			// screen; only a "Comfort" result from the policy merges the larger token dictionary,
			// and any failure is logged.
			bool isWindowHosted = Avalonia.Application.Current?.ApplicationLifetime is Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime
				|| SyleTia.Classes.Platform.Device.DeviceInputCapabilities.HasTouchScreenOrFalse;
			if (ConfigUiScalePolicy.Resolve(SettingsHelper.AppSettings?.ConfigUiScale, isWindowHosted) == "Comfort")
				Resources.MergedDictionaries.Add(new Avalonia.Markup.Xaml.Styling.ResourceInclude((Uri?)null)
				{ Source = new Uri("avares://SyleTia/Resources/Skins/ConfigTokens.Comfort.axaml") });
		}
		catch (Exception ex) { PlayerErrorHelper.WriteLogError("AboutView.ApplyUiScale", ex); }
	}

	private void OnDetached(object? sender, VisualTreeAttachmentEventArgs e)
	{
		_detached = true;
		// Drop our own listeners.
		KeyDown -= HandleKeyDownEvent;
		Loaded -= OnLoaded;
		DetachedFromVisualTree -= OnDetached;
	}

	private async void OnLoaded(object? sender, RoutedEventArgs e)
	{
		try
		{
			lblversionPlayer.Text = "AlriTorPlayer v." + AssemblyInfoHelper.GetAppVersion + AssemblyInfoHelper.GetAppCompileMode;
			lblAppRestart.Text = AppContextParams.LastLaunchTime.ToString();
			lblWinRestart.Text = AppContextParams.LastWinRebootTime.ToString();
			lbltitle.Text = SyleTia.Resources.Resources.MadeBySoldezo + " " + DateTime.UtcNow.Year;
			lblCopyright.Text = BrandCopyright.Notice;
			// The local labels are filled before this await, so they still show if the server call
			// throws; the exception is only logged.
			string sTitle = await PlayerApiHelper.GetWebServerVersionAsync();
			if (_detached) return;
			lblversionServer.Text = SyleTia.Resources.Resources.ServerLabel + sTitle;

		}
		catch (Exception ex)
		{
			PlayerErrorHelper.WriteLogError("AboutView.OnLoaded", ex);
		}
	}

	private void HandleKeyDownEvent(object? sender, KeyEventArgs e)
	{
		if (e.Key != Avalonia.Input.Key.Escape)
		{
			return;
		}
		// Marking the key as handled stops other handlers from also acting on this Escape press.
		e.Handled = true;
		RaiseRequestClose();
	}

	private void BtnClose_Click(object? sender, RoutedEventArgs e)
	{
		RaiseRequestClose();
	}

	private void RaiseRequestClose([CallerMemberName] string? caller = null)
	{
		// CallerMemberName logs which handler closed the dialog, for example 'HandleKeyDownEvent'
		// or 'BtnClose_Click'.
		PlayerErrorHelper.WriteLogInfo($"AboutView.RaiseRequestClose — caller='{caller}'");
		RequestClose?.Invoke(this, EventArgs.Empty);
	}

}
