/*
 * Builds the controls for a paged grid of task buttons, the type filter buttons above it and the
 * previous/next paging bar, all from DataRows and the control's style settings. GetLigne lays out
 * one line of RepeatColumns buttons from the current page, asking GetButtonTache for each cell.
 * GetButtonTache either reattaches a visual cached by task id, when its label, image path, colour
 * and size all match, or builds a new bordered button with an optional custom gradient and an
 * image loaded from the image cache or decoded in the background. Paging and filter highlighting
 * depend on CurrentPage, InscriptionPageSize and FiltreCurrentTypeTache, so these must be set
 * before building.
 */
using Avalonia.Controls;
using Avalonia.Media.Imaging;
using Avalonia.Input;
using Avalonia.Data;
using Avalonia.Collections;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Avalonia.Media;
using Avalonia;
using LorveRia;
using SyleTia.Classes;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Extensions;
using SyleTia.Controls.UI;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Styling;
using Avalonia.Media.Immutable;
using Avalonia.Controls.Shapes;
using TypeBtControl = Avalonia.Controls.Primitives.ToggleButton;

namespace SyleTia.Controls
{
    public partial class BelvarioRegistration : BelvarioScrollableElement, IDisposable
    {
        #region ### Task-button reuse cache ###
        // ── Task buttons are cached by task id; a cached entry is reused
        // when every customisation input is unchanged. ──

        /// <summary>Only reuse while the migration flag is on (separate flag).</summary>
        private static bool ButtonReuseEnabled =>
            SettingsHelper.AppSettings?.RegistrationButtonReuse ?? true;
        #endregion


        #region ### Build Buttons ###
        /// <summary>
        /// Builds a bar as wide as this control and buttonsize high, split into two half-width
        /// slots. The previous arrow is hidden on the first page and the next arrow on the last
        /// page; clicks go to btnPrev_Click and btnNext_Click.
        /// </summary>
        private StackPanel GetButtonPagging(int nbElement, string name, double buttonsize)
        {
            StackPanel btnPagginContainer = new StackPanel
            {
                Name = name,
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Width = Width,
                Height = buttonsize,
            };
            // ── Pagging ──
            StackPanel btnPrevContainer = new StackPanel
            {
                Width = Width / 2,
                Name = TreeHelper.BuildElementName(name, "_sp_prev_btn", ""),
                HorizontalAlignment = HorizontalAlignment.Center
            };

            // Simulation du bkg du button 
            Border borderOuterPrevBtn = new Border()
            {
                BorderThickness = new Thickness(1),
                BorderBrush = new SolidColorBrush(ButtonTacheDarkerColor.ToMediaColor(), 1),
                Width = btnPrevContainer.Width / 2,
                MaxHeight = btnPagginContainer.Height * 0.90,
                Background = BuildButtonGradient(),
                Name = TreeHelper.BuildElementName(name, "border_btn__btnLeft_", ""),
            };

            // Build btnPrev
            Button btnPrev = new Button
            {
                Content = GetIconImage("ChevronLeft", ButtonStyleFontColor.ToSolidColorBrush()),
                Background = Brushes.Transparent,
                BorderThickness = new Thickness(0),
                Width = btnPrevContainer.Width / 2,
                MaxHeight = btnPagginContainer.Height * 0.90,
                HorizontalAlignment = HorizontalAlignment.Right,
                Cursor = new Cursor(StandardCursorType.Hand),
                Name = TreeHelper.BuildElementName(name, "_btnLeft", "")
            };
            // The button stays transparent and borderless, so the enclosing Border's gradient and
            // rounded corners are what the user sees.
            btnPrev.Classes.Add("flatBtn");
            btnPrev.Click += btnPrev_Click;

            // Only the Border goes into the slot, which keeps the button drawn as the border's
            // content.
            borderOuterPrevBtn.Child = btnPrev;
            borderOuterPrevBtn.CornerRadius = new CornerRadius(5);

            btnPrevContainer.Children.Add(borderOuterPrevBtn);

            // Hiding the border rather than its container keeps the fixed half-width slot, so the
            // next arrow does not shift left on the first page.
            if (CurrentPage <= 0)
            {
                borderOuterPrevBtn.IsVisible = false;
            }

            StackPanel btnNextContainer = new StackPanel
            {
                Width = Width / 2,
                Name = TreeHelper.BuildElementName(name, "_spNextBtn", ""),
                HorizontalAlignment = HorizontalAlignment.Center
            };

            // Build btnnext
            // Simulation du bkg du button 
            Border borderOuterNextBtn = new Border()
            {
                BorderThickness = new Thickness(1),
                BorderBrush = new SolidColorBrush(ButtonTacheDarkerColor.ToMediaColor(), 1),
                Width = btnNextContainer.Width / 2,
                MaxHeight = btnPagginContainer.Height * 0.90,
                Background = BuildButtonGradient(),
                Name = TreeHelper.BuildElementName(name, "border_btn__btnnext_", ""),
            };

            Button btnNext = new Button
            {
                Content = GetIconImage("ChevronRight", ButtonStyleFontColor.ToSolidColorBrush()),
                Width = btnNextContainer.Width / 2,
                MaxHeight = btnPagginContainer.Height * 0.90,
                Background = Brushes.Transparent,
                BorderThickness = new Thickness(0),
                HorizontalAlignment = HorizontalAlignment.Left,
                Cursor = new Cursor(StandardCursorType.Hand),
                Name = TreeHelper.BuildElementName(name, "btnNext", "")
            };
            btnNext.Classes.Add("flatBtn");
            btnNext.Click += btnNext_Click;

            borderOuterNextBtn.Child = btnNext;
            borderOuterNextBtn.CornerRadius = new CornerRadius(5);

            btnNextContainer.Children.Add(borderOuterNextBtn);



            // check si bouton next doit être visible 
            int nbPages = (int)Math.Ceiling((double)nbElement / (double)InscriptionPageSize) -1;
            // nbPages is the index of the last page, not a count: 25 elements with
            // InscriptionPageSize 10 give ceil(2.5) - 1 = 2, so next is hidden from page 2 on.
            // With 0 elements it is -1, so next is always hidden.
            if (CurrentPage >= nbPages)
            {
                borderOuterNextBtn.IsVisible = false;
            }
            // Previous is added before next, giving left and right slots.
            btnPagginContainer.Children.Add(btnPrevContainer);
            btnPagginContainer.Children.Add(btnNextContainer);
            return btnPagginContainer;
        }

        StackPanel GetLigne(DataRow[] result, int indexLigne, int nbLigne, double buttonheight, double buttonwidth, double containerwidth)
        {
            StackPanel spColContainer = new StackPanel
            {
                Name = TreeHelper.BuildElementName(Name, "btn_col_line_", indexLigne.ToString()),
                Orientation = Orientation.Horizontal,
                Width = containerwidth,
                Height = buttonheight
            };

            int baselementindex = (InscriptionPageSize * CurrentPage);
            for (int i = (indexLigne * RepeatColumns); i < ((indexLigne + 1) * RepeatColumns); i++)
            {
                int elementindex = baselementindex + i;
                if (elementindex < result.Length && elementindex >= 0)
                {
                    // The button gets 90% of the line height truncated to an int, for example 55
                    // becomes 49.
                    StackPanel btnTache = GetButtonTache(result[elementindex], (int)(buttonheight * 0.90), buttonwidth);

                    // The cell width is set here on every call, including for reused cached
                    // panels, so it always follows the current containerwidth.
                    btnTache.Width = containerwidth / RepeatColumns;

                    spColContainer.Children.Add(btnTache);
                }
            }
            return spColContainer;
        }

        /// <summary>
        /// Returns the panel for one task. Its button carries the DataRow as CommandParameter and
        /// raises btnTache_Click. Unchanged tasks reuse the cached visual; otherwise a new one is
        /// built and stored in _taskBtnCache under IDTache.
        /// </summary>
        StackPanel GetButtonTache(DataRow tache, double buttonheight, double buttonwidth)
        {
            // The label is stored HTML-encoded in the row, so it is decoded before display and
            // before the cache comparison.
            string libtache = System.Net.WebUtility.HtmlDecode(tache["Libelle"].ToString());
            string idtache = tache["IDTache"].ToString();

            // The colour and image columns are read only when the feature is allowed and the table
            // has the column. Otherwise the value is an empty string, which also becomes the cache
            // key, so turning a feature off counts as a change.
            string tasktBtnColorVal = AllowChangeBtnCol && tache.Table != null && tache.Table.Columns.Contains("_TaskBtnColrVal") ? Convert.ToString(tache["_TaskBtnColrVal"]) : string.Empty;
            string taskBtnImg = AllowDisplayImage && tache.Table != null && tache.Table.Columns.Contains("_TaskBtnImgPath") ? Convert.ToString(tache["_TaskBtnImgPath"]) : string.Empty;


            StackPanel spButtonTache;
            Button btnTache;
            AutoAdjustFontSizeTextBlock txtbTache;

            Image img;
            Border btnBorder;

            // ── Reuse branch: unchanged task → reattach cached visual,
            // refresh only Tag + click handler. ──
            TaskButtonCacheEntry cached;
            // Reuse needs all five keys to match exactly, including the double sizes. A height of
            // 49 against a cached 49.5 rebuilds the button.
            if (ButtonReuseEnabled && _taskBtnCache.TryGetValue(idtache, out cached)
                && cached.Libelle == libtache
                && cached.ImgRelPath == taskBtnImg
                && cached.ColorTask == tasktBtnColorVal
                && cached.ButtonHeight == buttonheight
                && cached.ButtonWidth == buttonwidth)
            {
                // A control can have only one parent, so the cached panel is detached from the
                // line it sat in before it is added to a new one.
                if (cached.Root.Parent is Panel oldPanel)
                    oldPanel.Children.Remove(cached.Root);

                // The row object changes on each refresh, so the parameter is refreshed for the
                // click handler to see current data.
                cached.Btn.CommandParameter = tache;
                // Removing before adding keeps exactly one subscription. Without it, each reuse
                // would stack another handler and one click would run several times.
                cached.Btn.Click -= btnTache_Click;
                cached.Btn.Click += btnTache_Click;

                return cached.Root;
            }

            spButtonTache = new StackPanel
            {
                Name = TreeHelper.BuildElementName(Name, "sp_button_tache_", idtache),
            };

            // GetButton builds the plain button; its name combines this control's Name with the
            // task id.
            btnTache = GetButton("idtache_" + idtache, buttonheight, buttonwidth);

            // The text width is 95% of the button and its height the full button height. The image
            // branch later shrinks that height.
            txtbTache = new AutoAdjustFontSizeTextBlock
            {
                TextWrapping = TextWrapping.WrapWithOverflow,
                Text = libtache,
                Name = TreeHelper.BuildElementName(Name, "btn_tachetext_Content_", idtache +"_"),
                MaxWidth = (int)(buttonwidth * 0.95),
                MaxHeight = (int)(buttonheight),
                TextAlignment = TextAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                OptimizeFontSize = true,
                ToBold = true,
            };
            // The whole DataRow is passed, not just the id, so the handler can read any column.
            btnTache.CommandParameter = tache;

            // Attached once on a freshly built button; the reuse branch handles re-subscription
            // separately.
            btnTache.Click += btnTache_Click;

            // Simulation du background du button 
            btnBorder = new Border()
            {
                BorderThickness = new Thickness(1),
                BorderBrush = new SolidColorBrush(ButtonTacheDarkerColor.ToMediaColor(), 1),
                Width = buttonwidth,
                Height = buttonheight,
                Background = BuildButtonGradient(),
                Name = TreeHelper.BuildElementName(Name, "btn_tache_border_", idtache),
            };

            // On verifie si le filtre a été changer 
            if (AllowChangeBtnCol && !string.IsNullOrWhiteSpace(tasktBtnColorVal))
            {

                // ColorTranslator.FromHtml throws on text it cannot parse. The error is logged and
                // the border keeps the default colours set above. The gradient's second colour
                // comes from ChangeColorBrightness with 0.5, and the border colour comes from it
                // with -0.5.
                try
                {
                    System.Drawing.Color tempclr = System.Drawing.ColorTranslator.FromHtml(tasktBtnColorVal);
                    var colb = LorveRia.Controller.ColorController.ChangeColorBrightness(tempclr, 0.5F);
                    var colb2 = LorveRia.Controller.ColorController.ChangeColorBrightness(tempclr, -0.5F);
                    btnBorder.BorderBrush = new SolidColorBrush(colb2.ToMediaColor(), 1);
                    btnBorder.Background = BuildButtonGradient(tempclr, colb);
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError($"BelvarioRegistration.GetButtonTache custom color ERROR  : ", ex);
                }
            }

            // When an image applies, the button content becomes an image above the text. Any
            // failure while building it falls back to text only.
            if (AllowDisplayImage && !string.IsNullOrWhiteSpace(taskBtnImg))
            {
                try
                {
                    // Only Item1, the normal image, and Item3, the disabled image, of the returned
                    // paths are used here.
                    var imgUrls = BuildTaskImagePaths(taskBtnImg);
                    string imgBg = imgUrls.Item1;
                    string imgBgDisabled = imgUrls.Item3;

                    // ── Java layout: VBox with image on top + transparent text below ──
                    var vbox = new StackPanel
                    {
                        Orientation = Orientation.Vertical,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                    };

                    // imgHeight = buttonHeight / 4, capped at 52
                    int imgHeight = (int)(buttonheight / 4.0);
                    // The image gets a quarter of the button height, capped at 52: a height of 100
                    // gives 25, and 240 gives 60, capped to 52.
                    imgHeight = imgHeight > 52 ? 52 : imgHeight;

                    img = new Image()
                    {
                        MaxHeight = imgHeight,
                        Margin = new Thickness(1, 5, 1, 0),
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Center
                    };

                    // Text fills remaining space below image (transparent background)
                    txtbTache.MaxHeight = Math.Max(0, txtbTache.MaxHeight - imgHeight - img.Margin.Top * 2);

                    // The image is added first so it sits above the text in the vertical panel.
                    vbox.Children.Add(img);
                    vbox.Children.Add(txtbTache);

                    // Button content = VBox (image + text)
                    btnTache.Content = vbox;

                    // ── Load image: cache-first sync; miss → decode in background ──
                    Bitmap previouslyCached = null;
                    // The cache is checked for the disabled image first, then the normal one, with
                    // -1 as the width argument and TaskBtnImgDecodeHeight as the height. Errors
                    // here, such as a path that is not an absolute URI, are ignored and lead to
                    // the background path.
                    try
                    {
                        previouslyCached = SyleTia.Classes.Controller.ImageController
                            .TryGetCached(new Uri(imgBgDisabled, UriKind.Absolute), -1, TaskBtnImgDecodeHeight)
                            ?? SyleTia.Classes.Controller.ImageController
                            .TryGetCached(new Uri(imgBg, UriKind.Absolute), -1, TaskBtnImgDecodeHeight);
                    }
                    catch { }

                    // A cache hit is assigned at once, so the button shows its image on the first
                    // layout.
                    if (previouslyCached != null)
                    {
                        img.Source = previouslyCached;
                    }
                    else
                    {
                    // On a miss the decode runs on the thread pool without being awaited. The
                    // button is returned at once and the image appears when the decode finishes.
                    _ = System.Threading.Tasks.Task.Run(async () =>
                    {
                        try
                        {
                            // After ConfigureAwait(false) the code runs on a pool thread, so the
                            // log line and the null check do not touch any control.
                            Bitmap bmpNormal = await EnsureTaskImageDecodedAsync(taskBtnImg).ConfigureAwait(false);
                            SyleTia.Classes.Helper.PlayerErrorHelper.WriteLogInfo(
                                $"[BTNIMG] fallback async tache='{libtache}' id={idtache} decode={(bmpNormal == null ? "NULL" : bmpNormal.PixelSize.Width + "x" + bmpNormal.PixelSize.Height)}");

                            // A null decode leaves the image empty and the text still shows.
                            if (bmpNormal != null)
                            {
                                // Image.Source may only be set on the UI thread, so the assignment
                                // is marshalled there. It targets the Image captured when the
                                // button was built.
                                await Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() =>
                                {
                                    img.Source = bmpNormal;
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            PlayerErrorHelper.SendError($"BelvarioRegistration.GetButtonTache image bg ERROR : ", ex);
                        }
                    });
                    } // end else (cache miss)

                }
                catch (Exception ex)
                {
                    // If anything in the image setup threw, the half-built panel is dropped and
                    // the button shows only its text.
                    btnTache.Content = txtbTache;
                    PlayerErrorHelper.SendError($"BelvarioRegistration.GetButtonTache custom image ERROR  : ", ex);
                }
            }
            else
            {
                btnTache.Content = txtbTache;
            }

            // The radius is computed after the border has its final Width and Height.
            btnBorder.CornerRadius = new CornerRadius(GetBtnCornerRadius(btnBorder));
            btnBorder.Child = btnTache;
            spButtonTache.Children.Add(btnBorder);

            // ── Cache for reuse next refresh (visuals rebuilt only when keys change).
            if (ButtonReuseEnabled)
            {
                // A new visual was built for a task id that is already cached, which means a key
                // changed. The old tree is released before its entry is overwritten.
                if (_taskBtnCache.TryGetValue(idtache, out TaskButtonCacheEntry stale)
                    && !ReferenceEquals(stale.Root, spButtonTache))
                {
                    // Stale entry of the same task — release it
                    // before it is overwritten and orphaned.
                    TextLayoutReleaseHelper.ReleaseTree(stale.Root);
                }

                // Every key stored here is compared by the reuse branch at the next refresh.
                _taskBtnCache[idtache] = new TaskButtonCacheEntry
                {
                    Root = spButtonTache,
                    Btn = btnTache,
                    Libelle = libtache,
                    ImgRelPath = taskBtnImg,
                    ColorTask = tasktBtnColorVal,
                    ButtonHeight = buttonheight,
                    ButtonWidth = buttonwidth,
                };
            }

            return spButtonTache;
        }

        /// <summary>
        /// One cached task-button visual. Keyed by task id in
        /// <see cref="_taskBtnCache"/>; reused when the label/image/color/size
        /// inputs are unchanged between refreshes.
        /// </summary>
        private sealed class TaskButtonCacheEntry
        {
            /// <summary>
            /// Root is the panel returned to the line and Btn is the button inside it; the
            /// remaining fields are the compared keys.
            /// </summary>
            public StackPanel Root;
            public Button Btn;
            public string Libelle;
            public string ImgRelPath;
            public string ColorTask;
            public double ButtonHeight;
            public double ButtonWidth;
        }

        /// <summary>
        /// The radius is 3% of width plus height, truncated: 200 + 80 gives 8.4, so 8. The fallback
        /// of 5 is returned only if the calculation throws.
        /// </summary>
        private int GetBtnCornerRadius(Border p_border)
        {
            try
            {
                return (int)((p_border.Width + p_border.Height) * 0.03);
            }
            catch { }
            return 5;
        }

        /// <summary>
        /// Builds one type filter button whose CommandParameter is the type id and whose click goes
        /// to btnFilterTache_Click. An empty id is the show-all button. The button whose filter is
        /// active gets the highlighted border.
        /// </summary>
        StackPanel GetButtonTypeTache(DataRow typeTache, double buttonheight, double buttonwidth)
        {
            string idtypetache = typeTache["Type_Tache"].ToString();
            string typetache = typeTache["TypeTache"].ToString();

            // Filtre button minimal border spacing from container edges. Adaptive:
            //   ~1% of button width, clamped to [1, 5] device pixels.
            int btnBorderSpace = (int)(buttonwidth * 0.01);
            // The side gap is 1% of the width, clamped to 1 to 5: a width of 300 gives 3, 800
            // gives 5, and 50 gives 1.
            if (btnBorderSpace > 5) btnBorderSpace = 5;
            else if (btnBorderSpace < 1) btnBorderSpace = 1;

            // Width minus the gap on both sides, plus the matching margin set below, keeps the
            // total at buttonwidth. The height is 95% of the container.
            Button btnTypeTache = GetButton("typetache" + idtypetache, buttonheight * 0.95, buttonwidth - btnBorderSpace * 2);
            btnTypeTache.CommandParameter = idtypetache;
            btnTypeTache.Click += btnFilterTache_Click;
            Thickness temp = new Thickness(btnBorderSpace, 0, btnBorderSpace, 0);
            btnTypeTache.Margin = temp;


            // Conteneur approprié
            StackPanel spContainer = new StackPanel
            {
                Height = buttonheight,
                Width = buttonwidth,
                VerticalAlignment = VerticalAlignment.Center,
                Name = TreeHelper.BuildElementName(Name, "sp_TypeTache_", idtypetache)
            };

            Control txt_Tache = null;
            // The show-all button shows a filter icon instead of text. While a filter is active, a
            // ban icon in the darker colour is drawn over the filter icon, because a later Grid
            // child renders on top.
            if (string.IsNullOrWhiteSpace(idtypetache))
            {
                if (FiltreCurrentTypeTache != null)
                {
                    // Ici on affiche un filtre et on le barre
                    SolidColorBrush br_txt = ButtonStyleFontColor.ToSolidColorBrush();
                    var filtreImg = GetIconImage("Filter", br_txt);
                    filtreImg.HorizontalAlignment = HorizontalAlignment.Stretch;
                    filtreImg.VerticalAlignment = VerticalAlignment.Stretch;
                    SolidColorBrush br_banned = buttonTacheDarkerColor.ToSolidColorBrush();
                    var banImg = GetIconImage("Ban", br_banned);
                    banImg.HorizontalAlignment = HorizontalAlignment.Stretch;
                    banImg.VerticalAlignment = VerticalAlignment.Stretch;

                    Grid grdImageOntop = new Grid();
                    grdImageOntop.Children.Add(filtreImg);
                    grdImageOntop.Children.Add(banImg);
                    txt_Tache = grdImageOntop;
                }
                else
                    txt_Tache = GetIconImage("Filter", ButtonStyleFontColor.ToSolidColorBrush());


                // Here we set exact boundaries to glyphs themselves
                double av_width = buttonwidth - btnBorderSpace * 2;
                // The icon is square, sized to the smaller of two-thirds of the free width and the
                // free height: a free width of 100 and height of 57 give min(66, 57) = 57.
                double av_height = buttonheight * 0.95;
                double iconSize = Math.Min(av_width * 0.66, av_height);
                txt_Tache.Width = iconSize;
                txt_Tache.Height = iconSize;
                txt_Tache.HorizontalAlignment = HorizontalAlignment.Center;
                txt_Tache.VerticalAlignment = VerticalAlignment.Center;

            }
            else
            {
                // Typed filter buttons show the decoded type name, sized to fit the button.
                txt_Tache = new AutoAdjustFontSizeTextBlock
                {
                    TextWrapping = TextWrapping.WrapWithOverflow,
                    TextAlignment = TextAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    MaxWidth = (int)btnTypeTache.Width,
                    MaxHeight = (int)btnTypeTache.Height,
                    Name = TreeHelper.BuildElementName(Name, "txt_Content_TypeTache_", idtypetache),
                    Foreground = ButtonStyleFontColor.ToSolidColorBrush(),
                    Text = string.IsNullOrWhiteSpace(idtypetache) ? // No filtre type tache 
                    UsefullCommon.GetResourcesInscription("Toutes", AppContextParams.Ci) : System.Net.WebUtility.HtmlDecode(typetache),
                    OptimizeFontSize = true,
                    ToBold = true,
                };
            }
            // The icon or text becomes the button content in both branches.
            btnTypeTache.Content = txt_Tache;

            SolidColorBrush solidColorBrush = null;
            LinearGradientBrush btnGradien = null;
            Thickness thickness = new Thickness(1);
            DropShadowEffect stBtnEffect = null;
            // Ici on set la bordure et fond comme pour les boutons filtres
            // pour indiquer l'etat du filtre que l'on a sur la page
            if ((string.IsNullOrEmpty(idtypetache) && FiltreCurrentTypeTache == null) || (FiltreCurrentTypeTache != null && FiltreCurrentTypeTache.ToString() == idtypetache))
            {
                // The button is highlighted when its filter is active: the show-all button when no
                // filter is set, or the button whose id equals FiltreCurrentTypeTache as a string.
                // Highlighting means a 2-pixel border in ButtonStyleColor and a drop shadow at 0.6
                // opacity.
                Color argcolor = ButtonStyleColor.ToMediaColor();
                stBtnEffect = new DropShadowEffect
                {
                    Color = argcolor,
                    Opacity = 0.6,
                };
                thickness = new Thickness(2);
                solidColorBrush = new SolidColorBrush(argcolor, 1);
                btnGradien = BuildButtonGradient();
            }
            else
            {
                // Inactive buttons keep the 1-pixel border in the darker colour and no shadow.
                solidColorBrush = new SolidColorBrush(ButtonTacheDarkerColor.ToMediaColor(), 1);
                btnGradien = BuildButtonGradient();
            }

            // The border takes the button's reduced size, not the container's, so the side gap
            // stays visible.
            Border container_btn = new Border()
            {
                BorderThickness = thickness,
                BorderBrush = solidColorBrush,
                Background = btnGradien,
                Width = btnTypeTache.Width,
                Name = TreeHelper.BuildElementName(Name, "Border_Type_Tache_", idtypetache),
                Height = btnTypeTache.Height,
                Effect = stBtnEffect
            };

            container_btn.Child = btnTypeTache;
            // The radius is computed after the border is sized, so it scales with the filter
            // button.
            container_btn.CornerRadius = new CornerRadius(GetBtnCornerRadius(container_btn));
            spContainer.Children.Add(container_btn);
            return spContainer;
        }

        /// <summary>
        /// Builds the shared plain button used by task and filter buttons. It is transparent,
        /// borderless and uses the CSS font settings, so the enclosing Border provides all the
        /// visible styling.
        /// </summary>
        Button GetButton(string name, double buttonheight, double buttonwidth)
        {
            Button btn = new Button
            {
                Width = buttonwidth,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                FontSize = CssFontsize,
                FontFamily = CssFontFamily,
                Foreground = ButtonStyleFontColor.ToSolidColorBrush(),
                BorderThickness = new Thickness(0),
                Background = Brushes.Transparent,
                Cursor = new Cursor(StandardCursorType.Hand),
                Name = TreeHelper.BuildElementName(Name, "btn_choices_", name),          
                Height = buttonheight
            };
            btn.Classes.Add("flatBtn");
            return btn;
        }
        #endregion

        /// <summary>
        /// Wraps the message in bold tags; a null message gives empty bold tags.
        /// </summary>
        private string MessageToBold(string msg)
        {
            if (msg == null)
                msg = "";

            return "<b>" + msg + "</b>";
        }
    }
}
