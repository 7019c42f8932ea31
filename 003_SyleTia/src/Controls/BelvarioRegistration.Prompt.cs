/*
 * Builds a question form inside the confirmation popup, moves focus between its fields on Enter,
 * and provides helpers for the on-screen keyboard, a "please wait" overlay and waiting until a
 * control is hidden. PromptUser gets its list of fields from custom-field JSON, an HTML tag parse
 * or a regex parse of the infos text. A Vitale prompt can replace the name fields. It then builds
 * one row per field (a label beside a text box, or a patient combo box) and fills them in from
 * Vitale values or a card read. It returns the container together with infos, minus every fragment
 * that became a field. Tb_KeyUp relies on the "_tb___idx_N" text-box names and on each row's Tag
 * holding its PromptElm, both set in PromptUser, to find the next box.
 */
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
    public partial class BelvarioRegistration : BelvarioScrollableElement, IDisposable
    {
        /// <summary>
        /// Returns null when there is nothing to ask; otherwise returns the container, or null if
        /// no element matched a handled input type, together with the remaining infos text. The
        /// container's Tag holds the total height available so callers can size the popup.
        /// </summary>
        private async Task<Tuple<StackPanel, string>> PromptUser(string stackname, string infos, string vitaleNom = "", string vitalePrenom = "", string vitaleRefExterne = "", PromptElm vitalePrompt = null)
        {
            StackPanel _PromptStackPanelContainer = null;
            List<PromptElm> elms;
            // Create the prompt element list

            

            if (!AppContextParams.PromptCustomFieldsHasValue())
            {
                // A "prompttagcmd" marker in infos selects the HTML-tag parser; any other text is
                // parsed with the regex parser.
                if (infos.IndexOf("prompttagcmd") >= 0)
                {
                    elms = PromptElmController.GetByHtmlTag(infos);
                }
                else
                {
                    elms = PromptElmController.GetByRegEx(infos);
                }
            }
            else
            {
                // Custom fields configured in the app context take priority over anything parsed
                // from infos.
                elms = JsonSerializer.Deserialize<List<PromptElm>>(AppContextParams.PromptCustomFields);
            }

            if (vitalePrompt != null)
            {
                if (elms == null)
                    elms = new List<PromptElm>();

                // The Vitale prompt stands in for the three identity fields, so they are removed
                // before it is inserted first; as element 0 it also receives the initial focus if
                // it is a text box.
                elms = elms.Where(f=>f.FieldName != "Name" && f.FieldName != "Surname" && f.FieldName !="InterneRef").ToList();
                elms.Insert(0, vitalePrompt);
            }

                // Exit if no element to prompt for is sent
                if (elms == null || elms.Count == 0)
                return null;

            // We display the space no longer taken by the " Confirm/Cancel", which in our case are nothing/hidden.
            var MaxHeightConfPopup = (!double.IsInfinity(VbPopupConfirmationChoixText.MaxHeight)) ? VbPopupConfirmationChoixText.MaxHeight / 2 : VbPopupConfirmationChoixText.Height / 2;

            // Calculate the max height available for the questions container
            var mxHeightQuestionsContainer = (BorderConfirmPopup.Height * .22) + MaxHeightConfPopup;

            // We use 45% for lables, and 50 % for textboxes or combobox
            double questionlbWidth = BorderConfirmPopup.Width * .45;
            double questiontbWidth = BorderConfirmPopup.Width * .50;
            
            // We start with the height being the whole questions container height
            double questionHeight = mxHeightQuestionsContainer;
            // Row index that feeds every generated control name; it advances for every element,
            // including skipped or unhandled ones, so the numbers can have gaps.
            int idx = 0;

            EidCardData eidInfo = null;
            // The card is read once, and awaited, before any row is built, so every identity field
            // can be filled from the same result.
            if (ShouldHaveEidReader)
                eidInfo = await ReadEidUnifiedAsync();

            // For each element send, show a group of textblblock/textbox
            foreach (var elm in elms)
            {
                if (elm.TypeInput == TicketingPromptElement.InputType.TextBox.ToString())
                {
                    // Ensure the stackpanel container is created
                    if (_PromptStackPanelContainer == null)
                    {
                        // The height is split by the count of all elements, not only the rendered
                        // ones; e.g. 376 / 3 gives about 125 per row.
                        questionHeight = questionHeight / elms.Count;

                        _PromptStackPanelContainer = new StackPanel();
                        _PromptStackPanelContainer.Orientation = Orientation.Vertical;
                        _PromptStackPanelContainer.Name = stackname;
                        _PromptStackPanelContainer.HorizontalAlignment = HorizontalAlignment.Stretch;
                        // Keeps the total questions height on the container for whoever lays it
                        // out later.
                        _PromptStackPanelContainer.Tag = mxHeightQuestionsContainer;
                        _PromptStackPanelContainer.Width = BorderConfirmPopup.Width;

                    }

                    StackPanel sp = new StackPanel();
                    sp.Orientation = Orientation.Horizontal;
                    // The row Tag set just below is how Tb_KeyUp recognises a row when walking up
                    // from a text box.
                    sp.Name = stackname + "_" + idx.ToString();
                    sp.HorizontalAlignment = HorizontalAlignment.Stretch;
                    sp.VerticalAlignment = VerticalAlignment.Stretch;
                    sp.Width = _PromptStackPanelContainer.Width;
                    sp.Margin = new Thickness(1);
                    sp.Tag = elm;

                    var lbl = new SyleTia.Controls.UI.AutoAdjustFontSizeTextBlock();
                    var lblText = PromptElmController.GetDefaultLbl(elm, AppContextParams.Ci);
                    if (elm.Required)
                        lblText += "*";
                    lbl.Text = lblText;
                    ToolTip.SetTip(lbl, elm.FieldName);
                    lbl.Name = stackname + "_lb___idx_" + idx.ToString();
                    lbl.Focusable = false;
                    lbl.Width = (int)questionlbWidth;
                    lbl.TextWrapping = TextWrapping.Wrap;
                    lbl.HorizontalAlignment = HorizontalAlignment.Left;
                    lbl.VerticalAlignment = VerticalAlignment.Center;
                    lbl.Foreground = ButtonStyleFontColor.ToSolidColorBrush();
                    lbl.FontFamily = CssFontFamily;
                    // Rows are at least 32 high. If the row is shorter than the CSS font size, the
                    // font drops to 75% of the row height; e.g. a 30 row gives lbHeight 32, and
                    // with CssFontsize 40 the font becomes (int)(22.5) = 22, before
                    // CalcFontSizeForBox fits it to the label box.
                    int lbHeight = Math.Max(32, (int)(questionHeight * 0.95));
                    double finalFs = lbHeight < CssFontsize ? (int)(questionHeight * .75) : CssFontsize;
                    finalFs = SyleTia.Classes.Helper.FontSizeOptimizerHelper.CalcFontSizeForBox(lblText, CssFontFamily, FontWeight.Normal, finalFs, questionlbWidth, lbHeight, true);
                    lbl.FontSize = finalFs;
                    lbl.Height = lbHeight;
                    // The size was already computed to fit, so the label's own adjustment is
                    // turned off.
                    lbl.OptimizeFontSize = false;


                    (Border border, TextBox tb) = PopupTextBox.Create(
                        (int)questiontbWidth,
                        lbHeight,
                        finalFs,
                        CssFontFamily,
                        name: stackname + "_tb___idx_" + idx.ToString()
                    );

                    border.Name = stackname + "_tbborder_" + idx.ToString();
                    border.HorizontalAlignment = HorizontalAlignment.Right;

                    // Vitale values win over card data; the card fills a field only when the
                    // matching Vitale argument is blank. Name takes the surname, Surname the first
                    // names, InterneRef the national number.
                    if (elm.FieldName == "Name")
                    {
                        if (!string.IsNullOrWhiteSpace(vitaleNom))
                            tb.Text = vitaleNom;
                        else if (eidInfo != null)
                            tb.Text = eidInfo?.SurnameValue;
                    }
                    else if (elm.FieldName == "Surname")
                    {
                        if (!string.IsNullOrWhiteSpace(vitalePrenom))
                            tb.Text = vitalePrenom;
                        else if (eidInfo != null)
                            tb.Text = eidInfo?.FirstNamesValue;
                    }
                    else if (elm.FieldName == "InterneRef")
                    {
                        if (!string.IsNullOrWhiteSpace(vitaleRefExterne))
                            tb.Text = vitaleRefExterne;
                        else if (eidInfo != null)
                            tb.Text = eidInfo?.NationalNrValue;
                    }

                    tb.KeyUp += Tb_KeyUp;

                    // Copied into a local so each focus handler uses its own element's type to
                    // choose the keyboard mode.
                    string promptType = elm.Type;
                    tb.GotFocus += (_, _) =>
                    {
                        bool nativeAvail = SyleTia.Classes.Platform.Keyboard.NativeKeyboardController.IsNativeAvailable;
                        if (UiDiag.Enabled) UiDiag.Log($"[IMEFIX] prompt GotFocus nativeAvailable={nativeAvail}");
                        // When a native keyboard exists the virtual one is neither targeted nor
                        // opened.
                        if (nativeAvail) return;

                        SyleTia.VirtualKeyboard.LogicalKeys.KeyboardManager.SetTarget(tb);
                        // Caret at the end of the text, where a prefilled value is completed.
                        tb.CaretIndex = tb.Text?.Length ?? 0;
                        PromptKeyboard.PlacementTarget = tb;
                        PromptKeyboard.SetMode(SyleTia.Classes.Logic.RegistrationFieldRules.ResolveKeyboardMode(promptType));
                        PromptKeyboard.IsOpen = true;
                    };

                    sp.Children.Add(lbl);
                    sp.Children.Add(border);

                    _PromptStackPanelContainer.Children.Add(sp);

                    // Only the box at index 0 gets focus, so if element 0 is not a text box no box
                    // is focused here.
                    if (idx == 0)
                        tb.Focus();

                    // Removes the consumed fragment so the returned infos keeps only text that did
                    // not become a field.
                    if (!string.IsNullOrWhiteSpace(elm.AllStr) && !string.IsNullOrWhiteSpace(infos))
                        infos = infos.Replace(elm.AllStr, string.Empty);


                }

                // patient dropdown when EacaceToken populated the ListElm
                else if (elm.TypeInput == TicketingPromptElement.InputType.DropDownList.ToString()
                    && elm.FieldName == "Nom+Prenom+Nir"
                    && !string.IsNullOrWhiteSpace(elm.ListElm))
                {
                    // ListElm holds a JSON array of beneficiaries; unparsable JSON is treated the
                    // same as an empty list.
                    List<T_AsnBeneficiaire> ladd = null;
                    try { ladd = JsonSerializer.Deserialize<List<T_AsnBeneficiaire>>(elm.ListElm); }
                    catch { ladd = null; }

                    if (ladd == null || ladd.Count == 0)
                    {
                        // The index is advanced here because continue skips the increment at the
                        // end of the loop.
                        idx++;
                        continue; // Skip if no beneficiaries in the patient dropdown list
                    }

                    if (_PromptStackPanelContainer == null)
                    {
                        // Same per-row split as the text-box branch, taken only by whichever
                        // branch creates the container first.
                        questionHeight = questionHeight / elms.Count;
                        _PromptStackPanelContainer = new StackPanel
                        {
                            Orientation = Orientation.Vertical,
                            Name = stackname,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            Tag = mxHeightQuestionsContainer,
                            Width = BorderConfirmPopup.Width
                        };
                    }

                    var sp = new StackPanel
                    {
                        Orientation = Orientation.Horizontal,
                        Name = stackname + "_" + idx.ToString(),
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Width = _PromptStackPanelContainer.Width,
                        Margin = new Thickness(1),
                        Tag = elm
                    };

                    var lblText = PromptElmController.GetDefaultLbl(elm, AppContextParams.Ci);
                    // Falls back to "Patient" when no default label is defined for this element.
                    if (string.IsNullOrWhiteSpace(lblText)) lblText = "Patient";
                    if (elm.Required) lblText += "*";

                    int lbHeight = Math.Max(32, (int)(questionHeight * 0.95));
                    double finalFs = lbHeight < CssFontsize ? (int)(questionHeight * .75) : CssFontsize;
                    double fs = SyleTia.Classes.Helper.FontSizeOptimizerHelper.CalcFontSizeForBox(
                        lblText, CssFontFamily, FontWeight.Normal, finalFs, questionlbWidth, lbHeight, true);


                    var lbl = new SyleTia.Controls.UI.AutoAdjustFontSizeTextBlock
                    {
                        Text = lblText,
                        Name = stackname + "_lb___idx_" + idx.ToString(),
                        Focusable = false,
                        Width = (int)questionlbWidth,
                        TextWrapping = TextWrapping.Wrap,
                        VerticalAlignment = VerticalAlignment.Center,
                        Foreground = ButtonStyleFontColor.ToSolidColorBrush(),
                        FontFamily = CssFontFamily,
                        FontSize = fs,
                        Height = lbHeight,
                        OptimizeFontSize = false
                    };
                    ToolTip.SetTip(lbl, elm.FieldName);

                    var cb = new ComboBox
                    {
                        Name = stackname + "_vitaledd_" + idx.ToString(),
                        Width = (int)questiontbWidth,
                        Height = lbHeight,
                        MinHeight = lbHeight,
                        FontFamily = CssFontFamily,
                        FontSize = fs,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        ItemTemplate = new FuncDataTemplate<T_AsnBeneficiaire>((b, _) => new TextBlock
                        {
                            Text = b?.Ident == null ? string.Empty : $"{b.Ident.NomUsuel} {b.Ident.PrenomUsuel} ({b.Ident.Nir})",
                            FontSize = fs,
                            FontFamily = CssFontFamily,
                            VerticalAlignment = VerticalAlignment.Center
                        }),

                        ItemsSource = ladd,
                        SelectedIndex = 0 // Set first item selected by default
                    };

                    ToolTip.SetTip(cb, elm.FieldName);

                    sp.Children.Add(lbl);
                    sp.Children.Add(cb);
                    _PromptStackPanelContainer.Children.Add(sp);

                    if(!string.IsNullOrWhiteSpace(elm.AllStr) && !string.IsNullOrWhiteSpace(infos))
                        infos = infos.Replace(elm.AllStr, string.Empty);


                }

                // Every element that reaches here, whether handled or not, consumes an index.
                idx++;
            }

            return new Tuple<StackPanel, string>(_PromptStackPanelContainer, infos);
        }

        /// <summary>
        /// Enter moves focus to the text box with the next index; when there is none, because this
        /// is the last box or the next index is a dropdown or skipped element, Enter confirms the
        /// popup. Other keys are ignored.
        /// </summary>
        private async void Tb_KeyUp(object? sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter)
                return;

            if (sender is TextBox currentBox)
            {
                // extract number from name
                int boxindex;
                var match = currentBox.Name.IndexOf("_tb___idx_");
                // E.g. "prompt_tb___idx_2" yields "2"; a name without the marker yields "", which
                // fails the parse below and leads to confirmation.
                string numStr = match > -1 ? currentBox.Name.Substring(match + "_tb___idx_".Length) : "";

                // obtain parent container
                Panel? parentPanel = null;
                Control? current = currentBox.Parent as Control;
                while (current != null)
                {
                    // The first ancestor panel whose Tag is a PromptElm is the row built in
                    // PromptUser; its parent is the questions container searched next.
                    if (current is Panel panel && panel.Tag is LorsaRo.DTO.Inscription.PromptElm)
                    {
                        parentPanel = panel;
                        break;
                    }
                    current = current.Parent as Control;
                }

                if (int.TryParse(numStr, out boxindex) && parentPanel != null)
                {
                    boxindex++;
                    // The search covers the whole container, so the next box is found even though
                    // it sits in a different row; e.g. index 2 looks for a name ending in
                    // "_tb___idx_3".
                    var nextBox = parentPanel.Parent.FindChildren<TextBox>().FirstOrDefault(x => x.Name.EndsWith("_tb___idx_" + boxindex.ToString(), StringComparison.InvariantCultureIgnoreCase));
                    if (nextBox != null)
                    {
                        SetFocusAndCaret(nextBox);
                        e.Handled = true;
                        return;
                    }
                }
            }

            // default behavior
            await ConfirmChoice(BtnPopupConfConfirmOK);
            e.Handled = true;
        }

        /// <summary>
        /// Does nothing when no keyboard is held; otherwise it closes it, drops the reference and
        /// clears the keyboard target so keys are no longer sent to a prompt box.
        /// </summary>
        private void KillPromptKeyboard()
        {
            if (_promptKeyboard != null)
            {
                _promptKeyboard.IsOpen = false;
                _promptKeyboard = null;
                SyleTia.VirtualKeyboard.LogicalKeys.KeyboardManager.ClearTarget();
            }
        }
        private void SetFocusAndCaret(TextBox? tb)
        {
            if (tb != null)
            {
                // The caret is only moved for a box that is not focused yet or has no valid caret,
                // so a box already being edited keeps its caret where it is.
                if (tb.CaretIndex < 0 || !tb.IsKeyboardFocusWithin)
                {
                    tb.CaretIndex = 0; // pour reset voir défaut affichage du caret qui n'existe pas nécessairement au départ
                    tb.CaretIndex = tb.TextOrEmpty().Length; //set insertion of the "Caret" at the end
                }
            }
            tb.Focus();
        }




        // begins displaying feedback to the user that patient's info are loading...
        private void ShowPleaseWaitFeedback()
        {
            // The current header text is kept in _lbHeaderSavedText before both labels are
            // replaced by the translated "PleaseWait" text.
            _lbHeaderSavedText = LbHeader.Text;
            CustomPlayerTrad.TryGetTrad("PleaseWait", out string PleaseWaitLbl);
            LblStateMsgPopUp.Text = PleaseWaitLbl;
            LbHeader.Text = PleaseWaitLbl;
            DisplayFAWaiter();
            SpBackgroundPopup.IsVisible = false;
            // The state popup is shown on the display window's overlay with CloseByOwnerOnly set
            // and its declared size; nothing happens if there is no window or overlay.
            GetDisplayWindow()?.BelvarioOverlay?.Show(BorderStatePopup, new Classes.Platform.Overlay.BelvarioOverlayOptions
            {
                CloseByOwnerOnly = true,
                Taille = Controls.UI.BelvarioOverlay.TailleDeclaree(BorderStatePopup)
            });
        }





        
        /// <summary>
        /// The task completes with true the first time IsVisible changes to false after the call;
        /// if the element is already hidden, it waits for a later change. It is cancelled when the
        /// element leaves the visual tree or when ct fires. Try-setters keep only the first
        /// outcome.
        /// </summary>
        public Task WhenBecomesHidden(Control element, CancellationToken ct = default)
        {
            // RunContinuationsAsynchronously keeps awaiting code from running inside the
            // property-change or detach handler that completes the task.
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            CancellationTokenRegistration reg = default;

            // Shared by all three outcomes, so once any of them happens both handlers are detached
            // and the token registration is released.
            void cleanup()
            {
                element.PropertyChanged -= onProp;
                element.DetachedFromVisualTree -= onDetached;
                reg.Dispose();
            }



            void onProp(object? sender, AvaloniaPropertyChangedEventArgs e)
            {
                if (e.Property == Avalonia.Visual.IsVisibleProperty && !element.IsVisible)
                {
                    cleanup();
                    tcs.TrySetResult(true);
                }
            }

            void onDetached(object? sender, VisualTreeAttachmentEventArgs e)
            {
                cleanup();
                tcs.TrySetCanceled();
            }

            element.PropertyChanged += onProp;
            element.DetachedFromVisualTree += onDetached;

            // If ct is already cancelled, the callback runs during Register, so the returned task
            // is already cancelled and the handlers are removed.
            reg = ct.Register(() =>
            {
                cleanup();
                tcs.TrySetCanceled();
            });






            return tcs.Task;
        }





    }

}
