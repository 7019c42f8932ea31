/*
 * Registers a person for a task and starts ticket printing. PrintTicketAsync reads the task id,
 * label and restriction code from a data row, then shows a waiting popup on the UI thread. It may
 * fill blank name and national-number arguments from an eID card read, then calls the inscription
 * insert endpoint. On success it shows the ticket message, prints or skips printing in the
 * background, and may read the result aloud. Otherwise it shows a connection error and reports a
 * failed HTTP event. EidCardData carries a card read and resolves its identity fields from two
 * sources.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using LorveRia;
using LorveRia.Web;
using LorsaRo.DTO.Inscription;
using LorsaRo.Enums;
using LorsaRo.Extensions;
using SyleTia.Classes;
using SyleTia.Classes.DownloadManagement;
using SyleTia.Classes.Helper;
using SyleTia.Controls.UI;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace SyleTia.Controls;

public partial class BelvarioRegistration : BelvarioScrollableElement, IDisposable
{
    private async Task PrintTicketAsync(DataRow dr, string Nom, string Prenom, string RefExterne, string DataToParseIfNeeded = null)
    {
        // A non-numeric value leaves idTache at 0, and that 0 is still sent to the insert call.
        int.TryParse(dr["idtache"].ToString(), out int idTache);
        string libTache = System.Net.WebUtility.HtmlDecode(dr["Libelle"].ToString());
        // Compared against 58 further down to decide voice announcement in Disabilities mode.
        int.TryParse(dr["statut_tache"].ToString(), out int restrictionType);
        // Cleared first so a failed insert leaves no ticket number from an earlier registration;
        // ShowInscriptionSuccess and the announcer read this field.
        LastNumTicket = string.Empty;
        await Dispatcher.UIThread.InvokeAsync(() =>
        {
            // Keeps the current header text before it is replaced by the wait message.
            _lbHeaderSavedText = LbHeader.Text;
            CustomPlayerTrad.TryGetTrad("PleaseWait", out string please);
            LblStateMsgPopUp.Text = please;
            LbHeader.Text = please;
            DisplayFAWaiter();
            SpBackgroundPopup.IsVisible = false;
            var overlay = GetDisplayWindow()?.BelvarioOverlay;
            // The popup can only be closed by its owner; with no display window, no popup is shown
            // but registration continues.
            overlay?.Show(BorderStatePopup, new Classes.Platform.Overlay.BelvarioOverlayOptions
            {
                CloseByOwnerOnly = true,
                Taille = UI.BelvarioOverlay.TailleDeclaree(BorderStatePopup),
            });
        }, DispatcherPriority.Normal, WPFCommon.ApplicationCancelTokenSource.Token);
        try
        {
            // Card data never overrides supplied values: each card field only fills an argument
            // that is null or whitespace.
            if (PromptStackPanelContainer == null && ShouldHaveEidReader)
            {
                var eidCardData = await ReadEidUnifiedAsync();
                if (string.IsNullOrWhiteSpace(Prenom) && eidCardData != null)
                {
                    Prenom = eidCardData.FirstNamesValue;
                }
                if (string.IsNullOrWhiteSpace(Nom) && eidCardData != null)
                {
                    Nom = eidCardData.SurnameValue;
                }
                if (string.IsNullOrWhiteSpace(RefExterne) && eidCardData != null)
                {
                    RefExterne = eidCardData.NationalNrValue;
                }
            }
        }
        catch (Exception exc2)
        {
            // A card read failure is reported and registration goes on with whatever names were
            // passed in.
            PlayerErrorHelper.SendError($"{nameof(BelvarioRegistration)}.printTicket ERROR get data from card : ", exc2);
        }
        // The response may be null; both null and a non-positive IDInscription lead to the error
        // path below.
        CallInsertInscriptionResponse? response = await LorveRia.RestCaller.Inscription.Insert(AppContextParams.ServerRoot, new LorsaRo.DTO.APIQuery.CallInsertInscriptionParam
        {
            idSite = AppContextParams.IDSite,
            idTache = idTache,
            device = AppContextParams.DeviceIdentity,
            UserLNG = AppContextParams.Lng,
            addprop = string.Empty,
            Nom = Nom,
            Prenom = Prenom,
            RefExterne = RefExterne,
            DataToParseIfNeeded = DataToParseIfNeeded
        });
        if (response != null && response.IDInscription > 0)
        {
            HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs
            {
                IsSuccessful = true,
                Url = $"{AppContextParams.ServerRoot}LorveRia.RestCaller.Inscription.Insert",
                CompletionTime = DateTime.UtcNow
            });
            long IDInscription = response.IDInscription;
            LastNumTicket = response.NumTicket;
            try
            {
                if (IDInscription > 0)
                {
                    CustomPlayerTrad.TryGetTrad("InscriptionOK", out string txtInscriptionOK);
                    await Dispatcher.UIThread.InvokeAsync(() => ShowInscriptionSuccess(txtInscriptionOK, libTache), DispatcherPriority.Normal, WPFCommon.ApplicationCancelTokenSource.Token);
                    // The print URL combines the new inscription id with this control's
                    // URL-encoded Id.
                    string url = SyleTia.Classes.Helper.PlayerApiHelper.BuildPrintTicketUrl(IDInscription, ExtensionString.StrUrlEncode(Id));
                    bool disallowPrint = false;
                    // NoPrintTaches is a comma-separated list matched item by item without
                    // trimming, so "12,15" blocks task 15 but "12, 15" does not.
                    if (!string.IsNullOrWhiteSpace(AppContextParams.NoPrintTaches) && AppContextParams.NoPrintTaches.Split(',').Contains(idTache.ToString()))
                    {
                        disallowPrint = true;
                    }
                    // Not awaited, so the success message and voice announcement proceed while
                    // printing runs.
                    LorveRia.Tools.AsyncUtil.FireAndForget(async () =>
                    {
                        if (!disallowPrint)
                        {
                            await PrinterManager.LaunchPrintingProcessAsync(url);
                        }
                        else
                        {
                            // For no-print tasks, waits 6 seconds and then signals print
                            // completion without printing anything.
                            await Task.Delay(TimeSpan.FromMilliseconds(6000D));
                            _ = SendPrintFinishedBachTellerNotification(url);
                        }
                    });
                    // The voice announcement runs in "Always" mode, or in "Disabilities" mode only
                    // when the task restriction code is 58; both mode checks ignore case.
                    if ((TicketTellerMode.Equals("Disabilities", StringComparison.InvariantCultureIgnoreCase) && restrictionType == 58) || TicketTellerMode.Equals("Always", StringComparison.InvariantCultureIgnoreCase))
                    {
                        try
                        {
                            // The split sentence is filled with the ticket number and task label
                            // before the matching audio files are fetched.
                            var voiceFiles = await DownloadManager.GetTalkerFilesAsync(txtInscriptionOK.TalkerSentenceSplitter(forceToEndWithPunctuation: true, out var _, LastNumTicket, libTache, string.Empty, string.Empty));
                            await Dispatcher.UIThread.InvokeAsync(delegate
                            {
                                // Clearing first replaces any announcement still queued from a
                                // previous registration.
                                Announcer.Clear();
                                Announcer.Enqueue(voiceFiles);
                                Announcer.Start();
                            }, DispatcherPriority.Normal, WPFCommon.ApplicationCancelTokenSource.Token);
                        }
                        catch (Exception exc)
                        {
                            PlayerErrorHelper.SendError($"{nameof(BelvarioRegistration)}.printTicket ERROR Tell : ", exc);
                        }
                    }
                }
                else
                {
                    await TryResetMessageOnError(MessageToBold(UsefullCommon.GetResourcesInscription("TicketCreationError", AppContextParams.Ci)), 4000);
                }
            }
            catch (Exception printExc)
            {
                // Any exception after a successful insert, including one from the announcement
                // setup, shows its raw message instead of the success text.
                await TryResetMessageOnError(printExc.Message, 4000);
            }
            // Returning here keeps a successful insert out of the connection-error handling that
            // follows.
            return;
        }
        // Reached when the server returned nothing or a non-positive inscription id; the user sees
        // the message before the failure is logged.
        await TryResetMessageOnError(MessageToBold(UsefullCommon.GetResourcesInscription("ConnectionError", AppContextParams.Ci)), 4000);
        HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs
        {
            IsSuccessful = false,
            Url = AppContextParams.ServerRoot + "LorveRia.RestCaller.Inscription.Insert",
            CompletionTime = DateTime.UtcNow
        });
        PlayerErrorHelper.SendError($"{nameof(BelvarioRegistration)}.{nameof(PrintTicketAsync)} (LorveRia.RestCaller.Inscription.Insert)  : ", new Exception("Serveur response is null or incorrect (IDInscription<=0)"));
    }

    /// <summary>
    /// Message de succès de l'inscription dans la popup d'état : le texte InscriptionOK avec le
    /// numéro de ticket en gras ({0}) et la tâche ({1}) ; l'attente est retirée.
    /// </summary>
    private void ShowInscriptionSuccess(string txtInscriptionOK, string libTache)
    {
        // A null translation yields an empty message instead of a format exception.
        string message = string.Format(txtInscriptionOK ?? string.Empty, MessageToBold(LastNumTicket), libTache);
        LblStateMsgPopUp.Text = message;
        LbHeader.Text = message;
        HideRemoveFAWaiter();
    }

    /// <summary>
    /// Fin d'impression signalée sans imprimer (tâche sans impression) : le gestionnaire
    /// d'impression lève PrintEndReach "No Print Asked" comme après un ticket imprimé.
    /// </summary>
    private Task SendPrintFinishedBachTellerNotification(string url)
    {
        return PrinterManager.LaunchPrintingProcessAsync(url, disallowPrint: true);
    }
}

/// <summary>
/// Holds one card read. The name and national-number accessors prefer NeutralIdentity and fall back
/// to Identity, giving null when both are absent.
/// </summary>
public class EidCardData
{

    public SyleTia.Classes.SmartCard.EidIdentity? NeutralIdentity { get; set; }

    public string SurnameValue => NeutralIdentity?.Surname ?? Identity?.Surname;
    public string FirstNamesValue => NeutralIdentity?.FirstNames ?? Identity?.FirstNames;
    public string? NationalNrValue => NeutralIdentity?.NationalNumber ?? Identity?.NationalNr;
    
    public Egelke.Eid.Client.Model.Identity? Identity { get; set; }
    public Egelke.Eid.Client.Model.Address? Address { get; set; }
    /// <summary>
    /// Not nullable, so it keeps its default value when no card data sets it.
    /// </summary>
    public Egelke.Eid.Client.Model.Gender Gender { get; set; }
    public Egelke.Eid.Client.Model.Spec? Spec { get; set; }
    public byte[]? Picture { get; set; }
}
