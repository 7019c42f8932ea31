/*
 * Saves the configuration form when the user confirms it. The handler first checks the folder and
 * restart time, then runs FirstCheck, and restarts the app if the proxy choice changed. Otherwise
 * it asks the server for the device's base info using the entered identity, copies server values
 * and form fields into the shared SettingsHelper.AppSettings, and persists them. The identity,
 * account, site and server root are read before any of this. After saving they are compared again
 * to decide whether SignalR must reconnect. The handler then prepares folders and the database,
 * creates reader assets, starts screen buffering, closes the view and reloads the main screen.
 */
using System;
using System.IO;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using LorsaRo.DTO.DevicesCommunication;
using SyleTia.Classes;
using SyleTia.Classes.DownloadManagement;
using SyleTia.Classes.Extensions;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Platform.Kiosk;
using AppResources = SyleTia.Resources.Resources;

namespace SyleTia;

public partial class ConfigViewNext : UserControl, IMessageBoxHost
{
    private async void YesButton_Click(object? sender, RoutedEventArgs e)
    {
        PlayerErrorHelper.WriteLogInfo($"ConfigViewNext.YesButton_Click >>> Immat='{InputTextBoxImmatDevice.Text}'");
        // These four values are read before FirstCheck or the save can change them. The comparison
        // after saving uses them to decide whether the live connection must be rebuilt.
        var oldImmat = AppContextParams.DeviceIdentity;
        var oldCompte = AppContextParams.IDCompte;
        var oldSite = AppContextParams.IDSite;
        var oldServerRoot = AppContextParams.ServerRoot;
        // The folder and restart time are checked before FirstCheck writes any setting, so a
        // refused entry leaves the snapshot above valid for the next try.
        if (!Directory.Exists(datalocation.Text))
        {
            TestRetour.Text = AppResources.Erreur + " " + AppResources.BaddonwloadFolder;
            return;
        }
        if (!DateTime.TryParse(restarttime.TextOrEmpty().Trim(), out _))
        {
            TestRetour.Text = AppResources.Erreur + " " + AppResources.RestartTime + " " +
                              AppResources.Invalide;
            return;
        }
        // When FirstCheck returns false, the handler stops and sets no message of its own.
        if (!await FirstCheck())
        {
            PlayerErrorHelper.WriteLogInfo($"ConfigViewNext.YesButton_Click <<< FirstCheck=false (validation KO)");
            return;
        }

        // Si "Utiliser un proxy" a changé, l'application est redémarrée.
        if (_proxyChanged)
        {
            PlayerErrorHelper.WriteLogInfo($"ConfigViewNext.YesButton_Click _proxyChanged=true → RestartApp");
            // The restart happens before the server lookup and before this handler writes any
            // AppSettings field. If Application.Current is not an App, nothing restarts, but the
            // handler still returns.
            if (Application.Current is App ain) await ain.RestartApp();
            return;
        }

        PlayerErrorHelper.WriteLogInfo($"ConfigViewNext.YesButton_Click calling GetDeviceBaseInfosAsync");
        var retour = await AppContextParams.GetDeviceBaseInfosAsync(InputTextBoxImmatDevice.Text);
        PlayerErrorHelper.WriteLogInfo($"ConfigViewNext.YesButton_Click GetDeviceBaseInfosAsync returned: retour={(retour != null ? $"IDCompte={retour.IDCompte} IDSite={retour.IDSite} LibelleMateriel='{retour.LibelleMateriel}' TypeCompte={retour.TypeCompte}" : "null")}");

        // A null answer is reported as a connection or server root failure, and no setting is
        // written.
        if (retour == null)
        {
            TestRetour.Text = AppResources.ConnectionKO + "/" + AppResources.ServerRoot + " " + AppResources.Invalide;
            PlayerErrorHelper.WriteLogInfo($"ConfigViewNext.YesButton_Click <<< retour=null → ConnectionKO");
            return;
        }

        // Both identifiers must be non-zero. Otherwise the else branch at the end reports a bad
        // MAC address and writes nothing.
        if (retour.IDCompte != 0 && retour.IDSite != 0)
        {
            InputTextBoxIDCompte.Text = retour.IDCompte.ToString();
            SettingsHelper.AppSettings.LibelleDevice = retour.LibelleMateriel;
            SettingsHelper.AppSettings.IDSite = retour.IDSite;
            SettingsHelper.AppSettings.IDCompte = retour.IDCompte;
            // The server's device number is kept as PlayerApiHelper.SaveBaseInfo keeps it: only a
            // positive one.
            if (retour.IDDevice > 0)
                SettingsHelper.AppSettings.DeviceID = retour.IDDevice;
            // TypeCompte and UpdateURL are replaced together only for a positive account type;
            // otherwise their earlier values stay.
            if (retour.TypeCompte > 0)
            {
                SettingsHelper.AppSettings.TypeCompte = retour.TypeCompte;
                SettingsHelper.AppSettings.UpdateURL = retour.AppUpdateURL;
            }
            SettingsHelper.AppSettings.ImmatDevice = InputTextBoxImmatDevice.TextOrEmpty();
            SettingsHelper.AppSettings.UseHardwareAcceleration = cbHardwareAcceleration.IsChecked.GetValueOrDefault();
            // Null is stored when no zone is selected or the selected item has no Tag.
            SettingsHelper.AppSettings.TimeZone = (ComboBoxtimeZone.SelectedItem as ComboBoxItem)?.Tag?.ToString();
            SettingsHelper.AppSettings.SiteCountry = retour.SiteCountry;
            SettingsHelper.AppSettings.CompteCountry = retour.CompteCountry;
            SettingsHelper.AppSettings.IsEidRequired = cbEid.IsChecked.GetValueOrDefault();

            // A positive number typed in the field overrides the server's DeviceID set above. For
            // example, with server 12 and field "40" the result is 40, while "0" or "abc" keeps
            // 12.
            if (int.TryParse(tbDeviceID.Text, out var delayTmp) && delayTmp > 0)
                SettingsHelper.AppSettings.DeviceID = delayTmp;

            // ✅ بررسی وجود پوشه قبل از ذخیره
            if (!Directory.Exists(datalocation.Text))
            {
                TestRetour.Text = AppResources.Erreur + " " + AppResources.BaddonwloadFolder;
                return;
            }
            SettingsHelper.AppSettings.dataLocation = datalocation.Text;

            // The trimmed text is stored, not the parsed DateTime.
            var restartTimeText = restarttime.TextOrEmpty().Trim();
            if (DateTime.TryParse(restartTimeText, out _))
                SettingsHelper.AppSettings.RestartTime = restartTimeText;
            else
            {
                TestRetour.Text = AppResources.Erreur + " " + AppResources.RestartTime + " " +
                                  AppResources.Invalide;
                return;
            }

            // The rate comes from the item's name, so an item named "fps30" yields 30.
            // Convert.ToInt32 throws if what remains is not a number.
            foreach (ComboBoxItem item in FPS.Items)
                if (item.IsSelected)
                    SettingsHelper.AppSettings.FPS =
                        Convert.ToInt32(item.Name.Replace("fps", string.Empty));
            // The language code is the item name without its prefix, so "AppLangfr" becomes "fr".
            foreach (ComboBoxItem item in AppLang.Items)
                if (item.IsSelected)
                    SettingsHelper.AppSettings.AppLang =
                        item.Name.Replace("AppLang", string.Empty);

            // Autostart is applied to the system at once, not through the saved settings.
            if (cbAutoStart.IsChecked == true)
                SquirrelHelper.AddAutoStart();
            else
                SquirrelHelper.RemoveAutoStart();

            SettingsHelper.AppSettings.DisableAutoUpdate = cbDisableAutoUpdate.IsChecked.GetValueOrDefault();
            SettingsHelper.AppSettings.KioskLockTask = cbKioskLockTask.IsChecked.GetValueOrDefault();
            // The kiosk lock is applied immediately with the value just stored.
            KioskLockController.Appliquer(SettingsHelper.AppSettings.KioskLockTask);

            // With no printer selected, the first entry is selected so that a Tag can be read
            // below.
            if (ComboBoxPrinter.SelectedItem == null)
                ComboBoxPrinter.SelectedIndex = 0;

            SettingsHelper.AppSettings.DefaultPrinter =
                (ComboBoxPrinter.SelectedItem as ComboBoxItem)?.Tag?.ToString();

            // "WindowsSpooler" is used when no transport is selected or the item has no Tag.
            var transport =
                (ComboBoxPrinterTransport.SelectedItem as ComboBoxItem)?.Tag?.ToString()
                ?? "WindowsSpooler";
            SettingsHelper.AppSettings.PrinterTransport = transport;
            // The target depends on the transport: Tcp stores the trimmed address, Bluetooth
            // stores the selected device's Tag, and any other transport stores an empty string.
            SettingsHelper.AppSettings.PrinterTarget =
                transport == "Tcp" ? (InputTextBoxPrinterTcpAddress.Text?.Trim() ?? string.Empty)
                : transport == "Bluetooth" ? (ComboBoxBluetoothDevice.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty
                : string.Empty;
            var autoDetect = cbPaperWidthAutoDetect.IsChecked ?? false;
            SettingsHelper.AppSettings.PrinterPaperWidthMmAutoDetect = autoDetect;
            // Le mode Document n'est retenu qu'en détection automatique de la largeur.
            var docModeForced = autoDetect && _uiDocumentMode;
            SettingsHelper.AppSettings.PrinterModeDocument = docModeForced;
            if (!docModeForced)
                SettingsHelper.AppSettings.PrinterPaperWidthMm = GetSelectedPaperWidthMm();
            SettingsHelper.AppSettings.PrinterCutPaper = cbCutPaper.IsChecked ?? false;
            SettingsHelper.AppSettings.PrinterPartialCut = cbPartialCut.IsChecked ?? false;
            SettingsHelper.AppSettings.PrinterDialect = GetSelectedPrinterDialect();
            SettingsHelper.AppSettings.PrinterContentFillPercent = GetContentFillPercent();
            SettingsHelper.AppSettings.PrinterLocalRender = cbLocalRender.IsChecked ?? false;
            PlayerErrorHelper.WriteLogInfo($"ConfigViewNext.YesButton_Click calling SettingsHelper.SaveAppSettingsAsync");
            // Up to here every change was only in memory; this call persists it.
            await SettingsHelper.SaveAppSettingsAsync();
            PlayerErrorHelper.WriteLogInfo($"ConfigViewNext.YesButton_Click SaveAppSettingsAsync done, calling ResetOnchangeConfig");
            PlayerAppHelper.ResetOnchangeConfig();
            PlayerErrorHelper.WriteLogInfo($"ConfigViewNext.YesButton_Click ResetOnchangeConfig done — AppSettings persisted: ImmatDevice='{SettingsHelper.AppSettings?.ImmatDevice}' IDSite={SettingsHelper.AppSettings?.IDSite} IDCompte={SettingsHelper.AppSettings?.IDCompte}");

            // اتصال دوباره SignalR فقط اگر یکی از پارامترهای هسته آن عوض شده باشد:
            // DeviceIdentity (ImmatDevice)، IDCompte، IDSite، ServerRoot.
            var newServerRoot = AppContextParams.ServerRoot;
            // The identity and server root are compared ignoring case, so "abc" and "ABC" do not
            // trigger a reconnect. The account and site are compared as numbers.
            bool signalRParamsChanged =
                !string.Equals(oldImmat, AppContextParams.DeviceIdentity, StringComparison.OrdinalIgnoreCase) ||
                oldCompte != AppContextParams.IDCompte ||
                oldSite != AppContextParams.IDSite ||
                !string.Equals(oldServerRoot, newServerRoot, StringComparison.OrdinalIgnoreCase);
            PlayerErrorHelper.WriteLogInfo($"ConfigViewNext.YesButton_Click signalRParamsChanged={signalRParamsChanged} (oldServerRoot='{oldServerRoot}' newServerRoot='{newServerRoot}')");

            if (signalRParamsChanged)
            {
                // The reconnect is not awaited; the handler goes on at once.
                if (Application.Current is App appq)
                    appq.ReconnectSignalRAsync();
            }

            PlayerErrorHelper.WriteLogInfo($"ConfigViewNext.YesButton_Click calling DoSetUpFolderAndDBAsync");
            // A non-blank return is an error message, and a null or whitespace return means
            // success.
            var setup = await PlayerAppHelper.DoSetUpFolderAndDBAsync();
            PlayerErrorHelper.WriteLogInfo($"ConfigViewNext.YesButton_Click DoSetUpFolderAndDBAsync returned setup='{setup}'");

            // On error the handler returns with the settings already saved and the view still
            // open.
            if (!string.IsNullOrWhiteSpace(setup))
            {
                TestRetour.Text = AppResources.Erreur + " " + setup;
                PlayerErrorHelper.WriteLogInfo($"ConfigViewNext.YesButton_Click <<< setup error → abort");
                return;
            }


            PlayerErrorHelper.WriteLogInfo($"ConfigViewNext.YesButton_Click calling VitaleReaderManager.CreateAssetsAsync");
            // ConfigureAwait(true) resumes on the UI thread, which the following control updates
            // need.
            await SyleTia.Classes.Vitale.VitaleReaderManager.Current.CreateAssetsAsync().ConfigureAwait(true);
            PlayerErrorHelper.WriteLogInfo($"ConfigViewNext.YesButton_Click VitaleReaderManager.CreateAssetsAsync done");

            // Hiding the button keeps it from being pressed again while the rest of the handler
            // runs.
            YesButton.IsVisible = false;

            PlayerErrorHelper.WriteLogInfo($"ConfigViewNext.YesButton_Click fire-and-forget BufferScreens(2)");
            // The buffering task is discarded, so its exceptions are not observed here.
            _ = DownloadManager.BufferScreens(2);

            PlayerErrorHelper.WriteLogInfo($"ConfigViewNext.YesButton_Click calling RaiseRequestClose");
            // The close is requested before the main screen reloads.
            RaiseRequestClose("YesButton_Click");

            var mainView = WindowHelper.GetMainView();
            PlayerErrorHelper.WriteLogInfo($"ConfigViewNext.YesButton_Click GetMainView returned: {(mainView != null ? "ok" : "null")} → triggering ReloadScreen");
            // If no main view is found, the reload is skipped.
            if (mainView != null)
                await mainView.ReloadScreen();
            PlayerErrorHelper.WriteLogInfo($"ConfigViewNext.YesButton_Click <<< (post-save ReloadScreen done)");
        }


        else
        {
            // The server answered, but the account or site was zero.
            TestRetour.Text = AppResources.Erreur + " " +
                              AppResources.BadMacAddress;
            PlayerErrorHelper.WriteLogInfo($"ConfigViewNext.YesButton_Click <<< BadMacAddress — IDCompte={retour.IDCompte} IDSite={retour.IDSite}");
        }


    }
}
