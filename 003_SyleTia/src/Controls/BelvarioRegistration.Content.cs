/*
 * Builds the registration screen from task data fetched from a web service. GetData refreshes
 * TicketDistributionAllowed, DtListTache and DtListTypeTache, but only once the refresh interval
 * has passed. ApplyContent then clears the old children and either lays out the task choices
 * through BindChoices or shows a closed-site title, and finally schedules the visibility check for
 * the up/down scroll buttons. BindChoices works out every size from ScrollableElementCanvas and
 * picks paging, scrolling and filter zones from GestionOverFlow and AllowFilteringTask.
 * WaitUntilNotVisibleAsync is a standalone helper that completes when a control hides, leaves the
 * visual tree, or the application token is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http;
using log4net;
using Avalonia.Controls;
using Avalonia.Media;
using LorsaRo.Models.TableModels;
using Avalonia;
using Avalonia.Interactivity;
using SyleTia.Classes;
using SyleTia.Classes.Extensions;
using System.Diagnostics;
using Avalonia.Layout;
using Avalonia.Input;
using Avalonia.Media.Imaging;
using LorsaRo.Extensions;
using LorveRia.Controller;
using Avalonia.Threading;
using LorsaRo.Models.QueryResults;
using LorveRia.Tools;
using LorveRia.Web;
using LorveRia.RestCaller;
using SyleTia.Classes.Helper;
using LibVLCSharp.Shared;
using SyleTia.Controls.UI;
using SkiaSharp;
using HtmlAgilityPack;
using Avalonia.Rendering.Composition.Animations;
using Avalonia.Styling;
using Avalonia.Controls.Templates;
using System.Collections;
using System.Diagnostics.Metrics;
using System.Reflection.Metadata;
using Avalonia.Controls.Shapes;
using System.Diagnostics.CodeAnalysis;
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'BelvarioFile.ConvToImageBitmap(string, bool)' is unsupported on: 'browser', 'ios', 'maccatalyst', 'tvos'

namespace SyleTia.Controls
{
	public partial class BelvarioRegistration : BelvarioScrollableElement, IDisposable
	{
		/// <summary>
		/// Returns a task that completes with true when the element becomes invisible or is
		/// detached, and is cancelled when the application token fires; a null or already hidden
		/// element gives an already completed task.
		/// </summary>
		public static Task WaitUntilNotVisibleAsync(Control element)
		{
			var tcs = new TaskCompletionSource<bool>();

			if (element == null || !element.IsVisible)
			{
				tcs.SetResult(true);
				return tcs.Task;
			}

			CancellationToken appCancelToken = WPFCommon.ApplicationCancelTokenSource.Token;
			// Declared before the handlers so that both local functions can dispose the
			// cancellation registration once it is assigned further down.
			CancellationTokenRegistration reg = default;

			void handler(object? sender, AvaloniaPropertyChangedEventArgs e)
			{
				if (!element.IsVisible)
				{
					// Se détacher avant de signaler pour éviter une boucle
					element.PropertyChanged -= handler;
					element.DetachedFromVisualTree -= detached;
					reg.Dispose();
					// TrySetResult is used because the visibility handler, the detach handler and
					// the cancellation callback can each try to finish the same task; only the
					// first one wins.
					tcs.TrySetResult(true);
				}
			}

			void detached(object? sender, VisualTreeAttachmentEventArgs e)
			{
				// Se détacher avant de signaler pour éviter une boucle
				element.DetachedFromVisualTree -= detached;
				element.PropertyChanged -= handler;
				reg.Dispose();
				tcs.TrySetResult(true);
			}

			element.PropertyChanged += handler;
			element.DetachedFromVisualTree += detached;

			// If the application token is already cancelled, Register runs the callback at once,
			// so the returned task comes back already cancelled.
			reg = appCancelToken.Register(() =>
			{
				element.PropertyChanged -= handler;
				element.DetachedFromVisualTree -= detached;
				tcs.TrySetCanceled(appCancelToken);
			});
			return tcs.Task;
		}

		private void DOBtnListTitle(string text)
		{
			LbHeader.Text = text;
			AddHeadersItems();
		}

		/// <summary>
		///   NEW BINDING METHOD (0502) !!!
		/// </summary>
		private void BindChoices()
		{
			// Header strip height is 5% of the smaller canvas side, capped at 20; for a 1080x1920
			// canvas, 54 becomes 20.
			double height = ScrollableElementCanvas.Height < ScrollableElementCanvas.Width ? (int)(ScrollableElementCanvas.Height * 0.05) : (int)(ScrollableElementCanvas.Width * 0.05);

			// If exceeding 20px, then it will be 20px
			if (height > 20)
			{
				height = 20;
			}

			int ItemsPerCell = InscriptionPageSize;
            // With no current type the expression stays empty, and DataTable.Select with an empty
            // filter returns every row.
            string filterType = FiltreCurrentTypeTache == null ? string.Empty : FiltreCurrentTypeTache.ToString()!;
			string filterExpression = string.Empty;
			if (!string.IsNullOrWhiteSpace(filterType))
			{
				filterExpression = $"Type_Tache={filterType}";
            }
			DataRow[] listDataRow = DtListTache!.Select(filterExpression);
			int total = listDataRow.Length;
			// height2 is the vertical space left for the task content; each optional zone below
			// subtracts its share from it.
			int height2 = (int)( ScrollableElementCanvas.Height - height - VboxHeader.Height);

			int maxWidth = (int)this.ScrollableElementCanvas.Width;

            bool allowFilteringTask = this.AllowFilteringTask && DtListTypeTache != null && DtListTypeTache.Rows.Count>2; //several taks types could be displayed
            // Paging bars above the list (PagingUp) and below it (PagingDown) are decided
            // separately; "Paging" and "All" turn on both, and only when the rows exceed one page.
            bool hasPagingTasks = total > ItemsPerCell && (this.GestionOverFlow == "Paging" || this.GestionOverFlow == "PagingUp" || this.GestionOverFlow == "All");
			bool hasPagingTasksContainer = total > ItemsPerCell && (this.GestionOverFlow == "Paging" || this.GestionOverFlow == "PagingDown" || this.GestionOverFlow == "All");
			bool hasScrollingTask = total > 0 && (this.GestionOverFlow == "Scrolling" || this.GestionOverFlow == "All");
			int nbLine = GetLineNumber(hasScrolling: hasScrollingTask, nbResultat: total, pageSize: ItemsPerCell);
			bool tasksContainerVisible = true;
			double taskBtnsContainerHeight = 0;
			double taskBtnsContainerWidth = 0;
			string listTypeTaskStyle = allowFilteringTask ? this.FilteringTaskMode : string.Empty;
			if (allowFilteringTask)
			{
				int nbTypes = DtListTypeTache!.Rows.Count;
				// In mode_group_first with no type chosen yet, only the type buttons are shown,
				// filling the canvas, and the task list is hidden; otherwise a filter strip one
				// fifth of the canvas height sits above the tasks.
				if (listTypeTaskStyle != "mode_group_first" || !string.IsNullOrWhiteSpace(filterType))
				{
					//***** B. Determine filter zone sizes
					int filteringZoneHeigth = (int)(ScrollableElementCanvas.Height / 5.0);
					taskBtnsContainerHeight = filteringZoneHeigth;
					taskBtnsContainerWidth = (int)(ScrollableElementCanvas.Width / nbTypes);
					// The header strip height is subtracted a second time here, along with the
					// filter strip.
					height2 = (int)(height2 - taskBtnsContainerHeight - height);
					//Re-sizing the tasks container
					SpFiltre.Height = filteringZoneHeigth;
				}
				else
				{
					// One column fewer than type rows, because the Type_Tache-is-null row is not
					// added in this mode; with 8 rows and RepeatColumns 3, 7 columns become 3
					// columns by ceil(7/3)=3 rows, each canvas/3 high.
					int colNumber = nbTypes - 1;
					int rowNumber = 1;
					if (colNumber > RepeatColumns)
					{
						rowNumber = (int)Math.Ceiling(colNumber/(double)RepeatColumns);
						colNumber = RepeatColumns;
					}
					SpFiltre.Height = (int)ScrollableElementCanvas.Height;
					tasksContainerVisible = false;
					taskBtnsContainerHeight = (int)ScrollableElementCanvas.Height / rowNumber;
					taskBtnsContainerWidth = (int)(ScrollableElementCanvas.Width / colNumber);
				}
			}

			double heightButtonUPDOWN = 0;
			// The paging bar height is 7% of height2 before any bar is removed, and it is
			// subtracted once for each active bar.
			double heightButtonPagging = (int)(height2 * 0.07);
			if (hasPagingTasks)
			{
				height2 -= (int)heightButtonPagging;
			}
			if (hasPagingTasksContainer)
			{
				height2 -= (int)heightButtonPagging;
			}
			if (hasScrollingTask)
			{
				// Scrolling reserves 10% of the width for the up/down column; a width of 1000
				// leaves 900 for the cells.
				heightButtonUPDOWN = (int)(maxWidth * 0.1);
				maxWidth -= (int)heightButtonUPDOWN;
			}

			//***** C. Filter Buttons Zone ******
			if (allowFilteringTask)
			{
				// Click handlers are detached before the children are cleared, so the removed
				// buttons keep no subscriptions; the same order is used for each panel below.
				UnsubscribeKnownClicks(SpFiltre.Children);
				TextLayoutReleaseHelper.ClearChildrenReleasingText(SpFiltre);
				if (listTypeTaskStyle != "mode_group_first" || !string.IsNullOrWhiteSpace(filterType))
				{
					// The row with a null Type_Tache becomes the first filter button, ahead of the
					// typed buttons.
					DataRow[] rows = DtListTypeTache!.Select($"Type_Tache is null");
					if (rows.Length > 0)
					{
						SpFiltre.Children.Add(GetButtonTypeTache(rows[0], taskBtnsContainerHeight, taskBtnsContainerWidth));
					}
				}

				// The typed buttons follow, sorted by the TypeTache column.
				foreach (DataRow row in DtListTypeTache!.Select($"Type_Tache>0", "TypeTache"))
				{
					SpFiltre.Children.Add(GetButtonTypeTache(row, taskBtnsContainerHeight, taskBtnsContainerWidth));
				}
				if (!Lv_registration.ContainsExt(SpFiltre))
				{
					Lv_registration.Children.Add(SpFiltre);
				}
			}
			else
			{
				if (_spFiltre != null)
				{
					if (Lv_registration.ContainsExt(SpFiltre))
					{
						UnsubscribeKnownClicks(SpFiltre.Children);
						TextLayoutReleaseHelper.ClearChildrenReleasingText(SpFiltre);
					}
				}
			}

			//HEADER
			string commonText = "";
			if (total > 0)
			{
				CustomPlayerTrad.TryGetTrad("ChoixOperation", out commonText);
			}
			else
			{
				CustomPlayerTrad.TryGetTrad("NoTask", out commonText);
				commonText = MessageToBold(commonText);
			}
			DOBtnListTitle(commonText);

			//PAGING UP
			if (hasPagingTasks)
			{
				StackPanel paggingUpContainer = GetButtonPagging(total, TreeHelper.BuildElementName(Name, "_pagingup"), heightButtonPagging);
				if (!Lv_registration.ContainsExt(paggingUpContainer))
				{
					Lv_registration.Children.Add(paggingUpContainer);
				}
			}

			//BUTTONS UP DOWN
			if (_stButonUPDOWN != null)
			{
				UnsubscribeKnownClicks(StButonUPDOWN.Children);
				TextLayoutReleaseHelper.ClearChildrenReleasingText(StButonUPDOWN);
			}
			// Reset to null so that DisplayUPDOWN does nothing when scrolling is off.
			StButonUPDOWN = null!;
			if (hasScrollingTask)
			{
				StButonUPDOWN = GetButtonsUpDown(heightButtonUPDOWN, height2);
				if (!SpContent.ContainsExt(StButonUPDOWN))
				{
					SpContent.Children.Add(StButonUPDOWN);
				}
			}

			//TASK CONTAINER
			if (!Lv_registration.ContainsExt(SpContent))
			{
				Lv_registration.Children.Add(SpContent);
			}
			// With maxWidth 900 and RepeatColumns 3, each cell is 900/4 = 225.
			int cellWidth = maxWidth / (RepeatColumns + 1); // 1 extra column to keep space for the vertical scrollbar
			int lineHeight = 1;
			if (nbLine > 0)
			{
				// height2 and nbLine are both int, so the division truncates before the 0.9
				// factor; 600 over 4 lines gives 150, then 135.
				lineHeight = (int)(height2 / nbLine * 0.9);
			}
			if (hasScrollingTask)
			{
                // When scrolling, the line height comes from the rows of one page; ItemsPerCell 12
                // over 3 columns gives 4 lines of height2/4, and fewer items than columns would
                // divide to 0, hence the floor of 1.
                int nbItemPerLine = total > ItemsPerCell ? ItemsPerCell / RepeatColumns : total / RepeatColumns;
				if (nbItemPerLine == 0)
				{
					nbItemPerLine = 1;
				}
				lineHeight = (int)(height2 / nbItemPerLine);
			}
			if (tasksContainerVisible)
			{
				for (int i = 0; i < nbLine; i++)
				{
					StackPanel SpLigne = GetLigne(listDataRow, i, nbLine, lineHeight, cellWidth, maxWidth);
					if (!SpButtons.ContainsExt(SpLigne))
					{
						SpButtons.Children.Add(SpLigne);
					}
				}
				SpButtons.Height = height2;
			}

			//PAGING DOWN
			if (hasPagingTasksContainer)
			{
				StackPanel paggingDownContainer = GetButtonPagging(total, TreeHelper.BuildElementName(Name, "pagingdown"), heightButtonPagging);
				if (!Lv_registration.ContainsExt(paggingDownContainer))
				{
					Lv_registration.Children.Add(paggingDownContainer);
				}
			}

			// The scroll container is sized to the cell area and the content height, and
			// DisplayUPDOWN compares its extent against its viewport.
			if (!SpContent.ContainsExt(ScrollButtonsTaskContainer))
			{
				SpContent.Children.Add(ScrollButtonsTaskContainer);
			}
			ScrollButtonsTaskContainer.Width = maxWidth;
			ScrollButtonsTaskContainer.Height = height2;

			SpContent.Height = height2;
		}

		/// <summary>
		/// Rebuilds the whole control; the signature is handed to the draw guard only when every
		/// step succeeds.
		/// </summary>
		protected void ApplyContent(string signature)
		{
			try
			{
				// The background popup and waiter are shown during the rebuild and hidden again in
				// finally, whatever the outcome.
				SpBackgroundPopup!.IsVisible = true;
				DisplayFAWaiter();
				//***** A.Clear content ******
				UnsubscribeKnownClicks(Lv_registration.Children);
				TextLayoutReleaseHelper.ClearChildrenReleasingText(Lv_registration);
				TextLayoutReleaseHelper.ClearChildrenReleasingText(Header);
				TextLayoutReleaseHelper.ClearChildrenReleasingText(SpButtons);
				UnsubscribeKnownClicks(SpContent.Children);
				TextLayoutReleaseHelper.ClearChildrenReleasingText(SpContent);
				TextLayoutReleaseHelper.ClearChildrenReleasingText(ScrollableElementCanvas);

				// When distribution is not allowed, no task buttons are built and only the
				// translated SiteClosed title is shown.
				if (TicketDistributionAllowed)
				{
                    var sw = Stopwatch.StartNew();

                    //***** End A.Clear content ******
                    BindChoices();

                    sw.Stop();
					PlayerErrorHelper.WriteLogInfo($"[FREEZE]   BindChoices={sw.ElapsedMilliseconds}ms");

                }
				else
				{
					string label;
					CustomPlayerTrad.TryGetTrad("SiteClosed", out label);
					DOBtnListTitle(MessageToBold(label));
				}
				if (!ScrollableElementCanvas.ContainsExt(Lv_registration))
				{
					ScrollableElementCanvas.Children.Add(this.Lv_registration);
				}
				DisplayUPDOWN();
				// Skipped on any exception, so a failed draw is never recorded as succeeded.
				_drawGuard.OnDrawSucceeded(signature);
			}
			catch (System.InvalidOperationException ioe)
			{
				// The counter is not reset in this code; on the fourth InvalidOperationException
				// the application is restarted, but only if it is a SingleInstanceApplication.
				this.InvalidOpeExceptionCount++;
				PlayerErrorHelper.SendError($"BelvarioRegistration.applyContent System.InvalidOperationException : count :{this.InvalidOpeExceptionCount.ToString()}", ioe, null);
				if (this.InvalidOpeExceptionCount > 3)
				{
					if (Avalonia.Application.Current is SingleInstanceApplication singleInstanceApplication)
					{
						singleInstanceApplication.RestartApp(true);
					}
				}
			}
			catch (Exception exp)
			{
				PlayerErrorHelper.SendError("BelvarioRegistration.applyContent : ", exp, null);
			}
			finally
			{
				if (SpBackgroundPopup != null)
				{
					SpBackgroundPopup!.IsVisible = false;
				}

				HideRemoveFAWaiter();
			}
		}

		/// <summary>
		/// Counts the grid lines to build; with scrolling, 10 results in 3 columns give 4 lines,
		/// and without it 20 results with a page of 12 give ceil(12/3) = 4.
		/// </summary>
		private int GetLineNumber(bool hasScrolling, int nbResultat, int pageSize)
		{
			int retVal = 0;
			if (hasScrolling)
			{
				retVal = (int)Math.Ceiling(nbResultat / (double)RepeatColumns);
			}
			else
			{
				if (nbResultat > pageSize)
				{
					retVal = (int)Math.Ceiling(pageSize / (double)RepeatColumns);
				}
				else
				{
					retVal = (int)Math.Ceiling(nbResultat / (double)RepeatColumns); //similar as hasScrolling
				}
			}
			return retVal;
		}

		/// <summary>
		/// Shows the up/down buttons only when the task content is taller than its viewport,
		/// allowing a 0.5 tolerance.
		/// </summary>
		private void DisplayUPDOWN()
		{
			if (StButonUPDOWN == null)
			{
				return;
			}
			// Posted to the UI thread so the check runs after the current work, and it tests for
			// null again because the panel may be reset before the post runs.
			Dispatcher.UIThread.Post(() =>
			{
				if (StButonUPDOWN == null)
				{
					return;
				}
				var vm = ScrollButtonsTaskContainer;
				bool isVisible = vm.Extent.Height > vm.Viewport.Height + 0.5;
				StButonUPDOWN.IsVisible = isVisible;
			}, DispatcherPriority.Normal);
		}

		/// <summary>
		/// A vertical column holding the up and down buttons, each in a half-height strip of the
		/// zone.
		/// </summary>
		private StackPanel GetButtonsUpDown(double updownbtnwidth , double zoneheight)
		{
			StackPanel stButtons = new StackPanel()
			{
				Orientation = Avalonia.Layout.Orientation.Vertical,
				Name = TreeHelper.BuildElementName(Name, "_spBtnUpDown"),
				Height = zoneheight				
			};

			// Button UP
			Button btnUP = new Button()
			{
				FontSize = CssFontsize,
				Content = GetIconImage("ChevronUp", ButtonStyleFontColor.ToSolidColorBrush()),
				Background = Brushes.Transparent,
				VerticalAlignment = VerticalAlignment.Center,
				BorderThickness = new Thickness(0),
				MaxWidth = updownbtnwidth,
				Cursor = new Cursor(StandardCursorType.Hand),
				Name = TreeHelper.BuildElementName(Name, "btnScrollUP"),
				Classes = { "flatBtn" }
			};
			// These handlers are later detached by UnsubscribeKnownClicks before BindChoices
			// clears the panel.
			btnUP.Click += btnUp_Click;

			// Button DOWN
			Button btnDown = new Button()
			{
				FontSize = CssFontsize,
				Content = GetIconImage("ChevronDown", ButtonStyleFontColor.ToSolidColorBrush()),
				Background = Brushes.Transparent,
				BorderThickness = new Thickness(0),
				VerticalAlignment = VerticalAlignment.Center,
				MaxWidth = updownbtnwidth,
				Cursor = new Cursor(StandardCursorType.Hand),
				Name = TreeHelper.BuildElementName(Name, "btnScrollDown"),
				Classes = { "flatBtn" }
			};
			btnDown.Click += btnDown_Click;

			//Button UP zone
			StackPanel SpBtnUp = new StackPanel()
			{
				Orientation = Avalonia.Layout.Orientation.Horizontal,
				HorizontalAlignment = HorizontalAlignment.Stretch,
				Height = zoneheight / 2,
				Name = TreeHelper.BuildElementName(Name, "spScrollUP")
			};
			SpBtnUp.Children.Add(btnUP);

			//Button Down zone
			StackPanel SpBtnDown = new StackPanel()
			{
				Orientation = Avalonia.Layout.Orientation.Horizontal,
				HorizontalAlignment = HorizontalAlignment.Stretch,
				Height = zoneheight / 2,
				Name = TreeHelper.BuildElementName(Name, "spScrollDown")
			};
			SpBtnDown.Children.Add(btnDown);

			stButtons.Children.Add(SpBtnUp);
			stButtons.Children.Add(SpBtnDown);
			return stButtons;
		}

		private async Task GetData()
		{
			DateTime now = DateTime.UtcNow;

			// Data is fetched again only after BelvarioRegistrationTimeSpanRefresh has passed since the
			// last success. The timestamp is not updated on failure, so the next call retries.
			if (((now - LastDateGetServiceList) >= BelvarioRegistrationTimeSpanRefresh))
			{
				try
				{
					// The whole task list is skipped when this check reports the site closed.
					TicketDistributionAllowed = await Inscription.checkHorraireSiteAsync(AppContextParams.ServerRoot, AppContextParams.IDCompte, AppContextParams.IDSite, 42);
					if (TicketDistributionAllowed)
					{
						IEnumerable<T_TacheDataModel>? taches = await Inscription.ListTache2Async(AppContextParams.ServerRoot, AppContextParams.IDCompte, AppContextParams.IDSite, AppContextParams.Lng, AppContextParams.LstTaches);
						IEnumerable<usp_asmx_TypeTacheDispoResult> typesTacheDispoRes = await Inscription.ListTypeTache2Async(AppContextParams.ServerRoot, AppContextParams.Lng, AppContextParams.IDCompte, AppContextParams.LstTaches, AppContextParams.IDSite);
						// Tasks are sorted here by TaskProperties, while the types keep the order
						// the service returns them in.
						this.DtListTache = taches.ToDataTable().OrderListTask("TaskProperties");
						//Ordering is made at SP level
						if (this.AllowFilteringTask)
						{
                            this.DtListTypeTache = typesTacheDispoRes.ToDataTable();
                        }
                        else
                        {
							DtListTypeTache = null;
						}
						// Started without awaiting, so GetData does not wait for the paper check.
						AsyncUtil.FireAndForget(CheckPaperPrint);
					}
					else
					{
						DtListTypeTache = null;
						this.DtListTache = null;
					}
					// Success is reported to the connection watcher for any call that did not
					// throw, including when the site is closed.
					HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs() { IsSuccessful = true, Url = "checkHorraireSiteAsync" , CompletionTime = DateTime.UtcNow});
					LastDateGetServiceList = now;
				}
				catch (Exception ee)
				{
					// On failure both tables are cleared and distribution is turned off, so the
					// next ApplyContent shows the closed-site title instead of stale tasks.
					this.DtListTypeTache = null;
					this.DtListTache = null;
					HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs() { IsSuccessful = false, Url = "checkHorraireSiteAsync", CompletionTime = DateTime.UtcNow });
					TicketDistributionAllowed = false;
                    PlayerErrorHelper.SendError("BelvarioRegistration.GetData (list of choices and is open or not)  : ", ee, null);
                }
			}
		}
	}
}
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'BelvarioFile.ConvToImageBitmap(string, bool)' is unsupported on: 'browser', 'ios', 'maccatalyst', 'tvos'
