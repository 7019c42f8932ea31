/*
 * Turns login autostart on or off by writing or deleting a .desktop entry in the user's
 * .config/autostart folder; autostart counts as enabled exactly when that file exists. Enable
 * writes an entry whose Exec line runs the executable of the current process. The public methods
 * return false on failure instead of throwing. Enable and Disable log their errors, but IsEnabled
 * does not.
 */
using System;
using System.IO;
using System.Runtime.Versioning;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Platform.Autostart
{
    // Démarrage automatique de session sous Linux : fichier .desktop
    // déposé dans ~/.config/autostart (spécification XDG Autostart).
    [SupportedOSPlatform("linux")]
    public static class LinuxAutostart
    {
        private const string DesktopFileName = "com.SOLDEZO.AlriTorPlayer.desktop";
        /// <summary>
        /// This path is relative to the user profile; for example, a home of /home/u gives
        /// /home/u/.config/autostart.
        /// </summary>
        private const string AutostartRelativePath = ".config/autostart";

        public static bool IsEnabled()
        {
            try
            {
                return File.Exists(GetDesktopFilePath());
            }
            catch
            {
                // Any error while checking the path counts as "not enabled" and is not logged.
                return false;
            }
        }

        public static bool Enable()
        {
            try
            {
                // CreateDirectory also creates missing parent folders and does nothing if the
                // folder already exists, so Enable works on a fresh profile.
                Directory.CreateDirectory(GetAutostartFolder());

                // Exec points at whichever executable is running when Enable is called.
                var exePath = Environment.ProcessPath ?? "";
                if (string.IsNullOrWhiteSpace(exePath))
                {
                    PlayerErrorHelper.SendError("LinuxAutostart.Enable Environment.ProcessPath null/empty — autostart non créé.", null);
                    return false;
                }

                var content = "[Desktop Entry]\n"
                            + "Type=Application\n"
                            + "Name=AlriTor Player\n"
                            + "Comment=BrataVex digital signage & queue management\n"
                            + "Exec=\"" + exePath + "\"\n"
                            + "Terminal=false\n"
                            + "X-GNOME-Autostart-enabled=true\n"
                            + "Hidden=false\n"
                            + "NoDisplay=false\n";

                var desktopFile = GetDesktopFilePath();
                // The existing entry is overwritten, so calling Enable again updates Exec to the
                // current path.
                File.WriteAllText(desktopFile, content);

                try
                {
                    // rwxr--r--
                    File.SetUnixFileMode(desktopFile,
                        UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute |
                        UnixFileMode.GroupRead | UnixFileMode.OtherRead);
                }
                catch
                {
                    // Droits non modifiables : le fichier reste utilisable en l'état.
                }

                PlayerErrorHelper.WriteLogInfo("LinuxAutostart enabled — " + GetDesktopFilePath() + " → " + exePath);
                return true;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("LinuxAutostart.Enable EXCEPTION", ex);
                return false;
            }
        }

        public static bool Disable()
        {
            try
            {
                var desktopFile = GetDesktopFilePath();
                // A missing file is not an error: Disable still returns true when autostart was
                // already off.
                if (File.Exists(desktopFile))
                    File.Delete(desktopFile);
                return true;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("LinuxAutostart.Disable EXCEPTION", ex);
                return false;
            }
        }

        private static string GetAutostartFolder()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), AutostartRelativePath);
        }

        private static string GetDesktopFilePath()
        {
            return Path.Combine(GetAutostartFolder(), DesktopFileName);
        }
    }
}
