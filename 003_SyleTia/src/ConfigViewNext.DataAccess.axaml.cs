using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using Avalonia.VisualTree;
using SyleTia.Classes;
using SyleTia.Classes.Helper;
using Newtonsoft.Json;
using Svg;
using Svg.Skia;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using static SyleTia.Classes.Helper.SettingsHelper;
using ConfigurationManager = System.Configuration.ConfigurationManager;
using Control = Avalonia.Controls.Control;

#if WINDOWS
using SyleTia.Classes.Helper.Bluetooth;
using SyleTia.Classes.Helper.Printer;
#endif

namespace SyleTia
{
    public partial class ConfigViewNext : UserControl, IMessageBoxHost
    {

        private async void CheckDataAccessOnLoad()
        {
            // Diagnostic des droits d'écriture (settings + base locale) pour le
            // compte Windows courant, affiché dans TestRetour en cas de problème.
            if (!System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
            {
                return;
            }

            try
            {
                string report;
                report = await Task.Run(() =>
                {
                    var sb = new System.Text.StringBuilder();

                    // Nom lisible pour identifier l'utilisateur dans le retour.
                    string currentUser = Environment.UserDomainName + "\\" + Environment.UserName;
                    bool hasError = false;

                    string settingsPath = SettingsManager.FilePath;
                    string settingsDir = Path.GetDirectoryName(settingsPath) ?? string.Empty;
                    string progDataRoot = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                        AppContextParams.MBLocalResourcesFolder).TrimEnd('\\');

                    bool settingsDirWritable = CanWrite(settingsDir);
                    bool settingsFileWritable = !File.Exists(settingsPath) || CanWriteFile(settingsPath);
                    bool usedLocalAppDataFallback = !settingsDir.TrimEnd('\\').StartsWith(progDataRoot, StringComparison.OrdinalIgnoreCase);

                    if (!settingsDirWritable)
                    {
                        sb.AppendLine($"[ERREUR] Dossier settings inaccessible en écriture : {settingsDir}");
                        sb.AppendLine($"  → L'application ne peut pas créer de nouveaux fichiers de config");
                        hasError = true;
                    }
                    else if (!settingsFileWritable)
                    {
                        sb.AppendLine($"[ERREUR] Fichier settings lisible mais NON modifiable (conflit multi-utilisateur) :");
                        sb.AppendLine($"  {settingsPath}");
                        sb.AppendLine($"  → Fichier créé par un autre compte Windows (probablement admin)");
                        sb.AppendLine($"  → Toute modification de config sera perdue au redémarrage");
                        sb.AppendLine($"  → Solution : icacls \"{settingsDir}\" /grant Users:(OI)(CI)F /T");
                        hasError = true;
                    }
                    else if (usedLocalAppDataFallback)
                    {
                        sb.AppendLine($"[ATTENTION] Settings résolus dans %LocalAppData% (pas %ProgramData%) :");
                        sb.AppendLine($"  {settingsPath}");
                        sb.AppendLine($"  → Conflit probable multi-utilisateur : config non partagée entre sessions");
                        hasError = true;
                    }

                    string dbFolder = AppContextParams.BelvarioPlayerDataFolder;
                    string dbPath = Path.Combine(dbFolder, "MBplayerDB.db");
                    bool dbDirWritable = CanWrite(dbFolder);
                    bool dbFileWritable = !File.Exists(dbPath) || CanWriteFile(dbPath);

                    if (!dbDirWritable)
                    {
                        sb.AppendLine($"[ERREUR] Dossier données inaccessible en écriture : {dbFolder}");
                        hasError = true;
                    }
                    else if (!dbFileWritable)
                    {
                        sb.AppendLine($"[ERREUR] Base SQLite lisible mais NON modifiable (conflit multi-utilisateur) :");
                        sb.AppendLine($"  {dbPath}");
                        sb.AppendLine($"  → Base créée par un autre compte Windows");
                        sb.AppendLine($"  → Solution : icacls \"{dbFolder}\" /grant Users:(OI)(CI)F /T");
                        hasError = true;
                    }

                    if (!hasError)
                    {
                        return string.Empty;
                    }

                    // Ajout du nom d'utilisateur en tête pour savoir sous quel
                    // compte Windows le diagnostic a tourné.
                    sb.Insert(0, $"[Diagnostic droits - user actuel : {currentUser}]\r\n");
                    return sb.ToString().TrimEnd();
                }).ConfigureAwait(false);

                if (string.IsNullOrEmpty(report))
                {
                    return;
                }

                await Dispatcher.UIThread.InvokeAsync(() =>
                {
                    if (!this.IsVisible)
                    {
                        return;
                    }

                    var current = TestRetour.Text;
                    TestRetour.Foreground = Brushes.Orange;
                    TestRetour.Text = string.IsNullOrEmpty(current) ? report : $"{current}\r\n{report}";
                });
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError(nameof(CheckDataAccessOnLoad), ex);
            }
        }

        private static bool CanWrite(string folder)
        {
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return false;
            }

            try
            {
                // Crée puis supprime un fichier de test avec un nom aléatoire
                // pour vérifier que le dossier est accessible en écriture.
                string testFile = Path.Combine(folder, ".writetest_" + Path.GetRandomFileName());
                File.WriteAllText(testFile, "w");
                File.Delete(testFile);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static bool CanWriteFile(string filePath)
        {
            try
            {
                // Essaie d'ouvrir le fichier existant en lecture/écriture : échoue
                // si le compte courant n'a pas les droits dessus.
                using (File.Open(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        // Résolution d'un ID de fuseau stocké vers un ID existant sur le système
        // courant : ID identique, sinon conversion Windows → IANA, sinon
        // IANA → Windows. Retourne null si aucune correspondance.
        private static string ResolveTimeZoneIdToSystem(string targetId, IReadOnlyList<TimeZoneInfo> systemTzs)
        {
            if (string.IsNullOrWhiteSpace(targetId))
            {
                return null;
            }

            foreach (var tz in systemTzs)
            {
                if (tz.Id == targetId)
                {
                    return targetId;
                }
            }

            if (TimeZoneInfo.TryConvertWindowsIdToIanaId(targetId, out string asIana))
            {
                foreach (var tz in systemTzs)
                {
                    if (tz.Id == asIana)
                    {
                        return asIana;
                    }
                }
            }

            if (TimeZoneInfo.TryConvertIanaIdToWindowsId(targetId, out string asWin))
            {
                foreach (var tz in systemTzs)
                {
                    if (tz.Id == asWin)
                    {
                        return asWin;
                    }
                }
            }

            return null;
        }
    }
}
