using System.Diagnostics;
using System.Runtime.InteropServices;
using LorveRia;
using SyleTia.Classes.Helper;
using log4net;


namespace SyleTia.Classes.Controller;

/// <summary>
/// Static-only watchdog for memory, handle count and the daily restart; every member is static, so
/// its state is shared by the whole process.
/// </summary>
internal class PlayerAppController
{
    /// <summary>
    /// A restart is triggered once the process holds more than this many handles.
    /// </summary>
    private const int MxHandles = 9900;

    public const string UnconfiguredDeviceIdentity = "0000";
    public const string WebUserDataFolder = "WebUserDataFolder";

    #region Private Properties

    //Fraction of the memory cap at which a full clean-up runs.
    private const double MemoryGCStep = 0.8;

    /// <summary>
    /// Declared but not read by any code in this class.
    /// </summary>
    private const double MemoryProcessWorkingSetStep = 0.9;

    /// <summary>
    /// 1000 MiB: both the floor that installed RAM must exceed and the cap used when half of RAM is
    /// not computed.
    /// </summary>
    private const long _maxMemoryUsedComp = (1024 * 1024 * 1000L); // 1000 Mo
    private static long _maxMemoryUsed = -1;

    //Last time the hourly soft GC ran.
    private static DateTime _lastHourlyGc = DateTime.MinValue;

    private static long __PhysicallyInstalledSystemMemory = -1;

    //Keeps memory checks from overlapping: a check that starts while another
    //one is running is dropped.
    private static int _memCheckRunning;

    #endregion

    #region Public methods

    /// <summary>
    /// Memory cap in bytes: half of installed RAM when that RAM exceeds 1000 MiB, otherwise 1000
    /// MiB. With 8 GiB installed, the cap is 4 GiB; the first clean-up then runs above 3.2 GiB and
    /// a restart above 4 GiB.
    /// </summary>
    private static long MaxMemoryUsed
    {
        get
        {
            if (_maxMemoryUsed < 0)
            {
                // The OS figure is multiplied by 1024 before the compare, so it is taken as
                // kilobytes.
                if (PhysicallyInstalledSystemMemory * 1024 > _maxMemoryUsedComp)
                {
                    //more than 1000Mo
                    _maxMemoryUsed = PhysicallyInstalledSystemMemory * 1024 / 2; //half of the Ram
                }
            }
            // Also covers a probe result of zero or less, which leaves _maxMemoryUsed at -1, so
            // the probe is read again on every call.
            if (_maxMemoryUsed <= 0)
            {
                return _maxMemoryUsedComp;
            }
            return _maxMemoryUsed;
        }
    }

    private static long PhysicallyInstalledSystemMemory
    {
        get
        {
            // Cached after the first read; a -1 result from the probe would make later calls query
            // again.
            if (__PhysicallyInstalledSystemMemory == -1)
            {
                __PhysicallyInstalledSystemMemory = LorveRia.OSVersionInfo.GetPhysicallyInstalledSystemMemory();
            }
            return __PhysicallyInstalledSystemMemory;
        }
    }

    public static void ManageOutOfMemory()
    {
        if (Avalonia.Application.Current is SingleInstanceApplication singleInstanceApp)
            singleInstanceApp.RestartApp(false);
    }

    #region GetAppMemoryUsed

    public static async Task<long> GetAppMemoryUsedAsync()
    {
        return await System.Threading.Tasks.Task.Run(() =>
        {
            using var currentProcess = Process.GetCurrentProcess();
            var appMemoryUsed = OperatingSystem.IsLinux() ? currentProcess.WorkingSet64 : currentProcess.PrivateMemorySize64; // Memory used (resident on Linux, where the private size counts the web view's reserved address space)
            return appMemoryUsed;
        }).ConfigureAwait(false);
    }

    #endregion

    #region Get DecisionMemory

    /// <summary>
    /// Returns the figure that the clean and restart thresholds are compared against.
    /// </summary>
    public static async Task<long> GetDecisionMemoryAsync()
    {
        // Uses the native probe when one is wired and returns a value;
        // otherwise falls back to the process private memory.
        long nativePss = 0;
        // A throwing or missing probe counts as no value, so the private-memory fallback always
        // applies.
        try { nativePss = MemoryDiagnostics.NativePssBytesProbe?.Invoke() ?? 0; }
        catch { nativePss = 0; }
        if (nativePss > 0)
            return nativePss;

        var appMemoryUsed = await GetAppMemoryUsedAsync().ConfigureAwait(false);
        return appMemoryUsed;
    }

    #endregion

    #endregion

    /// <summary>
    /// Do Clean Memory and Dispose app memory
    /// </summary>
    public static void DoCleanMemory()
    {
        try
        {
            // The second collect frees objects whose finalizers ran during the wait.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.SendError(" DoCleanMemory ERROR ", ex);
        }
    }

    /// <summary>
    /// Non-blocking, optimized collection: the runtime decides whether a collection is worth doing.
    /// </summary>
    public static void DoSoftCleanMemory()
    {
        try
        {
            // Gen 2 is requested, but in Optimized mode the runtime may skip the collection
            // entirely.
            GC.Collect(2, GCCollectionMode.Optimized, blocking: false);
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.SendError(" DoSoftCleanMemory ERROR ", ex);
        }
    }

    /// <summary>
    /// Returns the memory figure after any clean. A full clean runs at 80% of the cap or above 8910
    /// handles; otherwise a soft GC runs at most once per hour. Returns 0 if the measurement
    /// throws.
    /// </summary>
    public static async Task<long> CleanMemory(int numberOfhandle = 0)
    {
        long memused = 0;
        var msg = string.Empty;

        try
        {
            memused = await GetDecisionMemoryAsync().ConfigureAwait(false);

            // 8910 is 90% of MxHandles, so the clean runs before the handle restart limit is
            // reached.
            if (memused > MaxMemoryUsed * MemoryGCStep || (numberOfhandle > 0 && numberOfhandle > 8910)) //better to clean before locking all handles
            {
                DoCleanMemory();
                memused = await GetDecisionMemoryAsync().ConfigureAwait(false);
                // Returning here skips the hourly soft GC and leaves its timer unchanged.
                return memused;
            }

            // Hourly soft GC
            if (DateTime.UtcNow - _lastHourlyGc >= TimeSpan.FromHours(1))
            {
                // The timer is stamped before the GC, so a failing soft GC is not retried until
                // the next hour.
                _lastHourlyGc = DateTime.UtcNow;
                PlayerErrorHelper.WriteLogInfo(msg + " newMemUsed" + memused);
                DoSoftCleanMemory();
            }
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.SendError("CleanMemory ERROR", ex);
        }

        return memused;
    }

    #region GetHandleCount

    public static async Task<int> GetHandleCountAsync()
    {
        return await System.Threading.Tasks.Task.Run(() =>
        {
            using var currentProcess = Process.GetCurrentProcess();
            var HandlesCount = currentProcess.HandleCount;
            return HandlesCount;
        }).ConfigureAwait(false);
    }

    #endregion



    /// <summary>
    /// Memory management
    /// </summary>
    /// <returns></returns>
    public static async Task CheckMemoryUsage()
    {
        // Skipped checks are not queued; the flag is cleared in finally, so an exception cannot
        // leave it set.
        if (Interlocked.Exchange(ref _memCheckRunning, 1) == 1)
            return; // another memory check is already running
        try
        {
            //Read once per check; it feeds both CleanMemory and the restart test.
            var NumberOfHandles = await GetHandleCountAsync().ConfigureAwait(false);

            var memused = await CleanMemory(NumberOfHandles).ConfigureAwait(false);

            if (MemoryDiagnostics.MemWatchTraceEnabled)
                await LogMemWatchAsync(memused, NumberOfHandles).ConfigureAwait(false);

            // Compares the value after the clean, so a clean that frees enough memory prevents the
            // restart; the handle count is the one read before the clean.
            if (memused > MaxMemoryUsed
                || NumberOfHandles > MxHandles
            )
            {
                PlayerErrorHelper.SendError("CheckMemoryUsage >>> Restart App -- memory is too high or too many handles : " + memused / 1024 / 1024 + "Mo -- " +
                                            "MAX:" + MaxMemoryUsed / 1024 / 1024 + " NumberOfHandles:" + NumberOfHandles + "- MxHandles:" + MxHandles, new Exception("CheckMemoryUsage >>> Restart App -- memory is too high or too many handles"));
                if (Avalonia.Application.Current is SingleInstanceApplication singleInstanceApp)
                    singleInstanceApp.RestartApp(false);
            }
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.SendError("CheckMemoryUsage >>>error ", ex);
        }
        finally
        {
            Interlocked.Exchange(ref _memCheckRunning, 0);
        }

    }

    /// <summary>
    /// [MEMWATCH] decision trace: gate metrics, GC heap, handles, committed bytes, and the current
    /// <see cref="BitmapMemoryCache"/> bitmap counts.
    /// </summary>
    private static async Task LogMemWatchAsync(long decisionMem, int numberOfHandles)
    {
        try
        {
            var (workingSet, privateBytes) = await System.Threading.Tasks.Task.Run(() =>
            {
                using var p = Process.GetCurrentProcess();
                return (p.WorkingSet64, p.PrivateMemorySize64);
            }).ConfigureAwait(false);
            var managedHeap = GC.GetTotalMemory(false);
            var gc = GC.GetGCMemoryInfo();
            // Minutes since the last launch; the fractional part is truncated.
            var uptimeMin = (long)(DateTime.UtcNow - AppContextParams.LastLaunchTime).TotalMinutes;
            var msg = $"[MEMWATCH] uptimeMin={uptimeMin} decision={decisionMem / 1024 / 1024}Mo " +
                      $"priv={privateBytes / 1024 / 1024}Mo ws={workingSet / 1024 / 1024}Mo " +
                      $"managed={managedHeap / 1024 / 1024}Mo gcHeap={gc.HeapSizeBytes / 1024 / 1024}Mo " +
                      $"committed={gc.TotalCommittedBytes / 1024 / 1024}Mo " +
                      $"gen0/1/2={GC.CollectionCount(0)}/{GC.CollectionCount(1)}/{GC.CollectionCount(2)} " +
                      $"handles={numberOfHandles} max={MaxMemoryUsed / 1024 / 1024}Mo " +
                      $"bmpCache={BitmapMemoryCache.CachedCount}/{BitmapMemoryCache.CachedBytes / 1048576}Mo(budget {BitmapMemoryCache.BudgetBytes / 1048576}Mo) webviews={SyleTia.Classes.Platform.Web.WebView2Adapter.LiveInstanceCount}";
            // Optional native memory attribution.
            var nativeAttr = MemoryDiagnostics.NativeMemoryProbe?.Invoke();
            if (!string.IsNullOrEmpty(nativeAttr))
                msg += " | " + nativeAttr;
            PlayerErrorHelper.WriteLogInfo(msg);
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.SendError("[MEMWATCH] trace error", ex);
        }
    }

    /// <summary>
    /// Compare the configured restart time to the current time to see if we should restart the app
    /// </summary>
    /// <param name="now"></param>
    /// <param name="ByCmd"></param>
    /// <returns></returns>
    public static bool ShouldRestartApp(DateTime now, bool ByCmd)
    {
        // An unparsable RestartTime gives midnight (1900-01-01), so the scheduled restart fires at
        // 00:00.
        if (!DateTime.TryParse(SettingsHelper.AppSettings.RestartTime, out DateTime dt))
        {
            dt = new DateTime(1900, 1, 1);
        }

        //normalize both sides to local time so the comparisons don't depend on
        //whether the caller hands us a Utc or a Local DateTime
        var nowLocal = now.Kind == DateTimeKind.Utc ? now.ToLocalTime() : now;
        // Uses the raw now, not nowLocal, so the elapsed hours depend on the caller passing the
        // same kind as LastLaunchTime.
        var hoursNbSinceLastAppRestart = (now - AppContextParams.LastLaunchTime).TotalHours;
        var TooLong = hoursNbSinceLastAppRestart > 49 && !ByCmd; //more than 49h
        var Istime = !ByCmd && nowLocal.Hour == dt.Hour && nowLocal.Minute == dt.Minute; // get current hour
        // No restart of any kind, even a command, within 7 hours of launch. Without a command, it
        // restarts at the configured minute or after 49 hours. Istime holds for a whole minute, so
        // repeated calls within that minute all return true.
        var res = hoursNbSinceLastAppRestart > 7 && (Istime || TooLong || ByCmd);
        if (res)
            PlayerErrorHelper.WriteLogInfo($"ShouldRestartApp istime:{Istime} ; toolong: {TooLong} ;  ByCmd: {ByCmd} ;hoursNbSinceLastAppRestart: {hoursNbSinceLastAppRestart}; isrestartneeded Time :{dt.ToShortTimeString()} ");
        return res;
    }
}
