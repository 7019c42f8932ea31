/*
 * Drives the confirmation popup of a registration screen: task-filter buttons, confirm and cancel
 * of a selected row, and the prompt fields shown inside the popup. The prompt area always sits at
 * index 2 of SpPopupPanel. ManagerPromptingUser rebuilds it there as a ScrollViewer around the
 * panel returned by PromptUser, and PromptStackPanelContainer, PromptVisibleHeight and
 * GetPopUpPromptedValues all find it at that index. On confirm, ArePopUpCustomFieldsValid reads
 * the fields through GetPopUpPromptedValues. It focuses the first wrong field or extracts name,
 * first name and reference, and only then is the ticket printed. The close, confirm and recovery
 * paths each reset preventDoubleClick, _confirmPopupPending or the overlay and background
 * visibility, in different combinations.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using LorveRia.Controller;
using LorsaRo.DTO.Inscription;
using LorsaRo.DTO.Vitale;
using LorsaRo.Enums;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using SyleTia.Classes;
using SyleTia.Classes.Extensions;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Logic;
using SyleTia.Controls.UI;
using SyleTia.VirtualKeyboard.Controls;

namespace SyleTia.Controls
{
    public partial class BelvarioRegistration : BelvarioScrollableElement, IDisposable
    {
        /// <summary>
        /// Puts the screen back into a usable state after a failed confirm. Each step has its own
        /// try, so one failure cannot skip the others: clicks are re-enabled, the waiter is hidden,
        /// and both the background popup and the window overlay are hidden. It reads the
        /// _spBackgroundPopup field with a null check rather than the SpBackgroundPopup property.
        /// </summary>
        private void RecoverAfterRegistrationError()
        {
            try { preventDoubleClick = false; } catch { /* ignore */ }
            try { HideRemoveFAWaiter(); } catch { /* ignore */ }
            try
            {
                if (_spBackgroundPopup != null)
                {
                    _spBackgroundPopup.IsVisible = false;
                }
            }
            catch { /* ignore */ }
            try
            {
                var window = GetDisplayWindow();
                window?.BelvarioOverlay?.Hide();
            }
            catch { /* ignore */ }
        }

        private async void btnFilterTache_Click(object? sender, RoutedEventArgs e)
        {
            Button? btn = (Button)sender;
            DisplayFAWaiter();
            // The waiter is shown before this check, so the early return has to hide it again.
            if (btn == null)
            {
                HideRemoveFAWaiter();
                return;
            }
            // The page goes back to 0 on every click, even when the filter does not change.
            CurrentPage = 0;
            string? order = Convert.ToString(btn.CommandParameter);
            // A parameter of "3" gives filter 3, and a null or empty parameter gives null, meaning
            // no type filter.
            int? newFiltreType = !string.IsNullOrEmpty(order) ? Convert.ToInt32(order) : null;
            // The buttons are refreshed only when the filter actually changes, and e.Handled is
            // set only in that case.
            if (newFiltreType != FiltreCurrentTypeTache)
            {
                FiltreCurrentTypeTache = newFiltreType;
                await RefreshBtns();
                e.Handled = true;
            }

            HideRemoveFAWaiter();
        }

        /// <summary>
        /// This handler is async void, so an exception from ConfirmChoice would otherwise be lost
        /// and leave the popup and waiter stuck. Here it is logged, and
        /// RecoverAfterRegistrationError restores the UI.
        /// </summary>
        private async void BtnConfirm_Click(object? sender, RoutedEventArgs e)
        {
            try
            {
                Button? btnConfirm = (Button)sender;
                await ConfirmChoice(btnConfirm);
                e.Handled = true;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("BtnConfirm_Click ERROR (validation inscription)", ex);
                RecoverAfterRegistrationError();
            }
        }

        /// <summary>
        /// Does nothing for a null button. Otherwise it validates, closes the popup, and prints the
        /// ticket for the DataRow carried in the button's CommandParameter.
        /// </summary>
        private async Task ConfirmChoice(Button btnConfirm)
        {
            if (btnConfirm == null)
            {
                return;
            }

            // Ordre historique : validation des champs en premier (popup prompt encore visible en cas d'erreur).
            CustomFields222Return customCheckResult = await ArePopUpCustomFieldsValid();
            // On invalid input the popup, keyboard and overlay stay as they are, so the user can
            // correct the field that ArePopUpCustomFieldsValid focused.
            if (!customCheckResult.isValid)
            {
                return;
            }

            // Reads the field and not PromptKeyboard, so confirming never creates a keyboard just
            // to close it.
            if (_promptKeyboard != null)
            {
                _promptKeyboard.IsOpen = false;
            }

            _confirmPopupPending = false;
            SpBackgroundPopup.IsVisible = false;
            var window = GetDisplayWindow();
            window?.BelvarioOverlay?.Hide();

            // The "as" cast yields null when CommandParameter is not a DataRow, and that null is
            // passed on to PrintTicketAsync unchanged.
            var selectedRow = btnConfirm.CommandParameter as DataRow;
            await PrintTicketAsync(
                selectedRow,
                customCheckResult.Nom,
                customCheckResult.Prenom,
                customCheckResult.Refinterne,
                customCheckResult.AdditionalPropToParse);
        }


        /// <summary>
        /// Cancel path: the same hiding steps as a successful confirm, plus re-enabling
        /// preventDoubleClick so another row can be chosen.
        /// </summary>
        private void ClosePopup(object? sender, RoutedEventArgs e)
        {
            Button? btn = (Button)sender;
            _confirmPopupPending = false;
            SpBackgroundPopup.IsVisible = false;
            var window = GetDisplayWindow();
            window?.BelvarioOverlay?.Hide();
            preventDoubleClick = false;
            e.Handled = true;
        }

        #region Prompting
        /// <summary>
        /// Nom exact du <see cref="StackPanel"/> des prompts (aligné sur les noms de TextBox / clavier virtuel).
        /// </summary>
        public string PromptStackName
        {
            get
            {
                // Built once from Name and then cached, so a later change to Name does not change
                // the prompt stack name.
                if (string.IsNullOrEmpty(_promptStackName))
                {
                    _promptStackName = TreeHelper.BuildElementName(Name, "prompt_stack_popup");
                }
                return _promptStackName;
            }
        }

        private StackPanel PromptStackPanelContainer
        {
            get
            {
                // The prompt area is either a ScrollViewer wrapping a StackPanel, as built by
                // ManagerPromptingUser, or a bare StackPanel. Anything else at index 2, or fewer
                // than three children, gives null.
                if (SpPopupPanel.Children.Count > 2)
                {
                    var promptChild = SpPopupPanel.Children[2];
                    if (promptChild is ScrollViewer promptScroll
                        && promptScroll.Content is StackPanel inner)
                    {
                        return inner;
                    }
                    if (promptChild is StackPanel sp)
                    {
                        return sp;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Hauteur du scroll des prompts : on lit / applique directement la Height du ScrollViewer.
        /// </summary>
        public double PromptVisibleHeight
        {
            get
            {
                // Gives NaN when index 2 holds a bare StackPanel or nothing; the setter then
                // silently does nothing.
                if (SpPopupPanel.Children.Count > 2 && SpPopupPanel.Children[2] is ScrollViewer sv)
                {
                    return sv.Height;
                }
                return double.NaN;
            }
            set
            {
                if (SpPopupPanel.Children.Count > 2 && SpPopupPanel.Children[2] is ScrollViewer sv)
                {
                    sv.Height = value;
                }
            }
        }

        /// <summary>
        /// Clavier virtuel des prompts d’inscription.
        /// </summary>
        private FloatingTouchScreenKeyboard PromptKeyboard
        {
            get
            {
                // Created lazily on first access, placed below this control, not focusable and not
                // light-dismissable, and switched to the "Reg" mode.
                if (_promptKeyboard == null)
                {
                    _promptKeyboard = new FloatingTouchScreenKeyboard
                    {
                        Focusable = false,
                        IsOpen = false,
                        Placement = PlacementMode.Bottom,
                        PlacementTarget = this,
                        IsLightDismissEnabled = false,
                    };
                    _promptKeyboard.SetMode("Reg");
                }
                return _promptKeyboard;
            }
        }

        private async Task<CustomFields222Return> ArePopUpCustomFieldsValid()
        {
            // The result starts valid and only turns invalid when anomalies were found.
            var retour = new CustomFields222Return
            {
                isValid = true
            };

            CustomFieldsReturn result = await GetPopUpPromptedValues();
            var typedInputs = result.TypedInputs;
            var anomalies = result.Annomalies;
            var wrongInputs = result.WrongInput;

            // Every anomaly is recorded together with a typed input for the same field, so in
            // practice this test is the same as "anomalies is not empty".
            if (typedInputs != null && typedInputs.Count > 0
                && anomalies != null && anomalies.Count > 0)
            {
                PlayerErrorHelper.WriteLogInfo("ArePopUpCustomFieldsValid anomalie: " + anomalies.First().Value);
                retour.isValid = false;
                // Only the first entry of WrongInput is shown, matched case-insensitively against
                // TextBox names. If that entry names a Vitale ComboBox, no TextBox matches and
                // nothing is focused or coloured.
                if (wrongInputs.Count > 0 && PromptStackPanelContainer != null)
                {
                    TextBox? tbWrongPackField = PromptStackPanelContainer.FindVisualChildren<TextBox>()
                        .Where(n => n.Name.Equals(wrongInputs.First().Value, StringComparison.InvariantCultureIgnoreCase))
                        .FirstOrDefault();
                    if (tbWrongPackField != null)
                    {
                        var promptTb = tbWrongPackField;
                        SetFocusAndCaret(promptTb);
                        PopupTextBox.SetError(promptTb, TBbackColorError);
                    }
                }
            }

            if (retour.isValid)
            {
                // In Vitale mode the beneficiary combo stores the serialized Ident under this key,
                // and its usual names and NIR fill the result. When no beneficiary was selected
                // the stored JSON is "null", which deserializes to null and leaves the fields
                // unset.
                var vitKey = "Nom+Prenom+Nir";
                if (CardManagement.Equals("vitale") && typedInputs.ContainsKey(vitKey))
                {
                    string payload = typedInputs[vitKey];
                    try
                    {
                        // Les prompts sauvegardent l'Ident seul (pas T_AsnBeneficiaire)
                        var ident = JsonSerializer.Deserialize<Ident>(payload, (JsonSerializerOptions)null);
                        if (ident != null)
                        {
                            retour.Nom = ident.NomUsuel;
                            retour.Prenom = ident.PrenomUsuel;
                            retour.Refinterne = ident.Nir;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A deserialization failure is only logged. The result stays valid, with
                        // empty name fields.
                        PlayerErrorHelper.SendError("ArePopUpCustomFieldsValid : dé-sérialisation NamedKeyVitaleInfo échouée — ", ex);
                    }
                }
                else
                {
                    // Without Vitale data, the fixed keys Name, Surname and InterneRef map to Nom,
                    // Prenom and Refinterne, and missing keys leave those fields unset.
                    if (typedInputs.ContainsKey("Name"))
                    {
                        retour.Nom = typedInputs["Name"];
                    }

                    if (typedInputs.ContainsKey("Surname"))
                    {
                        retour.Prenom = typedInputs["Surname"];
                    }

                    if (typedInputs.ContainsKey("InterneRef"))
                    {
                        retour.Refinterne = typedInputs["InterneRef"];
                    }
                }
                // Every typed input is serialized here for the ticket, including the ones already
                // copied into the name fields.
                retour.AdditionalPropToParse = InscriptionUserPromptController.InputsToSerializedJson(typedInputs!);
            }
            return retour;
        }

        /// <summary>
        /// Replaces the prompt area for a new ticket and returns the ticket infos, possibly
        /// rewritten by PromptUser.
        /// </summary>
        private async Task<string> ManagerPromptingUser(
            string ticketInfos,
            string vitaleNom = "",
            string vitalePrenom = "",
            string vitaleRefExterne = "",
            PromptElm vitalePrompt = null)
        {
            try
            {
                // Cleanup runs only when the current container carries this control's prompt stack
                // name. Before the old area is removed at index 2, its Tb_KeyUp handlers are
                // detached, the keyboard is closed and the text layouts are released.
                if (PromptStackPanelContainer != null && PromptStackPanelContainer.Name == PromptStackName)
                {
                    foreach (var child in PromptStackPanelContainer.FindVisualChildren<TextBox>())
                    {
                        child.KeyUp -= Tb_KeyUp;
                    }

                    if (_promptKeyboard != null)
                    {
                        _promptKeyboard.IsOpen = false;
                    }

                    TextLayoutReleaseHelper.ClearChildrenReleasingText(PromptStackPanelContainer);
                    if (SpPopupPanel.Children.Count > 2)
                    {
                        TextLayoutReleaseHelper.ReleaseTree(SpPopupPanel.Children[2]);
                        SpPopupPanel.Children.RemoveAt(2);
                    }
                }

                var result = await PromptUser(PromptStackName, ticketInfos, vitaleNom, vitalePrenom, vitaleRefExterne, vitalePrompt);
                if (result != null)
                {
                    ticketInfos = result.Item2;
                    var CurrentPromptPanel = result.Item1;
                    if (CurrentPromptPanel != null)
                    {
                        var tagValue = CurrentPromptPanel.Tag;
                        // A double stored in the panel's Tag sets the scroll height; otherwise it
                        // is 22% of the confirm popup. For example, a 500-pixel popup gives a
                        // height of 110.
                        double currentScrollHeight = tagValue is double h ? h : BorderConfirmPopup.Height * 0.22;

                        var scrollViewer = new ScrollViewer
                        {
                            Name = TreeHelper.BuildElementName(Name, "_prompt_scroll"),
                            Content = CurrentPromptPanel,
                            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                            Height = currentScrollHeight,
                            Width = CurrentPromptPanel.Width,
                            HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Stretch,
                        };
                        // The ScrollViewer is inserted at index 2, where PromptStackPanelContainer
                        // and PromptVisibleHeight look for it.
                        SpPopupPanel.Children.Insert(2, scrollViewer);
                    }
                }
            }
            catch (Exception ex)
            {
                // After an error, ticketInfos is returned as it stood when the error happened, so
                // it may already hold PromptUser's value.
                PlayerErrorHelper.SendError("BelvarioRegistration.ManagerPromptingUser ERROR  : ", ex);
            }

            return ticketInfos;
        }

        /// <summary>
        /// Collects the prompt values into three maps keyed by field name: typed text, anomaly
        /// messages, and the control name to focus for each anomaly. When the prompt container is
        /// missing or foreign, all three maps come back empty.
        /// </summary>
        private async Task<CustomFieldsReturn> GetPopUpPromptedValues()
        {
            var result = new CustomFieldsReturn
            {
                Annomalies = new Dictionary<string, string>(),
                TypedInputs = new Dictionary<string, string>(),
                WrongInput = new Dictionary<string, string>(),
            };


            if (PromptStackPanelContainer != null && PromptStackPanelContainer.Name == PromptStackName)
            {
                // Parcourir les TextBox
                var allTextBox = PromptStackPanelContainer.FindVisualChildren<TextBox>();
                foreach (var textBox in allTextBox)
                {
                    PromptElm? prompt = null;
                    Control? parent = textBox.Parent as Control;

                    // Climbs the visual parents up to the nearest control whose Tag is a
                    // PromptElm. TextBoxes with no such ancestor are ignored.
                    while (parent != null)
                    {
                        if (parent is { Tag: PromptElm promptElm })
                        {
                            prompt = promptElm;
                            break;
                        }
                        parent = parent.Parent as Control;
                    }

                    if (prompt != null)
                    {
                        // Password-type fields are neither validated nor collected.
                        if (prompt.TypeInput != TicketingPromptElement.InputType.Password.ToString())
                        {
                            // The matching label name is found by swapping the marker, so
                            // "a_tb___idx_2" becomes "a_lb___idx_2".
                            var existingTextBlock_name = textBox.Name.Replace("_tb___idx_", "_lb___idx_");

                            textBox.VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center;
                            textBox.VerticalContentAlignment = global::Avalonia.Layout.VerticalAlignment.Center;

                            var textBlock = PromptStackPanelContainer.FindChildByName<TextBlock>(existingTextBlock_name);

                            // Uses the site country when it is set, and otherwise falls back to
                            // the account country.
                            string siteCountry = !string.IsNullOrWhiteSpace(SettingsHelper.AppSettings.SiteCountry)
                                ? SettingsHelper.AppSettings.SiteCountry!
                                : SettingsHelper.AppSettings.CompteCountry!;

                            var cellText = textBox.TextOrEmpty();
                            var fieldRules = RegistrationFieldRules.Validate(prompt, cellText, siteCountry);
                            if (fieldRules.MissingRequired)
                            {
                                result.Annomalies.Add(prompt.FieldName, $"{prompt.GetDefaultLbl(AppContextParams.Ci)} {SyleTia.Resources.Resources.Requis}");
                                result.WrongInput.Add(prompt.FieldName, textBox.Name);
                            }
                            // A field already flagged as missing keeps its "required" message, and
                            // the phone error is added only for fields not yet flagged.
                            if (fieldRules.InvalidPhone)
                            {
                                if (!result.Annomalies.TryGetValue(prompt.FieldName, out _))
                                {
                                    result.Annomalies.Add(prompt.FieldName, $"{prompt.GetDefaultLbl(AppContextParams.Ci)} {SyleTia.Resources.Resources.Invalide}");
                                }
                                if (!result.WrongInput.TryGetValue(prompt.FieldName, out _))
                                {
                                    result.WrongInput.Add(prompt.FieldName, textBox.Name);
                                }
                            }
                            // When several TextBoxes share a field name, the first text read is
                            // the one kept.
                            if (!result.TypedInputs.ContainsKey(prompt.FieldName))
                            {
                                result.TypedInputs.Add(prompt.FieldName, cellText);
                            }
                        }
                    }
                }

                // Parcourir les ComboBox
                foreach (var combo in PromptStackPanelContainer
                             .FindVisualChildren<ComboBox>()
                             .Where(b => b.Name != null && b.Name.IndexOf("_vitaledd_", StringComparison.Ordinal) >= 0))
                {
                    PromptElm? groupPrompt = null;
                    Control? parent = combo.Parent as Control;

                    while (parent != null)
                    {
                        if (parent is { Tag: PromptElm promptElm })
                        {
                            groupPrompt = promptElm;
                            break;
                        }
                        parent = parent.Parent as Control;
                    }

                    if (groupPrompt != null)
                    {
                        Ident? result_vitale_beneficiaire = null;
                        if (combo.SelectedItem is T_AsnBeneficiaire ident_rang)
                        {
                            result_vitale_beneficiaire = ident_rang.Ident;
                        }
                        if (groupPrompt.Required && result_vitale_beneficiaire == null)
                        {
                            result.Annomalies.Add(groupPrompt.FieldName, $"{groupPrompt.GetDefaultLbl(AppContextParams.Ci)} {SyleTia.Resources.Resources.Requis}");
                            result.WrongInput.Add(groupPrompt.FieldName, combo.Name);
                        }
                        // The selected beneficiary's Ident is serialized, or "null" when nothing
                        // is selected. The indexer overwrites, so the last combo for a field wins.
                        result.TypedInputs[groupPrompt.FieldName] = JsonSerializer.Serialize(result_vitale_beneficiaire);
                    }
                }
            }

            return result;
        }
        #endregion
    }
}
