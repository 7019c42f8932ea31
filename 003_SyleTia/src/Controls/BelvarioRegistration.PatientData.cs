using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Notifications;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using HtmlAgilityPack;
using log4net;
using LorveRia.Controller;
using LorsaRo.DTO.Inscription;
using LorsaRo.DTO.Vitale;
using LorsaRo.Enums;
using SyleTia.Classes;
using SyleTia.Classes.Diagnostics;
using SyleTia.Classes.Extensions;
using SyleTia.Controls.UI;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using System.Text.Json;
using System.Transactions;
using System.Windows;
using static System.Net.Mime.MediaTypeNames;
using Image = Avalonia.Controls.Image;
using SyleTia.VirtualKeyboard.Controls;
using Point = Avalonia.Point;

namespace SyleTia.Controls
{
    // Left out of the build (see README): AskForPatientData calls members that exist nowhere
    // in the project, and nothing calls it.
    public partial class BelvarioRegistration
    {
        /// <summary>
        /// Gathers patient identity by card, lookup or prompt, requests a ticket, then prints it
        /// and plays the voice script. Any exception is shown in a message box, not rethrown.
        /// </summary>
        public async Task AskForPatientData(DataRow dr, string Prenom, string Nom, string RefExterne, string DataToParseIfNeeded, string txtInscriptionOK)
        {
            var vitaleNom = "";
            var vitalePrenom = "";
            var vitaleRefExterne = "";
            var vitalePrompt = new LorsaRo.DTO.Inscription.PromptElm
                {
                    TypeInput = LorsaRo.Enums.TicketingPromptElement.InputType.DropDownList.ToString(),
                    FieldName = "Nom+Prenom+Nir",
                    ListElm = null
                };
            string _lbHeaderSavedText = LbHeader.Text;

            try
            {

                string infos;

                ShowPleaseWaitFeedback();

                bool hasCustomPrompt = AppContextParams.PromptCustomFieldsHasValue();
                if (hasCustomPrompt)
                {
                    // With custom fields, `infos` is the pipe-joined identity. It is never blank,
                    // so the card and lookup branches are skipped.
                    infos = Prenom + "|" + Nom + "|" + RefExterne;
                }
                else
                {
                    // Reset the prompt container
                    infos = DataToParseIfNeeded;
                    // Identity that is already known overrides the text to parse.
                    if ((Prenom + Nom + RefExterne).Length > 0)
                    {
                        if (AppContextParams.PromptElmsData == null)
                            AppContextParams.PromptElmsData = new List<PromptElm>();

                        infos = Prenom + "|" + Nom + "|" + RefExterne;
                        // When the external reference is optional and missing, the required info
                        // tag is switched to its optional form.
                        if (!AppContextParams.Ci.ExterneReferenceIsRequired && string.IsNullOrWhiteSpace(RefExterne))
                            infos = infos.Replace("<prompt>[INFO]</prompt>", "<prompt>[INFOOPTIONNAL]</prompt>");
                    }
                }

                // No customized valid prompt/prompt identity
                if (string.IsNullOrWhiteSpace(infos))
                {
                    // When a card reading is used, the vitale element becomes a text box so that
                    // it can be prefilled and edited.
                    if (AppContextParams.DoubleVitale && DTChangeInstThirdPartRadio.IsTiersPayantExist)
                    {
                        vitalePrompt.TypeInput = LorsaRo.Enums.TicketingPromptElement.InputType.TextBox.ToString();
                        var vitaleData = await ckr(); // demande les infos patient via carte eID, ou DMP ou carte vitale. si aucun c donc saisi manuelle
                        if (vitaleData?.T_AsnIdentBenef?.NomUsuel != null)
                            vitaleNom = vitaleData?.T_AsnIdentBenef?.NomUsuel;
                        if (vitaleData?.T_AsnIdentBenef?.PrenomUsuel != null)
                            vitalePrenom = vitaleData?.T_AsnIdentBenef?.PrenomUsuel;
                        if (vitaleData?.T_AsnIdentBenef?.Nir != null)
                            vitaleRefExterne = vitaleData?.T_AsnIdentBenef?.Nir;
                    }
                    else if (AppContextParams.IsEacaceTokenEnabled)
                    {
                        // A. Query via TeleService API
                        var beneficiaries = await TeleService.EnceApi.GetPatientQueryAsync(vitalePrompt.FieldName);

                        // B. If there are query results
                        if (beneficiaries?.Ok == true && beneficiaries.RsData?.T_AsnBeneficiaire?.Count > 0)
                        {
                            vitalePrompt.TypeInput = LorsaRo.Enums.TicketingPromptElement.InputType.DropDownList.ToString();
                            vitalePrompt.ListElm = JsonSerializer.Serialize(beneficiaries.RsData.T_AsnBeneficiaire);
                        }
                        else // search not found => fallback to EidReader
                        {
                            vitalePrompt.TypeInput = LorsaRo.Enums.TicketingPromptElement.InputType.TextBox.ToString();

                            var vitaleData = await ckr(); // demande les infos patient via carte eID, ou DMP ou carte vitale. si aucun c donc saisi manuelle
                            if (vitaleData?.T_AsnIdentBenef?.NomUsuel != null)
                                vitaleNom = vitaleData?.T_AsnIdentBenef?.NomUsuel;
                            if (vitaleData?.T_AsnIdentBenef?.PrenomUsuel != null)
                                vitalePrenom = vitaleData?.T_AsnIdentBenef?.PrenomUsuel;
                            if (vitaleData?.T_AsnIdentBenef?.Nir != null)
                                vitaleRefExterne = vitaleData?.T_AsnIdentBenef?.Nir;

                        }
                    }
                    else
                    {
                        var vitaleDataglob = await ckr(); // demande les infos patient via carte eID, ou DMP ou carte vitale. si aucun c donc saisi manuelle
                        if (vitaleDataglob?.T_AsnIdentBenef?.NomUsuel != null)
                            vitaleNom = vitaleDataglob?.T_AsnIdentBenef?.NomUsuel;
                        if (vitaleDataglob?.T_AsnIdentBenef?.PrenomUsuel != null)
                            vitalePrenom = vitaleDataglob?.T_AsnIdentBenef?.PrenomUsuel;
                        if (vitaleDataglob?.T_AsnIdentBenef?.Nir != null)
                            vitaleRefExterne = vitaleDataglob?.T_AsnIdentBenef?.Nir;
                    }
                }

                Tuple<StackPanel, string> tpl = await PromptUser("dynPromptOnLine-", infos, vitaleNom, vitalePrenom, vitaleRefExterne, vitalePrompt);
                // The popup is shown and awaited only when prompt rows exist. Otherwise the
                // inscription goes ahead with `infos` as it stands.
                if (hasCustomPrompt || string.IsNullOrWhiteSpace(infos))
                {
                    // The parsed prompt path also leads here, and PromptUser can return null. That
                    // would fail here, and the failure is reported by the catch.
                    if (tpl.Item1 != null)
                    {
                        ((Panel)GetParent(DtBelvarioMain, "BorderConfirmPopup")).Children.Add(tpl.Item1);

                        SyleTia.Controls.UI.BelvarioOverlay overlay = GetDisplayWindow()?.BelvarioOverlay;
                        if (overlay == null)
                        {
                            if (IsLog.IsDebug)
                                IsLog.LogToCentral("InfoDialog", "AskForPatientData not showing the dialog due to missing BelvarioOverlay", new List<object> { AppContextParams.Myappid, AppContextParams.WindowName });
                            // Without an overlay the method returns early and no ticket is
                            // requested.
                            return;
                        }

                        overlay.Show(BorderConfirmPopup, new Classes.Platform.Overlay.BelvarioOverlayOptions
                        {
                            CloseByOwnerOnly = true,
                            SuppressBackground = true,
                            Taille = Controls.UI.BelvarioOverlay.TailleDeclaree(BorderConfirmPopup)
                        });
                        // The OK handler is added on every call and is never removed. Each run
                        // adds another subscriber to the same button.
                        TaskCompletionSource<bool> alldone = new TaskCompletionSource<bool>();
                        BtnPopupConfConfirmOK.Click += async (_, _) => {

                            // Clean focus before leaving this popup => or it will conflict with next popup's box
                            UnSetFocus();
                            KillPromptKeyboard();
                            overlay.Hide(BorderConfirmPopup);

                            // On restaure le message d'origine.
                            LblStateMsgPopUp.Text = _lbHeaderSavedText;
                            LbHeader.Text = _lbHeaderSavedText;

                            Panel panelContainer = (Panel)GetParent(DtBelvarioMain, "dynPromptOnLine-");
                            if (panelContainer != null)
                                panelContainer.Children.Remove(tpl.Item1);

                            alldone.TrySetResult(true);
                        };

                        // Wait for our tasks to be done
                        await alldone.Task;
                    }
                }

                // So now that we cleaned our prompt, and retrieved an enventual "patient" eidInfo, we should query the API for a new ticket
                CallInsertInscriptionResponse oInscription = await dr.GetDoInscription(VendorNumber, BasketNumber, BelvarioMain, tpl.Item2, vitaleNom, vitalePrenom, vitaleRefExterne); // query the api : should return true !


                if (oInscription?.Success == true)
                {
                    // And we can continue !
                    string libTache = oInscription.RsInscription.GetTaskLib(dr);
                    GestionFin(oInscription.RsInscription, dr); // donc Fin()

                    // write the status bar
                    AfficheLibTacheDansStatusBar(libTache);
                    void syncDialogHeader()
                    {
                        string skielay = String.Format(txtInscriptionOK, "<b>" + LastNumTicket + "</b>", libTache).Replace(".", "." + Environment.NewLine);
                        LblStateMsgPopUp.Text = skielay;
                        LbHeader.Text = skielay;
                    }
                    // Long-ticket mode adds its code to the print URL. The global flag is always
                    // set one way or the other, so no value carries over from an earlier ticket.
                    string url = AppContextParams.LocalPage + "?ticket=" + oInscription.RsInscription.NumTicket;
                    // Ajout code ticket long
                    if (oInscription.RsInscription.IsTicketTol)
                    {
                        url += "&mode=tol&codeTicketLong=" + oInscription.RsInscription.CodeTicketLong;
                        AppContextParams.FlagPrintingTicketLong = true;
                    }
                    else
                    {
                        AppContextParams.FlagPrintingTicketLong = false;
                    }

                    async Task doPrint(string url, bool disallowPrint = false)
                    {
                        await PrinterManager.LaunchPrintingProcessAsync(url, disallowPrint);

                        // Play End scenario
                        if (dr["voicescript"] != null)
                        {
                            List<string> voiceFiles = scriptVokal(dr["voicescript"].ToString(), url, BelvarioMain);
                            Announcer.Enqueue(voiceFiles);
                            // Announcement playback is not awaited, so printing completes without
                            // waiting for the voice.
                            _ = Announcer.Start(); // <- ignorer volontairement
                        }
                    }

                    // Run side task while printing or playing vocal, while the dialog box is shown
                    Dispatcher.UIThread.Post(syncDialogHeader);
                    await doPrint(url);
                }

            }

            catch (Exception ex)
            {
                _ = MsBox.Avalonia.MessageBoxManager
                    .GetMessageBoxStandard("Patient data entry", ex.Message)
                    .ShowAsync();
            }
        }
    }
}
