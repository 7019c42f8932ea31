/*
 * Holds the process-wide application settings, read and written through a lazily created manager
 * bound to one JSON file. SettingManagement runs the startup order: restore a backed-up legacy XML
 * config, then migrate from legacy JSON or the older config, load, wire the player identity, and
 * stamp the version and first-run flag. Every assignment to AppSettings clears the data-folder
 * cache and the database source, so derived paths are rebuilt. BackupSettings and RestoreSettings
 * form a pair through a last.config file in the application root.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Threading;
using LorveRia;
using LorveRia.Controller;
using LorveRia.Security;
using LorveRia.Tools;
using LorsaRo.Models.Shared;
using SyleTia.Classes.PlayerConfig;
using SkiaSharp;
using Svg.Skia;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace SyleTia.Classes.Helper;

public static class SettingsHelper
{
    private static SettingsManager<SELNONORAppSettings>? _settingsManager;
    private static SELNONORAppSettings? _appSettings;

	#region Properties
	public static SettingsManager<SELNONORAppSettings> SettingsManager
	{
		get
		{
			// Created on first access; later calls reuse the same manager and file name.
			if (_settingsManager == null)
			{
				_settingsManager = new SettingsManager<SELNONORAppSettings>("SELNONORSettingsNext.json");
				
			}
			return _settingsManager;
		}
	}

	public static SELNONORAppSettings? AppSettings
	{
		get => _appSettings;
		// Runs for every assignment, null included, so each load or reload also invalidates the
		// cached paths.
		set
		{
			_appSettings = value;
			AppContextParams.ResetDataFolderCache();
			// Invalidate the memoized engine path too, so we never
			// reuse a DataSource picked from an outdated AppSettings snapshot.
			DAL.DBManagement.DataSource = string.Empty;
		}
	}
	#endregion Properties

	#region Public Static Methods

	public static bool SaveAppSettings()
	{
		var saved = SettingsManager.SaveSettings(AppSettings);
		// A successful save is followed by a reload, so memory matches what was persisted; on
		// failure memory is left untouched.
		if (saved)
		{
			LoadAppSettings();
		}
		return saved;
	}

	public static async Task SaveAppSettingsAsync()
	{
		PlayerErrorHelper.WriteLogInfo($"SettingsHelper.SaveAppSettingsAsync >>> ImmatDevice='{AppSettings?.ImmatDevice}' IDSite={AppSettings?.IDSite} IDCompte={AppSettings?.IDCompte} TimeZone='{AppSettings?.TimeZone}'");
		var saved = await SettingsManager.SaveSettingsAsync(AppSettings);
		if (!saved)
		{
			// Save failed: keep the in-memory settings (so the just-validated values stay visible) and do NOT
			// reload from disk — LoadAppSettingsAsync returns defaults on failure and would overwrite AppSettings.
			PlayerErrorHelper.WriteLogInfo("SettingsHelper.SaveAppSettingsAsync <<< save FAILED — in-memory settings preserved (no reload)");
			return;
		}
		PlayerErrorHelper.WriteLogInfo("SettingsHelper.SaveAppSettingsAsync SaveSettingsAsync done, reloading from disk");
		// Goes through the setter, so the caches are cleared again.
		AppSettings = await SettingsManager.LoadSettingsAsync();
		PlayerErrorHelper.WriteLogInfo($"SettingsHelper.SaveAppSettingsAsync <<< reloaded: ImmatDevice='{AppSettings?.ImmatDevice}' IDSite={AppSettings?.IDSite} IDCompte={AppSettings?.IDCompte}");
	}

	public static bool LoadAppSettings()
	{
		AppSettings = SettingsManager.LoadSettings();
		// Always true; the loaded value is assigned whatever it is.
		return true;
	}

	public static async Task LoadAppSettingsAsync()
	{
		AppSettings = await SettingsManager.LoadSettingsAsync();
	}

    // État des fichiers de réglages au démarrage, observé avant tout chargement
    // (la migration peut précisément écrire le nouveau fichier).
    public static bool SettingsFileExistedAtBoot { get; private set; }

    /// <summary>
    /// If the current file existed at boot, returns (true, true) so the caller skips both
    /// migrations. Otherwise it tries the legacy JSON. Example: no current file and an unreadable
    /// legacy file gives (true, false), and the caller then tries TryMigrate.
    /// </summary>
    private static (bool LegacyExists, bool Migrated) PrepareFromLegacyJson(SettingsManager<SELNONORAppSettings> manager)
    {
        // Must be read before migrating, since migration can write the current file.
        var newFileExistedAtBoot = manager.SettingFileExists();
        var legacyExists = manager.LegacySettingFileExists();

        // Un fichier courant existant passe avant toute reconstruction depuis l'ancien fichier.
        if (newFileExistedAtBoot)
            return (true, true);

        var migrated = manager.TryMigrateFromLegacyJson();
        if (!migrated && legacyExists)
            PlayerErrorHelper.WriteLogInfo("SettingsHelper.PrepareFromLegacyJson : ancien fichier présent mais illisible (ainsi que son .backup) → migration user.config puis défauts. L'ancien fichier n'est pas modifié.");

        return (legacyExists, migrated);
    }

    public static void SettingManagement()
	{
		PlayerErrorHelper.WriteLogInfo($"SettingsHelper.SettingManagement >>> ");
        // Restore settings if exists
        RestoreSettings();

        // Charge les paramètres de l'application
        var sMan = SettingsManager;
        var (legacyExistedAtStartup, migrated) = PrepareFromLegacyJson(sMan);
        // True when either the current or the legacy file existed, because the first tuple element
        // is forced true for an existing current file.
        SettingsFileExistedAtBoot = legacyExistedAtStartup;
        // A failed fallback migration is only logged; loading still goes ahead.
        if (!migrated && !sMan.TryMigrate()) PlayerErrorHelper.WriteLogInfo($"SettingsHelper.SettingManagement migrate not ok!! ");
        AppSettings = sMan.LoadSettings();
        // Wired after loading, because the provider reads AppSettings.
        WirePlayerIdentity();

        PlayerErrorHelper.WriteLogInfo("SettingsHelper.SettingManagement Loaded AppSettings.FirstRun: " + AppSettings.FirstRun + " AppSettings.PlayerVersion: " + AppSettings.PlayerVersion);
        // On a version change or first run, the flag is cleared and the version stamped. The save
        // goes straight through the manager without a reload.
        if (AppSettings.PlayerVersion != AssemblyInfoHelper.GetAppVersion || AppSettings.FirstRun)
        {
            AppSettings.FirstRun = false;
            AppSettings.PlayerVersion = AssemblyInfoHelper.GetAppVersion;
            sMan.SaveSettings(AppSettings);
        }
        PlayerErrorHelper.WriteLogInfo("SettingsHelper.SettingManagement Updated if needed AppSettings.FirstRun: " + AppSettings.FirstRun + " AppSettings.PlayerVersion: " + AppSettings.PlayerVersion);
    }

    private static void WirePlayerIdentity()
    {
        // The lambda reads AppSettings on every call, so later reloads are reflected without
        // rewiring.
        PlayerIdentity.Provider = () => new PlayerIdentitySnapshot
        {
            ServerRoot = AppContextParams.ServerRoot,
            AppName = "NXT",
            IDDevice = AppSettings.DeviceID,
            IDSite = AppSettings.IDSite,
            IDCompte = AppSettings.IDCompte,
            LibelleDevice = AppSettings.LibelleDevice,
            ImmatDevice = AppSettings.ImmatDevice
        };
    }

    public static void BackupSettings()
    {
        PlayerErrorHelper.WriteLogInfo($"BackupSettings >>> ");
        try
        {
            var legacyPath = GetLegacyXmlConfigPath();
            // Copies only when the path resolved and the file exists, overwriting any earlier
            // backup.
            if (!string.IsNullOrWhiteSpace(legacyPath) && File.Exists(legacyPath))
            {
                var backupLegacy = Path.Combine(PlayerAppHelper.GetRootAppDirectory, "last.config");
                File.Copy(legacyPath, backupLegacy, true);
            }
        }
        catch (Exception ex) { PlayerErrorHelper.WriteLogInfo($"BackupSettings ERROR: {ex.Message}"); }
        PlayerErrorHelper.WriteLogInfo($"BackupSettings <<<");
    }

    public static void BackupXMLConfigSettings()
    {
        BackupSettings();
    }

    public static void RestoreSettings()
	{
		PlayerErrorHelper.WriteLogInfo($"SettingsHelper.RestoreSettings >>> ");
		// Only Windows has the legacy XML config.
		if (!OperatingSystem.IsWindows())
		{
			PlayerErrorHelper.WriteLogInfo($"SettingsHelper.RestoreSettings <<< (non-Windows, skip legacy migration)");
			return;
		}

		var legacyPath = GetLegacyXmlConfigPath();
        var backupLegacy = Path.Combine(PlayerAppHelper.GetRootAppDirectory, "last.config");
        // Without a backup the method returns early, before its closing log line.
        if (!File.Exists(backupLegacy)) return;
        try { Directory.CreateDirectory(Path.GetDirectoryName(legacyPath)); } catch (Exception) {}
        try { File.Copy(backupLegacy, legacyPath, true); } catch (Exception) {}
        // The backup is removed after the copy attempts, whatever their outcome.
        FileFolderController.DeleteFile(backupLegacy);

        PlayerErrorHelper.WriteLogInfo($"SettingsHelper.RestoreSettings <<<");
    }
    #endregion Public Static Methods
    #region Private Static Methods

    /// <summary>
    /// Builds LocalApplicationData/&lt;fixed folder&gt;/&lt;entry assembly name&gt;/&lt;app
    /// version&gt;/user.config, with fixed fallbacks for the name and version. Any exception gives
    /// null. Because the version is part of the path, a restore run under a new version writes into
    /// that version's folder.
    /// </summary>
    private static string? GetLegacyXmlConfigPath()
    {
        try
        {
            var local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            var company = "SOLDEZO";
            var product = Assembly.GetEntryAssembly()?.GetName().Name ?? "SyleTia";
            var version = LorveRia.AssemblyInfoHelper.GetAppVersion ?? "1.0.0.0";
            string[] parts = [local, company, product, version, "user.config"];
            return Path.Combine(parts);
        }
        catch
        {
            return null;
        }
    }
    #endregion Private Static Methods
}
