/*
 * Lists printers for each platform, resolves and caches the default printer name, and reads its
 * status from the Windows spooler. GetDefaultPrinter fills the static _defaultPrinter from the app
 * setting or the OS default, and ResetDefaultPrinter empties it so the next call resolves it
 * again. GetPrinterStatus resolves the name through GetDefaultPrinter and then queries
 * WinSpoolPrinterInfo, which opens the printer, reads PRINTER_INFO_2 with the usual two GetPrinter
 * calls and closes it. On platforms other than Windows the status is always Unknown.
 */
using LorsaRo.Enums.Printer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using static SyleTia.Classes.Printer.WinSpoolPrinterInfo;

namespace SyleTia.Classes.Printer;

public static class AKPrinterManagement
{
    /// <summary>
    /// An empty value means the name is not resolved yet; any non-empty value, including NoPrinter,
    /// is returned by GetDefaultPrinter without being resolved again.
    /// </summary>
    private static string _defaultPrinter = string.Empty;
    /// <summary>
    /// A sentinel for "no printer chosen"; GetPrinterStatus returns Unknown for it, and
    /// PrinterPaperDetector compares against the same literal.
    /// </summary>
    public const string NoPrinter = "[None]";

    /// <summary>
    /// Hook pour branchage du backend Android (PrintManager JNI).
    /// </summary>
    public static Func<IEnumerable<string>>? AndroidPrinterEnumerator { get; set; }

    /// <summary>
    /// Énumère toutes les imprimantes disponibles sur la plateforme.
    /// Windows : <see cref="PrinterSettings.InstalledPrinters"/>.
    /// Linux   : files CUPS actives via LPStat.
    /// Android : délégué au hook <see cref="AndroidPrinterEnumerator"/> injecté depuis l'app Android.
    /// </summary>
    public static IEnumerable<string> EnumerateInstalledPrinters()
    {
        // This is an iterator, so the body runs only when it is enumerated. Each source is fetched
        // inside try and looped outside it, because C# does not allow yield return inside a try
        // that has a catch.
        if (OperatingSystem.IsWindows())
        {
            IEnumerable? wmi = null;
            try
            {
                wmi = System.Drawing.Printing.PrinterSettings.InstalledPrinters;
            }
            catch { /* GDI+ hors contexte STA ou indispo */ }

            // If GDI+ threw, the collection stays null and Windows yields no printers.
            if (wmi is not null)
            {
                foreach (string printer in wmi)
                {
                    if (!string.IsNullOrWhiteSpace(printer))
                        yield return printer;
                }
            }
        }
        else if (OperatingSystem.IsLinux())
        {
            foreach (string printer in Platform.Print.LinuxImagePrinter.EnumeratePrinters())
            {
                if (!string.IsNullOrWhiteSpace(printer))
                    yield return printer;
            }
        }
        else if (OperatingSystem.IsAndroid() && AndroidPrinterEnumerator is not null)
        {
            IEnumerable<string>? res = null;
            try
            {
                res = AndroidPrinterEnumerator();
            }
            catch (Exception ex)
            {
                // A failing hook is logged and swallowed, which gives an empty sequence.
                Helper.PlayerErrorHelper.SendError($"AKPrinterManagement.EnumerateInstalledPrinters Android EXCEPTION", ex);
            }
            if (res is not null)
            {
                foreach (string printer in res)
                {
                    if (!string.IsNullOrWhiteSpace(printer))
                        yield return printer;
                }
            }
        }
    }

    /// <summary>Force un reset du cache de l'imprimante par défaut (à appeler à chaud si elle change).</summary>
    public static void ResetDefaultPrinter()
    {
        _defaultPrinter = string.Empty;
    }

    /// <summary>
    /// Retourne l'imprimante par défaut, en valeur en cache si déjà résolue (et non vide),
    /// sinon en lisant <c>AppSettings.DefaultPrinter</c> puis en fallback sur l'imprimante
    /// système par défaut.
    /// </summary>
    public static string GetDefaultPrinter()
    {
        if (string.IsNullOrEmpty(_defaultPrinter))
        {
            var manager = Helper.SettingsHelper.AppSettings.DefaultPrinter;
            string? found = string.Empty;

            // NoPrinter is kept as the answer and cached, so the OS default is never consulted for
            // it.
            if (manager.Equals(NoPrinter))
            {
                found = NoPrinter;
            }
            else if (!string.IsNullOrEmpty(manager))
            {
                try
                {
                    foreach (string printer in PrinterSettings.InstalledPrinters)
                    {
                        // The match uses case-sensitive ordinal equality; a setting that differs
                        // only in case from the installed name falls through to the OS default.
                        if (manager == printer)
                        {
                            found = printer;
                            break;
                        }
                    }
                }
                catch
                {
                    // Énumération impossible : on tombera sur le fallback ci-dessous,
                    // et _defaultPrinter reste vide pour retenter au prochain appel.
                }
            }

            if (string.IsNullOrEmpty(found))
            {
                // System.Drawing.Printing.PrinterSettings().PrinterName lit l'imprimante
                // par défaut de l'OS via GDI+.
                try
                {
                    // A new PrinterSettings starts with the OS default printer's name.
                    var defaultPrinter = new PrinterSettings().PrinterName;
                    // A blank result leaves the cache empty, so this call returns an empty string
                    // and the next call tries again.
                    if (!string.IsNullOrWhiteSpace(defaultPrinter))
                    {
                        _defaultPrinter = defaultPrinter;
                    }
                }
                catch
                {
                    // Pas de Windows spooler accessible → _defaultPrinter reste vide.
                }
            }
            else
            {
                _defaultPrinter = found;
            }
        }

        return _defaultPrinter;
    }

    public static void ClearJobQueue()
    {
    }

    public static async Task<PrinterStatus> GetPrinterStatusAsync()
    {
        // Runs the blocking spooler query on the thread pool.
        return await Task.Run(() =>
        {
            return GetPrinterStatus();
        });
    }

    public static PrinterStatus GetPrinterStatus()
    {
        if (!OperatingSystem.IsWindows())
        {
            // Le spooler Windows n'existe pas sous Linux/Android : on retourne "unknown".
            return PrinterStatus.Unknown;
        }
        var messagePrinter = GetDefaultPrinter();
        // The name is passed to OpenPrinter as the spooler gave it, backslashes included.
        var printerLocalName = messagePrinter;
        try
        {
            // NoPrinter is not a real queue name, so no spooler query is made for it.
            if (printerLocalName.Equals(NoPrinter))
            {
                return PrinterStatus.Unknown;
            }
            var printerStatus = WinSpoolPrinterInfo.GetPrinterInfo(printerLocalName);
            // The raw spooler Status value is cast numerically to PrinterStatus, so it is
            // meaningful only when the enum's values equal the spooler's status codes. A null
            // result, meaning GetPrinter failed, maps to Unknown.
            return printerStatus is not null ? (PrinterStatus)printerStatus.Value.Status : PrinterStatus.Unknown;
        }
        catch (Exception ex)
        {
            // Any exception is logged and reported as Unknown rather than thrown.
            Helper.PlayerErrorHelper.SendError($"GetPrinterStatus ERROR", ex);
        }
        return PrinterStatus.Unknown;
    }
}

public class WinSpoolPrinterInfo
{
    /// <summary>
    /// CharSet.Auto binds to the Unicode entry points on Windows, matching the LPTStr strings in
    /// PRINTER_INFO_2.
    /// </summary>
    [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
    public static extern int OpenPrinter(string pPrinterName, out IntPtr phPrinter, ref PRINTER_DEFAULTS pDefault);

    [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
    public static extern bool GetPrinter(IntPtr hPrinter, int dwLevel, IntPtr pPrinter, int dwBuf, out int dwNeeded);

    [DllImport("winspool.drv", SetLastError = true)]
    public static extern int ClosePrinter(IntPtr hPrinter);

    /// <summary>
    /// Left zeroed, this passes no data type, no DEVMODE and no requested access, so the spooler
    /// uses its defaults.
    /// </summary>
    public struct PRINTER_DEFAULTS
    {
        public IntPtr pDatatype;
        public IntPtr pDevMode;
        public int DesiredAccess;
    }

    /// <summary>
    /// The fields must stay in the native PRINTER_INFO_2 order and size, because PtrToStructure
    /// maps them in sequence; a change would shift where Status is read.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct PRINTER_INFO_2
    {
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pServerName;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pPrinterName;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pShareName;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pPortName;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pDriverName;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pComment;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pLocation;
        public IntPtr pDevMode;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pSepFile;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pPrintProcessor;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pDatatype;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pParameters;
        public IntPtr pSecurityDescriptor;
        public uint Attributes;
        public uint Priority;
        public uint DefaultPriority;
        public uint StartTime;
        public uint UntilTime;
        public uint Status;
        public uint cJobs;
        public uint AveragePPM;
    }

    public static PRINTER_INFO_2? GetPrinterInfo(string printerName)
    {
        IntPtr hPrinter;
        PRINTER_DEFAULTS defaults = new PRINTER_DEFAULTS();

        PRINTER_INFO_2? printerInfo = null;

        // Fills hPrinter with the handle used by both GetPrinter calls and by ClosePrinter.
        OpenPrinter(printerName, out hPrinter, ref defaults);

        int dwNeeded = 0;
        // The first call passes no buffer, so it only reports the byte size needed for level 2
        // data in dwNeeded.
        GetPrinter(hPrinter, 2, IntPtr.Zero, 0, out dwNeeded);

        // A size of zero means the size query failed, and the method returns null.
        if (dwNeeded > 0)
        {
            IntPtr pPrinter = Marshal.AllocHGlobal(dwNeeded);
            if (GetPrinter(hPrinter, 2, pPrinter, dwNeeded, out dwNeeded))
            {
                // Marshalling copies the LPTStr fields into managed strings, so the struct stays
                // valid after the buffer is freed below.
                printerInfo = (PRINTER_INFO_2?)Marshal.PtrToStructure(pPrinter, typeof(PRINTER_INFO_2));
            }
            Marshal.FreeHGlobal(pPrinter);
        }

        // The handle is closed whether or not the info was read.
        ClosePrinter(hPrinter);

        return printerInfo;
    }
}
