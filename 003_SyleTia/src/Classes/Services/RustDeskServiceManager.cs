using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using LorsaRo.Enums.RustDesk;
using LorsaRo.RustDesk;
using LorveRia.Security;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Platform.RustDesk;

namespace SyleTia.Classes.Services
{
    /// <summary>
    /// Point d'entrée RustDesk du player : choisit le service et le watcher de la plateforme
    /// (Windows : client portable ; ailleurs : no-op), tient le fichier RustDeskInfo.json du
    /// dossier de données et les valeurs partagées (ID, mot de passe du poste, éligibilité).
    /// </summary>
    public static class RustDeskServiceManager
    {
        private static readonly object _lock = new object();
        private static IRustDeskLogWatcher _logWatcher;

        /// <summary>Sérialise les lectures-modifications-écritures de RustDeskInfo.json.</summary>
        private static readonly SemaphoreSlim _infoGate = new SemaphoreSlim(1, 1);

        private static readonly JsonSerializerOptions JsonOpts = new JsonSerializerOptions { WriteIndented = true };

        /// <summary>Alphabets du mot de passe du poste, sans caractère ambigu ni guillemet (TOML).</summary>
        private const string Upper = "ABCDEFGHJKLMNPQRSTUVWXYZ";
        private const string Lower = "abcdefghijkmnopqrstuvwxyz";
        private const string Digits = "23456789";
        private const int DevicePasswordLength = 12;

        /// <summary>ID RustDesk connu de ce processus (évite un --get-id à chaque déclaration).</summary>
        public static string CachedId { get; set; }

        /// <summary>Mot de passe appliqué au client par ce processus, envoyé à l'API.</summary>
        public static string CachedPassword { get; set; }

        /// <summary>Fichier local des informations RustDesk du poste (ID, mode d'accès, dates).</summary>
        public static string RustDeskInfoFile => Path.Combine(AppContextParams.BelvarioPlayerDataFolder, "RustDeskInfo.json");

        /// <summary>Exécutable du client portable ; null hors Windows.</summary>
        public static string ExePath => OperatingSystem.IsWindows() ? WindowsRustDeskService.ExePathInternal : null;

        /// <summary>Vrai si le client portable du player est présent sur le poste.</summary>
        public static bool IsInstalled => !string.IsNullOrEmpty(ExePath) && File.Exists(ExePath);

        /// <summary>
        /// Watcher du journal RustDesk, partagé par le démarrage et l'écran de configuration.
        /// </summary>
        public static IRustDeskLogWatcher LogWatcher
        {
            get
            {
                if (_logWatcher == null)
                {
                    lock (_lock)
                    {
                        if (_logWatcher == null)
                            _logWatcher = OperatingSystem.IsWindows()
                                ? new WindowsRustDeskLogWatcher()
                                : new NullRustDeskLogWatcher();
                    }
                }
                return _logWatcher;
            }
        }

        /// <summary>
        /// Crée le service RustDesk de la plateforme avec la configuration serveur du poste.
        /// </summary>
        public static IRustDeskService Initialize(string serverHost, string serverKey, string apiEndpoint, string immatDevice)
        {
            if (OperatingSystem.IsWindows())
                return new WindowsRustDeskService(serverHost, serverKey, apiEndpoint, immatDevice);
            return new NullRustDeskService();
        }

        /// <summary>Vrai si un processus du client portable du player tourne.</summary>
        public static Task<bool> IsPortableRunningAsync()
        {
            if (OperatingSystem.IsWindows())
                return WindowsRustDeskService.IsPortableRunningAsync();
            return Task.FromResult(false);
        }

        /// <summary>Version du client installé, null s'il n'y en a pas.</summary>
        public static string GetInstalledVersion()
        {
            if (OperatingSystem.IsWindows())
                return WindowsRustDeskService.GetInstalledVersionInternal();
            return null;
        }

        /// <summary>Installeur RustDesk livré avec le player sous <paramref name="baseDir"/>, null s'il n'y en a pas.</summary>
        public static string FindInstaller(string baseDir)
        {
            if (OperatingSystem.IsWindows())
                return WindowsRustDeskService.FindInstallerInternal(baseDir);
            return null;
        }

        /// <summary>Retire le client du player (processus, dossiers, ID mémorisé) ; rien à retirer hors Windows.</summary>
        public static void Uninstall()
        {
            if (!OperatingSystem.IsWindows())
                return;
            WindowsRustDeskService.UninstallInternal();
        }

        /// <summary>
        /// Poste éligible à l'accès à distance : enregistré côté serveur (DeviceID) avec une
        /// immatriculation réelle, pas le « 0000 » d'attente.
        /// </summary>
        public static bool IsDeviceEligible()
        {
            var settings = SettingsHelper.AppSettings;
            if (settings == null || settings.DeviceID <= 0)
                return false;
            var immat = settings.ImmatDevice;
            return !string.IsNullOrWhiteSpace(immat) && immat.Trim('0').Length > 0;
        }

        /// <summary>Mode d'accès mémorisé dans RustDeskInfo.json.</summary>
        public static RemoteAccessMode GetAccessMode() => LoadInfo().AccessMode;

        /// <summary>
        /// Mot de passe permanent du poste, calculé (HMAC-SHA256 sous le secret du player) à partir de
        /// l'identité du poste : le même à chaque démarrage, propre à chaque poste, conforme aux
        /// règles de RustDesk (<see cref="RustDeskUiText.MeetsPasswordRules"/>). Vide si le poste
        /// n'est pas éligible.
        /// </summary>
        public static string BuildDevicePassword()
        {
            if (!IsDeviceEligible())
                return string.Empty;

            var settings = SettingsHelper.AppSettings;
            string secret = PlayerIdentity.SecretProvider?.Invoke() ?? PlayerIdentity.PlaceholderSecret;
            string subject = $"rustdesk|{settings.IDCompte}|{settings.DeviceID}|{settings.ImmatDevice.Trim()}";
            byte[] mac = HMACSHA256.HashData(Encoding.UTF8.GetBytes(secret), Encoding.UTF8.GetBytes(subject));

            // One upper, one lower and one digit at fixed places guarantee the rules; the other
            // places draw from all three alphabets.
            string all = Upper + Lower + Digits;
            var sb = new StringBuilder(DevicePasswordLength);
            for (int i = 0; i < DevicePasswordLength; i++)
            {
                string alphabet = i switch { 0 => Upper, 1 => Lower, 2 => Digits, _ => all };
                sb.Append(alphabet[mac[i] % alphabet.Length]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Informations RustDesk du poste ; un objet neuf si le fichier manque ou ne se lit pas.
        /// </summary>
        public static RustDeskInfo LoadInfo()
        {
            try
            {
                var path = RustDeskInfoFile;
                if (!File.Exists(path))
                    return new RustDeskInfo();
                return JsonSerializer.Deserialize<RustDeskInfo>(File.ReadAllText(path), JsonOpts) ?? new RustDeskInfo();
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("RustDeskServiceManager.LoadInfo — fichier illisible, valeurs par défaut", ex);
                return new RustDeskInfo();
            }
        }

        /// <summary>
        /// Relit RustDeskInfo.json, applique <paramref name="update"/> et le réécrit ; un seul
        /// appel à la fois, pour qu'aucune modification concurrente ne se perde.
        /// </summary>
        public static async Task UpdateInfoAsync(Action<RustDeskInfo> update)
        {
            await _infoGate.WaitAsync().ConfigureAwait(false);
            try
            {
                var info = LoadInfo();
                update(info);
                var path = RustDeskInfoFile;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                await File.WriteAllTextAsync(path, JsonSerializer.Serialize(info, JsonOpts)).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("RustDeskServiceManager.UpdateInfoAsync", ex);
            }
            finally
            {
                _infoGate.Release();
            }
        }
    }
}
