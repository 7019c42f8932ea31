/*
 * Handles a ticket-button click from start to finish. It can read a Vitale card, then either shows
 * a confirmation popup in the display window's overlay or prints the ticket directly, and later
 * clears the message and popup state. It also manages smart-card access through three routes: a
 * process-wide eID reader created on demand under a lock and discarded after a failed read, a
 * per-call native CCID reader, and a short-lived PC/SC reader used as a fallback.
 * preventDoubleClick is set when a registration starts and is cleared in ResetTicketMessage's
 * finally block, so a reset must follow each registration. OnKill detaches handlers, stops the
 * timer and drops UI references, but leaves the static shared reader alive.
 */
using SyleTia.Classes;
using SyleTia.Classes.Extensions;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Platform;
using SyleTia.Classes.Platform.Overlay;
using SyleTia.Classes.Printer;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Data;
using Avalonia.Interactivity;
using HtmlAgilityPack;
using Microsoft.AspNet.SignalR.Client;
using Egelke.Eid.Client;
using LorsaRo.DTO.Vitale;
using SyleTia.Classes.Vitale;
using LorsaRo.DTO.Inscription;
using LorsaRo.Enums;
using SyleTia.Controls.UI;
using Avalonia.Collections;
using LorsaRo.Extensions;
using Avalonia.Media.Imaging;
using Svg.Skia;
using SkiaSharp;
using static SyleTia.Classes.Helper.PlayerErrorHelper;
using NetExtension = LorsaRo.Extensions.ExtensionString;
using SyleTia.Classes.SmartCard;
using LorveRia;

namespace SyleTia.Controls;

public partial class BelvarioRegistration : BelvarioScrollableElement, IDisposable
{
    #region Methodes

    //Validation des confirmations
    private void InitPopupConfirmation()
    {
        // Each popup part is added only if it is missing, so repeated calls never put duplicate
        // children in the panel.
        if (!SpPopupPanel.ContainsExt(VBPopupConfTitle)) SpPopupPanel.Children.Add(VBPopupConfTitle);
        if (!SpPopupPanel.ContainsExt(RtbConfirmationPopupInfos)) SpPopupPanel.Children.Add(RtbConfirmationPopupInfos);
        if (!SpPopupPanel.ContainsExt(VbPopupConfirmationChoixText)) SpPopupPanel.Children.Add(VbPopupConfirmationChoixText);
        if (!SpPopupPanel.ContainsExt(VBPopupConfButtons)) SpPopupPanel.Children.Add(VBPopupConfButtons);
        BorderConfirmPopup.Child = SpPopupPanel;

        // The dimmed background layer is attached once to the current screen's main canvas; with
        // no display window nothing is attached and only the popup border is prepared.
        var display = GetDisplayWindow();
        if (display != null && !display.BelvaLorCurrentScreen.MainCanvas.ContainsExt(SpBackgroundPopup))
            display.BelvaLorCurrentScreen.MainCanvas.Children.Add(SpBackgroundPopup);
    }

    //Inscription
    private async Task RegistrationTicketAsync(Button? btnActif, DataRow rowTicket)
    {
        // Re-entry guard: while a registration is in progress, further clicks return here at once.
        // The flag is cleared only by ResetTicketMessage.
        if (preventDoubleClick) return;
        preventDoubleClick = true;
        // The background and waiter are shown on the UI thread before any card read starts, so the
        // user sees progress during a slow read.
        await Dispatcher.UIThread.InvokeAsync(() =>
        {
            SpBackgroundPopup.IsVisible = true;
            DisplayFAWaiter();
        }, DispatcherPriority.Normal, WPFCommon.ApplicationCancelTokenSource.Token);

        int NbBenef = 0;
        List<T_AsnBeneficiaire> benefs = null;

        string Nom = string.Empty;
        string Prenom = string.Empty;
        string RefExterne = string.Empty;

        PromptElm vitalePrompt = null;
        // The Infos column is HTML-decoded; a DBNull value converts to an empty string, which
        // counts as "no infos" in the IFNECESSARY test below.
        string TicketInfos = WebUtility.HtmlDecode(Convert.ToString(rowTicket["Infos"]));
        // A Vitale read is tried only when card management is exactly "vitale" (case-sensitive)
        // and there is either a native CCID reader or a PC/SC card present.
        if (CardManagement.Equals("vitale") && (SmartCardReaderManager.HasNativeReader || HasCardButNotEidProbablyVitale()))
        {
            var data = await ReadVitaleUnifiedAsync().ConfigureAwait(true);
            benefs = data?.ListBenef?.Beneficiaires;
            // Missing card data or a missing beneficiary list gives 0, which skips both branches
            // and leaves the names empty.
            NbBenef = benefs?.Count ?? 0;
            if (NbBenef == 1)
            {
                // Une seule assurée : tout va bien
                SetInfoVitale(NbBenef, benefs, ref Nom, ref Prenom, ref RefExterne);
            }
            else if (NbBenef > 1)
            {
                // Sélectionner l'assuré
                CustomPlayerTrad.TryGetTrad("ChoosePatient", out var choosePatient);
                // With several beneficiaries the whole list is serialized into a list-type prompt
                // so the user can pick one; the names are not filled in here.
                vitalePrompt = new PromptElm() { FieldName = "Nom+Prenom+Nir", FieldLabel = choosePatient, Required = true, TypeInput = TicketingPromptElement.InputType.Liste.ToString(), Type = TicketingPromptElement.DataType.String.ToString(), ListElm = JsonSerializer.Serialize(benefs) };
            }
        }

        var vitalePromptExists = vitalePrompt != null;
        // prompt custom Vitale ou prompt ticketing : il faut au minimum afficher la modale 

        if (vitalePromptExists || AllowSelectionConfirmBox.ToUpper() != "NEVER")
        {
            // && binds tighter than ||, so a Vitale prompt or ALWAYS shows the popup
            // unconditionally, while IFNECESSARY needs ticket infos or custom prompt fields.
            // Example: IFNECESSARY with empty Infos and no custom fields falls through to direct
            // printing.
            if (vitalePromptExists || AllowSelectionConfirmBox.ToUpper() == "ALWAYS" || AllowSelectionConfirmBox.ToUpper() == "IFNECESSARY" && (!string.IsNullOrWhiteSpace(TicketInfos) || AppContextParams.PromptCustomFieldsHasValue()))
            {
                // The lambda is async void inside an Action, so the outer await returns once the
                // lambda reaches its first await, not when the popup is fully set up.
                await Dispatcher.UIThread.InvokeAsync(new Action(async () =>
                {
                    // The popup title comes from the clicked button: its TextBlock content
                    // directly, or the first TextBlock found inside a StackPanel content.
                    if (btnActif?.Content is TextBlock content)
                        ((Label)VBPopupConfTitle.Child!).Content = content.Text;
                    else if (btnActif?.Content is StackPanel stack)
                    {
                        var firstTextBlock = stack.FindChildren<TextBlock>().FirstOrDefault();
                        if (firstTextBlock != null)
                            ((Label)VBPopupConfTitle.Child!).Content = firstTextBlock.Text;
                    }
                    CustomPlayerTrad.TryGetTrad("ConfirmChoix", out string confirmChoix);
                    ((AutoAdjustFontSizeTextBlock)VbPopupConfirmationChoixText.Child!).Text = string.Format(confirmChoix, ((Label)VBPopupConfTitle.Child!).Content, string.Empty);
                    // The ticket's DataRow moves from the clicked button to the confirm button, so
                    // the confirmation handler knows which ticket to print.
                    BtnPopupConfConfirmOK.CommandParameter = btnActif.CommandParameter;

                    // The current HTML is kept so that, after prompting, the font size and content
                    // are reapplied only when the infos actually changed.
                    var htmlct = RtbConfirmationPopupInfos.Html;

                    // The prompting step can rewrite the ticket infos and receives the Vitale
                    // identity, or the beneficiary-choice prompt when there are several
                    // beneficiaries.
                    TicketInfos = await ManagerPromptingUser(TicketInfos, Nom, Prenom, RefExterne, vitalePrompt);
                    // Prompt custom fields reçu du service ou Vitale
                    if (PromptStackPanelContainer != null)
                    {
                        // When prompt fields are shown, the confirmation sentence is hidden and
                        // the infos area is limited to PromptVisibleHeight.
                        VbPopupConfirmationChoixText.IsVisible = false;
                        RtbConfirmationPopupInfos.Height = PromptVisibleHeight;
                        RtbConfirmationPopupInfos.MaxHeight = PromptVisibleHeight;
                        
                        // With no infos left, the infos area collapses to zero height and its
                        // space goes to the prompts. Example: a PromptVisibleHeight of 200 becomes
                        // 400, and the prompt container is centred.
                        if (string.IsNullOrWhiteSpace(TicketInfos))
                        {
                            RtbConfirmationPopupInfos.Height = 0;
                            RtbConfirmationPopupInfos.MaxHeight = 0;
                            PromptVisibleHeight *= 2;
                            PromptStackPanelContainer.VerticalAlignment=global::Avalonia.Layout.VerticalAlignment.Center;

                        }
                    }

                    // Rtb en readonly ne se refreh pas correctement 
                    if (htmlct != TicketInfos)
                        RtbConfirmationPopupInfos.FontSize = CssFontsize.FontSizeAdjust();


                    // The closed-event subscription and the pending flag are set before Show, so a
                    // close that happens right away is still observed.
                    SubscribeOverlayClosed();
                    _confirmPopupPending = true;
                    // The overlay is sized from the border's declared size; without a display
                    // window or overlay nothing is shown, but the waiter is still hidden.
                    GetDisplayWindow()?.BelvarioOverlay?.Show(BorderConfirmPopup, new BelvarioOverlayOptions()
                    {
                        CloseByOwnerOnly = true,
                        Taille = UI.BelvarioOverlay.TailleDeclaree(BorderConfirmPopup)
                    });

                    // Trailing break tags are stripped before the HTML is assigned, which also
                    // forces the labels and text blocks to render again.
                    if (htmlct != TicketInfos)
                        // Fix Rerendering pour les labels et les textblocks
                        RtbConfirmationPopupInfos.Html = TicketInfos.Trim().TrimEnd("<br />").TrimEnd("<br/>").TrimEnd("<br>");

                    // The waiter is removed only after the popup has been handed to the overlay.
                    HideRemoveFAWaiter();
                }), DispatcherPriority.Normal, WPFCommon.ApplicationCancelTokenSource.Token);
            }
            else
            {
                // Direct print uses the names set earlier; these are empty unless exactly one
                // beneficiary was read.
                await PrintTicketAsync(rowTicket, Nom, Prenom, RefExterne);
            }
        }
        else
        {
            await PrintTicketAsync(rowTicket, Nom, Prenom, RefExterne);
        }
    }

    /// <summary>
    /// Copies the first beneficiary's usual first name, usual last name and NIR into the ref
    /// parameters. If the count is below 1, or the first entry or its Ident is null, the values are
    /// left unchanged. The result is true on every path.
    /// </summary>
    private static bool SetInfoVitale(int nbBenef, List<T_AsnBeneficiaire> listBenef, ref string pNom, ref string pPrenom, ref string pRefExt)
    {
        if (nbBenef >= 1)
        {
            //récup des info du patient
            var beneficiaires = listBenef.FirstOrDefault();
            if (beneficiaires is not null && beneficiaires.Ident is not null)
            {
                pPrenom = beneficiaires.Ident.PrenomUsuel;
                pNom = beneficiaires.Ident.NomUsuel;                
                pRefExt = beneficiaires.Ident.Nir;
            }

        }
        return true;
    }

    #endregion

    #region Privates

    //A la vérification des inscriptions
    private async Task TryResetMessageOnError(string message, int delayinms = 4000)
    {
        // Shows the message in both the popup label and the header, waits delayinms (default 4000
        // ms), then resets on the UI thread. A cancellation during the delay throws
        // OperationCanceledException, which is swallowed, so the reset is skipped.
        try
        {
            if (!string.IsNullOrWhiteSpace(message))
            {
                await Dispatcher.UIThread.InvokeAsync(() =>
                {
                    LblStateMsgPopUp.Text = message;
                    LbHeader.Text = message;
                }, DispatcherPriority.Normal, WPFCommon.ApplicationCancelTokenSource.Token);
            }

            // ConfigureAwait(false) lets the continuation run off the UI thread, which is why the
            // reset goes back through the dispatcher.
            await Task.Delay(delayinms, WPFCommon.ApplicationCancelTokenSource.Token).ConfigureAwait(false);

            // UI — annulée par le Token
            await Dispatcher.UIThread.InvokeAsync(async () =>
            {
                // Cancellation is checked again because the token can be cancelled between the
                // delay ending and this callback running.
                if (!WPFCommon.ApplicationCancelTokenSource.IsCancellationRequested)
                {
                    await ResetTicketMessage();
                }
            }, DispatcherPriority.Normal, WPFCommon.ApplicationCancelTokenSource.Token);

        }
        catch (OperationCanceledException)
        {
            // Arrêt normal (désactivation/stop) : ne pas loguer
        }
        catch (Exception e)
        {
            PlayerErrorHelper.SendError("izyregistration.TryResetMessageOnError CATCHED", e);
        }
    }

    /// <summary>
    /// Undoes the registration UI: it hides the overlay, the background and the waiter, clears the
    /// message, restores the header and drops any task-type filter. The finally block releases the
    /// double-click guard even if a step throws.
    /// </summary>
    private async Task ResetTicketMessage()
    {
        try
        {
            GetDisplayWindow()?.BelvarioOverlay?.Hide();
            if (SpBackgroundPopup != null && SpBackgroundPopup.IsVisible)
                SpBackgroundPopup.IsVisible = false;
            HideRemoveFAWaiter();

            LblStateMsgPopUp.Text = string.Empty;

            // The saved header text is restored only when it is non-empty; otherwise the header
            // keeps the error message.
            if (!string.IsNullOrEmpty(_lbHeaderSavedText))
                LbHeader.Text = _lbHeaderSavedText;

            // The buttons are rebuilt only when a filter was active, because clearing the filter
            // changes which tasks are listed.
            if (FiltreCurrentTypeTache != null)
            {
                FiltreCurrentTypeTache = null;
                await RefreshBtns();
            }
        }
        catch (Exception e)
        {
            PlayerErrorHelper.SendError("izyregistration.ResetTicketMessage CATCHED", e);
        }
        finally
        {
            preventDoubleClick = false;
        }
    }

    //Mise en forme des styles et couleur
    private LinearGradientBrush BuildButtonGradient() => BuildButtonGradient(ButtonStyleColor, ButtonTacheLighterColor);

    /// <summary>
    /// Builds a vertical gradient from relative point (0,0) to (0,1), with the top colour at offset
    /// 0 and the bottom colour at offset 1.
    /// </summary>
    private LinearGradientBrush BuildButtonGradient(System.Drawing.Color top, System.Drawing.Color bottom)
    {
        var brush = new LinearGradientBrush
        {
            StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative),
            EndPoint = new RelativePoint(0, 1, RelativeUnit.Relative)
        };
        brush.GradientStops.Add(new GradientStop(top.ToMediaColor(), 0));
        brush.GradientStops.Add(new GradientStop(bottom.ToMediaColor(), 1));
        return brush;
    }

    /// <summary>
    /// Walks the controls recursively, descending into nested panels. Removing a handler that was
    /// never attached has no effect on a C# event, so every known handler can be removed from every
    /// button.
    /// </summary>
    private void UnsubscribeKnownClicks(global::Avalonia.Controls.Controls? children)
    {
        if (children == null)
            return;  // Sortie immédiate

        foreach (var child in children)
        {
            if (child is Button btn)
            {
                btn.Click -= btnUp_Click;
                btn.Click -= btnDown_Click;
                btn.Click -= btnPrev_Click;
                btn.Click -= btnNext_Click;
                btn.Click -= btnTache_Click;
                btn.Click -= btnFilterTache_Click;
            }

            if (child is Panel innerPanel)
                UnsubscribeKnownClicks(innerPanel.Children);
        }
    }

    /// <summary>
    /// Déréférence tous les contrôles UI possédés par ce service. Garde les statics
    /// (_sharedEidReaders, SmartCardReaderManager.CurrentReader).
    /// </summary>
    protected override void OnKill()
    {
        // The overlay subscription is dropped first and the pending flag cleared, so a late close
        // event does not act on a component being torn down.
        if (_subscribedOverlay != null) { _subscribedOverlay.ContentClosed -= OnOverlayContentClosed; _subscribedOverlay = null; }
        _confirmPopupPending = false;
        var display = GetDisplayWindow();

        Loaded -= BelvarioRegistration_Loaded;
        if (_lv_registration != null)
            UnsubscribeKnownClicks(_lv_registration.Children);
        if (_spFiltre != null)
            UnsubscribeKnownClicks(_spFiltre.Children);
        if (_stButonUPDOWN != null)
            UnsubscribeKnownClicks(_stButonUPDOWN.Children);

        // Cached task buttons are unhooked and their text layouts released before the cache is
        // emptied.
        foreach (var entry in _taskBtnCache.Values)
        {
            entry.Btn.Click -= btnTache_Click;
            TextLayoutReleaseHelper.ReleaseTree(entry.Root);
        }
        _taskBtnCache.Clear();

        // The timer is stopped and unhooked so no refresh tick runs after teardown.
        if (_TimerRegistration != null)
        {
            _TimerRegistration.Stop();
            _TimerRegistration.Tick -= RefreshContentAsync;
            _TimerRegistration = null;
        }
        _drawGuard.Reset();

        // Détruit la WebView d'impression persistante et détache l'évènement de fin d'impression.
        if (_printerManager != null)
        {
            // The print-end handler is detached before the persistent print WebView is destroyed.
            _printerManager.PrintEndReach -= _printerManager_PrintEndReach;
            _printerManager.DestroyWebView();
        }

        _spPopupPanel = null;
        // The background is removed from the canvas only when a display exists and the canvas
        // still holds it.
        if (_spBackgroundPopup != null && display is not null && display.BelvaLorCurrentScreen.MainCanvas.ContainsExt(_spBackgroundPopup))
            display.BelvaLorCurrentScreen.MainCanvas.Children.RemoveUIElementMB(_spBackgroundPopup);
        _spBackgroundPopup = null;
        _lblStateMsgPopup = null;
        _vbPopupConfTitle = null;
        _trbConfirmationPopupInfos = null;
        _vbPopupConfirmationChoixText = null;
        _vbPopupButtonConfirm = null;
        // Click handlers are removed while the button references still exist; once a field is
        // nulled, the button can no longer be reached to unhook it.
        if (_btnPopupConfirm != null) _btnPopupConfirm.Click -= BtnConfirm_Click;
        _btnPopupConfirm = null;
        if (_btnPopupCancel != null) _btnPopupCancel.Click -= ClosePopup;
        _btnPopupCancel = null;
        _borderConfirmPopup = null;
        if (_spFiltre != null) _spFiltre.ClearChildrenReleasingText();
        _spFiltre = null;
        _announcer?.Dispose();
        _announcer = null;
        _borderStatePopup = null;
        display?.BelvarioOverlay?.Hide();
        if (_stButonUPDOWN != null) _stButonUPDOWN.ClearChildrenReleasingText();
        _stButonUPDOWN = null;
        _dtListTache?.Dispose();
        _dtListTache = null;
        _dtListTypeTache?.Dispose();
        _dtListTypeTache = null;
        if (_spContent != null) _spContent.ClearChildrenReleasingText();
        _spContent = null;
        _spButtons = null;
        _scrollButtonsTaskContainer = null;
        _header = null;
        _lbHeader = null;
        HideRemoveFAWaiter();
        _fa_waiterRegistration = null;
        // For eID this only releases this instance's reference; the process-wide reader stays for
        // other instances.
        KillEidReader();
        KillPromptKeyboard();
        if (_lv_registration != null) _lv_registration.ClearChildrenReleasingText();
        _lv_registration = null;
    }


    // A-AVA-208 : Readers partagé à l'échelle du process et protégé par un verrou.
    private static Egelke.Eid.Client.Readers? _sharedEidReaders;
    /// <summary>
    /// Guards both the creation and the replacement of the shared reader.
    /// </summary>
    private static readonly object _sharedEidReadersLock = new();

    // Création à la demande de l'instance partagée du process.
    private static Egelke.Eid.Client.Readers GetSharedEidReaders()
    {
        // Lazy creation under the lock means concurrent callers receive the same instance, and
        // only one is ever built at a time.
        lock (_sharedEidReadersLock)
        {
            if (_sharedEidReaders == null)
            {
                PlayerErrorHelper.WriteLogInfo("[A-AVA-133] CreateEidReader: construction Egelke.Readers (PC/SC, non-Android) — instance partagée du process (A-AVA-208)");
                _sharedEidReaders = new Egelke.Eid.Client.Readers(Egelke.Eid.Client.ReaderScope.Local);
            }
            return _sharedEidReaders;
        }
    }

    // A-AVA-208 : un échec de lecture invalide l'instance partagée si c'est encore elle.
    private static void InvalidateSharedEidReaders(Egelke.Eid.Client.Readers? failed)
    {
        lock (_sharedEidReadersLock)
        {
            // The shared instance is dropped only if it is still the one that failed. If another
            // caller has already replaced it, nothing is disposed. Disposal happens outside the
            // lock.
            if (failed == null || !ReferenceEquals(failed, _sharedEidReaders))
                return;
            _sharedEidReaders = null;
        }

        try
        {
            failed.Dispose();
        }
        catch (Exception exc)
        {
            PlayerErrorHelper.WriteLogError("[A-AVA-208] libération du lecteur eID partagé en échec", exc);
        }
        PlayerErrorHelper.WriteLogInfo("[A-AVA-208] lecteur eID partagé abandonné après un échec de lecture ; recréé à la prochaine demande");
    }

    /// <summary>
    /// On the Vitale route, the managed Vitale reader is finished only if it was initialized.
    /// </summary>
    private void KillEidReader()
    {
        // [A-AVA-272] Chemin vitale : libère le lecteur vitale géré.
        if (CardManagement.Equals("vitale") && VitaleReaderManager.Current.IsInitialized)
            VitaleReaderManager.Current.Finir();

        // [A-AVA-208] Chemin eID : on lâche seulement la référence vers l'instance partagée.
        RegistrationEidreaders = null;
    }

    /// <summary>
    /// Opens its own short-lived PC/SC reader list, which the using statement disposes. It returns
    /// false on Android, when no card is listed, or when listing throws.
    /// </summary>
    protected bool HasCardButNotEidProbablyVitale()
    {
        if (OperatingSystem.IsAndroid()) return false;
        try
        {
            using var readers = new Egelke.Eid.Client.Readers(Egelke.Eid.Client.ReaderScope.Local);
            if (readers != null)
            {
                var cards = readers.ListCards();
                foreach (var card in cards)
                    if (card is not EidCard)
                        return true;

                return cards.Count > 0;
            }
        }
        catch (Exception e)
        {
            SendError("HasCardButNotEidProbablyVitale  ERROR", e);
        }

        return false;
    }

    // A-AVA-208 : instance prêtée par le process.
    private void CreateEidReader()
    {
        // Borrows the shared instance instead of creating one. On failure the error is logged and
        // the reference stays null, so the unified read falls back to a throwaway reader.
        if (OperatingSystem.IsAndroid()) return;

        try
        {
            if (RegistrationEidreaders == null)
                RegistrationEidreaders = GetSharedEidReaders();
        }
        catch (Exception exc)
        {
            PlayerErrorHelper.WriteLogError("[A-AVA-208] lecteur eID PC/SC indisponible", exc);
            RegistrationEidreaders = null;
        }
    }

    /// <summary>
    /// Récuperation des données d'une carte d'identité sur un lecteur eid
    /// </summary>
    /// <returns></returns>
    protected EidCardData? ReadEidCard()
    {
        // Any exception drops this instance's reference and invalidates the shared reader, so the
        // next GetSharedEidReaders call builds a fresh one.
        EidCardData? eidcarddata = null;
        try
        {
            // Le lecteur n'est pas créé ici : gestion déjà faite en amont.
            if (RegistrationEidreaders != null)
            {
                using var eidCard = GetCard(RegistrationEidreaders);
                if (eidCard is not null)
                {
                    eidCard.Open(false);
                    eidcarddata = new EidCardData
                    {
                        Address = eidCard.Address,
                        Identity = eidCard.Identity,
                        Picture = eidCard.Picture
                    };
                }
            }
        }
        catch (Exception exc)
        {
            SendError("ReadEidCard   ERROR  ", exc);
            // A-AVA-208 : le lecteur partagé est peut-être à l'origine de l'erreur ;
            // il sera recréé par GetSharedEidReaders à la prochaine demande.
            Egelke.Eid.Client.Readers? failed = RegistrationEidreaders;
            RegistrationEidreaders = null;
            InvalidateSharedEidReaders(failed);
        }
        return eidcarddata;
    }

    protected async Task<EidCardData?> ReadEidCardAsync()
    {
        // Task.Run keeps the blocking PC/SC calls off the calling thread.
        return await Task.Run(() => ReadEidCard());
    }

    /// <summary>
    /// Returns the first listed card that is an EidCard, or null when none is.
    /// </summary>
    private EidCard? GetCard(Egelke.Eid.Client.Readers readers)
    {
        EidCard? eidCard = null;
        foreach (var card in readers.ListCards())
            if (card is EidCard)
            {
                eidCard = (EidCard)card;
                break;
            }
        return eidCard;
    }

    /// <summary>
    /// Uses its own Readers object rather than the shared one, so an error here affects only this
    /// read. Any exception yields null.
    /// </summary>
    private EidCardData? ReadCard()
    {
        if (OperatingSystem.IsAndroid()) return null;

        EidCardData? eidcarddata = null;
        try
        {
            using var readers = new Egelke.Eid.Client.Readers(Egelke.Eid.Client.ReaderScope.Local);
            if (readers != null)
            {
                using var eidCard = GetCard(readers); // On recupère une EID
                if (eidCard is not null)
                {
                    eidCard.Open(false);
                    eidcarddata = new EidCardData
                    {
                        Address = eidCard.Address,
                        Identity = eidCard.Identity,
                        Picture = eidCard.Picture
                    };

                    eidCard.Dispose();
                }
            }

            readers.Dispose();
        }
        catch (Exception exc)
        {
            eidcarddata = null;
            SendError("ReadCard   ERROR", exc);
        }

        return eidcarddata;
    }

    protected async Task<EidCardData?> ReadCardAsync()
    {
        return await Task.Run(() => ReadCard());
    }

    // [A-AVA-178] le résultat est renvoyé à l'appelant.
    protected async Task<EidCardData?> ReadEidViaCcidAsync()
    {
        // [A-AVA-311-6] Pas de lecteur CCID natif → rien à lire.
        if (!SmartCardReaderManager.HasNativeReader)
        {
            return null;
        }

        // Creates a native reader, connects it with the application token, reads the identity and
        // wraps it; a null at any step returns null. The finally block always disconnects and
        // disposes the reader, logging disconnect errors and ignoring dispose errors.
        ISmartCardReader? reader = null;
        try
        {
            reader = SmartCardReaderManager.CreateReader();
            if (reader is null) return null;

            bool connected = await reader.ConnectAsync(WPFCommon.ApplicationCancelTokenSource.Token).ConfigureAwait(false);
            if (!connected || reader.Channel is null) return null;

            var eidReader = new EidReader();
            var identity = await eidReader.ReadIdentityAsync(reader.Channel, WPFCommon.ApplicationCancelTokenSource.Token).ConfigureAwait(false);
            if (identity is null) return null;

            // Only NeutralIdentity is set here, whereas the PC/SC routes fill Address, Identity
            // and Picture.
            return new EidCardData { NeutralIdentity = identity };
        }
        catch (Exception exc)
        {
            SendError("ReadEidViaCcidAsync ERROR", exc);
            return null;
        }
        finally
        {
            if (reader is not null)
            {
                try { await reader.DisconnectAsync().ConfigureAwait(false); }
                catch (Exception exd) { PlayerErrorHelper.WriteLogInfo($"ReadEidViaCcidAsync disconnect: {exd.Message}"); }
                try { reader.Dispose(); } catch { }
            }
        }
    }
    /// <summary>
    /// Priority order: native CCID first, then the borrowed shared PC/SC reader, then a throwaway
    /// PC/SC reader.
    /// </summary>
    protected async Task<EidCardData?> ReadEidUnifiedAsync()
    {
        if (SmartCardReaderManager.HasNativeReader)
        {
            return await ReadEidViaCcidAsync();
        }

        if (RegistrationEidreaders is not null)
        {
            return await ReadEidCardAsync();
        }

        // Safety net
        return await ReadCardAsync();
    }

    /// <summary>
    /// Follows the same connect, read, disconnect and dispose pattern as the eID CCID read, with
    /// Vitale log lines forwarded under a CCID-VITALE prefix.
    /// </summary>
    protected async Task<T_AsnDonneesVitale?> ReadVitaleViaCcidAsync()
    {
        // [A-AVA-311-6] Pas de lecteur CCID natif → rien à lire.
        if (!SmartCardReaderManager.HasNativeReader)
        {
            return null;
        }

        ISmartCardReader? reader = null;
        try
        {
            reader = SmartCardReaderManager.CreateReader();
            if (reader is null) return null;

            bool connected = await reader.ConnectAsync(WPFCommon.ApplicationCancelTokenSource.Token).ConfigureAwait(false);
            if (!connected || reader.Channel is null) return null;

            var vitaleReader = new VitaleReader();
            var data = await vitaleReader.ReadIdentificationAsync(
                reader.Channel,
                WPFCommon.ApplicationCancelTokenSource.Token,
                log: msg => PlayerErrorHelper.WriteLogInfo("[CCID-VITALE] " + msg)).ConfigureAwait(false);

            return data;
        }
        catch (Exception exc)
        {
            SendError("ReadVitaleViaCcidAsync ERROR", exc);
            return null;
        }
        finally
        {
            if (reader is not null)
            {
                try { await reader.DisconnectAsync().ConfigureAwait(false); }
                catch (Exception exd) { PlayerErrorHelper.WriteLogInfo($"ReadVitaleViaCcidAsync disconnect: {exd.Message}"); }
                try { reader.Dispose(); } catch { }
            }
        }
    }

    /// <summary>Lecture Vitale : CCID natif si disponible, sinon gestionnaire Vitale.</summary>
    protected async Task<T_AsnDonneesVitale?> ReadVitaleUnifiedAsync()
    {
        // Without a native reader the read goes through the Vitale reader manager.
        if (SmartCardReaderManager.HasNativeReader)
        {
            return await ReadVitaleViaCcidAsync();
        }
        return await VitaleReaderManager.Current.ReadAsync(0).ConfigureAwait(false);
    }

    private async void btnNext_Click(object sender, RoutedEventArgs e)
    {
        // The page index changes first, and RefreshBtns then redraws the task buttons for that
        // page.
        CurrentPage++;
        await RefreshBtns();
        e.Handled = true;
    }

    private async void btnPrev_Click(object sender, RoutedEventArgs e)
    {
        CurrentPage--;
        await RefreshBtns();
        e.Handled = true;
    }

    private void btnDown_Click(object sender, RoutedEventArgs e)
    {
        // Scrolls the task-button container by one line.
        ScrollButtonsTaskContainer.LineDown();
        e.Handled = true;
    }

    private void btnUp_Click(object sender, RoutedEventArgs e)
    {
        ScrollButtonsTaskContainer.LineUp();
        e.Handled = true;
    }

    /// <summary>
    /// Exceptions are caught because an async void handler has no caller to receive them.
    /// RecoverAfterRegistrationError restores the UI after a card or registration failure.
    /// </summary>
    private async void btnTache_Click(object sender, RoutedEventArgs e)
    {
        // [A-AVA-235] Une exception en `async void` tuerait le process : on la capture ici.
        try
        {
            var currentButton = sender as Button;
            if (currentButton == null) return;
            // The row is null when the button's CommandParameter is not a DataRow.
            var row = currentButton.CommandParameter as DataRow;

            await RegistrationTicketAsync(currentButton, row);
            e.Handled = true;
        }
        catch (Exception exc)
        {
            SendError("btnTache_Click ERROR (lecture carte / inscription)", exc);
            RecoverAfterRegistrationError();
        }
    }

    #endregion
}
