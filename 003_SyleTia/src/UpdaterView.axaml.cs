/*
 * Shows the installed version in a hosted dialog, checks UpdaterManager.Current for a newer
 * release, and lets the user download, stage and install it. OnLoaded fills the labels. The action
 * button then runs check, apply and install in sequence, reporting progress through one coloured
 * message line. Two flags carry state across the async steps: _detached stops continuations from
 * touching a view that has left the tree, and _stagedAwaitingRestart turns the same button into a
 * restart trigger. Escape or the close button only raise RequestClose, leaving the closing to the
 * host.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using LorveRia;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Platform.Device;
using SyleTia.Classes.Services;
using SyleTia.Controls.UI;
using SyleTia.Resources;
using SyleTia.Updater;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace SyleTia
{
    public partial class UpdaterView : UserControl, IHostedDialogView
    {
        /// <summary>
        /// Raised with empty arguments by RaiseRequestClose; nothing in this view removes itself
        /// from its host.
        /// </summary>
        public event EventHandler RequestClose;

        // True once this view has been closed/detached, so async callbacks stop
        // touching the (disposed) view.
        private bool _detached;

        // True once an update has been downloaded and is waiting for a
        // restart: the action button then applies it (restarts).
        private bool _stagedAwaitingRestart;

        public UpdaterView()
        {
            InitializeComponent();
            // Runs after InitializeComponent so that the control's Resources collection exists
            // when the Comfort dictionary is merged into it.
            ApplyUiScale();
            KeyDown += HandleKeyDownEvent;
            Loaded += OnLoaded;
            // OnDetached unsubscribes all three handlers, including itself.
            DetachedFromVisualTree += OnDetached;
        }

        private void ApplyUiScale()
        {
            try
            {
                // The flag is true for any classic desktop lifetime, or when the device reports a
                // touch screen.
                bool isTouchPlayer = Avalonia.Application.Current?.ApplicationLifetime is
                        Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime
                    || DeviceInputCapabilities.HasTouchScreenOrFalse;
                // Only a resolved policy of "Comfort" merges the extra tokens; any other value, or
                // an exception, leaves the default sizing, and the exception is only logged.
                if (ConfigUiScalePolicy.Resolve(SettingsHelper.AppSettings?.ConfigUiScale, isTouchPlayer) == "Comfort")
                {
                    // A null base URI is passed because Source is set to an absolute avares URI.
                    Resources.MergedDictionaries.Add(new Avalonia.Markup.Xaml.Styling.ResourceInclude((Uri)null)
                    {
                        Source = new Uri("avares://SyleTia/Resources/Skins/ConfigTokens.Comfort.axaml"),
                    });
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("UpdaterView.ApplyUiScale", ex);
            }
        }

        private void OnDetached(object sender, VisualTreeAttachmentEventArgs e)
        {
            // Set before anything else so that pending awaits in OnLoaded,
            // RefreshAvailabilityAsync and BtnDoUpdate_Click see it when they resume.
            _detached = true;
            KeyDown -= HandleKeyDownEvent;
            Loaded -= OnLoaded;
            DetachedFromVisualTree -= OnDetached;
        }

        /// <summary>
        /// As an async void handler, it must catch its own exceptions; the failure text is shown
        /// only if the view is still attached.
        /// </summary>
        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Version and compile mode are concatenated with no separator.
                lblCurrentVersion.Text = AssemblyInfoHelper.GetAppVersion + AssemblyInfoHelper.GetAppCompileMode;
                await RefreshAvailabilityAsync();
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("UpdaterView.OnLoaded", ex);
                if (!_detached)
                {
                    lblAvailable.Text = string.Empty;
                    SetUpdateMessage(SyleTia.Resources.Resources.UpdateFailed, success: false);
                }
            }
        }

        /// <summary>Shows the installed version and whether an update is available (without installing it).</summary>
        private async Task RefreshAvailabilityAsync()
        {
            var updater = UpdaterManager.Current;
            // When updates are not allowed, the label says so and BtnDoUpdate's visibility is left
            // as the markup set it.
            if (!updater.IsAutoUpdateAllowed)
            {
                PlayerErrorHelper.WriteLogInfo("[ManualUpdate] écran ouvert — IsAutoUpdateAllowed=false.");
                lblAvailable.Text = SyleTia.Resources.Resources.UpdateUnavailable;
                return;
            }

            // Placeholder shown while the network check runs.
            lblAvailable.Text = "…";
            bool hasUpdate = await updater.CheckForUpdatesAsync();
            // The check can finish after the dialog has closed, so the labels are left alone in
            // that case.
            if (_detached)
            {
                return;
            }

            lblAvailable.Text = BuildAvailabilityText(hasUpdate, updater.AvailableVersion);
            // The action button appears only when an update was found.
            BtnDoUpdate.IsVisible = hasUpdate;
        }

        /// <summary>
        /// Availability line only — never includes an error (errors go to <c>UpdateMessage</c>
        /// via <see cref="SetUpdateMessage"/>, shown once along with the failure).
        /// </summary>
        internal static string BuildAvailabilityText(bool hasUpdate, string availableVersion)
        {
            // Example: (false, "2.1") gives the up-to-date text, (true, "2.1") formats "2.1" into
            // the versioned text, and (true, null) or (true, "  ") gives the generic text.
            if (!hasUpdate)
            {
                return SyleTia.Resources.Resources.YouareUpdated;
            }

            if (!string.IsNullOrWhiteSpace(availableVersion))
            {
                return string.Format(SyleTia.Resources.Resources.UpdateAvailableVersion, availableVersion);
            }

            return SyleTia.Resources.Resources.UpdateAvailable;
        }

        private async void BtnDoUpdate_Click(object sender, RoutedEventArgs e)
        {
            // After a successful Windows staging, a second click restarts the app instead of
            // downloading again.
            if (_stagedAwaitingRestart)
            {
                await RestartAppAsync();
                return;
            }

            var btn = BtnDoUpdate;
            // Kept so the finally block can restore the button's label.
            var originalContent = btn.Content;
            var updater = UpdaterManager.Current;
            string stagedVersion = null;
            // The Staged phase only records the version in the captured local, which is read later
            // for the ready message. Every other phase posts a percentage message through
            // Dispatcher.UIThread before touching the label.
            Action<UpdaterProgress> onProgress = p =>
            {
                if (p.Phase == UpdaterPhase.Staged)
                {
                    stagedVersion = p.Version;
                    return;
                }

                Avalonia.Threading.Dispatcher.UIThread.Post(() =>
                    SetUpdateMessage(string.Format(SyleTia.Resources.Resources.UpdateDownloadingPercent, p.Percent), success: true));
            };

            try
            {
                // The button stays disabled and shows a spinner for the whole flow; finally
                // restores it on every exit path.
                btn.IsEnabled = false;
                btn.Content = BuildUpdatingIndicator(btn.Foreground, originalContent as string);
                // An empty text also hides the message line.
                SetUpdateMessage(string.Empty, success: false);

                // Early returns here and below still pass through finally, which re-enables the
                // button.
                if (!updater.IsAutoUpdateAllowed)
                {
                    PlayerErrorHelper.WriteLogInfo("[ManualUpdate] ignoré — IsAutoUpdateAllowed=false (UpdateURL absente / ni Device Owner ni INSTALL_PACKAGES / DisableAutoUpdate).");
                    SetUpdateMessage(SyleTia.Resources.Resources.UpdateUnavailable, success: false);
                    return;
                }

                PlayerErrorHelper.WriteLogInfo("[ManualUpdate] déclenchement manuel → CheckForUpdatesAsync…");
                if (!await updater.CheckForUpdatesAsync())
                {
                    SetUpdateMessage(SyleTia.Resources.Resources.YouareUpdated, success: true);
                    return;
                }

                // Subscribed only once an update is confirmed; the removal in finally also runs on
                // the earlier returns, before any subscription.
                updater.ProgressChanged += onProgress;
                PlayerErrorHelper.WriteLogInfo("[ManualUpdate] MAJ disponible → ApplyUpdatesAsync…");
                bool updated = await updater.ApplyUpdatesAsync();
                PlayerErrorHelper.WriteLogInfo($"[ManualUpdate] ApplyUpdatesAsync terminé (staged/installé={updated}).");
                // A false result shows the failure message and skips the install step.
                if (!updated)
                {
                    SetUpdateMessage(SyleTia.Resources.Resources.UpdateFailed, success: false);
                    return;
                }

                SetUpdateMessage(SyleTia.Resources.Resources.UpdateInstalling, success: true);
                // The result is not inspected; the message that follows depends only on the
                // platform.
                await updater.TryInstallStagedUpdateAsync();
                if (_detached)
                {
                    return;
                }

                // Example: if Staged reported "2.1", the suffix is " 2.1"; if no Staged phase
                // arrived, it is empty. The restart button is also revealed.
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    _stagedAwaitingRestart = true;
                    string versionSuffix = string.IsNullOrEmpty(stagedVersion) ? string.Empty : " " + stagedVersion;
                    SetUpdateMessage(string.Format(SyleTia.Resources.Resources.UpdateReadyRestart, versionSuffix), success: true);
                    BtnRestart.IsVisible = true;
                }
                else
                {
                    // On other platforms the staged-but-not-installed message is shown in red, and
                    // the button returns to its original label.
                    SetUpdateMessage(SyleTia.Resources.Resources.UpdateStagedNotInstalled, success: false);
                }
            }
            catch (Exception ex)
            {
                // Unexpected errors are sent with SendError rather than only written to the log.
                PlayerErrorHelper.SendError("UpdaterView.BtnDoUpdate_Click (MAJ manuelle)", ex);
                SetUpdateMessage(SyleTia.Resources.Resources.UpdateFailed, success: false);
            }
            finally
            {
                updater.ProgressChanged -= onProgress;
                if (!_detached)
                {
                    // Once restart is pending, the button reads the restart-now text in bold, and
                    // its next click takes the restart branch above.
                    btn.Content = _stagedAwaitingRestart ? SyleTia.Resources.Resources.UpdateRestartNow : originalContent;
                    if (_stagedAwaitingRestart)
                    {
                        btn.FontWeight = Avalonia.Media.FontWeight.Bold;
                    }

                    btn.IsEnabled = true;
                }
            }
        }

        private async void BtnRestart_Click(object sender, RoutedEventArgs e)
        {
            await RestartAppAsync();
        }

        private static async Task RestartAppAsync()
        {
            // If the current application is not App, nothing happens.
            if (Avalonia.Application.Current is App app)
            {
                await app.RestartApp();
            }
        }

        /// <summary>
        /// Sets the message shown next to the update button. <paramref name="success"/> selects
        /// the colour: green for progress/success, red for errors / update failures.
        /// </summary>
        private void SetUpdateMessage(string text, bool success)
        {
            try
            {
                // Guards calls made before the named control exists.
                if (UpdateMessage == null)
                {
                    return;
                }

                string value = text ?? string.Empty;
                UpdateMessage.Text = value;
                UpdateMessage.Foreground = success ? Avalonia.Media.Brushes.Green : Avalonia.Media.Brushes.Red;
                // Whitespace-only text hides the line, although the colour is still set.
                UpdateMessage.IsVisible = !string.IsNullOrWhiteSpace(value);
            }
            catch { }
        }

        /// <summary>Small spinner placed in the action button while a check/download runs.</summary>
        private static Control BuildUpdatingIndicator(Avalonia.Media.IBrush fg, string label)
        {
            var panel = new StackPanel
            {
                Orientation = Avalonia.Layout.Orientation.Horizontal,
                Spacing = 6,
                HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Center,
                VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center,
            };
            // The spinner takes the button's foreground so it matches the disabled button.
            panel.Children.Add(new FaIcon { Value = "fa-spinner", IsSpinning = true, Width = 16, Height = 16, Foreground = fg, VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center });
            panel.Children.Add(new TextBlock
            {
                Text = string.IsNullOrWhiteSpace(label) ? SyleTia.Resources.Resources.checkUpdate + "…" : label + "…",
                Foreground = fg,
                VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center,
            });

            return panel;
        }

        private void HandleKeyDownEvent(object sender, KeyEventArgs e)
        {
            // Only Escape is consumed; every other key passes through unhandled.
            if(e.Key != Key.Escape)
            {
                return;
            }

            // Marked handled so that ancestor controls do not also react to the same Escape.
            e.Handled = true;
            RaiseRequestClose();
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            RaiseRequestClose();
        }

        private void RaiseRequestClose([CallerMemberName] string caller = null)
        {
            // CallerMemberName records "HandleKeyDownEvent" or "BtnClose_Click" in the log, before
            // subscribers run.
            PlayerErrorHelper.WriteLogInfo($"UpdaterView.RaiseRequestClose — caller='{caller}'");
            RequestClose?.Invoke(this, EventArgs.Empty);
        }
    }
}
