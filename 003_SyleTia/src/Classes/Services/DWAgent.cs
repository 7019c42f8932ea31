using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using LorsaRo.Constantes;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Services
{
    /// <summary>
    /// Agent d'assistance à distance DWService (DWAgent), installé à la demande depuis la
    /// configuration (Windows). L'installeur est téléchargé puis lancé, en mode silencieux avec le
    /// code d'installation du compte, ou en mode interactif pour que l'opérateur le termine.
    /// </summary>
    public static class DWAgent
    {
        /// <summary>Installeur Windows de l'agent.</summary>
        public const string InstallerUrl = "https://www.dwservice.net/download/dwagent.exe";

        /// <summary>Motif du dernier échec de <see cref="InstallAgentAsync"/>, vide sinon.</summary>
        public static string Error { get; private set; } = string.Empty;

        /// <summary>
        /// Installe l'agent. Retourne 0 une fois installé, 2 s'il l'était déjà, 1 en cas d'échec
        /// (motif dans <see cref="Error"/>).
        /// </summary>
        public static async Task<int> InstallAgentAsync(bool silent)
        {
            Error = string.Empty;
            if (!OperatingSystem.IsWindows())
            {
                Error = "DWAgent : installation prise en charge sous Windows uniquement.";
                return 1;
            }
            if (IsInstalled())
                return 2;

            string installer = Path.Combine(Path.GetTempPath(), "dwagent.exe");
            try
            {
                PlayerErrorHelper.WriteLogInfo($"DWAgent.InstallAgentAsync — téléchargement {InstallerUrl} (silencieux={silent})");
                using (var client = new HttpClient { Timeout = TimeSpan.FromMinutes(5) })
                using (var response = await client.GetAsync(InstallerUrl, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
                {
                    response.EnsureSuccessStatusCode();
                    await using var file = File.Create(installer);
                    await response.Content.CopyToAsync(file).ConfigureAwait(false);
                }

                // L'installeur demande l'élévation ; en silencieux il rattache l'agent au compte
                // par le code d'installation, sinon l'opérateur suit l'assistant.
                var psi = new ProcessStartInfo(installer)
                {
                    UseShellExecute = true,
                    Verb = "runas",
                    Arguments = silent ? "-silent key=" + Keys.DWAgentInstallPass : string.Empty,
                };
                using var process = Process.Start(psi);
                if (process == null)
                {
                    Error = "l'installeur n'a pas démarré.";
                    return 1;
                }
                await process.WaitForExitAsync().ConfigureAwait(false);
                PlayerErrorHelper.WriteLogInfo($"DWAgent.InstallAgentAsync — installeur terminé, code {process.ExitCode}");

                if (process.ExitCode != 0)
                {
                    Error = $"code de sortie de l'installeur {process.ExitCode}.";
                    return 1;
                }
                if (!IsInstalled())
                {
                    Error = "installeur terminé sans agent installé.";
                    return 1;
                }
                return 0;
            }
            catch (Exception ex)
            {
                Error = ex.Message;
                PlayerErrorHelper.SendError("DWAgent.InstallAgentAsync", ex);
                return 1;
            }
        }

        /// <summary>L'agent est présent dans son dossier d'installation (Program Files, 64 ou 32 bits).</summary>
        private static bool IsInstalled()
        {
            foreach (var root in new[] { Environment.SpecialFolder.ProgramFiles, Environment.SpecialFolder.ProgramFilesX86 })
            {
                string dir = Environment.GetFolderPath(root);
                if (!string.IsNullOrEmpty(dir) && Directory.Exists(Path.Combine(dir, "DWAgent")))
                    return true;
            }
            return false;
        }
    }
}
