/*
 * Keeps one SignalR hub connection for this device and turns each "AfficherMessage" push into
 * either a device command or a refresh of widgets on the current screen. It also reconnects after
 * the link drops. The connection and hub proxy are built lazily by their property getters, and
 * ConnectAsync reads the proxy first so the message handler is registered before Start. Every push
 * goes through SignalRRefresh, which records the message by send time and branches on its title.
 * For screen updates it collects controls on the UI thread, then awaits their refreshes off it.
 * The StateChanged handler schedules StartConnSignalR after a disconnect under a cancellable
 * token, and Destroy cancels that token and drops the connection, proxy and message store so the
 * getters rebuild them on next use.
 */
using Avalonia;
using Avalonia.Threading;
using LorveRia;
using LorveRia.Web;
using LorsaRo.DTO.DevicesCommunication;
using LorsaRo.Enums.RustDesk;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Services;
using SyleTia.Controls;
using Microsoft.AspNet.SignalR.Client;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SyleTia.Classes.Realtime
{
    public class SignalRManager : ISignalRManager
    {
        /// <summary>
        /// Set by the state handler on every transition; SignalrState does not read it and asks the
        /// connection directly instead.
        /// </summary>
        private ConnectionState _signalrState = ConnectionState.Disconnected;
        /// <summary>
        /// Pending messages keyed by their send time, so two messages sent at the same DateTime
        /// collide and only the first is kept by TryAdd.
        /// </summary>
        private ConcurrentDictionary<DateTime, DevicesMessage> _listSignalRMessages = new ConcurrentDictionary<DateTime, DevicesMessage>();
        /// <summary>
        /// Delay in milliseconds before each reconnect attempt, both after a Disconnected event and
        /// between failed attempts in StartConnSignalR.
        /// </summary>
        private const int retryConnSignalR = 3000;
        /// <summary>
        /// Owned by the state handler, which replaces it on each disconnect; cancelling it ends a
        /// pending delay or retry loop with OperationCanceledException.
        /// </summary>
        private CancellationTokenSource _reconnectCts;
        private HubConnection _signalRConnection;
        private IHubProxy _hubProxy;

        #region "Functions"
        /// <summary>
        /// Touches Avalonia controls, so it must run on the UI thread; callers wrap it in
        /// Dispatcher.UIThread.InvokeAsync. Only direct children of MainCanvas that are a Border
        /// wrapping the control are found. On an exception the error is reported and whatever was
        /// collected so far is returned.
        /// </summary>
        private List<BelvarioRegistration> GetBelvarioRegistration(MainView mw)
        {
            var ret = new List<BelvarioRegistration>();
            if (mw == null) return ret;
            try
            {
                foreach (var child in mw.BelvaLorCurrentScreen.MainCanvas.Children)
                {
                    if (child is Avalonia.Controls.Border border && border.Child is BelvarioRegistration belvarioRegistration)
                    {
                        ret.Add(belvarioRegistration);
                    }
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("SignalRManager.GetBelvarioRegistration : ", ex);
            }
            return ret;
        }
        /// <summary>
        /// Same Border scan as above, keeping only grids whose GridStrongType is exactly
        /// "waitingpeoplepublic"; other grids on the canvas are never refreshed by pushes.
        /// </summary>
        private List<BelvarioGrid> GetBelvarioGrids(MainView mw)
        {
            var ret = new List<BelvarioGrid>();
            if (mw == null) return ret;
            try
            {
                foreach (var child in mw.BelvaLorCurrentScreen.MainCanvas.Children)
                {
                    if (child is Avalonia.Controls.Border border && border.Child is BelvarioGrid belvarioGrid
                        && belvarioGrid.GridStrongType == "waitingpeoplepublic")
                    {
                        ret.Add(belvarioGrid);
                    }
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("SignalRManager.GetBelvarioGrids : ", ex);
            }
            return ret;
        }
        /// <summary>
        /// Same Border scan, collecting callers; a null view yields an empty list rather than null,
        /// so callers can loop without a null check on the view.
        /// </summary>
        private List<BelvarioCaller> GetBelvarioCallers(MainView mw)
        {
            var ret = new List<BelvarioCaller>();
            if (mw == null) return ret;
            try
            {
                foreach (var child in mw.BelvaLorCurrentScreen.MainCanvas.Children)
                {
                    if (child is Avalonia.Controls.Border border && border.Child is BelvarioCaller belvarioCaller)
                    {
                        ret.Add(belvarioCaller);
                    }
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("SignalRManager.GetBelvarioCallers : ", ex);
            }
            return ret;
        }

        #endregion

        #region Properties
        public ConnectionState SignalrState
        {
            get
            {
                // Reads the live connection state, and reports Disconnected when no connection has
                // been created yet or Destroy has cleared it.
                return _signalRConnection?.State ?? ConnectionState.Disconnected;
            }
        }
        public bool IsConnected
        {
            get
            {
                return _signalRConnection != null && _signalRConnection.State == ConnectionState.Connected;
            }
        }
        public HubConnection SignalRConnection
        {
            get
            {
                // Built on first access and again after Destroy sets the field to null, so each
                // rebuild subscribes StateChanged once on the new instance.
                if (_signalRConnection == null)
                {
                    var serverUri = AppContextParams.ServerRoot;
                    var deviceImmat = AppContextParams.DeviceIdentity;
                    // The query-string ticket id is zero or negative, derived from the device
                    // identity hash, e.g. a hash of 12345 or -12345 both give ticketid=-12345.
                    var ticketID = 0 - Math.Abs(AppContextParams.DeviceIdentity.GetHashCode());
                    // Identity, account and site travel in the connection query string, so they
                    // are fixed for the life of this connection object; changed AppContextParams
                    // only take effect after a rebuild.
                    _signalRConnection = new HubConnection(serverUri, $"ticketid={ticketID}&idcompte={AppContextParams.IDCompte}&idsite={AppContextParams.IDSite}&deviceImmat={deviceImmat}");
                    _signalRConnection.StateChanged += HubConnection_StateChanged;
                }
                return _signalRConnection;
            }
            set
            {
                _signalRConnection = value;
            }
        }
        public IHubProxy HubProxy
        {
            get
            {
                if (_hubProxy == null)
                {
                    // Created from SignalRConnection, which also creates the connection if needed;
                    // with this client, proxies and their handlers must exist before Start for the
                    // hub to be subscribed.
                    _hubProxy = this.SignalRConnection.CreateHubProxy("TicketsLiveHub");
                    // Each server push is awaited through SignalRRefresh, whose own catch keeps
                    // exceptions from escaping into the client's callback.
                    _hubProxy.On<long, DevicesMessage>("AfficherMessage", async (ticketID, message) =>
                    {
                        await SignalRRefresh(ticketID, message).ConfigureAwait(false);

                    });
                }
                return _hubProxy;
            }
            set
            {
                _hubProxy = value;
            }
        }
        public ConcurrentDictionary<DateTime, DevicesMessage> ListSignalRMessages
        {
            get
            {
                // Recreated lazily because Destroy sets the field to null; without this, a push
                // arriving after Destroy would hit a null dictionary.
                if (_listSignalRMessages == null)
                {
                    _listSignalRMessages = new ConcurrentDictionary<DateTime, DevicesMessage>();
                }
                return _listSignalRMessages;
            }
            set
            {
                _listSignalRMessages = value;
            }
        }
        #endregion

        #region "Methods"

        /// <summary>
        /// Returns the connection's actual state after the attempt rather than whether Start
        /// returned, so a Start that fails or is skipped yields false and the retry loop continues.
        /// </summary>
        private async Task<bool> ConnectAsync()
        {
            // Reading the proxy here forces the hub proxy and its AfficherMessage handler to be
            // registered before Start is called below.
            var hubProxy = HubProxy;
            try
            {
                // No start is attempted while either the network flag or the HTTP watcher reports
                // no connection; the method then just returns false.
                if (AppContextParams.NetWorkConnectionState && HttpConnectionWatcher.Instance.IsHttpConnectionReady())
                {
                    await SignalRConnection.Start().ConfigureAwait(false);
                }
                else
                {
                    writeToLog("skipped no connection" + DateTime.Now.ToLongTimeString());
                }
            }
            catch (Exception ex)
            {
                // Start failures are swallowed here so that StartConnSignalR keeps retrying
                // instead of failing on the first error.
                writeToLog("Error:" + ex.Message);
            }
            return _signalRConnection != null && _signalRConnection.State == ConnectionState.Connected;
        }
        /// <summary>
        /// Cancels any pending reconnect first, then unsubscribes StateChanged before Stop, so the
        /// Disconnected event raised by Stop does not schedule a new reconnect.
        /// </summary>
        public void Destroy()
        {
            _reconnectCts?.Cancel();
            _reconnectCts?.Dispose();
            _reconnectCts = null;
            if (_signalRConnection != null)
            {
                _signalRConnection.StateChanged -= HubConnection_StateChanged;
                _signalRConnection.Stop();
                _signalRConnection.Dispose();
                _signalRConnection = null;
            }
            // Clearing the proxy lets the HubProxy getter register a fresh handler on the next
            // connection instead of keeping one tied to the disposed connection.
            _hubProxy = null;
            _listSignalRMessages?.Clear();
            _listSignalRMessages = null;
        }
        
        /// <summary>
        /// Returns true when a message should not refresh grids. With LstTaches "3,7", a sender
        /// TaskID of 5 gives true, but a STATUSCHANGE title with KnownStatus 56 turns it back to
        /// false. Only when the result is still false does the counter list apply: with LstGuichet
        /// "1,2", GuichetID 4 gives true and 2 gives false. Empty lists, a null sender, a TaskID of
        /// 0 or less, or a missing GuichetID leave that test without effect, and an exception
        /// returns the value reached so far.
        /// </summary>
        private bool RefreshShoubBeBlocked(DevicesMessage m)
        {
            var ret = false;
            try
            {
                var gStatuts = AppContextParams.LstTaches;
                var gGuichets = AppContextParams.LstGuichet;
                if (m == null) return ret;
                if (!string.IsNullOrWhiteSpace(gStatuts))
                {
                    var aStatus = gStatuts.Split(',');
                    if (m.MessageExpediteur != null && m.MessageExpediteur.TaskID > 0)
                    {
                        // Matching is on the exact text of the comma-separated items, so "3, 7"
                        // with a space would not match TaskID 7.
                        ret = !aStatus.Contains(m.MessageExpediteur.TaskID.ToString());
                    }
                    if (ret == true && m.MessageExpediteur != null 
                        && m.MessageTitle == "STATUSCHANGE" && m.MessageExpediteur.KnownStatus == 56
                        ) ret = false;
                }
                if (ret == false && !string.IsNullOrWhiteSpace(gGuichets))
                {
                    var aGuichet = gGuichets.Split(',');
                    if (m.MessageExpediteur != null)
                    {
                        if (m.MessageExpediteur.GuichetID.HasValue)
                        {
                            ret = !aGuichet.Contains(m.MessageExpediteur.GuichetID.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("SignalRManager.RefreshShoubBeBlocked", ex);
            }
            writeToLog($"block : {ret}");
                                        
            return ret;
        }
        /// <summary>
        /// The registration controls are gathered on the UI thread, and then each refresh is
        /// awaited one after another outside that dispatch.
        /// </summary>
        private async Task RefreshBelvarioRegistration(MainView mWind)
        {
            List<BelvarioRegistration> belvarioRegList = null;
            await Dispatcher.UIThread.InvokeAsync(() => belvarioRegList = GetBelvarioRegistration(mWind));
            for (int i = 0; belvarioRegList != null && i < belvarioRegList.Count; i++)
            {
                BelvarioRegistration belvarioRegistration = belvarioRegList[i];
                if (belvarioRegistration != null)
                {
                    await belvarioRegistration.RefreshBtnsList().ConfigureAwait(false);
                }
            }
        }
        /// <summary>
        /// Grids are refreshed only when the message is not blocked. For callers, a NEWTICKET title
        /// always updates counters only, whatever the block result. Otherwise, because &amp;&amp;
        /// binds tighter than ||, an unblocked message refreshes every caller, while a blocked one
        /// refreshes a caller only if the title is NOBODY and that caller's grid shows more than
        /// zero rows; a caller without a grid is skipped.
        /// </summary>
        private async Task UpdateCallers(MainView mWind, KeyValuePair<DateTime, DevicesMessage> keyValuePair, DevicesMessage dMessage)
        {
            try
            {
                List<BelvarioGrid> listGrids = null;
                List<BelvarioCaller> callers = null;
                // Both lists are read in one UI-thread dispatch because canvas children may only
                // be accessed there; the awaits below then run off the UI thread.
                await Dispatcher.UIThread.InvokeAsync(() =>
                {
                    listGrids = GetBelvarioGrids(mWind);
                    callers = GetBelvarioCallers(mWind);
                });

                // Computed once, so grids and callers use the same decision for this message.
                var BlockRefresh = RefreshShoubBeBlocked(dMessage);

                if (BlockRefresh == false)
                {
                    for (int i = 0; listGrids != null && i < listGrids.Count; i++)
                    {
                        BelvarioGrid belvarioGrid = listGrids[i];
                        if (belvarioGrid != null)
                        {
                            await belvarioGrid.RefreshListWaitingPeople(dMessage).ConfigureAwait(false);
                        }
                    }
                }
                for (int i = 0; callers != null && i < callers.Count; i++)
                {
                    BelvarioCaller caller = callers[i];
                    if (caller != null)
                    {
                        if (keyValuePair.Value.MessageTitle.Equals("NEWTICKET"))
                        {
                            await caller.UpdateCountersOnly().ConfigureAwait(false);
                        }
                        else if (BlockRefresh == false || (BlockRefresh == true && keyValuePair.Value.MessageTitle.Equals("NOBODY")) 
                            && caller.BelvarioGrid?.DisplayedRowCount > 0)
                        {
                            await caller.RefreshCaller(keyValuePair).ConfigureAwait(false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("SignalRManager.UpdateCallers", ex);
            }
        }


        /// <summary>
        /// Stores the message, then takes only one branch by title. Device-wide commands (parsed
        /// device requests, restart, reboot, remote desk install or mode switch, screenshot) act
        /// only when MessageTexte equals this device's identity, ignoring case. A parsed device
        /// request addressed to another device ends here without reaching the later branches.
        /// Everything else needs the main view and ends with pruning the message store.
        /// </summary>
        internal async Task SignalRRefresh(long ticketID, DevicesMessage m)
        {
            try
            {
                writeToLog($"SignalRRefresh @ {DateTime.Now.ToLongTimeString()} ticketID:{ticketID} - MessageTitle:{m?.MessageTitle} MessageTexte: {m?.MessageTexte}");
                if (m != null)
                {
                    // The message's own send time is the key, so the store is ordered by sender
                    // time, not arrival time.
                    var dMessage = new KeyValuePair<DateTime, DevicesMessage>(m.MessageEnvoyeLe, m);
                    ListSignalRMessages.TryAdd(dMessage.Key, dMessage.Value);
                    var mWind = WindowHelper.GetMainView();
                    if (DeviceRequestCommand.TryParseTitle(dMessage.Value.MessageTitle, out DeviceRequest deviceRequest))
                    {
                        if (dMessage.Value.MessageTexte.Equals(AppContextParams.DeviceIdentity, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Started on the thread pool without awaiting, so the hub callback
                            // returns while the request is handled.
                            _ = Task.Run(() => DeviceRequestHandler.HandleAsync(deviceRequest));
                        }
                    }
                    else if (dMessage.Value.MessageTitle.Equals("RESTARTAPPBYMAC") && dMessage.Value.MessageTexte.Equals(AppContextParams.DeviceIdentity, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (Application.Current is SingleInstanceApplication app)
                        {
                            app.RestartApp();
                        }
                    }
                    else if (dMessage.Value.MessageTitle.Equals("RESTARTDEVICEBYMAC") && dMessage.Value.MessageTexte.Equals(AppContextParams.DeviceIdentity, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Reboot is run through the UI dispatcher and awaited, while the app
                        // restart above is called directly on the calling thread.
                        await Dispatcher.UIThread.InvokeAsync(() =>
                        {
                            if (Application.Current is SingleInstanceApplication app)
                            {
                                app.RebootDevice();
                            }
                        });
                    }
                    else if (dMessage.Value.MessageTitle.Equals("INSTALLRUSTDESK") && dMessage.Value.MessageTexte.Equals(AppContextParams.DeviceIdentity, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (Application.Current is SingleInstanceApplication currentApp)
                        {
                            currentApp.InitRustDeskAsync();
                        }
                    }
                    else if (dMessage.Value.MessageTitle.Equals("CHANGEMODERUSTDESK") && dMessage.Value.MessageTexte.Equals(AppContextParams.DeviceIdentity, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The mode switch only happens when the remote desk service is installed
                        // and running; otherwise the command is dropped without action.
                        if (Application.Current is SingleInstanceApplication app
                            && RustDeskServiceManager.IsInstalled
                            && app.RustDesk is { IsRunning: true })
                        {
                            var currentMode = RustDeskServiceManager.GetAccessMode();
                            PlayerErrorHelper.WriteLogInfo($"ChangeModeRustDesk — mode actuel {currentMode}");
                            // Toggles between the two modes: SessionSF becomes Standard, and any
                            // other current mode becomes SessionSF.
                            var newMode = currentMode == RemoteAccessMode.SessionSF
                                ? RemoteAccessMode.Standard
                                : RemoteAccessMode.SessionSF;
                            await app.RustDesk.SetAccessModeAsync(newMode).ConfigureAwait(false);
                        }
                    }
                    else if (dMessage.Value.MessageTitle.Equals("UPDATESCREENSHOTBYMAC") && dMessage.Value.MessageTexte.Equals(AppContextParams.DeviceIdentity, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Once the application token is cancelled, screenshot requests are
                        // ignored.
                        if (WPFCommon.ApplicationCancelTokenSource.IsCancellationRequested == false)
                        {
                            var mainWnd = WindowHelper.GetMainWindow();
                            var mainView = WindowHelper.GetMainView();

                            // The main window is preferred; the view is used only when no window
                            // exists, and with neither nothing is captured.
                            if (mainWnd != null)
                            {
                                // Fire-and-forget with the application token, so the capture is
                                // not started if shutdown has already begun; errors are reported
                                // inside because nothing awaits this task.
                                _ = Task.Run(async () =>
                                {
                                    try
                                    {
                                        await new ScreenShotManager().DoScreenShot(mainWnd).ConfigureAwait(false);
                                    }
                                    catch (Exception ex)
                                    {
                                        PlayerErrorHelper.SendError("SignalRRefresh ERROR on DoScreenShot(Window): ", ex);
                                    }
                                }, WPFCommon.ApplicationCancelTokenSource.Token);
                            }
                            else if (mainView != null)
                            {
                                _ = Task.Run(async () =>
                                {
                                    try
                                    {
                                        await new ScreenShotManager().DoScreenShot(mainView).ConfigureAwait(false);
                                    }
                                    catch (Exception ex)
                                    {
                                        PlayerErrorHelper.SendError("SignalRRefresh ERROR on DoScreenShot(Visual): ", ex);
                                    }
                                }, WPFCommon.ApplicationCancelTokenSource.Token);
                            }
                        }
                    }
                    else if (mWind != null)
                    {
                        var strCheckUIPath = "";
                        var currentUIPath = mWind.UIServerFilePath;
                        if (!string.IsNullOrWhiteSpace(currentUIPath))
                        {
                            // The view's path is normalised to backslashes before comparison, e.g.
                            // "screens/hall.ui" becomes "screens\hall.ui", so RELOADBYUI must
                            // carry the backslash form, compared ignoring case.
                            strCheckUIPath = currentUIPath.Replace("/", "\\");
                        }
                        // Reload fires on plain RELOAD, on RELOADBYUI matching this screen's path,
                        // or on RELOADBYMACID matching this device, except that RELOADBYMACID is
                        // ignored when the device identity equals the demo identity.
                        if (dMessage.Value.MessageTitle.Equals("RELOAD") ||
                           (!string.IsNullOrWhiteSpace(strCheckUIPath) && dMessage.Value.MessageTitle.Equals("RELOADBYUI") && 
                           dMessage.Value.MessageTexte.Equals(strCheckUIPath, StringComparison.InvariantCultureIgnoreCase)) || 
                           (!AppContextParams.DeviceIdentity.Equals(WPFCommon.DemoImmat) ? dMessage.Value.MessageTitle.Equals("RELOADBYMACID") && dMessage.Value.MessageTexte.Equals(AppContextParams.DeviceIdentity, StringComparison.InvariantCultureIgnoreCase) : false))
                        {                                                       
                            // ReloadScreen is awaited inside the dispatched delegate, so this
                            // await ends only after the reload itself completes on the UI thread.
                            await Dispatcher.UIThread.InvokeAsync(async () => await mWind.ReloadScreen()).ConfigureAwait(false);
                        }
                        else if (dMessage.Value.MessageTitle.Equals("ASSIGNMENTCHANGE"))
                        {
                            await RefreshBelvarioRegistration(mWind).ConfigureAwait(false);
                        }
                        else
                        {
                            await UpdateCallers(mWind, dMessage, m).ConfigureAwait(false);
                        }
                        if (Application.Current is SingleInstanceApplication appCbysm)
                        {
                            // Removes every stored message with a send time up to and including
                            // this one's, from the manager held by the application, so older
                            // messages are dropped once a newer one has been handled. Messages
                            // handled by the device command branches are not pruned.
                            var Oldeys = (from item in appCbysm.AppSignalRManager.ListSignalRMessages where item.Key <= dMessage.Key select item.Key).ToArray();
                            for (int i = 0; i < Oldeys.Length; i++)
                            {
                                appCbysm.AppSignalRManager.ListSignalRMessages.TryRemove(Oldeys[i], out var oldMsg);
                            }
                        }
                    }                    
                    
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("SignalRManager.SignalRRefresh", ex);
            }
        }
        #endregion
        /// <summary>
        /// Async void because it is an event handler; its own catches keep exceptions from escaping
        /// to the connection's event raiser.
        /// </summary>
        private async void HubConnection_StateChanged(StateChange obj)
        {
            try
            {
                _signalrState = obj.NewState;

                if (obj.NewState == ConnectionState.Connecting)
                {
                    writeToLog("Connecting");
                }
                else if (obj.NewState == ConnectionState.Connected)
                {
                    writeToLog("Connected");
                }
                else if (obj.NewState == ConnectionState.Reconnecting)
                {
                    writeToLog("Reconnecting");
                }
                else if (obj.NewState == ConnectionState.Disconnected)
                {
                    writeToLog("Disconnected");
                    // Any reconnect scheduled by an earlier disconnect is cancelled first, so only
                    // the newest one waits and retries.
                    _reconnectCts?.Cancel();
                    _reconnectCts?.Dispose();
                    _reconnectCts = new CancellationTokenSource();
                    // Waits 3000 ms and then retries until connected. Because these awaits finish
                    // first, the debug-state update below runs for a disconnect only after the
                    // reconnect loop succeeds.
                    await Task.Delay(retryConnSignalR, _reconnectCts.Token).ConfigureAwait(false);
                    await StartConnSignalR(_reconnectCts.Token).ConfigureAwait(false);
                }

                var mwind = SyleTia.Classes.Helper.WindowHelper.GetMainView();
                if (mwind != null)
                {
                    // Posted without waiting, so the view's debug display updates on the UI thread
                    // after this handler moves on.
                    Dispatcher.UIThread.Post(() => mwind?.SetDebugState());
                }
            }
            catch (OperationCanceledException)
            {
                // Reached when Destroy or a later disconnect cancels the pending delay or retry
                // loop; this is expected and is not reported as an error.
                writeToLog("Reconnect cancelled");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("SignalRManager.HubConnection_StateChanged", ex);
            }
        }

        /// <summary>
        /// Does nothing while a connection is connecting, connected or reconnecting. Otherwise it
        /// tries once immediately and then every 3000 ms. The loop ends only on success or when the
        /// token cancels a delay; with the default token it retries forever.
        /// </summary>
        public async Task StartConnSignalR(CancellationToken cancellationToken = default)
        {
            if (_signalRConnection == null || _signalRConnection.State == ConnectionState.Disconnected)
            {
                var connOk = await this.ConnectAsync().ConfigureAwait(false);
                while (!connOk)
                {
                    await Task.Delay(retryConnSignalR, cancellationToken).ConfigureAwait(false);
                    connOk = await this.ConnectAsync().ConfigureAwait(false);
                }
            }
        }

        private void writeToLog(string log)
        {
        }
    }
}
