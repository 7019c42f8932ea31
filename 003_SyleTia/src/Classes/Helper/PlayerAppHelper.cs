using SyleTia.DAL;
using SyleTia.Resources;
using System;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace SyleTia.Classes.Helper
{
    /// <summary>
    /// Helpers app-level : informations sur l’assembly, préparation des dossiers et de la base,
    /// réinitialisation après changement de réglages et identifiant stable du device.
    /// </summary>
    public static class PlayerAppHelper
    {
        // ----- Misc -----
        /// <summary>Nom d’affichage de l’application.</summary>
        public const string DisplayName = "AlriTorPlayer";

        public static string GetAppFileName(string path = null)
        {
            path = path ?? GetAssemblyLocation;
            return new System.IO.FileInfo(path).Name;
        }

        /// <summary>
        /// Parent of the folder holding the assembly; throws if that folder is a filesystem root.
        /// </summary>
        public static string GetRootAppDirectory => System.IO.Directory.GetParent(GetAppFileDirectory()).FullName;

        public static string GetAppFileDirectory(string? path = null)
        {
            path = path ?? GetAssemblyLocation;
            return System.IO.Path.GetDirectoryName(path);
        }

        public static string GetAppFullName
        {
            get
            {
                // An empty string means not yet computed, so an empty FullName would be re-read on
                // every call.
                if(string.IsNullOrEmpty(_GetAppFullName))
                {
                    _GetAppFullName = SelfAssembly.FullName;
                }
                return _GetAppFullName;
            }
        }

        public static string GetAppName
        {
            get
            {
                if (string.IsNullOrEmpty(_GetAppName))
                {
                    _GetAppName = SelfAssembly.GetName().Name;
                }
                return _GetAppName;
            }
        }

        public static string GetAssemblyLocation
        {
            get
            {
                if (string.IsNullOrEmpty(_GetAssemblyLocation))
                {
                    // Location can be empty for single-file or in-memory assemblies; then it is
                    // re-read each time and GetAppFileName receives an empty path.
                    _GetAssemblyLocation = SelfAssembly.Location;
                }
                return _GetAssemblyLocation;
            }
        }

        private static readonly Assembly SelfAssembly = typeof(PlayerAppHelper).Assembly;
        private static string _GetAppFullName = string.Empty;
        private static string _GetAppName = string.Empty;
        private static string _GetAssemblyLocation = string.Empty;
        // ----- App setup -----

        public static async Task<string> DoSetUpFolderAndDBAsync()
        {
            PlayerErrorHelper.WriteLogInfo("PlayerAppHelper.DoSetUpFolderAndDBAsync >>> BelvarioPlayerDataFolder='" + AppContextParams.BelvarioPlayerDataFolder + "'");
            try
            {
                // Renommage "Peview" (ancien nom) → "Preview" en cas d’upgrade d’une installation
                // ayant démarré sur l'ancien nom. No-op si Peview absent ou Preview déjà présent.
                string root = AppContextParams.BelvarioPlayerDataFolder;

                var peviewDir = System.IO.Path.Combine(root, "Peview");
                var previewDir = System.IO.Path.Combine(root, "Preview");
                // The move is done only when the target is absent, so existing Preview content is
                // never overwritten or merged.
                if (System.IO.Directory.Exists(peviewDir) && !System.IO.Directory.Exists(previewDir))
                {
                    try
                    {
                        PlayerErrorHelper.WriteLogInfo($"PlayerAppHelper.DoSetUpFolderAndDBAsync renaming '{peviewDir}' → '{previewDir}'");
                        System.IO.Directory.Move(peviewDir, previewDir);
                    }
                    catch (Exception ex)
                    {
                        // A failed rename is logged but not fatal; setup goes on to the database
                        // step.
                        PlayerErrorHelper.WriteLogError($"PlayerAppHelper.DoSetUpFolderAndDBAsync renommage '{peviewDir}' refusé, vignettes retéléchargées dans '{previewDir}'", ex);
                    }
                }

                PlayerErrorHelper.WriteLogInfo("PlayerAppHelper.DoSetUpFolderAndDBAsync calling DBManagement.CreateDBAsync");
                await DBManagement.CreateDBAsync();
                PlayerErrorHelper.WriteLogInfo("PlayerAppHelper.DoSetUpFolderAndDBAsync <<< CreateDBAsync done");
                return "";
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("PlayerAppHelper.DoSetUpFolderAndDBAsync EXCEPTION", ex);
                PlayerErrorHelper.SendError("Mainwindow DoSetUpFolderAndDB ", ex);
                // An empty string means success; any other text is a user-facing error message for
                // the caller to show.
                return Resources.Resources.Erreur + " : " + ex.Message + "    " + ex.InnerException;
            }
        }

        // ----- Cascade on-change réglages (post modification settings) -----

        /// <summary>
        /// Réinitialise les caches dépendant des réglages après leur modification : culture,
        /// URL du service web, imprimante par défaut et source de données.
        /// </summary>
        public static void ResetOnchangeConfig()
        {
            PlayerErrorHelper.WriteLogInfo($"PlayerAppHelper.ResetOnchangeConfig >>> AppLang='{SettingsHelper.AppSettings?.AppLang}' DeviceIdentity='{AppContextParams.DeviceIdentity}'");
            // The order does not matter: each reset only clears a cache that is rebuilt lazily on
            // next use.
            WindowHelper.SetAppCulture(null);
            // Reset volatile string URL web service ; régénéré à l'appel suivant.
            PlayerApiHelper.ResetUrlCache();
            // Printer default reset ; recalc lazy au prochain usage impression.
            SyleTia.Classes.Printer.AKPrinterManagement.ResetDefaultPrinter();
            // DataSource vidée : DBManagement la recalculera au prochain usage.
            SyleTia.DAL.DBManagement.DataSource = string.Empty;
            PlayerErrorHelper.WriteLogInfo("PlayerAppHelper.ResetOnchangeConfig <<<");
        }

        public static string GetMACAddress()
        {
            string physicalAddress = string.Empty;

            try
            {
                System.Net.NetworkInformation.NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
                // Wired Ethernet adapters are preferred because their address is usually fixed
                // hardware.
                System.Collections.Generic.IEnumerable<NetworkInterface> nicsEth = System.Linq.Enumerable.Where(nics, f => f.NetworkInterfaceType == NetworkInterfaceType.Ethernet ||
                                                                                                                        f.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx ||
                                                                                                                        f.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT);
                if (nicsEth != null && System.Linq.Enumerable.Any(nicsEth))
                {
                    physicalAddress = System.Linq.Enumerable.First(nicsEth).GetPhysicalAddress().ToString();
                }
                else if (nics != null && System.Linq.Enumerable.Any(nics))
                {
                    // Without Ethernet, sorting in descending order picks the same adapter from
                    // run to run, so the id stays deterministic.
                    physicalAddress = System.Linq.Enumerable.First(System.Linq.Enumerable.OrderByDescending(nics, s => s.GetPhysicalAddress().ToString())).GetPhysicalAddress().ToString();
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("GetMACAddress NIC enumeration", ex);
            }

            // Empty and these placeholder addresses identify no real device, so the persisted
            // stable id is used instead.
            if (string.IsNullOrEmpty(physicalAddress) || physicalAddress.Equals("020000000000", StringComparison.OrdinalIgnoreCase)
                || physicalAddress.Equals("000000000000", StringComparison.OrdinalIgnoreCase))
            {
                physicalAddress = GetOrCreateStableDeviceId();
            }

            return physicalAddress;
        }

        /// <summary>Fournisseur optionnel de l’identifiant Android, injecté par la couche spécifique Android.</summary>
        public static Func<string> AndroidIdProvider { get; set; }

        private static readonly object _deviceIdLock = new object();
        private static string _cachedDeviceId;

        /// <summary>Identifiant stable du device, calculé une seule fois puis gardé en mémoire.</summary>
        private static string GetOrCreateStableDeviceId()
        {
            // Double-checked locking: the unlocked read avoids the lock once the value is set, and
            // the second check inside stops two threads from both creating and writing a new id.
            if (_cachedDeviceId != null)
            {
                return _cachedDeviceId;
            }

            lock (_deviceIdLock)
            {
                if (_cachedDeviceId != null)
                {
                    return _cachedDeviceId;
                }

                // An empty result is cached too, so a failure is not retried until the process
                // restarts.
                _cachedDeviceId = ComputeDeviceId();
                return _cachedDeviceId;
            }
        }

        /// <summary>Ordre de résolution de l’identifiant :
        /// 1) fichier device_id.txt du dossier de données s’il contient 12 caractères ;
        /// 2) sinon dérivé de l’AndroidId (SHA-256), à défaut tiré au hasard (Guid), puis persisté dans device_id.txt.
        /// Retourne une chaîne vide si le dossier de données est inconnu ou en cas d’erreur.</summary>
        private static string ComputeDeviceId()
        {
            try
            {
                string folder = AppContextParams.BelvarioPlayerDataFolder;
                if (string.IsNullOrEmpty(folder))
                {
                    return string.Empty;
                }

                string path = System.IO.Path.Combine(folder, "device_id.txt");
                if (System.IO.File.Exists(path))
                {
                    string existing = System.IO.File.ReadAllText(path).Trim();

                    // File content of any other length is ignored and overwritten with a freshly
                    // made id.
                    if (existing.Length == 12)
                    {
                        PlayerErrorHelper.WriteLogInfo("PlayerAppHelper device_id (file cache hit): " + existing);

                        return existing.ToUpperInvariant();
                    }
                }

                string newId = TryMakeDeviceIdFromAndroidId();
                string origin = "AndroidId-SHA256";
                if (string.IsNullOrEmpty(newId))
                {
                    // The first 12 hex digits of a random Guid, matching the 12-character file
                    // format.
                    newId = Guid.NewGuid().ToString("N").Substring(0, 12).ToUpperInvariant();
                    origin = "Guid-random";
                }

                try
                {
                    // A failed write is only reported; the id stays valid for this process but may
                    // change on next start.
                    System.IO.File.WriteAllText(path, newId);
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("device_id.txt write", ex);
                }

                PlayerErrorHelper.WriteLogInfo("PlayerAppHelper device_id generated (" + origin + "): " + newId);

                return newId;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("GetOrCreateStableDeviceId", ex);
                return string.Empty;
            }
        }

        /// <summary>Android-only : identifiant de 12 caractères hexadécimaux dérivé du SHA-256 de l’AndroidId
        /// (6 premiers octets du digest, bit 1 du premier octet forcé, bit 0 effacé).
        /// Retourne null hors Android, sans fournisseur ou pour un AndroidId vide ou générique.</summary>
        private static string TryMakeDeviceIdFromAndroidId()
        {
            if (!System.OperatingSystem.IsAndroid())
            {
                return null;
            }

            if (AndroidIdProvider == null)
            {
                return null;
            }

            string androidId;
            try
            {
                androidId = AndroidIdProvider();
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("AndroidIdProvider invocation", ex);
                return null;
            }
            // Blank ids and this specific known value are refused so that distinct devices do not
            // end up with the same derived id.
            if (string.IsNullOrWhiteSpace(androidId) || androidId.Equals("9774d56d682e549c", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            using SHA256 sha = SHA256.Create();
            // The digest is deterministic, so a reinstall on the same device with the same
            // AndroidId gives the same id.
            byte[] digest = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(androidId));
            // byte[0] = (byte)((byte[0] | 2) & 254) ; hex des 6 premiers octets du digest.
            byte head = (byte)((digest[0] | 2) & 254);

            // Six bytes as two uppercase hex digits each yields exactly 12 characters, the length
            // the file check expects.
            return $"{head:X2}{digest[1]:X2}{digest[2]:X2}{digest[3]:X2}{digest[4]:X2}{digest[5]:X2}";
        }
    }
}
