using LorveRia.Controller;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace LorveRia.Web;

public class Downloader
{
    public HttpResponseMessage? DownloadFromURL(string url) =>
        Tools.AsyncUtil.RunSync(() => DownloadFromURLAsync(url));

    public async Task<HttpResponseMessage?> DownloadFromURLAsync(string url)
    {
        var request = new HttpRequestMessage(HttpMethod.Get, url);
        // This uses the shared client's 60-second timeout with a fully buffered body. The caller
        // owns the returned response.
        return await ConnectionWeb.GetAnHttpClient.SendAsync(request).ConfigureAwait(false);
    }

    /// <summary>
    /// Headers must arrive within 100 s. After that, the body is allowed any duration as long as no
    /// single read stalls longer than BodyStallTimeout.
    /// </summary>
    private static readonly TimeSpan HeadersTimeout = TimeSpan.FromSeconds(100);
    private static readonly TimeSpan BodyStallTimeout = TimeSpan.FromMinutes(2);

    private static readonly HttpClient _sharedDownloadClient = CreateSharedDownloadClient();
    // Copies locales dont le rafraîchissement a déjà échoué au moins une fois. Sert à ne logguer
    // qu'un WARN au premier échec et à comptabiliser les suivants sans trace, pour éviter
    // d'inonder les logs sur une source durablement indisponible. Conservé en mémoire pour
    // la durée du processus.
    private static readonly ConcurrentDictionary<string, int> _keptCopyFailures =
        new(StringComparer.Ordinal);

    /// <summary>
    /// Client HTTP partagé pour les téléchargements de fichiers.
    /// </summary>
    private static HttpClient CreateSharedDownloadClient()
    {
        HttpClientHandler handler = new()
        {
            CheckCertificateRevocationList = false
        };
        return new HttpClient(new PlayerAuthHandler { InnerHandler = handler })
        {
            // Les timeouts sont gérés à grain fin par requête dans DownloadFileAsync :
            // un fichier légitimement gros (vidéo, PDF) n'est pas coupé s'il reçoit des
            // octets en continu — chaque lecture redémarre le délai d'inactivité.
            Timeout = Timeout.InfiniteTimeSpan
        };
    }

    /// <summary>
    /// Remplace la copie locale par le fichier temporaire déjà terminé.
    /// </summary>
    private static void ReplaceWithDownloaded(string tempPath, string localPath)
    {
        if (File.Exists(localPath))
        {
            File.Replace(tempPath, localPath, destinationBackupFileName: null);
        }
        else
        {
            try
            {
                File.Move(tempPath, localPath);
            }
            catch (IOException) when (File.Exists(localPath))
            {
                // Une autre écriture a créé la copie entre le test et le
                // déplacement : on remplace au lieu d'échouer.
                File.Replace(tempPath, localPath, destinationBackupFileName: null);
            }
        }
    }

    private static void LogFailure(Uri siteUri, string localPath, Exception ex)
    {
        bool hasKeptCopy;
        try
        {
            hasKeptCopy = File.Exists(localPath) && new FileInfo(localPath).Length > 0;
        }
        catch (Exception probeEx)
        {
            TracerLog.WriteLogError($"Downloader.DownloadFileAsync sonde de la copie locale '{localPath}'", probeEx);
            hasKeptCopy = false;
        }

        if (!hasKeptCopy)
        {
            // Aucune copie utilisable : l'échec remonte au publish/abonnement appelant.
            TracerLog.WriteLogError($"Downloader.DownloadFileAsync ERROR url='{siteUri}' local='{localPath}'", ex);
            return;
        }

        // Copie locale conservée : on ne spamme les logs que pour le premier échec, les
        // suivants sur cette même copie sont comptés en silence (compteur d'observabilité).
        var failureCount = _keptCopyFailures.AddOrUpdate(localPath, 1, (_, c) => c + 1);
        // Later failures are only counted. The count is reported and reset at the next success.
        if (failureCount == 1)
        {
            TracerLog.WriteLogWarn(
                $"Downloader.DownloadFileAsync échec, copie locale conservée url='{siteUri}' local='{localPath}' " +
                $"(échecs suivants sur ce fichier comptés sans trace)", ex);
        }
    }

    public async Task DownloadFileAsync(Uri siteUri, string localPath, Action<object?, DownloadEvents>? onDownloadCompleted = null)
    {
        var success = false;
        // Fichier temporaire UNIQUE par téléchargement : deux téléchargements simultanés
        // de la même URL vers le même chemin ne s'écrasent pas mutuellement.
        string tempPath = localPath + "." + Guid.NewGuid().ToString("N") + ".part";
        try
        {
            using var cts = new CancellationTokenSource();
            // The same token covers both the wait for headers and every body read. Each
            // CancelAfter call restarts the timer.
            cts.CancelAfter(HeadersTimeout);
            // ResponseHeadersRead streams the body straight to disk instead of buffering large
            // files in memory.
            using var response = await _sharedDownloadClient
                .GetAsync(siteUri, HttpCompletionOption.ResponseHeadersRead, cts.Token)
                .ConfigureAwait(false);

            response.EnsureSuccessStatusCode();

            using var contentStream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            // CreateNew fails if the temp name already exists. The GUID in the name keeps this
            // from happening between concurrent downloads.
            using (var fileStream = new FileStream(tempPath, FileMode.CreateNew, FileAccess.Write, FileShare.None, 8192, useAsync: true))
            {
                var buffer = new byte[81920];
                int read;
                do
                {
                    // The stall timer is rearmed before every read. A 1 GB file arriving steadily
                    // succeeds, while 2 minutes without bytes cancels the download.
                    cts.CancelAfter(BodyStallTimeout);
                    read = await contentStream.ReadAsync(buffer, 0, buffer.Length, cts.Token).ConfigureAwait(false);
                    if (read > 0)
                    {
                        await fileStream.WriteAsync(buffer, 0, read, cts.Token).ConfigureAwait(false);
                    }
                } while (read > 0);
            }

            // The replace runs only after the using block has closed the file, so the temp file is
            // complete and unlocked. On any earlier failure, the local copy is left untouched.
            ReplaceWithDownloaded(tempPath, localPath);
            success = true;
        }
        catch (Exception ex)
        {
            LogFailure(siteUri, localPath, ex);
        }
        finally
        {
            // After a successful replace the temp file no longer exists, so this only removes
            // partial files left by failures.
            try
            {
                if (File.Exists(tempPath))
                {
                    File.Delete(tempPath);
                }
            }
            catch (Exception cleanupEx)
            {
                TracerLog.WriteLogWarn($"Downloader.DownloadFileAsync temporaire non supprimé '{tempPath}'", cleanupEx);
            }
        }

        // Removing the entry resets the counter. A single earlier failure was already logged as a
        // WARN, so the recovery is only logged after two or more.
        if (success && _keptCopyFailures.TryRemove(localPath, out var previousFailures) && previousFailures > 1)
        {
            TracerLog.WriteLogInfo(
                $"Downloader.DownloadFileAsync '{localPath}' réécrit après {previousFailures} échecs (copie locale conservée entre-temps)");
        }

        try
        {
            // The callback runs after cleanup. Exceptions it throws are logged and never propagate
            // to the caller.
            onDownloadCompleted?.Invoke(this, success ? DownloadEvents.DownloadSuccess : DownloadEvents.DownloadFailed);
        }
        catch (Exception ex)
        {
            TracerLog.WriteLogError($"Downloader.DownloadFileAsync CALLBACK ERROR url='{siteUri}' local='{localPath}' success={success}", ex);
        }
    }

    public enum DownloadEvents
    {
        DownloadSuccess,
        DownloadFailed,
    }
}
