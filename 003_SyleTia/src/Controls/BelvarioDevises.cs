/*
 * Shows exchange rates as a grid of cells, each holding a currency icon, the rate and the currency
 * code, and refreshes them on a timer. Initialize starts a DispatcherTimer and runs a first
 * refresh at once. Each refresh stops the timer, fetches the list for Deviseref off the UI thread,
 * filters it by the codes in Codedevises, and restarts the timer unless the element has been
 * killed. A signature of codes and formatted rates is checked by a DrawSignatureGuard so that an
 * unchanged list is not redrawn. Otherwise CurrencyGridLayout.Plan sizes the grid, and the cells
 * from GetDevisesItemContent replace the canvas children on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using LorveRia.Widget;
using LorsaRo.DTO.DigitalSignage;
using SyleTia.Classes.Helper;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using SyleTia.Classes.Diagnostics;

namespace SyleTia.Controls
{
    public class BelvarioDevises : BelvarioScrollableElement, IDisposable
    {       
        /// <summary>
        /// Stopped at the start of each refresh and restarted at its end, so the interval runs from
        /// the end of one refresh to the start of the next and refreshes never overlap. Set to null
        /// by OnKill.
        /// </summary>
        private DispatcherTimer DeviseTimer;
        /// <summary>
        /// Null means the attribute has not been read yet. Direction fills it on first access.
        /// </summary>
        public string _direction;
        /// <summary>
        /// Zero means the attribute has not been read yet, so a value explicitly set to 0 is
        /// replaced on the next get.
        /// </summary>
        public int _timerdevisesvalue;
        public string _deviseref = string.Empty;
        public string _codedevises = string.Empty;
        /// <summary>
        /// Remembers the last drawn signature so that ApplyContent can skip rebuilding identical
        /// content.
        /// </summary>
        private readonly DrawSignatureGuard _drawGuard = new DrawSignatureGuard("[DEVISES]");
        /// <summary>
        /// At most three decimals and at least one integer digit. For example, 1.08437 gives
        /// "1.084", 0.5 gives "0.5" and 2 gives "2".
        /// </summary>
        private const string RateDisplayFormat = "#0.###";
        /// <summary>
        /// The last plan description written to the log. LogPlanOnce compares against it to avoid
        /// repeating identical lines on every tick.
        /// </summary>
        private string _lastPlanTrace;

        #region Properties

        public BelvarioDevises(Dictionary<string, string> canvas_style, Dictionary<string, string> attributes, string id) : base(canvas_style, attributes, id)
        {
        }

        /// <summary>
        /// Read fresh from the attributes on every get, so a value assigned through the setter is
        /// overwritten by the next read. A missing attribute yields an empty string.
        /// </summary>
        public string Deviseref
        {
            get
            {
                if (ScrollableElement_attributes.TryGetValue("deviseref", out string value))
                {
                    _deviseref = value;
                }
                else
                {
                    _deviseref = string.Empty;
                }

                return _deviseref;
            }

            set => _deviseref = value;
        }

        /// <summary>
        /// Falls back to Deviseref when the attribute is missing or blank, so the filter then holds
        /// the reference value itself.
        /// </summary>
        public string Codedevises
        {
            get
            {
                if (ScrollableElement_attributes.TryGetValue("codedevises", out string value))
                {
                    _codedevises = value;
                }
                else
                {
                    _codedevises = string.Empty;
                }

                if (string.IsNullOrWhiteSpace(_codedevises))
                {
                    _codedevises = Deviseref;
                }

                return _codedevises;
            }

            set => _codedevises = value;
        }

        /// <summary>
        /// Read from the attributes only once and defaults to "horizontal". It is lower-cased on
        /// every get, so "Horizontal" in the attributes still matches the comparison in
        /// ApplyContent.
        /// </summary>
        public string Direction
        {
            get
            {
                if (_direction == null)
                {
                    if (ScrollableElement_attributes.TryGetValue("direction", out string value))
                    {
                        _direction = value;
                    }
                    else
                    {
                        _direction = "horizontal";
                    }
                }

                return _direction.ToLower();
            }

            set => _direction = value;
        }

        /// <summary>
        /// Refresh interval in milliseconds. A missing or non-numeric attribute gives 10000, that
        /// is 10 seconds.
        /// </summary>
        public int TimerDevisesValue
        {
            get
            {
                if (_timerdevisesvalue == 0)
                {
                    if (ScrollableElement_attributes.TryGetValue("timerdevisesvalue", out string value) && int.TryParse(value, out int result))
                    {
                        _timerdevisesvalue = result;
                    }
                    else
                    {
                        _timerdevisesvalue = 10000;  // default value
                    }
                }

                return _timerdevisesvalue;
            }

            set => _timerdevisesvalue = value;
        }

        #endregion Properties

        protected override void Initialize()
        {
            var initStopwatch = System.Diagnostics.Stopwatch.StartNew();
            // Runs before ScrollableElementCanvas is configured below.
            base.Initialize();
            UiDiag.Log($"[BUILD-PROF.IN] BelvarioDevises base.Initialize ms={initStopwatch.ElapsedMilliseconds}");
            initStopwatch.Restart();
            DeviseTimer = new DispatcherTimer(DispatcherPriority.Normal);
            ScrollableElementCanvas.HorizontalAlignment = HorizontalAlignment.Center;
            ScrollableElementCanvas.VerticalAlignment = VerticalAlignment.Center;
            DeviseTimer.Interval = TimeSpan.FromMilliseconds(TimerDevisesValue);
            DeviseTimer.Tick += RefreshContent;
            DeviseTimer.Start();
            UiDiag.Log($"[BUILD-PROF.IN] BelvarioDevises timerSetup ms={initStopwatch.ElapsedMilliseconds}");
            initStopwatch.Restart();
            // First refresh without waiting for a tick. It stops the timer just started and
            // restarts it when finished, so the first timed tick comes one interval after this
            // load completes.
            RefreshContent(null, null);
            UiDiag.Log($"[BUILD-PROF.IN] BelvarioDevises RefreshContent(préfixe sync) ms={initStopwatch.ElapsedMilliseconds}");
        }

        /// <summary>
        /// Async void because it is a timer Tick handler. Exceptions other than cancellation are
        /// already caught inside ApplyContent.
        /// </summary>
        private async void RefreshContent(object s, EventArgs a)
        {
            try
            {
                DeviseTimer.Stop();
                await ApplyContent();
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                // The null-conditional start covers OnKill having nulled the timer while the fetch
                // was being awaited.
                if (!IsKilled)
                {
                    DeviseTimer?.Start();
                }
            }
        }

        protected async Task ApplyContent()
        {
            try
            {
                var swAc = System.Diagnostics.Stopwatch.StartNew();
                var DevisesObj = new Devises();
                // Codes are separated by ';' and empty entries are dropped, so "USD;;EUR;" gives
                // USD and EUR. An empty result disables filtering below.
                string[] CurrenciesNeeded = Codedevises.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                UiDiag.Log($"[BUILD-PROF.IN] BelvarioDevises ApplyContent préfixe (new Devises + split) ms={swAc.ElapsedMilliseconds}");

                // ConfigureAwait(false) lets the rest of this method continue off the UI thread,
                // which is why all control work below is marshalled through Dispatcher.UIThread.
                var DevisesList = await Task.Run(() => DevisesObj.GetDevisesListAsync(Deviseref))
                    .ConfigureAwait(false);
                UiDiag.Log($"[BUILD-PROF.IN] BelvarioDevises ApplyContent fetch terminé (cumul depuis préfixe) ms={swAc.ElapsedMilliseconds}");

                // Keeps the fetched order, which decides the cell order in the grid.
                var filteredDevises = DevisesList
                    .Where(el => CurrenciesNeeded.Length == 0 || CurrenciesNeeded.Contains(el.Code))
                    .ToList();

                var signatureBuilder = new StringBuilder(128);
                foreach (DevisesElement el in filteredDevises)
                {
                    signatureBuilder.Append(el.Code).Append('\u001F').Append(FormatRate(el.Valeur)).Append('\u001E');
                }

                string signature = signatureBuilder.ToString();
                // When the guard reports the signature as already drawn, nothing is rebuilt and
                // OnDrawSucceeded is not called.
                if (_drawGuard.ShouldSkipDraw(signature, Name))
                {
                    return;
                }

                await Dispatcher.UIThread.InvokeAsync(() =>
                {
                    // An empty list clears the canvas. The empty signature is still recorded
                    // afterwards, so the clearing is not repeated on later ticks.
                    if (filteredDevises.Count == 0)
                    {
                        TextLayoutReleaseHelper.ClearChildrenReleasingText(ScrollableElementCanvas);
                        return;
                    }

                    // Horizontal flow builds rows stacked vertically. Otherwise it builds columns
                    // placed side by side.
                    bool horizontalFlow = Direction == "horizontal";
                    CurrencyGridPlan gridPlan = CurrencyGridLayout.Plan(
                        Width,
                        Height,
                        filteredDevises.Count,
                        CurrencyGridLayout.EstimateTextAspect(filteredDevises.Select(el => FormatRate(el.Valeur))),
                        horizontalFlow);
                    LogPlanOnce(gridPlan, filteredDevises.Count);

                    StackPanel DevisesCanvasListWrapPanel = new StackPanel()
                    {
                        Orientation = horizontalFlow ? Avalonia.Layout.Orientation.Vertical : Avalonia.Layout.Orientation.Horizontal,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        Width = gridPlan.Columns * gridPlan.CellWidth,
                        Height = gridPlan.Rows * gridPlan.CellHeight
                    };

                    // Walks filteredDevises in order across the lines. LineSizes must not add up
                    // to more than the item count.
                    int flatIndex = 0;
                    foreach (int lineSize in gridPlan.LineSizes)
                    {
                        StackPanel DevisesCanvasListLine = new StackPanel()
                        {
                            Orientation = horizontalFlow ? Orientation.Horizontal : Orientation.Vertical,
                            HorizontalAlignment = HorizontalAlignment.Center,
                            VerticalAlignment = VerticalAlignment.Center
                        };

                        for (int columnIndex = 0; columnIndex < lineSize; columnIndex++)
                        {
                            DevisesElement oDevise = filteredDevises[flatIndex];
                            DevisesCanvasListLine.Children.Add(GetDevisesItemContent(oDevise.Code, oDevise.Valeur, CssFontsize, CssFontColor, gridPlan, CssFontFamily, Name));
                            flatIndex++;
                        }

                        DevisesCanvasListWrapPanel.Children.Add(DevisesCanvasListLine);
                    }

                    // Centres the grid inside the element. For example, Width 1000 and a grid 900
                    // wide give 50 on each side. The int cast truncates, and the result is
                    // negative when the grid is larger than the element.
                    int vMargin = (int)((Height - DevisesCanvasListWrapPanel.Height) / 2);
                    int hMargin = (int)((Width - DevisesCanvasListWrapPanel.Width) / 2);
                    DevisesCanvasListWrapPanel.Margin = new Thickness(hMargin, vMargin, hMargin, vMargin);

                    // The old content is removed only now, in the same UI step that adds the new
                    // panel, so no empty frame appears between them.
                    TextLayoutReleaseHelper.ClearChildrenReleasingText(ScrollableElementCanvas);
                    ScrollableElementCanvas.Children.Add(DevisesCanvasListWrapPanel);
                },
                DispatcherPriority.Normal);

                // Only reached when the UI update returned without throwing. A failed draw leaves
                // the old signature in place, so the next tick tries again.
                _drawGuard.OnDrawSucceeded(signature);
            }
            catch (Exception ex)
            {
                // Every failure, the fetch included, is reported and swallowed. RefreshContent
                // then restarts the timer as usual.
                PlayerErrorHelper.SendError("BelvarioDevises.ApplyContent : ", ex);
            }
        }

        /// <summary>
        /// The icon is loaded from resources under "Images/Monnaie/" with the currency code as the
        /// file name.
        /// </summary>
        private Image GetIconCurrency(string currencyCode)
        {
            Bitmap bitmap = null;

            try
            {
                bitmap = ImageHelper.LoadFromResourceCached("Images/Monnaie/" + currencyCode + ".png");
            }
            catch (Exception ex)
            {
                // A load failure is reported but still returns an Image with a null source, so the
                // cell keeps its layout without an icon.
                PlayerErrorHelper.SendError("GetIconCurrency not found: " + currencyCode, ex);
            }

            Image Icon = new Image()
            {
                Source = bitmap,
                MaxWidth = 128,
                MaxHeight = 85,
                Margin = new Thickness(5),
                Stretch = Stretch.Uniform,
                VerticalAlignment = VerticalAlignment.Center,
            };

            return Icon;
        }

        private static string FormatRate(double rate)
        {
            // The invariant culture keeps '.' as the decimal separator whatever the system locale,
            // both in the displayed text and in the signature.
            return rate.ToString(RateDisplayFormat, CultureInfo.InvariantCulture);
        }

        private void LogPlanOnce(CurrencyGridPlan plan, int count)
        {
            string rowsWidths = string.Join("+", plan.LineSizes);
            // Width and Height are part of the text, so resizing the element logs a new line even
            // when the grid itself is unchanged.
            string trace = $"{count} devises, grille {plan.Columns}x{plan.Rows} ({rowsWidths}), " +
                           $"cellule {plan.CellWidth:0}x{plan.CellHeight:0}, texte estimé {plan.EstimatedRateHeight:0} px, zone {Width:0}x{Height:0}";

            if (trace == _lastPlanTrace)
            {
                return;
            }

            _lastPlanTrace = trace;
            PlayerErrorHelper.WriteLogInfo("[DEVISES] " + Name + " : " + trace);
        }

        /// <summary>
        /// Builds one cell: a Panel sized to the plan's cell, holding a horizontal row of the flag
        /// Viewbox and a vertical text stack. The stack is offset by plan.Gap and limited to
        /// TextWidth by InnerHeight, with the rate above the code.
        /// </summary>
        private Panel GetDevisesItemContent(string currencyCode, double rate, double font_size, Color colorfont, CurrencyGridPlan plan, FontFamily item_font_family, string widgetname)
        {
            // One brush is shared by both text blocks of the cell.
            IBrush Color_ = new SolidColorBrush(colorfont);

            Panel StPanelDevise = new Panel()
            {
                Margin = new Thickness(0),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                Height = plan.CellHeight,
                Width = plan.CellWidth,
                Name = TreeHelper.BuildElementName(widgetname, "BelvarioDevises_stPanelRetour_", currencyCode),
            };

            StackPanel StPanelRetourDevisesContent = new StackPanel()
            {
                Orientation = Avalonia.Layout.Orientation.Horizontal,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
            };

            StPanelDevise.Children.Add(StPanelRetourDevisesContent);
            Viewbox vbox = new Viewbox()
            {
                Margin = new Thickness(0),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Stretch = Stretch.Uniform,
                StretchDirection = StretchDirection.DownOnly,
                MaxWidth = plan.FlagWidth,
                MaxHeight = plan.InnerHeight,
                Child = GetIconCurrency(currencyCode),
                Name = TreeHelper.BuildElementName(widgetname, "BelvarioDevises_vboxFLAG_", currencyCode),
            };

            StPanelRetourDevisesContent.Children.Add(vbox);

            TextBlock TbRate = new TextBlock()
            {
                Text = FormatRate(rate),
                FontSize = font_size,
                FontFamily = item_font_family,
                TextWrapping = TextWrapping.NoWrap,
                Margin = new Thickness(0),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Left,
                Foreground = Color_,
                TextAlignment = TextAlignment.Left,
                Name = TreeHelper.BuildElementName(widgetname, "BelvarioDevises_TBRate_", currencyCode),
            };

            TextBlock TbDevises = new TextBlock()
            {
                FontSize = font_size,
                Margin = new Thickness(0),
                Text = " " + currencyCode,
                FontFamily = item_font_family,
                TextWrapping = TextWrapping.NoWrap,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                TextAlignment = TextAlignment.Left,
                Foreground = Color_,
                Name = TreeHelper.BuildElementName(widgetname, "BelvarioDevises_TBDevise_", currencyCode),
            };

            StackPanel StPanelTexts = new StackPanel()
            {
                Margin = new Thickness(plan.Gap, 0, 0, 0),
                MaxWidth = plan.TextWidth,
                MaxHeight = plan.InnerHeight,
                Orientation = Orientation.Vertical,
                VerticalAlignment = VerticalAlignment.Center,
                Name = TreeHelper.BuildElementName(widgetname, "BelvarioDevises_stPanelDetails_", currencyCode),
            };

            Viewbox vboxRate = new Viewbox()
            {
                Margin = new Thickness(0),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                Stretch = Stretch.Uniform,
                StretchDirection = StretchDirection.Both,
                Width = plan.TextWidth,
                MaxHeight = (int)(plan.InnerHeight / 3f * 2f),
                Child = TbRate,
                Name = TreeHelper.BuildElementName(widgetname, "BelvarioDevises_vboxRate_", currencyCode),
            };

            Viewbox vboxDevise = new Viewbox()
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0),
                Stretch = Stretch.Uniform,
                StretchDirection = StretchDirection.DownOnly,
                Width = plan.TextWidth,
                MaxHeight = (int)(plan.InnerHeight / 3f),
                Child = TbDevises,
                Name = TreeHelper.BuildElementName(widgetname, "BelvarioDevises_vboxDEvises_", currencyCode),
            };

            StPanelTexts.Children.Add(vboxRate);
            StPanelTexts.Children.Add(vboxDevise);
            StPanelRetourDevisesContent.Children.Add(StPanelTexts);

            return StPanelDevise;
        }

        protected override void OnKill()
        {
            // Stops the timer and detaches the handler so no further tick calls RefreshContent.
            // Nulling the field afterwards is what the null-conditional start in RefreshContent
            // guards against.
            if (DeviseTimer is not null)
            {
                DeviseTimer.Stop();
                DeviseTimer.Tick -= RefreshContent;
            }

            DeviseTimer = null;
            _drawGuard.Reset();

        }
    }
}
