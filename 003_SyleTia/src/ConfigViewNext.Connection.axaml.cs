/*
 * Handles the connection part of the device configuration screen: it validates and saves the
 * server root and proxy settings, tests the server through the selected proxy mode, and associates
 * the device using its formatted MAC address as identifier. FirstCheck is the gate: it runs the
 * Doze and Device Admin requests, then validates the fields, then runs a live test only when the
 * proxy differs from what was loaded, and only then saves settings and applies the proxy.
 * ChargerModeProxy loads the radio buttons and records _modeProxyAffiche, which FirstCheck later
 * compares against; _chargementModeProxy mutes change handling during that load. Remote-support
 * installs and printer transport options are also driven here, and _detached is checked after
 * awaits so a view that is no longer shown is not updated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input.Platform;
using LorveRia.Web;
using SyleTia.Classes;
using SyleTia.Classes.Extensions;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Power;
using SyleTia.Classes.Services;
using SyleTia.Resources;
using LorsaRo.Extensions;
using Avalonia.Interactivity;
using System.Diagnostics;

namespace SyleTia
{
    public partial class ConfigViewNext : UserControl, IMessageBoxHost
    {
        /// <summary>
        /// Like the other async void handlers, this one discards the boolean result; the outcome
        /// reaches the user only through TestRetour.
        /// </summary>
        private async void TestConnection_Click(object sender, RoutedEventArgs e)
        {
            await DOTestConnection();
        }

        private async void RegisterDevice_Click(object sender, RoutedEventArgs e)
        {
            await DORegisterDevice();
        }

        private void CopyImat_Click(object sender, RoutedEventArgs e)
        {
            // The copied identifier is the MAC address formatted by FormatMacAddress, the same
            // value DORegisterDevice sends to the server.
            var imat = PlayerAppHelper.GetMACAddress().FormatMacAddress();

            // The clipboard write is started without being awaited. The message below is set even
            // when no top-level or clipboard is available and nothing was copied.
            if (TopLevel.GetTopLevel(this) is { } toplevel && toplevel.Clipboard is { } clipboard)
                _ = clipboard.SetTextAsync(imat);

            TestRetour.Text = string.Format(SyleTia.Resources.Resources.CopyClipboard, imat);
        }

        private async void Restart_Click(object sender, RoutedEventArgs e)
        {
            // The restart runs only when the current application is the App type; otherwise the
            // click does nothing.
            if (Application.Current is App application)
            {
                await application.RestartApp(false);
            }
        }

        #region RustDesk intégration

        /// <summary>
        /// Rebuilds the RustDesk block from settings. The install button shows only on Windows,
        /// only when RustDesk is not installed, and only when DeviceID is positive. When RustDesk
        /// is installed, the ID line shows, with an "unknown" text for an empty ID, and the status
        /// line refreshes asynchronously. Exceptions are reported through SendError and do not
        /// escape, because this also runs from a dispatcher callback.
        /// </summary>
        private void UpdateRustDeskInfo()
        {
            try
            {
                int DeviceID = SettingsHelper.AppSettings.DeviceID;
                bool isInstalled = RustDeskServiceManager.IsInstalled;
                InstallRustDesk.IsVisible = OperatingSystem.IsWindows() && !isInstalled && DeviceID > 0;

                if (isInstalled)
                {
                    string rustDeskId = SettingsHelper.AppSettings.RustDeskId;
                    tbRustDeskId.Text = string.IsNullOrEmpty(rustDeskId) ? SyleTia.Resources.Resources.RustDeskIdUnknown : string.Format(SyleTia.Resources.Resources.RustDeskIdFormat, rustDeskId);
                    tbRustDeskId.IsVisible = true;

                    // État du client Portable + version, rafraîchis en asynchrone.
                    _ = RefreshRustDeskStatusLineAsync();
                }
                else
                {
                    tbRustDeskId.IsVisible = false;
                    tbRustDeskInfo.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("UpdateRustDeskInfo exception", ex);
            }
        }

        /// <summary>
        /// Fills tbRustDeskInfo with the running state, installed version, stored ID and log
        /// watcher connection state. The running check and version read run on a thread-pool task.
        /// The await has no ConfigureAwait(false), so the text box write resumes on the caller's
        /// context. Errors are only logged, and the previous text stays in place.
        /// </summary>
        private async Task RefreshRustDeskStatusLineAsync()
        {
            try
            {
                var service = (Application.Current as App)?.RustDesk;
                if (service == null)
                {
                    tbRustDeskInfo.Text = string.Empty;
                    return;
                }

                // On lit l'état du client Portable et la version du binaire installé.
                var (isRunning, version) = await Task.Run(async () =>
                {
                    bool isRunning = await RustDeskServiceManager.IsPortableRunningAsync().ConfigureAwait(false);
                    string version = RustDeskServiceManager.GetInstalledVersion();
                    return (isRunning, version);
                });

                // The view can be detached while the background check runs; its controls are then
                // left alone.
                if (_detached)
                    return;

                // The boolean prints through ToString, so the line reads for example " Is
                // Running:True Version:… RustDeskId:… Connected".
                tbRustDeskInfo.Text = " Is Running:" + isRunning.ToString() + " Version:" + version + " RustDeskId:" + SettingsHelper.AppSettings.RustDeskId + (RustDeskServiceManager.LogWatcher.IsConnected ? " Connected" : " Not Connected");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("RefreshRustDeskStatusLineAsync", ex);
            }
        }

        private void OnRustDeskConnectionChanged()
        {
            // Posting to the UI thread lets this method be called from any thread. The detached
            // check runs when the posted work executes, not when it is queued.
            Avalonia.Threading.Dispatcher.UIThread.Post(() =>
            {
                if (!_detached) UpdateRustDeskInfo();
            });
        }

        #endregion

        /// <summary>
        /// Validates and persists the connection settings. It returns false at the first blocking
        /// problem, with the reason already written to TestRetour. The order is: battery request,
        /// Device Admin request, server root, proxy format, then a live test only if the proxy
        /// changed. Settings are saved and the proxy applied only after all of these pass.
        /// </summary>
        private async Task<bool> FirstCheck()
        {
            // La demande d'exemption Doze puis celle du droit Device Admin se déclenchent AVANT
            // l'enregistrement du device, uniquement si le droit est absent.
            if (!BatteryOptimizationExemption.IsExempted())
            {
                var dialogOpened = BatteryOptimizationExemption.TryRequest();
                TestRetour.Text = dialogOpened
                    ? SyleTia.Resources.Resources.BatteryExemptionRequired
                    : SyleTia.Resources.Resources.BatteryExemptionUnavailable;
                // Une demande système affichée bloque l'enregistrement ; une demande indisponible le laisse poursuivre.
                PlayerErrorHelper.WriteLogInfo(
                    "ConfigViewNext.FirstCheck : app NON exemptée Doze — " +
                    (dialogOpened
                        ? "demande système affichée, enregistrement REFUSÉ (A-PLR-005)"
                        : "demande système INDISPONIBLE, enregistrement autorisé (A-PLR-005)"));
                if (dialogOpened)
                {
                    return false;
                }
            }

            // Droit Device Admin absent : seule une demande effectivement affichée (Shown) bloque
            // l'enregistrement ; MaybeHidden ou indisponible laissent le device poursuivre.
            if (!DeviceAdminActivation.IsActive())
            {
                var outcome = DeviceAdminActivation.TryRequest(SyleTia.Resources.Resources.DeviceAdminExplanation);
                // Any outcome other than Shown or MaybeHidden maps to the "unavailable" message.
                TestRetour.Text = outcome switch
                {
                    DeviceAdminRequestOutcome.Shown => SyleTia.Resources.Resources.DeviceAdminRequired,
                    DeviceAdminRequestOutcome.MaybeHidden => SyleTia.Resources.Resources.DeviceAdminMaybeHidden,
                    _ => SyleTia.Resources.Resources.DeviceAdminUnavailable
                };
                var dialogOpened = outcome == DeviceAdminRequestOutcome.Shown;
                PlayerErrorHelper.WriteLogInfo(
                    "ConfigViewNext.FirstCheck : droit Device Admin ABSENT — issue de la demande : " +
                    outcome +
                    (dialogOpened ? ", enregistrement REFUSÉ (A-AVA-276)" : ", enregistrement autorisé (A-AVA-276)"));
                if (dialogOpened)
                {
                    return false;
                }
            }

            string oValue = InputTextBoxServerRoot.TextOrEmpty();
            string srv = oValue.EndsWith("/")
                 ? oValue
                 : oValue + "/";
            if (string.IsNullOrEmpty(oValue))
            {
                TestRetour.Text = SyleTia.Resources.Resources.ServerRoot + " " + SyleTia.Resources.Resources.Requis;
                return false;
            }
            else
            {
                if (srv.IsUrlValid())
                {
                    // serverRoot is changed in memory here, before the proxy checks. A later
                    // return false leaves this value in AppSettings without saving it.
                    SettingsHelper.AppSettings.serverRoot = srv;
                }
                else
                {
                    TestRetour.Text = SyleTia.Resources.Resources.ServerRoot + " " + SyleTia.Resources.Resources.Invalide;
                    return false;
                }
            }

            // Construction de l'URL proxy : "host" + credentials in-band via le séparateur "[!AK!]"
            // (format stocké, attendu par ProxyHelper). Un scheme https n'est pas supporté
            // côté proxy HTTP : on refuse la valeur saisie plutôt que de la normaliser silencieusement.
            srv = InputTextBoxserverProxy.TextOrEmpty();
            // An empty proxy field skips validation, and an empty serverProxy is stored below.
            if (!string.IsNullOrEmpty(srv))
            {
                if (!srv.IsUrlValid() || srv.StartsWith("https", StringComparison.InvariantCultureIgnoreCase))
                {
                    TestRetour.Text = SyleTia.Resources.Resources.ProxyURL + " " + SyleTia.Resources.Resources.Invalide
                        + " " + SyleTia.Resources.Resources.ProxyMustStartWithHttp;
                    return false;
                }
                if (!string.IsNullOrEmpty(InputTextBoxserverProxyLogin.Text))
                {
                    srv = srv + "[!AK!]" + InputTextBoxserverProxyLogin.Text;
                    if (!string.IsNullOrEmpty(InputTextBoxserverProxyPass.Text))
                    {
                        srv = srv + "[!AK!]" + InputTextBoxserverProxyPass.Text;
                    }
                }
            }

            string modeChoisi = ProxySettingsResolver.ToToken(ModeProxyChoisi);
            // A change means the composed proxy string differs from the stored one, with null
            // counted as empty, or the radio mode differs from the one ChargerModeProxy displayed.
            // Only then is a live test required, and a failed test returns before anything is
            // saved.
            _proxyChanged = srv != (SettingsHelper.AppSettings.serverProxy ?? string.Empty)
                        || (ModeProxyChoisi != _modeProxyAffiche);
            if (_proxyChanged)
            {
                if (!await DOTestConnection())
                    return false;
            }

            SettingsHelper.AppSettings.dataLocation = datalocation.Text;
            SettingsHelper.AppSettings.ImmatDevice = InputTextBoxImmatDevice.TextOrEmpty();
            SettingsHelper.AppSettings.serverProxy = srv;
            SettingsHelper.AppSettings.proxyMode = modeChoisi;

            await SettingsHelper.SaveAppSettingsAsync();

            // The proxy is applied only after the save completes, so a save that throws leaves the
            // previous proxy in effect.
            ProxyHelper.SetUpProxy();

            return true;
        }

        /// <summary>
        /// Sends a GET to the device-info endpoint, built from the fields on screen rather than
        /// saved settings. The request goes through a handler that matches the selected radio mode.
        /// It returns true only for a success status. The result text, either the status code or
        /// the exception message plus any inner message, is always written to TestRetour.
        /// </summary>
        private async Task<bool> DOTestConnection()
        {
            TestRetour.Text = string.Empty;
            string sout = "No answer";
            bool success = false;
            HttpClientHandler handler;
            ProxyMode mode = ModeProxyChoisi;
            // In Custom mode the proxy is built from the trimmed URL, login and password, and
            // UseProxy follows whether BuildProxy returned a proxy. System mode on Android falls
            // through to the no-proxy branch below.
            if (mode == ProxyMode.Custom)
            {
                // Custom : l'URL saisie DOIT désigner le proxy ; aucun retour silencieux sur une autre URL n'est toléré.
                if (!ProxySettingsResolver.TryNormalizeProxyHost(InputTextBoxserverProxy.TextOrEmpty().Trim(), out var manualHost))
                {
                    TestRetour.Text = SyleTia.Resources.Resources.ProxyURL + " " + SyleTia.Resources.Resources.Invalide
                        + " " + SyleTia.Resources.Resources.ProxyMustStartWithHttp;
                    return false;
                }
                var manualProxy = ProxyHelper.BuildProxy(
                    manualHost,
                    InputTextBoxserverProxyLogin.TextOrEmpty().Trim(),
                    InputTextBoxserverProxyPass.TextOrEmpty().Trim());
                handler = new HttpClientHandler { Proxy = manualProxy, UseProxy = manualProxy != null };
            }
            else if (mode == ProxyMode.System && !OperatingSystem.IsAndroid())
            {
                // System desktop : se fier au proxy résolu par HttpClient lui-même plutôt qu'à un WebProxy explicite.
                handler = new HttpClientHandler { UseProxy = true };
            }
            else
            {
                // Android ou Direct : aucun proxy.
                handler = new HttpClientHandler { UseProxy = false };
            }
            // HttpClient(handler) owns the handler by default, so disposing the client also
            // disposes the handler built above.
            using var client = new HttpClient(handler);
            try
            {
                string srv = InputTextBoxServerRoot.TextOrEmpty() is string oValue ? (oValue.EndsWith("/") ? oValue : oValue + "/") : string.Empty;
                string deviceImmat = InputTextBoxImmatDevice.TextOrEmpty();
                var handlerName = "apinos";

                string fullUri = srv + handlerName + "/kiosk/GetDeviceInfo/" + deviceImmat;

                using (var response = await client.GetAsync(fullUri))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        // success is set only after the body has been read without error; a
                        // failure while reading falls into the catch and reports KO.
                        using (var stream = await response.Content.ReadAsStreamAsync())
                        {
                            using var sr = new StreamReader(stream, System.Text.Encoding.UTF8);
                            string txt = sr.ReadToEnd();
                            sout = SyleTia.Resources.Resources.ConnectionOK + " code : " + (int)response.StatusCode;

                            success = true;
                        }
                    }
                    else
                    {
                        sout = SyleTia.Resources.Resources.ConnectionKO + " code : " + (int)response.StatusCode;
                    }
                }
            }
            catch (Exception ex)
            {
                sout = SyleTia.Resources.Resources.ConnectionKO + " : " + ex.Message;
                // The inner exception message is appended after a space, giving "KO text : outer
                // message inner message".
                if (ex.InnerException != null)
                    sout += $" {ex.InnerException.Message}";
            }

            TestRetour.Text = sout;
            return success;
        }

        /// <summary>
        /// Associates this device with the server using the code typed in InputCodePlayer. The code
        /// is normalized, inserted with the URL-encoded MAC identifier into the
        /// WPFCommon.GetRegisterDevice format, and sent through the shared client from
        /// ConnectionWeb rather than a handler built from the radio buttons.
        /// </summary>
        private async Task DORegisterDevice()
        {
            // Association du device via un GET vers httphandlers/handlerupdate.ashx (DoDeviceAssociation).
            string immat = PlayerAppHelper.GetMACAddress().FormatMacAddress();
            string sout;
            try
            {
                if (string.IsNullOrEmpty(InputCodePlayer.Text))
                {
                    TestRetour.Text = SyleTia.Resources.Resources.CodeAssoRequis;
                    return;
                }
                // TrimStart removes every leading "@" before one is added back. Example: " @@1234
                // " becomes "@1234", and "1234" also becomes "@1234".
                InputCodePlayer.Text = "@" + InputCodePlayer.Text.Trim().TrimStart('@');
                string rootValue = InputTextBoxServerRoot.TextOrEmpty().Trim();
                string srv = rootValue.EndsWith("/")
                     ? rootValue
                     : rootValue + "/";

                // Both values are URL-encoded before formatting. The path is appended to the
                // server root read from the text box, not from saved settings.
                string paramstr = string.Format(WPFCommon.GetRegisterDevice,
                    immat.StrUrlEncode(),
                    InputCodePlayer.Text.StrUrlEncode());
                string fullUri = srv + paramstr;

                using (var response = await ConnectionWeb.GetAnHttpClient.GetAsync(fullUri))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        using (var stream = await response.Content.ReadAsStreamAsync())
                        {
                            using (var sr = new StreamReader(stream, System.Text.Encoding.UTF8))
                            {
                                string txt = sr.ReadToEnd();
                                // The body must parse as a boolean: "true" or "false", in any
                                // case, picks the OK or KO message. Any other body counts as a
                                // server response error.
                                if (bool.TryParse(txt, out bool bres))
                                {
                                    sout = bres ? string.Format(SyleTia.Resources.Resources.AssoOK, immat) : string.Format(SyleTia.Resources.Resources.AssoKO, immat);
                                }
                                else
                                {
                                    sout = SyleTia.Resources.Resources.ServeurResponseError;
                                }
                            }
                        }
                    }
                    else
                    {
                        sout = SyleTia.Resources.Resources.ServeurResponseError;
                    }
                }
            }
            catch (Exception ex)
            {
                string description = string.Format(SyleTia.Resources.Resources.AssoKO, immat) + ex.Message;
                sout = description;
            }

            // The code field is cleared on every path that reaches here, failures included, so a
            // retry needs the code typed again. The early return for an empty code skips this.
            InputCodePlayer.Text = string.Empty;
            TestRetour.Text = sout;
        }

        /// <summary>
        /// Resolves the mode to display from the stored token, the stored proxy string, whether a
        /// settings file existed at boot, and the platform. The result goes into _modeProxyAffiche
        /// for FirstCheck's change detection.
        /// </summary>
        private void ChargerModeProxy()
        {
            // Android : jamais de toggle "Système" - on se contente de désactiver ce bouton radio et de lui
            // ajouter un libellé explicatif, plutôt que de le masquer : le choix reste visible et
            // compréhensible sur tout device, mais non sélectionnable sur device Android.
            ResolvedProxySettings resolu = ProxySettingsResolver.Resolve(
                SettingsHelper.AppSettings?.proxyMode,
                SettingsHelper.AppSettings?.serverProxy,
                SettingsHelper.SettingsFileExistedAtBoot,
                OperatingSystem.IsAndroid());

            _modeProxyAffiche = resolu.Mode;
            // While this flag is set, ProxyMode_Changed ignores the check events raised by setting
            // the radios, so loading never clears the proxy fields. The finally block resets the
            // flag even if setting a radio throws.
            _chargementModeProxy = true;
            try
            {
                rbProxyDirect.IsChecked = resolu.Mode == ProxyMode.Direct;
                rbProxySystem.IsChecked = resolu.Mode == ProxyMode.System;
                rbProxyCustom.IsChecked = resolu.Mode == ProxyMode.Custom;
            }
            finally
            {
                _chargementModeProxy = false;
            }

            if (OperatingSystem.IsAndroid())
            {
                rbProxySystem.IsEnabled = false;
                rbProxySystem.Opacity = 0.35;
                lblProxySystemHelp.Text = SyleTia.Resources.Resources.ProxyModeUnavailableAndroid;
                lblProxySystemHelp.Opacity = 0.35;
            }
            // Called last, so the enabled state of the fields follows the radio state just set.
            AppliquerEtatChampsProxy();
        }

        /// <summary>Mode de proxy actuellement sélectionné dans les 3 boutons radio (Direct par défaut).</summary>
        private ProxyMode ModeProxyChoisi
        {
            get
            {
                // Custom is tested first, so it wins if both Custom and System were checked. With
                // nothing checked, the mode is Direct.
                if (rbProxyCustom.IsChecked == true) return ProxyMode.Custom;
                if (rbProxySystem.IsChecked == true) return ProxyMode.System;
                return ProxyMode.Direct;
            }
        }

        /// <summary>Active/grise les champs URL/Login/Mot de passe proxy selon le mode radio choisi.</summary>
        private void AppliquerEtatChampsProxy()
        {
            // Only Custom makes the fields editable. In other modes they are dimmed to 0.35
            // opacity, the same value used for the disabled System radio on Android.
            bool editable = ModeProxyChoisi == ProxyMode.Custom;
            TextBox[] champs = { InputTextBoxserverProxy, InputTextBoxserverProxyLogin, InputTextBoxserverProxyPass };
            foreach (var champ in champs)
            {
                champ.IsEnabled = editable;
                champ.Opacity = editable ? 1.0 : 0.35;
            }
            clearProxy.IsEnabled = editable;
            clearProxy.Opacity = editable ? 1.0 : 0.35;
        }

        private void ProxyMode_Changed(object sender, RoutedEventArgs e)
        {
            if (_chargementModeProxy) return;
            // Passage en Direct : on vide les champs proxy.
            if (sender == rbProxyDirect && rbProxyDirect.IsChecked == true)
            {
                clearProxy_Click(sender, e);
            }
            // This runs for every user mode change, so switching to System keeps any typed proxy
            // values but disables them.
            AppliquerEtatChampsProxy();
        }

        private void clearProxy_Click(object sender, RoutedEventArgs e)
        {
            // The chained assignment empties all three boxes. Stored settings do not change until
            // FirstCheck saves.
            InputTextBoxserverProxy.Text = InputTextBoxserverProxyLogin.Text = InputTextBoxserverProxyPass.Text = string.Empty;
        }

        private void clearMessage_Click(object sender, RoutedEventArgs e)
        {
            TestRetour.Text = string.Empty;
        }

        private async void btnDWService_Click(object sender, RoutedEventArgs e)
        {
            // The result code is mapped as follows: 2 means already installed, 0 means success,
            // and any other value shows the failure text with DWAgent.Error appended.
            int pkDevice = SettingsHelper.AppSettings.DeviceID;

            // Prerequis: enregistré côté BDD
            if (pkDevice <= 0)
            {
                TestRetour.Text = SyleTia.Resources.Resources.DeviceNotRegistered;
                return;
            }

            // An unchecked or indeterminate (null) cbSilent both count as false through
            // GetValueOrDefault.
            int res = await DWAgent.InstallAgentAsync(cbSilent.IsChecked.GetValueOrDefault());
            TestRetour.Text = res switch
            {
                2 => SyleTia.Resources.Resources.DWAgentAlreadyInstalled,
                0 => SyleTia.Resources.Resources.DWAgentInstallOK,
                _ => SyleTia.Resources.Resources.DWAgentInstallKO + " " + DWAgent.Error
            };
        }

        private void btnOpenWeb_Click(object sender, RoutedEventArgs e)
        {
            // The target comes from the clicked control's Tag. UseShellExecute makes the OS open
            // it with its default handler instead of starting it as an executable.
            Process.Start(new ProcessStartInfo
            {
                FileName = ((Control)sender).Tag?.ToString(),
                UseShellExecute = true
            });
        }

        /// <summary>
        /// Starts the RustDesk install, then waits up to three minutes for the service to report
        /// completion or an error, and then refreshes the RustDesk block.
        /// </summary>
        private async void InstallRustDesk_Click(object sender, RoutedEventArgs e)
        {
            int pid = SettingsHelper.AppSettings.DeviceID;

            // Prerequis: enregistré côté BDD
            if (pid <= 0)
            {
                TestRetour.Text = SyleTia.Resources.Resources.DeviceNotRegistered;
                return;
            }

            if (Application.Current is App app)
            {
                // Lance la création du service avant l'abonnement.
                app.InitRustDeskAsync();

                InstallRustDesk.IsVisible = false; // l'événement peut arriver en moins d'1s — masque le bouton immédiatement
                TestRetour.Text = SyleTia.Resources.Resources.RustDeskInstalling;

                // Source unique de vérité = IRustDeskService. Délai de sûreté 3 min.
                var service = app.RustDesk;
                // With no service instance, success stays false and the failure message is shown.
                bool success = false;
                if (service != null)
                {
                    // RunContinuationsAsynchronously stops the awaiting code below from running
                    // inline inside the service's event call. TrySetResult lets a late or second
                    // event be ignored.
                    var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                    Action<string, string> onCompleted = (id, pwd) => done.TrySetResult(true);
                    Action<string> onError = err => done.TrySetResult(false);
                    service.OnInstallCompleted += onCompleted;
                    service.OnError += onError;
                    try
                    {
                        using var timeoutCts = new CancellationTokenSource();
                        // If the delay finishes first, success stays false. done.Task.Result is
                        // read only when done.Task won, so it is already complete and does not
                        // block.
                        var winner = await Task.WhenAny(done.Task, Task.Delay(TimeSpan.FromMinutes(3), timeoutCts.Token));
                        timeoutCts.Cancel(); // annule Delay si TCS a gagné — évite fuite de timer interne
                        success = winner == done.Task && done.Task.Result;
                    }
                    finally
                    {
                        // The handlers are removed on every path, so after the wait the service no
                        // longer holds lambdas that complete this TaskCompletionSource.
                        service.OnInstallCompleted -= onCompleted;
                        service.OnError -= onError;
                    }
                }

                // The view can be detached during the wait of up to three minutes.
                if (!_detached)
                {
                    UpdateRustDeskInfo(); // affiche l'ID si installation réussie
                    TestRetour.Text = success ? string.Empty : SyleTia.Resources.Resources.RustDeskInstallFailed;
                }
            }
        }

        /// <summary>
        /// Affiche/masque les sous-panneaux de config et leurs options selon le transport choisi.
        /// Le dialecte et les options de coupe sont partagés TCP/Bluetooth.
        /// </summary>
        private void ApplyPrinterTransportVisibility(string transport)
        {
            // Example: "Tcp" shows the address panel plus the dialect and cut options.
            // "WindowsSpooler" shows the printer list and the paper-width auto-detect controls.
            // Any other value shows only the paper format panel.
            bool isNetworkOrBt = transport == "Tcp" || transport == "Bluetooth";
            bool isSpooler = transport == "WindowsSpooler";

            PnlWinSpoolerPrinter.IsVisible = isSpooler;
            PnlTcpAddress.IsVisible = transport == "Tcp";
            PnlBluetoothDevice.IsVisible = transport == "Bluetooth";
            PnlPaperFormat.IsVisible = true;
            cbPaperWidthAutoDetect.IsVisible = isSpooler;
            BtnDetectPaperWidth.IsVisible = isSpooler;
            PnlPrinterDialect.IsVisible = isNetworkOrBt;
            PnlCutOptions.IsVisible = isNetworkOrBt;
        }

        private void ComboBoxPrinterTransport_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboBoxPrinterTransport.SelectedItem is not ComboBoxItem item)
                return;
            // An item without a Tag is treated as WindowsSpooler.
            string transport = item.Tag?.ToString() ?? "WindowsSpooler";
            ApplyPrinterTransportVisibility(transport);

            if (transport == "Bluetooth")
            {
                // The device scan is not awaited; PopulateBluetoothDevicesAsync catches and
                // reports its own errors.
                _ = PopulateBluetoothDevicesAsync();
            }
        }

        /// <summary>
        /// Shows a placeholder while bonded devices load, then rebuilds the list with MAC addresses
        /// as Tags. It preselects the saved PrinterTarget by case-insensitive MAC match, or else
        /// the first entry.
        /// </summary>
        private async Task PopulateBluetoothDevicesAsync()
        {
            try
            {
                ComboBoxBluetoothDevice.Items.Clear();
                ComboBoxBluetoothDevice.Items.Add(new ComboBoxItem { Content = "...", Tag = string.Empty });
                ComboBoxBluetoothDevice.SelectedIndex = 0;

                // ConfigureAwait(true) resumes on the UI context, so the Items changes after the
                // await stay on the UI thread.
                var list = await BluetoothPrinterTransportManager.Current
                    .ListBondedDevicesAsync()
                    .ConfigureAwait(true);

                ComboBoxBluetoothDevice.Items.Clear();
                // An empty list gets a single entry with an empty Tag, so ResolveCurrentUiTarget
                // then yields an empty target.
                if (list.Count == 0)
                {
                    ComboBoxBluetoothDevice.Items.Add(new ComboBoxItem
                    {
                        Content = "(aucun appareil appairé)",
                        Tag = string.Empty,
                    });
                    ComboBoxBluetoothDevice.SelectedIndex = 0;
                    return;
                }

                string currentTarget = SettingsHelper.AppSettings?.PrinterTarget ?? string.Empty;
                ComboBoxItem? selectedItem = null;
                foreach (var dev in list)
                {
                    // Devices flagged as likely printers get a printer glyph in their label, while
                    // the Tag stays the bare MAC.
                    string label = dev.IsLikelyPrinter
                        ? $"🖨 {dev.Name} ({dev.MacAddress})"
                        : $"{dev.Name} ({dev.MacAddress})";
                    var itemCtrl = new ComboBoxItem { Content = label, Tag = dev.MacAddress };
                    ComboBoxBluetoothDevice.Items.Add(itemCtrl);
                    if (string.Equals(dev.MacAddress, currentTarget, StringComparison.OrdinalIgnoreCase))
                        selectedItem = itemCtrl;
                }

                // The list was not empty, so ItemCount is at least one here and the first device
                // is selected when no MAC matched.
                if (selectedItem != null)
                    ComboBoxBluetoothDevice.SelectedItem = selectedItem;
                else if (ComboBoxBluetoothDevice.ItemCount > 0)
                    ComboBoxBluetoothDevice.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("ConfigViewNext.PopulateBluetoothDevicesAsync", ex);
            }
        }

        private async void BtnRefreshBluetooth_Click(object sender, RoutedEventArgs e)
        {
            await PopulateBluetoothDevicesAsync();
        }

        /// <summary>
        /// Retourne l'identifiant cible du transport actuellement saisi dans l'UI
        /// (imprimante Windows, adresse TCP IP:port, ou MAC Bluetooth) —
        /// un pur miroir de l'état de l'UI, sans interprétation.
        /// </summary>
        private string ResolveCurrentUiTarget(string transport)
        {
            // Unknown transport values fall to the Windows printer combo. Every branch returns an
            // empty string rather than null.
            switch (transport)
            {
                case "Tcp":
                    return InputTextBoxPrinterTcpAddress.Text?.Trim() ?? string.Empty;
                case "Bluetooth":
                    return (ComboBoxBluetoothDevice.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty;
                default:
                    return (ComboBoxPrinter.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty;
            }
        }

        /// <summary>
        /// Returns a width between 48 and 80 mm: the typed value if valid, otherwise the saved
        /// value if in range, otherwise 72. Example: typed "100" is rejected, then a saved 58 is
        /// returned; with a saved 200, the result is 72. Null text fails TryParse and goes to the
        /// fallbacks.
        /// </summary>
        private int GetSelectedPaperWidthMm()
        {
            if (int.TryParse(InputPaperWidthMm.Text?.Trim(), out int width)
                && width >= 48
                && width <= 80)
            {
                return width;
            }

            int fromSettings = SettingsHelper.AppSettings?.PrinterPaperWidthMm ?? 72;
            if (fromSettings >= 48 && fromSettings <= 80)
                return fromSettings;

            return 72;
        }
    }
}
