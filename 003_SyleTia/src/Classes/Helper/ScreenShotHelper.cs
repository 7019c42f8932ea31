/*
 * Schedules one delayed screenshot of the main window, falling back to the main view, when the
 * device and account context is set up. A compare-exchange flag lets only one flow run at a time.
 * The background task waits 12 seconds, looks up the targets on the UI thread, captures one, and
 * always clears the flag in its finally block.
 */
using Avalonia.Controls;
using LorveRia.Tools;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace SyleTia.Classes.Helper
{
	public static class ScreenShotHelper
	{
		private const int SCREENSHOT_DELAY = 12000;

		// Re-entry guard: prevents periodic triggers from stacking concurrent screenshot flows.
		private static int _inFlight;

		public static void AutoScreenShotManager()
		{
			try
			{

				// Skips while shutting down, when identity, screenshot folder or account are
				// unset, or for the demo or "0000" identities.
				if(WPFCommon.ApplicationCancelTokenSource?.IsCancellationRequested==true ||
					string.IsNullOrWhiteSpace(AppContextParams.DeviceIdentity) ||
					string.IsNullOrWhiteSpace(AppContextParams.BelvarioPlayerScreenShotFolder) ||
					AppContextParams.IDCompte <= 0 ||
					AppContextParams.DeviceIdentity == WPFCommon.DemoImmat ||
					AppContextParams.DeviceIdentity == "0000")
				{
					PlayerErrorHelper.WriteLogInfo($"AutoScreenShotManager not needed: {DateTime.UtcNow:O}");
					return;
				}

				// Skip when a previous auto-shot is still in flight.
				if (Interlocked.CompareExchange(ref _inFlight, 1, 0) != 0)
				{
					PlayerErrorHelper.WriteLogInfo($"AutoScreenShotManager already in-flight, skipping: {DateTime.UtcNow:O}");
					return;
				}

				// The delay and the capture run off the calling thread; only the target lookup goes to the UI thread.
				AsyncUtil.FireAndForget(async () =>
				{
					bool isDone = false;
					// Uses the application token so shutdown cancels the wait; with no source the
					// token is None and never cancels.
					CancellationToken token= WPFCommon.ApplicationCancelTokenSource?.Token??CancellationToken.None;
					try
					{
						PlayerErrorHelper.WriteLogInfo($"AutoScreenShotManager trigger wait {SCREENSHOT_DELAY / 1000}sec task: {DateTime.UtcNow:O}");
						// A cancelled wait throws OperationCanceledException, which the catch
						// below treats as a quiet exit.
						await Task.Delay(SCREENSHOT_DELAY, token).ConfigureAwait(false);

						PlayerErrorHelper.WriteLogInfo($"AutoScreenShotManager startUTC task: {DateTime.UtcNow:O}");

						Window? mainWindow = null;MainView? mainView=null;
						await Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() =>
						{
							mainWindow= WindowHelper.GetMainWindow();
							mainView=WindowHelper.GetMainView();
						});
						
						// The window takes precedence; the view is only used when no window
						// exists.
						if (mainWindow!=null)
						{
							isDone = await new ScreenShotManager().DoScreenShot(mainWindow).ConfigureAwait(false);
						} else if(mainView!=null)
						{
							isDone = await new ScreenShotManager().DoScreenShot(mainView).ConfigureAwait(false);
						}
						else
						{
							PlayerErrorHelper.WriteLogInfo($"AutoScreenShotManager: aucune cible (mainWindow ET mainView null): {DateTime.UtcNow:O}");
						}
					}
					catch (OperationCanceledException)
					{
						// Application shutdown — exit quietly.
						return;
					}
					catch (Exception ex)
					{
						PlayerErrorHelper.SendError("AutoScreenShotManager ERROR on DoScreenShot: ", ex);
					}
					finally
					{
						// Runs even after the cancel catch returns, so a later trigger can start
						// again.
						Interlocked.Exchange(ref _inFlight, 0);
						PlayerErrorHelper.WriteLogDebug($"AutoScreenShotManager endUTC task {DateTime.UtcNow:O}: isDone: {isDone}");
					}
				});
				
			}
			catch (Exception ex)
			{
				// Only covers the synchronous setup; failures inside the task go to the inner
				// catch.
				PlayerErrorHelper.SendError("AutoScreenShotManager NO SCREENSHOT Done: ", ex);
			}
		}		
	}
}
