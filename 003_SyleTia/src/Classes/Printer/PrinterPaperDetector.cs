using System;
using System.Drawing.Printing;
using System.Threading.Tasks;
using LorsaRo.Models.Shared;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Printer;

/// <summary>
/// Détecte la largeur papier de l'imprimante par défaut via GDI+ <see cref="PageSettings.PrintableArea"/>
/// et ajuste le mode document et la largeur papier des settings de manière défensive
/// (sanity checks + fallback sur la valeur saisie manuellement).
/// </summary>
public static class PrinterPaperDetector
{
    /// <summary>
    /// Widths from 48 to 80 mm are treated as thermal paper. Anything outside that range is
    /// replaced by the fallback.
    /// </summary>
    public const int MinValidMm = 48;
    public const int MaxValidMm = 80;
    public const int DefaultFallbackMm = 72;
    private static DateTime _lastDetectionUtc = DateTime.MinValue;
    private static readonly TimeSpan MinInterval = TimeSpan.FromSeconds(30);
    private static readonly object _gate = new();

    /// <summary>
    /// Retourne la largeur papier détectée en mm si elle est comprise entre
    /// <see cref="MinValidMm"/> et <see cref="MaxValidMm"/>, sinon <paramref name="fallbackMm"/>
    /// (par défaut <see cref="DefaultFallbackMm"/>, 72mm, compromis 58/80).
    /// </summary>
    public static int DetectPaperWidthMm(string? printerName, int fallbackMm = DefaultFallbackMm)
    {
        // The -1 failure value is below the minimum, so failures also return fallbackMm.
        int raw = DetectRawPaperWidthMm(printerName);
        if (raw < MinValidMm || raw > MaxValidMm)
            return fallbackMm;
        return raw;
    }

    /// <summary>
    /// Récupère la largeur NON clampée (peut être <c>&lt; 48</c> ou <c>&gt; 80</c>) pour
    /// permettre à l'appelant de décider <c>PrinterModeDocument</c> quand la valeur dépasse
    /// le mode thermique 80mm (ex. A4 → mode Document). Retourne -1 si GDI+ ne peut
    /// pas répondre.
    /// </summary>
    public static int DetectRawPaperWidthMm(string? printerName)
    {
        if (!OperatingSystem.IsWindows())
            return -1;
        if (string.IsNullOrWhiteSpace(printerName) || printerName.Equals("[None]", StringComparison.OrdinalIgnoreCase))
            return -1;
        try
        {
            var settings = new PrinterSettings { PrinterName = printerName };
            if (!settings.IsValid)
                return -1;

            var pageSettings = settings.DefaultPageSettings;
            if (pageSettings?.PrintableArea is null)
                return -1;

            // PrintableArea est exprimée en centièmes de pouce → conversion en mm.
            return (int)Math.Round(pageSettings.PrintableArea.Width * 0.254);
        }
        catch (Exception ex)
        {
            Helper.PlayerErrorHelper.WriteLogInfo($"PrinterPaperDetector.DetectRawPaperWidthMm({printerName}) échec: {ex.Message}");
        }
        return -1;
    }

    /// <summary>
    /// Asynchrone : si <c>PrinterPaperWidthMmAutoDetect</c> est activé, interroge GDI+
    /// et applique les valeurs détectées aux settings, avec sanity check
    /// (48..80 mm) — sinon conserve les valeurs saisies manuellement.
    /// Throttle : pas plus d'une détection toutes les 30 s.
    /// </summary>
    public static async Task DetectAndUpdateIfNeededAsync()
    {
        lock (_gate)
        {
            // The timestamp is set before detection runs, so a failed or skipped run still blocks
            // new attempts for 30 s. The lock makes only one concurrent caller get through.
            if (DateTime.UtcNow - _lastDetectionUtc < MinInterval)
                return;
            _lastDetectionUtc = DateTime.UtcNow;
        }

        try
        {
            if (SettingsHelper.AppSettings is not SELNONORAppSettings settings)
                return;
            if (!settings.PrinterPaperWidthMmAutoDetect)
                return;

            string defaultPrinter = AKPrinterManagement.GetDefaultPrinter();
            if (string.IsNullOrEmpty(defaultPrinter) || defaultPrinter.Equals("[None]", StringComparison.OrdinalIgnoreCase))
                return;

            int rawMm = DetectRawPaperWidthMm(defaultPrinter);
            // A failure (-1) changes nothing, so the manually entered values are kept.
            if (rawMm <= 0)
                return;

            // rawMm > 80 → mode Document. rawMm dans 48..80 → thermique.
            bool wantDocument = rawMm > MaxValidMm;

            bool changed = false;
            if (settings.PrinterModeDocument != wantDocument)
            {
                Helper.PlayerErrorHelper.WriteLogInfo($"PrinterPaperDetector: PrinterModeDocument auto-ajusté {settings.PrinterModeDocument} → {wantDocument} (largeur lue {rawMm} mm, imprimante: {defaultPrinter})");
                settings.PrinterModeDocument = wantDocument;
                changed = true;
            }
            // Widths below 48 mm update neither the paper width nor the mode, because wantDocument
            // is false for them.
            if (!wantDocument && rawMm >= MinValidMm && rawMm != settings.PrinterPaperWidthMm)
            {
                Helper.PlayerErrorHelper.WriteLogInfo($"PrinterPaperDetector: PrinterPaperWidthMm auto-ajusté {settings.PrinterPaperWidthMm} → {rawMm} mm (imprimante: {defaultPrinter})");
                settings.PrinterPaperWidthMm = rawMm;
                changed = true;
            }
            // Settings are saved only when a value actually changed, so repeated checks do not
            // write to disk.
            if (changed)
                await SettingsHelper.SaveAppSettingsAsync();
        }
        catch (Exception ex)
        {
            Helper.PlayerErrorHelper.WriteLogInfo("PrinterPaperDetector.DetectAndUpdateIfNeededAsync échec: " + ex.Message);
        }
    }
}
