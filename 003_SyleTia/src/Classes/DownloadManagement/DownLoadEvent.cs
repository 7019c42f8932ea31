/*
 * Reacts to finished downloads. TalkerDownloadFileCompleted moves a speech file from its temporary
 * path to its final path once it is confirmed to be a WAV. DownloadFileCompleted handles every
 * other download. It may first apply the file as the main view's background, then reconciles the
 * file's SQLite row: a single matching row gets its status, length and finish time, or is purged
 * when nothing was written, and a failed download or any error deletes the row. Whatever happens,
 * its finally block releases one slot of the download thread counter and drops the path from the
 * shared cache object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using LorveRia;
using LorveRia.Controller;
using LorveRia.Voice;
using static LorveRia.Web.Downloader;
using LorsaRo.DTO.Player;
using LorsaRo.Extensions;
using SyleTia.Classes.Extensions;
using SyleTia.Classes.Helper;
using SyleTia.DAL;

namespace SyleTia.Classes.DownloadManagement;

public class DownLoadEvent
{
    public DownLoadEvent()
    {
    }

    /// <summary>
    /// Nothing is done unless the event is DownloadSuccess, the temporary file exists and the final
    /// file does not; an already present final file is left untouched. Exceptions, for instance
    /// from the move, are reported by mail error and not rethrown.
    /// </summary>
    public void TalkerDownloadFileCompleted(object sender, DownloadEvents e, string tempDest, string finalDest)
    {
        try
        {
            if (e == DownloadEvents.DownloadSuccess)
            {
                if (File.Exists(tempDest) && !File.Exists(finalDest))
                {
                    // L'API Azure TTS peut répondre 200 avec un corps de type texte ( JSON, SSML rejeté,
                    // message d'erreur...). Sans cette vérification, on enregistre un fichier Invalide
                    // sous le nom ".wav" et le player joue un parasite qui n'est pas une voix.
                    if (!VoiceWavFile.LooksLikeWav(tempDest))
                    {
                        PlayerErrorHelper.WriteLogInfo($"[TTS] son téléchargé rejeté, ce n'est pas un WAV : {finalDest}");

                        return;
                    }

                    File.Move(tempDest, finalDest);
                }
            }
        }
        catch (Exception error)
        {
            ErrorController.ManagedMailError(
                "DownLoadEvent.TalkerDownloadFileCompleted : ", error);
        }
    }

    /// <summary>
    /// This is async void, so callers cannot await it and every exception has to be caught here;
    /// the outer catch is a last net around the inner catch and its cleanup delete.
    /// </summary>
    public async void DownloadFileCompleted(object sender, DownloadEvents e, string Filelocal, bool isbackground, string serverpath, object ObjectToUpdate = null)
    {
        try
        {
            #region zone de gestion de status des téléchargements
            try
            {
                if (e == DownloadEvents.DownloadSuccess)
                {
                    // Background files are shown before any database work, with the path made
                    // absolute by ToFullPath.
                    if (isbackground)
                    {
                        MainView MW = WindowHelper.GetMainView();
                        if (MW != null)
                        {
                            await MW.BelvaLorCurrentScreen.SetBackGroundImageAsync(Filelocal.ToFullPath());
                        }
                    }

                    // The lookup uses the path with doubled backslashes collapsed. Only exactly
                    // one matching row is updated; zero or several rows are left as they are.
                    List<PlayerFileDownloads> toupdate = await SQLiteDownloads.GetbyFilePathAsync(Filelocal.ReplacDoubleBackbySingle());

                    if (toupdate.Count == 1)
                    {
                        PlayerFileDownloads updater = toupdate[0];
                        long currentlen = 0;
                        string status = "Completed";
                        if (!File.Exists(Filelocal.ReplacDoubleBackbySingle().ToFullPath()))
                        {
                            status = "Not Accessible";
                        }
                        else
                        {
                            FileInfo mfi = new(Filelocal.ReplacDoubleBackbySingle().ToFullPath());
                            currentlen = mfi.Length;
                        }

                        // The row is deleted when its recorded length is 0 and the file now has 0
                        // bytes or is missing. For example, a stored 0 with a 2048-byte file keeps
                        // the row, marked Completed with Lenght 2048.
                        if (updater.Lenght == 0 && currentlen == 0)
                        {
                            // Aucun octet n'a été écrit sur le disque : la ligne est purgée.
                            await SQLiteDownloads.DeleteByPathAsync(Filelocal);
                        }
                        else
                        {
                            updater.Statut = status;
                            updater.Lenght = currentlen;
                            updater.DateDownLoadFinish = DateTime.Now;
                            await SQLiteDownloads.Update(updater).ConfigureAwait(false);
                        }
                    }
                }
                else
                {
                    // Any event other than success removes the row for this path.
                    await SQLiteDownloads.DeleteByPathAsync(Filelocal);
                }
            }
            catch (Exception error)
            {
                #region zone de gestion des erreurs
                ErrorController.ManagedMailError("DownloadFileCompleted Exception downloading",
                    error);
                try
                {
                    await SQLiteDownloads.DeleteByPathAsync(Filelocal);
                    }
                catch (Exception errorz)
                {
                    ErrorController.ManagedMailError("DownloadFileCompleted cleanup delete (A-AVA-095)", errorz);
                    // Meme la suppression (base partiellement bloquee) plante : on abandonne
                    // proprement. Le filet de finally libere le slot quand meme.
                }
                #endregion zone de gestion des erreurs
            }
            #endregion zone de gestion de status des téléchargements
        }
        catch (Exception errorzz)
        {
            ErrorController.ManagedMailError("DownloadFileCompleted (A-AVA-095 filet)", errorzz);
        }
        finally
        {
            // This runs after success, failure and both catches, so the slot count and cache entry
            // are released even when the database cannot be reached.
            AppContextParams.DecrementDownloadThreadNB();

            UseFullItems.GetCacheObject().Remove(Filelocal);
        }
    }
}
