using LorsaRo.DTO.DevicesCommunication;
using LorsaRo.Models.Shared;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SyleTia.Classes.Helper;
using System.Runtime.InteropServices;
using System.Reflection.Metadata;
using System.CodeDom;
using Microsoft.Extensions.Configuration;

namespace SyleTia.Classes.PlayerConfig
{
    /// <summary>
    /// Chemins des fichiers de réglages : le fichier actif
    /// ("SELNONORSettingsNext.json") et son prédécesseur ("SELNONORSettings.json").
    /// </summary>
    public static class SettingsFileLocator
    {
        public const string NextFileName = "SELNONORSettingsNext.json";
        public const string LegacyFileName = "SELNONORSettings.json";
        public const string BackupExtension = ".backup";

        public static string GetSettingsFolder()
        {
            // Trailing separators are trimmed so Path.Combine with a file name gives a single
            // separator.
            return Path.Combine(
                PlatformPaths.GetRootDataFolder(),
                AppContextParams.MBLocalResourcesFolder)
                .TrimEnd('\\', '/');
        }

        /// <summary>Chemin lisible pour une lecture de <b>démarrage</b>,
        /// dans le dossier de réglages par défaut.</summary>
        public static string? ResolveBootReadablePath()
            => ResolveReadablePath(GetSettingsFolder());

        /// <summary>Résout le chemin LISIBLE depuis un dossier donné :
        /// le fichier de réglages actif, sinon son prédécesseur, ou null si
        /// aucun n'existe (sans création de fichier).</summary>
        public static string? ResolveReadablePath(string folder)
        {
            string nextPath = Path.Combine(folder, NextFileName);
            // The active file wins over the legacy one; existence alone decides, content is not
            // validated here.
            if (File.Exists(nextPath))
            {
                return nextPath;
            }

            string legacyPath = Path.Combine(folder, LegacyFileName);
            return File.Exists(legacyPath) ? legacyPath : null;
        }

        /// <summary>Supprime les fichiers de réglages (actif, prédécesseur et
        /// leurs backups) du dossier. Resultat : chemins supprimés, et les
        /// échecs par chemin — un fichier verrouillé reste en place et est
        /// signalé, jamais avalé.</summary>
        public static (System.Collections.Generic.List<string> resettés,
            System.Collections.Generic.List<(string chemin, System.Exception erreur)> échecs)
            DeleteSettingsFiles(string folder)
        {
            var resettés = new System.Collections.Generic.List<string>();
            var échecs = new System.Collections.Generic.List<(string, System.Exception)>();

            foreach (var name in ResetFileNames)
            {
                string path = Path.Combine(folder, name);
                // Each file is handled on its own so that one locked file does not stop deletion
                // of the others.
                try
                {
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                        resettés.Add(path);
                    }
                }
                catch (System.Exception e)
                {
                    échecs.Add((path, e));
                }
            }

            return (resettés, échecs);
        }

        // Fichiers supprimés par le reset (courant, prédécesseur et leurs backups)
        public static readonly string[] ResetFileNames = new[]
        {
            "SELNONORSettingsNext.json", "SELNONORSettingsNext.json.backup",
            "SELNONORSettings.json", "SELNONORSettings.json.backup",
        };
    }

    public class SettingsManager<T> where T : class, new()
    {
        const string backupExt = ".backup";
        public const string jsonSettingFileName = "SELNONORSettingsNext.json";
        private readonly string _filePath;
        private bool useRootAppDir;

        public string FilePath => _filePath;

        // Unique-per-process temp name: concurrent save callers must never
        // share a tmp path — losing call cleans its own file silently.
        private string NewTmpPath() => _filePath + "." + Guid.NewGuid().ToString("N") + ".tmp";

        private void CleanupOrphanTmpFiles()
        {
            try
            {
                var dir = Path.GetDirectoryName(_filePath);
                if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir)) return;
                // Matches every file starting with the settings file name and ending in .tmp,
                // including temp files from save and migration; runs before loads, which assumes
                // no save is in flight at that moment.
                foreach (var f in Directory.GetFiles(dir, Path.GetFileName(_filePath) + "*.tmp"))
                {
                    // Each deletion failure is ignored so one locked temp file does not stop
                    // cleanup of the rest.
                    try { File.Delete(f); } catch { }
                }
            }
            catch (Exception ex) { PlayerErrorHelper.WriteLogDebug("SettingsManager.CleanupOrphanTmpFiles: " + ex.Message); }
        }

        // Serializes writes of this instance.
        private readonly SemaphoreSlim _saveLock = new(1, 1);

        /// <summary>
        /// Constructeur principal : fichier dans le dossier de réglages par
        /// défaut (créé si absent).
        /// </summary>
        public SettingsManager(string fileName = jsonSettingFileName)
        {
            _filePath = GetLocalFilePath(fileName);
        }

        /// <summary>
        /// Surcharge pour forcer le dossier (tests sur disque temporaire,
        /// outillage).
        /// </summary>
        public SettingsManager(string fileName, string settingsDirectory)
        {
            // Unlike the default constructor, this one always creates the folder given.
            Directory.CreateDirectory(settingsDirectory);
            _filePath = Path.Combine(settingsDirectory, fileName);
        }

        string GetLocalFilePath(string fileName = jsonSettingFileName)
        {
            string folderName = useRootAppDir
                ? PlayerAppHelper.GetRootAppDirectory
                : SettingsFileLocator.GetSettingsFolder();

            // useRootAppDir is never set in this class, so the default settings folder is always
            // used and created when absent.
            if (!useRootAppDir && !Directory.Exists(folderName))
            {
                Directory.CreateDirectory(folderName);
            }

            return Path.Combine(folderName, fileName);
        }
        /// <summary>
        /// Chemin du prédécesseur "SELNONORSettings.json" dans le même dossier.
        /// </summary>
        public string LegacyFilePath
            => Path.Combine(Path.GetDirectoryName(_filePath) ?? string.Empty, "SELNONORSettings.json");


        /// <summary>
        /// Le fichier prédécesseur "SELNONORSettings.json" existe-t-il ?
        /// </summary>
        public bool LegacySettingFileExists() => File.Exists(LegacyFilePath);

        /// <summary>
        /// Si le fichier actif est absent : recopie le prédécesseur (ou son
        /// backup) vers le fichier actif, après validation du contenu.
        /// L'ancien fichier n'est jamais supprimé ni modifié.
        /// </summary>
        public bool TryMigrateFromLegacyJson()
        {
            // An existing active file counts as success; migration never overwrites it.
            if (File.Exists(_filePath)) return true;

            var legacyPath = LegacyFilePath;
            // When the active and legacy paths resolve to the same file, copying would be a
            // self-copy, so migration is refused.
            if (string.Equals(Path.GetFullPath(legacyPath), Path.GetFullPath(_filePath), StringComparison.OrdinalIgnoreCase))
                return false;

            // The legacy file is tried before its backup; the first one that passes validation is
            // used.
            foreach (var candidate in new[] { legacyPath, legacyPath + backupExt })
            {
                if (File.Exists(candidate) && TryCopyValidatedJson(candidate))
                {
                    PlayerErrorHelper.WriteLogInfo($"SettingsManager.TryMigrateFromLegacyJson : '{Path.GetFileName(_filePath)}' créé par recopie de '{candidate}'. L'ancien fichier n'est pas modifié.");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Valide la source, puis sous verrou recopie vers un .tmp et le
        /// déplace sur le fichier actif (sans écraser).
        /// </summary>
        private bool TryCopyValidatedJson(string source)
        {
            try
            {
                var raw = File.ReadAllText(source);
                // Content must deserialize to a non-null T; this parse is only a check, the file
                // is then copied byte for byte.
                if (string.IsNullOrWhiteSpace(raw) ||
                    JsonConvert.DeserializeObject<T>(raw) == null)
                {
                    PlayerErrorHelper.WriteLogInfo("SettingsManager.TryMigrateFromLegacyJson : '" + source + "' vide, source ignorée.");
                    return false;
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("SettingsManager.TryMigrateFromLegacyJson : '" + source + "' illisible, source ignorée.", ex);
                return false;
            }

            var tmpFileName = NewTmpPath();
            _saveLock.Wait();
            try
            {
                File.Copy(source, tmpFileName, true);
                // overwrite false: if another writer created the active file since the check, the
                // move throws instead of replacing it.
                File.Move(tmpFileName, _filePath, false);
                return true;
            }
            catch (Exception ex)
            {
                try { if (File.Exists(tmpFileName)) File.Delete(tmpFileName); } catch { }
                // Le fichier actif existe déjà (créé entre-temps) : migration
                // non nécessaire ; sinon vrai échec I/O.
                if (File.Exists(_filePath)) return true;
                PlayerErrorHelper.SendError("SettingsManager.TryMigrateFromLegacyJson : recopie de '" + source + "' impossible.", ex);
                return false;
            }
            finally
            {
                _saveLock.Release();
            }
        }

        public T LoadSettings()
        {
            PlayerErrorHelper.WriteLogInfo("SettingsManager.LoadSettings >>> " + _filePath);

            CleanupOrphanTmpFiles();

            if (File.Exists(_filePath))
            {
                // A null result covers unreadable, empty and "null" JSON alike.
                var settings = TryLoadJson(_filePath);
                // Fichier illisible ou vide : on tente la backup, sinon
                // les valeurs par défaut.
                if (settings != null) return settings;
                PlayerErrorHelper.WriteLogInfo("SettingsManager.LoadSettings main file invalid. Trying backup…");
            }

            // Main file absent/invalid → try backup
            var backupPath = _filePath + backupExt;
            if (File.Exists(backupPath))
            {
                var backup = TryLoadJson(backupPath);
                if (backup != null)
                {
                    PlayerErrorHelper.WriteLogInfo("SettingsManager.LoadSettings backup OK. Restoring main settings…");
                    // The backup is written back as the main file so the next load does not fall
                    // back again.
                    SaveSettings(backup); // restore main file
                    return backup;
                }
                PlayerErrorHelper.WriteLogInfo("SettingsManager.LoadSettings backup invalid. Creating default settings…");
            }

            // Both missing/invalid → build default & save
            BuildEmptySettings();

            // Reload the freshly written file (or return a default T)
            return TryLoadJson(_filePath) ?? new T();
        }

        private T? TryLoadJson(string filePath)
        {
            try
            {
                var json = File.ReadAllText(filePath);
                if (string.IsNullOrWhiteSpace(json)) return default;
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch
            {
                return default;
            }
        }

        public bool SettingFileExists()
        {
            var exists = File.Exists(_filePath);
            PlayerErrorHelper.WriteLogInfo("SettingManagement.SettingFileExists" + _filePath + " exists:" + exists);
            return exists;
        }

        /// <summary>
        /// Cross-platform equivalent of the legacy .NET Framework
        /// Properties.Settings.XmlSettingsFile migration.
        /// Upgrades persisted settings across app assembly versions, merges
        /// them into the new JSON location, then builds and persists a default
        /// settings instance when no legacy XML is available.
        /// </summary>
        /// <returns>
        /// True when legacy settings were found and migrated; false when defaults
        /// were used instead.
        /// </returns>
        public bool TryMigrate()
        {
            // The legacy XML migration only runs on Windows; elsewhere default
            // settings are built directly.
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                PlayerErrorHelper.WriteLogInfo("SettingsManager.TryMigrate skipped (non-Windows) — building default settings");
                BuildEmptySettings();
                return false;
            }

            PlayerErrorHelper.WriteLogInfo("SettingsManager.TryMigrate upgrade " + _filePath);
            // Upgrade pulls user settings kept under an earlier assembly version before they are
            // read; Reload then refreshes the values.
            Properties.Settings.Default.Upgrade();
            Properties.Settings.Default.Reload();

            string xmlFileLocation = System.Configuration.ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;

            PlayerErrorHelper.WriteLogInfo("SettingsManager.TryMigrate xmlSettingsFile " + xmlFileLocation);

            if (File.Exists(xmlFileLocation))
            {
                PlayerErrorHelper.WriteLogInfo("SettingsManager.TryMigrate xmlSettingsFile exist xml serverroot:" + Properties.Settings.Default.serverRoot);

                string s = Properties.Settings.Default.JsonOther;
                DeviceOtherPropJsonConfig js = new DeviceOtherPropJsonConfig();

                // "[]" is the empty marker produced by DevicePropJsonTool.Serialize, so it is not
                // parsed.
                if (!string.IsNullOrWhiteSpace(s) && !s.Equals("[]"))
                {
                    js = DevicePropJsonTool.Deserialize(s);
                }

                // FirstRun is forced to true for every migrated configuration regardless of the
                // stored value.
                var appSettings = new SELNONORAppSettings
                {
                    serverRoot = Properties.Settings.Default.serverRoot,
                    AppLang = Properties.Settings.Default.AppLang,
                    CompteCountry = Properties.Settings.Default.CompteCountry,
                    dataLocation = Properties.Settings.Default.dataLocation,
                    DefaultPrinter = Properties.Settings.Default.DefaultPrinter,
                    FirstRun = true,
                    FPS = Properties.Settings.Default.FPS,
                    IDCompte = Properties.Settings.Default.IDCompte,
                    IDSite = Properties.Settings.Default.IDSite,
                    ImmatDevice = Properties.Settings.Default.ImmatDevice,
                    JsonOther = Properties.Settings.Default.JsonOther,
                    LastRestart = Properties.Settings.Default.LastRestart,
                    LibelleDevice = Properties.Settings.Default.LibelleDevice,
                    RestartTime = Properties.Settings.Default.RestartTime,
                    serverProxy = Properties.Settings.Default.serverProxy,
                    SiteCountry = Properties.Settings.Default.SiteCountry,
                    TimeZone = Properties.Settings.Default.TimeZone,
                    TypeCompte = Properties.Settings.Default.TypeCompte,
                    UpdateURL = Properties.Settings.Default.UpdateURL,
                    UseHardwareAcceleration = Properties.Settings.Default.UseHardwareAcceleration,
                    IsEidRequired = js.IsEidRequired,
                    DeviceID = js.DeviceID,
                };

                // When T is not SELNONORAppSettings, the cast fails and an empty T is saved
                // instead of the migrated values.
                SaveSettings(appSettings as T ?? new T());

                return true;
            }
            PlayerErrorHelper.WriteLogInfo("SettingsManager.TryMigrate xmlSettingsFile NOT exist xml serverroot:");

            BuildEmptySettings();
            return false;
        }
        /// <summary>
        /// Construit et enregistre les réglages par défaut : liés depuis la
        /// section "Settings" de la configuration de l'application quand elle
        /// existe, sinon les valeurs par défaut du modèle (aussi en cas
        /// d'échec du bind).
        /// </summary>
        void BuildEmptySettings()
        {
            SELNONORAppSettings defaultSettings;
            try
            {
                var section = App.AppConfiguration?.GetSection("Settings");
                if (section is not null && section.Exists())
                {
                    defaultSettings = new SELNONORAppSettings();
                    // Bind only overwrites properties present in the section; others keep the
                    // model defaults.
                    section.Bind(defaultSettings);
                    PlayerErrorHelper.WriteLogInfo("SettingsManager.BuildEmptySettings — source: appsettings.json (serverRoot='" + defaultSettings.serverRoot + "')");
                }
                else
                {
                    defaultSettings = new SELNONORAppSettings();
                    PlayerErrorHelper.WriteLogInfo($"SettingsManager.BuildEmptySettings — source: SELNONORAppSettings defaults (serverRoot='{defaultSettings.serverRoot}')");
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("SettingsManager.BuildEmptySettings — bind from appsettings.json failed, falling back to model defaults", ex);
                defaultSettings = new SELNONORAppSettings();
            }

            // Same cast rule as in TryMigrate: for any other T, an empty T is saved.
            SaveSettings(defaultSettings as T ?? new T());
        }

        public bool SaveSettings(T settings)
        {
            PlayerErrorHelper.WriteLogInfo("SettingsManager.SaveSettings >>> " + _filePath);

            var tmpFileName = NewTmpPath();

            // The lock is per instance; two managers on the same path are not serialized against
            // each other.
            _saveLock.Wait();
            try
            {
                var serializedSettings = JsonConvert.SerializeObject(settings);

                File.WriteAllText(tmpFileName, serializedSettings);
                // Writing to a temp file then moving over the target means readers see either the
                // old or the new full file.
                File.Move(tmpFileName, _filePath, true);

                PlayerErrorHelper.WriteLogInfo("SettingsManager.SaveSettings <<< " + _filePath);

                return true;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("SettingsManager.SaveSettings", ex);
                try { if (File.Exists(tmpFileName)) File.Delete(tmpFileName); } catch { }
                return false;
            }
            finally
            {
                _saveLock.Release();
            }
        }

        public void BackUpSetting()
        {
            PlayerErrorHelper.WriteLogInfo("SettingsManager.BackUpSetting >>>");
            var source = _filePath;
            var dest = _filePath + backupExt;
            // Throws when the main file is missing; this copy is direct, not through a temp file.
            File.Copy(source, dest, true);
            PlayerErrorHelper.WriteLogInfo("SettingsManager.BackUpSetting backed to <<<" + dest);
        }

        public void RestoreSetting()
        {
            PlayerErrorHelper.WriteLogInfo("SettingsManager.RestoreSetting >>>");
            var dest = _filePath;
            var source = _filePath + backupExt;

            if (File.Exists(source))
            {
                // The copy is direct, so a failure midway can leave a partial main file;
                // LoadSettings then falls back to the backup again.
                File.Copy(source, dest, true);
                LoadSettings();
            }
            PlayerErrorHelper.WriteLogInfo("SettingsManager.RestoreSetting from<<<" + source);
        }

 

 
        /// <summary>
        /// Loads settings asynchronously from local storage.
        /// If primary file invalid → tries backup file.
        /// If backup invalid or missing → builds defaults + persists (async).
        /// </summary>
        public async Task<T?> LoadSettingsAsync()
        {
            PlayerErrorHelper.WriteLogInfo("SettingsManager.LoadSettingsAsync >>> " + _filePath);

            // Nettoyage des .tmp orphelins avant toute lecture ou save.
            CleanupOrphanTmpFiles();

            if (File.Exists(_filePath))
            {
                var settings = await TryLoadJsonAsync(_filePath);
                // Un fichier existant peut quand meme etre illisible
                // (JSON corrompu, encodage, etc.) et retourner null. Dans
                // ce cas, meme logique que la methode sync : tenter la
                // backup et construire les defauts si necessaire.
                if (settings != null) return settings;
                PlayerErrorHelper.WriteLogInfo("Main settings file invalid. Trying backup…");
            }

            var backupPath = _filePath + backupExt;
            if (File.Exists(backupPath))
            {
                var backup = await TryLoadJsonAsync(backupPath);
                if (backup != null)
                {
                    PlayerErrorHelper.WriteLogInfo("Backup settings OK. Restoring main settings…");
                    // The returned value does not depend on whether the restore save succeeded.
                    await SaveSettingsAsync(backup); // restore main file
                    return backup;
                }
                PlayerErrorHelper.WriteLogInfo("Backup file invalid. Creating default settings…");
            }

            // Both missing/invalid → create defaults & save (async)
            return await BuildAndPersistDefaultsAsync();
        }

        private async Task<T?> TryLoadJsonAsync(string filePath)
        {
            try
            {
                var text = await File.ReadAllTextAsync(filePath);
                if (string.IsNullOrWhiteSpace(text)) return null;
                return JsonConvert.DeserializeObject<T>(text);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike the sync path, this does not use the "Settings" configuration section; it saves a
        /// bare new T.
        /// </summary>
        private async Task<T?> BuildAndPersistDefaultsAsync()
        {
            PlayerErrorHelper.WriteLogInfo("Building default settings …");
            var defaults = new T();
            await SaveSettingsAsync(defaults);

            // Return the freshly written instance to avoid reading the file again.
            return defaults;
        }

        /// <summary>
        /// Saves settings to primary JSON file asynchronously using an atomic .tmp → rename pattern.
        /// A lock prevents concurrent writes.
        /// </summary>
        public async Task<bool> SaveSettingsAsync(T settings)
        {
            PlayerErrorHelper.WriteLogInfo("SettingsManager.SaveSettingsAsync >>> " + _filePath);

            var tmpPath = NewTmpPath();

            await _saveLock.WaitAsync();
            try
            {
                // Indented output, unlike the compact sync save; both forms load the same way.
                var json = JsonConvert.SerializeObject(settings, Formatting.Indented);

                await File.WriteAllTextAsync(tmpPath, json);
                File.Move(tmpPath, _filePath, overwrite: true);

                PlayerErrorHelper.WriteLogInfo("SettingsManager.SaveSettingsAsync <<<");
                return true;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("SettingsManager.SaveSettingsAsync", ex);
                try { if (File.Exists(tmpPath)) File.Delete(tmpPath); } catch { }
                return false;
            }
            finally
            {
                _saveLock.Release();
            }
        }

        /// <summary>
        /// Backs up the current settings file to .backup (async copy).
        /// </summary>
        public async Task BackUpSettingAsync()
        {
            var backupPath = _filePath + backupExt;
            var tmpPath = backupPath + "." + Guid.NewGuid().ToString("N") + ".tmp";

            try
            {
                // Copie asynchrone dans un .tmp puis File.Move : un .backup
                // n'est jamais lu à moitié écrit.
                using (var source = File.OpenRead(_filePath))
                using (var dest = File.Open(tmpPath, FileMode.Create, FileAccess.Write))
                {
                    await source.CopyToAsync(dest);
                }
                // Moving a completed temp file means .backup is never left half written.
                File.Move(tmpPath, backupPath, overwrite: true);
                PlayerErrorHelper.WriteLogInfo("Backup created: " + backupPath);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("BackUpSettingAsync", ex);
                try { if (File.Exists(tmpPath)) File.Delete(tmpPath); } catch { }
            }
        }

        /// <summary>
        /// Restores settings from the .backup file if it exists.
        /// </summary>
        public async Task<bool> RestoreBackupAsync()
        {
            var backupPath = _filePath + backupExt;
            if (!File.Exists(backupPath)) return false;

            try
            {
                using var source = File.OpenRead(backupPath);
                // FileMode.Create truncates the main file first, and this write bypasses the save
                // lock and the temp-and-move step.
                using var dest = File.Open(_filePath, FileMode.Create);
                await source.CopyToAsync(dest);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
