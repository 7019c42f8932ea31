using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Platform.Print
{
    /// <summary>
    /// Impression Linux par CUPS : le PNG est remis à <c>lp</c> sur son entrée standard (CUPS
    /// reconnaît l'image et la convertit pour la file choisie). Les files sont listées par
    /// <c>lpstat</c>.
    /// </summary>
    public sealed class LinuxImagePrinter : IImagePrinter
    {
        /// <param name="printerTarget">Nom de la file CUPS ; vide = destination par défaut de CUPS.</param>
        public async Task<bool> PrintAsync(byte[] pngBytes, string printerTarget, CancellationToken ct = default)
        {
            var psi = new ProcessStartInfo("lp")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            if (!string.IsNullOrWhiteSpace(printerTarget))
            {
                psi.ArgumentList.Add("-d");
                psi.ArgumentList.Add(printerTarget);
            }

            using var process = Process.Start(psi);
            try
            {
                Task<string> stdout = process.StandardOutput.ReadToEndAsync(ct);
                Task<string> stderr = process.StandardError.ReadToEndAsync(ct);

                // L'image est écrite sur stdin puis le flux est fermé : c'est la fin du travail pour lp.
                try
                {
                    await process.StandardInput.BaseStream.WriteAsync(pngBytes, 0, pngBytes.Length, ct).ConfigureAwait(false);
                }
                catch (System.IO.IOException)
                {
                    // lp a refermé son entrée (file inconnue…) : son code de sortie et son message disent pourquoi.
                }
                finally
                {
                    try { process.StandardInput.Close(); } catch (System.IO.IOException) { }
                }

                await process.WaitForExitAsync(ct).ConfigureAwait(false);
                string output = (await stdout.ConfigureAwait(false)).Trim();
                string error = (await stderr.ConfigureAwait(false)).Trim();

                if (process.ExitCode != 0)
                {
                    PlayerErrorHelper.WriteLogInfo($"LinuxImagePrinter: lp a échoué (code {process.ExitCode}) file='{printerTarget}' : {error}");
                    return false;
                }

                // lp répond « request id is <file>-<n> (1 file(s)) ».
                PlayerErrorHelper.WriteLogInfo($"LinuxImagePrinter: {pngBytes.Length} octets remis à CUPS file='{printerTarget}' : {output}");
                return true;
            }
            catch (OperationCanceledException)
            {
                // Délai d'impression dépassé : lp est arrêté, le travail n'est pas soumis.
                try { if (!process.HasExited) process.Kill(); } catch { }
                throw;
            }
        }

        /// <summary>
        /// Files CUPS qui acceptent des travaux (<c>lpstat -a</c>, premier mot de chaque ligne).
        /// Liste vide si CUPS (lpstat) n'est pas installé ou ne répond pas.
        /// </summary>
        public static IReadOnlyList<string> EnumeratePrinters()
        {
            var printers = new List<string>();
            try
            {
                var psi = new ProcessStartInfo("lpstat", "-a")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                };
                using var process = Process.Start(psi);
                // stderr est vidé en parallèle pour que lpstat ne bloque pas sur un tampon plein.
                _ = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();

                foreach (string line in output.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                {
                    // « <file> accepting requests since … » : le libellé suit la langue du système, seul le nom est lu.
                    int space = line.IndexOf(' ');
                    string name = space > 0 ? line.Substring(0, space) : line;
                    if (!printers.Contains(name))
                        printers.Add(name);
                }
            }
            catch (Win32Exception ex)
            {
                PlayerErrorHelper.WriteLogInfo($"LinuxImagePrinter.EnumeratePrinters: lpstat indisponible ({ex.Message})");
            }
            return printers;
        }
    }
}
