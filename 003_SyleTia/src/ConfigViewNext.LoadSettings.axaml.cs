/*
 * Fills the configuration overlay's controls from persisted settings and the machine's current
 * state. Slow lookups for time zones, installed printers and the MAC address run first on a worker
 * thread. If the view has been detached by the time they finish, the method returns without
 * touching any control. Otherwise the proxy, time zone, printer, transport, paper, update, kiosk,
 * device, FPS and language controls are set one after another. Each combo falls back to its first
 * item when no stored value matches. The printer combo is rebuilt while _printerComboLoading is
 * set, and the flag is cleared before ApplyPaperWidthReadOnly runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using Avalonia.Controls;
using Avalonia.LogicalTree;
using SyleTia.Controls;
using SyleTia.Classes;
using SyleTia.Classes.Helper;
using LorsaRo.DTO.DevicesCommunication;
using LorsaRo;
using LorsaRo.Constantes;
using LorveRia;
using SyleTia.Updater;
using System.Threading.Tasks;
using Avalonia.Interactivity;
using SyleTia.Classes.Printer;
using Avalonia.Input;
using LorsaRo.Extensions;
using SyleTia.Resources;

namespace SyleTia;

public partial class ConfigViewNext : UserControl, IMessageBoxHost
{
    /// <summary>
    /// Peuple tous les controles de l'overlay Config depuis <c>AppSettings</c>
    /// + l'etat reseau, fuseau horaire, etc. Retourne une tache qui ne se
    /// termine qu'apres que les combos et champs soient prets — permet a
    /// l'appelant d'attendre l'ouverture complete avant d'afficher l'overlay.
    /// </summary>
    private async System.Threading.Tasks.Task OpenDialogConfigAsync()
    {
        // Appels bloquants executes hors du thread UI dans un Task.Run :
        // fuseaux horaires, imprimantes installees, adresse MAC.
        System.Collections.ObjectModel.ReadOnlyCollection<TimeZoneInfo> timeZones;
        // These are declared outside the try so that both the success and the catch branches
        // assign all three before they are used below.
        List<string> printerNames;
        string macAddress;
        try
        {
            (timeZones, printerNames, macAddress) = await System.Threading.Tasks.Task.Run(() =>
            {
                var tz = TimeZoneInfo.GetSystemTimeZones();
                var printers = AKPrinterManagement.EnumerateInstalledPrinters();
                // A null enumeration becomes an empty list, so the printer loop further down needs
                // no null check.
                var printerList = printers != null ? new List<string>(printers) : new List<string>();
                // A null MAC becomes an empty string, so FormatMacAddress later always receives a
                // string.
                var mac = PlayerAppHelper.GetMACAddress() ?? string.Empty;
                return (tz, printerList, mac);
            });
        }
        catch (Exception ex)
        {
            // The error is reported and not rethrown; the overlay still opens with empty time-zone
            // and printer lists and a blank MAC.
            PlayerErrorHelper.SendError("ConfigViewNext.OpenDialogConfigAsync prefetch (timezones/imprimantes/MAC) — fallback listes vides", ex, null);
            timeZones = new System.Collections.ObjectModel.ReadOnlyCollection<TimeZoneInfo>(new List<TimeZoneInfo>());
            printerNames = new List<string>();
            macAddress = string.Empty;
        }

        // _detached is checked after the await because the view can be removed while the worker
        // runs, and the controls below must not be written then.
        if (_detached)
        {
            PlayerErrorHelper.WriteLogInfo("ConfigViewNext.OpenDialogConfigAsync — vue démontée pendant le prefetch, peuplement annulé");
            return;
        }

        tabPropConf.SelectedIndex = 0;

        // This compares the length of the stored ImmatDevice string with SuperAdminTapTarget, not
        // its content.
        if (SettingsHelper.AppSettings.ImmatDevice.Length > SuperAdminTapTarget)
        {
            CardAssociation.IsVisible = false; // masque Associe l'écran à l'utilisateur
        }

        // When neither condition holds, TestRetour keeps whatever text it already had.
        if (SquirrelHelper.IsFirstStart)
            TestRetour.Text = "--";
        else if (SilentUpdater.UpdateDeployed)
            TestRetour.Text = SyleTia.Resources.Resources.HasPendingUpdate;

        TestConnection.SetValue(ToolTip.TipProperty, "Is NetWorkConnection OK: " + AppContextParams.NetWorkConnectionState);

        ProxyHelper.GetProxyParamsProxy(out string proxyServer, out string proxyUser, out string proxyPassword);
        InputTextBoxserverProxy.Text = proxyServer;
        InputTextBoxserverProxyLogin.Text = proxyUser;
        InputTextBoxserverProxyPass.Text = proxyPassword;
        ChargerModeProxy();

        // Liste des régions horaires (prefetchée hors UI ci-dessus).
        ComboBoxtimeZone.Items.Clear();
        var systemTimeZones = timeZones;
        foreach (var systemTimeZone in systemTimeZones)
        {
            // Tag holds the zone Id, which the selection loop below compares with the resolved id.
            ComboBoxtimeZone.Items.Add(
                new ComboBoxItem { Content = systemTimeZone.DisplayName, Tag = systemTimeZone.Id });
        }

        string currentTimeZone = SettingsHelper.AppSettings.TimeZone;

        // La valeur "Romance Standard Time" est ignorée ; à défaut de correspondance on retombe
        // sur le fuseau du système puis sur le premier élément.
        string systemTzId = string.Equals(currentTimeZone, "Romance Standard Time", StringComparison.Ordinal)
            ? null
            : ResolveTimeZoneIdToSystem(currentTimeZone, systemTimeZones);
        // The lookup order is the stored zone unless it is "Romance Standard Time", then the local
        // system zone, then the stored value again. For example, with a stored "Romance Standard
        // Time" whose local id does not resolve, the third lookup still tries the Romance id.
        if (systemTzId == null)
            systemTzId = ResolveTimeZoneIdToSystem(TimeZoneInfo.Local.Id, systemTimeZones)
                         ?? ResolveTimeZoneIdToSystem(currentTimeZone, systemTimeZones);

        // If a non-empty id matches no item's Tag, this code selects nothing and the combo stays
        // unselected after the Clear.
        if (!string.IsNullOrEmpty(systemTzId))
        {
            foreach (ComboBoxItem item in ComboBoxtimeZone.Items)
            {
                if (item.Tag?.ToString() == systemTzId)
                {
                    ComboBoxtimeZone.SelectedItem = item;
                    break;
                }
            }
        }
        else if (ComboBoxtimeZone.ItemCount > 0)
        {
            ComboBoxtimeZone.SelectedIndex = 0;
        }

        // Liste des imprimantes installées (prefetchée hors UI ci-dessus).
        _printerComboLoading = true;
        // Clearing first keeps items from piling up when the overlay is opened again.
        ComboBoxPrinter.Items.Clear();
        string currentPrinter = SettingsHelper.AppSettings.DefaultPrinter;
        ComboBoxItem? printerSelection = null;

        // An empty Tag stands for the default printer, so an empty DefaultPrinter setting selects
        // this entry.
        var itemDefault = new ComboBoxItem { Content = "Default", Tag = "" };
        ComboBoxPrinter.Items.Add(itemDefault);
        if (string.IsNullOrEmpty(currentPrinter)) printerSelection = itemDefault;

        var itemNone = new ComboBoxItem
        {
            Content = "- None -",
            Tag = "[None]",
        };
        ComboBoxPrinter.Items.Add(itemNone);
        if (currentPrinter == "[None]") printerSelection = itemNone;

        foreach (var printerName in printerNames)
        {
            // Content = printerName (pas de code fixe), Tag = identifiant stocké dans AppSettings
            var item = new ComboBoxItem { Content = printerName, Tag = printerName };
            // If several installed printers carry the same name, the last matching item is the one
            // kept.
            if (currentPrinter == printerName) printerSelection = item;
            ComboBoxPrinter.Items.Add(item);
        }

        // "Default" is always added, so the combo is never empty here. A stored printer that is no
        // longer installed leaves printerSelection null, and index 0 ("Default") is selected.
        if (printerSelection != null)
            ComboBoxPrinter.SelectedItem = printerSelection;
        else if (ComboBoxPrinter.ItemCount > 0)
            ComboBoxPrinter.SelectedIndex = 0;

        // Transport effectif : sélectionné dans la combo, sinon le premier élément.
        string effectiveTransport = PrintFromBrowserManager.GetEffectiveTransport();
        // The transport items are not rebuilt here. The one whose Tag equals the effective
        // transport is selected, otherwise the first item.
        foreach (ComboBoxItem t in ComboBoxPrinterTransport.Items)
        {
            if (t.Tag?.ToString() == effectiveTransport)
            {
                ComboBoxPrinterTransport.SelectedItem = t;
                break;
            }
        }
        if (ComboBoxPrinterTransport.SelectedItem == null)
            ComboBoxPrinterTransport.SelectedIndex = 0;

        InputTextBoxPrinterTcpAddress.Text = SettingsHelper.AppSettings.PrinterTarget;
        // Invariant culture keeps a '.' separator, so 79.5 is shown as "79.5" on every locale.
        InputPaperWidthMm.Text = SettingsHelper.AppSettings.PrinterPaperWidthMm.ToString(CultureInfo.InvariantCulture);
        cbPaperWidthAutoDetect.IsChecked = SettingsHelper.AppSettings.PrinterPaperWidthMmAutoDetect;
        // Mode d'impression : choix persisté de l'utilisateur.
        _uiDocumentMode = SettingsHelper.AppSettings.PrinterModeDocument;
        // The detection text is shown only in document mode with a real printer selected;
        // otherwise it is cleared.
        PrinterDetectInfo.Text = _uiDocumentMode && !IsNonePrinterSelected()
            ? string.Format(SyleTia.Resources.Resources.DetectedDocumentInfo, ResolveSelectedPrinterName())
            : string.Empty;
        _printerComboLoading = false;
        ApplyPaperWidthReadOnly();
        cbCutPaper.IsChecked = SettingsHelper.AppSettings.PrinterCutPaper;
        cbPartialCut.IsChecked = SettingsHelper.AppSettings.PrinterPartialCut;
        string initialDialect = SettingsHelper.AppSettings.PrinterDialect;
        // A blank or whitespace-only dialect falls back to "EscPos" before it is applied to the
        // selector.
        if (string.IsNullOrWhiteSpace(initialDialect)) initialDialect = "EscPos";
        SetSelectedPrinterDialect(initialDialect);
        cbLocalRender.IsChecked = SettingsHelper.AppSettings.PrinterLocalRender;
        InputContentFillPercent.Text = SettingsHelper.AppSettings.PrinterContentFillPercent.ToString(CultureInfo.InvariantCulture);
        TestPrinterResult.Text = string.Empty;
        ApplyPrinterTransportVisibility(effectiveTransport);
        if (effectiveTransport == "Bluetooth")
        {
            // The Bluetooth list is filled without awaiting, so this method can return before the
            // device list is ready.
            _ = PopulateBluetoothDevicesAsync();
        }

        // Adresse de mise à jour.
        tbUpdateURL.Text = SettingsHelper.AppSettings.UpdateURL;

        // Lancement au démarrage du système.
        cbAutoStart.IsChecked = SquirrelHelper.HasAutoStart();
        datalocation.Text = AppContextParams.RootDataFolder;
        restarttime.Text = SettingsHelper.AppSettings.RestartTime;
        InputTextBoxIDCompte.Text = SettingsHelper.AppSettings.IDCompte.ToString();
        cbDisableAutoUpdate.IsChecked = SettingsHelper.AppSettings.DisableAutoUpdate;
        ChargerEtatKiosque();
        LoadSmartCardReaderStatusAsync();
        cbEid.IsChecked = SettingsHelper.AppSettings.IsEidRequired;

        tbDeviceID.Text = SettingsHelper.AppSettings.DeviceID.ToString();
        // This uses the MAC from the prefetch, so it is blank when the prefetch failed.
        InputTextBoxImmatDevice.Text = macAddress.FormatMacAddress();
        // Line breaks are removed so the label shows on a single line.
        LibelleMateriel.Text = SettingsHelper.AppSettings.LibelleDevice.Replace(Environment.NewLine, string.Empty);
        // Adresse du serveur.
        InputTextBoxServerRoot.Text = AppContextParams.ServerRoot;

        cbHardwareAcceleration.IsChecked = SettingsHelper.AppSettings.UseHardwareAcceleration;
        // Combobox FPS
        var FPSText = SettingsHelper.AppSettings.FPS.ToString();
        // The null! value is only a placeholder. An item matches when its control Name ends with
        // the FPS value; for example, FPS 30 selects an item whose Name ends in "30", and the
        // first such item wins.
        ComboBoxItem fpsSelectedItem = null!; // mis à jour dans la boucle ci-dessous
        foreach (ComboBoxItem item in this.FPS.Items)
        {
            if (item.Name != null && item.Name.EndsWith(FPSText))
            {
                fpsSelectedItem = item;
                break;
            }
        }
        // When nothing matches, the first item is used. With no items at all, SelectedItem is set
        // to null.
        if (fpsSelectedItem == null && this.FPS.ItemCount > 0)
            fpsSelectedItem = (ComboBoxItem)this.FPS.Items[0];
        this.FPS.SelectedItem = fpsSelectedItem;

        // Combobox langue
        var langText = SettingsHelper.AppSettings.AppLang?.ToString();
        ComboBoxItem langSelectedItem = null!; // mis à jour dans la boucle ci-dessous
        foreach (ComboBoxItem item in this.AppLang.Items)
        {
            // A null language becomes an empty string, and EndsWith("") is true for any name, so
            // the first named item is picked.
            if (item.Name != null && item.Name.EndsWith(langText ?? string.Empty))
            {
                langSelectedItem = item;
                break;
            }
        }
        if (langSelectedItem == null && this.AppLang.ItemCount > 0)
            langSelectedItem = (ComboBoxItem)this.AppLang.Items[0];
        this.AppLang.SelectedItem = langSelectedItem;


        // The input box becomes visible only after all the fields above are populated.
        InputBox.IsVisible = true;

        // Rafraîchit les informations d'accompagnement à distance.
        UpdateRustDeskInfo();

        // Affiche la version.
        APPVersion.Content = "AlriTorPlayer v." + AssemblyInfoHelper.GetAppVersion + AssemblyInfoHelper.GetAppCompileMode + " - " + AssemblyInfoHelper.GetTargetFramwork;

        lblCopyright.Text = BrandCopyright.Notice;
    }
}
