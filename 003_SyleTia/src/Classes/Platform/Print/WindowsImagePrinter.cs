using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.Versioning;
using System.Threading;
using System.Threading.Tasks;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Printer;

namespace SyleTia.Classes.Platform.Print
{
    /// <summary>
    /// Impression par le spouleur Windows (transport <c>WindowsSpooler</c>) : le PNG est imprimé
    /// en image via <see cref="PrintDocument"/> sur l'imprimante choisie, ce qui laisse le pilote
    /// de l'imprimante (thermique ou bureau) faire la conversion.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public sealed class WindowsImagePrinter : IImagePrinter
    {
        /// <param name="printerTarget">Nom de l'imprimante Windows ; vide = imprimante par défaut.</param>
        public Task<bool> PrintAsync(byte[] pngBytes, string printerTarget, CancellationToken ct = default)
        {
            // Print() est bloquant jusqu'à la remise du travail au spouleur : il tourne sur le pool.
            return Task.Run(() => Print(pngBytes, printerTarget), ct);
        }

        private static bool Print(byte[] pngBytes, string printerTarget)
        {
            using var stream = new MemoryStream(pngBytes);
            using var image = System.Drawing.Image.FromStream(stream);
            using var document = new PrintDocument();
            document.DocumentName = "Ticket";
            if (!string.IsNullOrWhiteSpace(printerTarget))
                document.PrinterSettings.PrinterName = printerTarget;
            // Sortie directe vers l'imprimante, sans fenêtre de progression.
            document.PrintController = new StandardPrintController();

            if (!document.PrinterSettings.IsValid)
            {
                PlayerErrorHelper.WriteLogInfo($"WindowsImagePrinter: imprimante '{printerTarget}' introuvable");
                return false;
            }

            document.PrintPage += (_, e) =>
            {
                // Taille naturelle du ticket à la résolution de la tête thermique (203 dpi), réduite
                // à la largeur imprimable si le papier est plus étroit. Unités : centièmes de pouce.
                RectangleF area = e.PageSettings.PrintableArea;
                float naturalWidth = (float)(image.Width * 100d / ThermalTicketMetrics.ThermalHeadDpi);
                float width = Math.Min(area.Width, naturalWidth);
                float height = width * image.Height / image.Width;
                // Les coordonnées Graphics partent de la marge matérielle : (0,0) est le coin imprimable.
                e.Graphics.DrawImage(image, 0f, 0f, width, height);
                e.HasMorePages = false;
            };

            document.Print();
            PlayerErrorHelper.WriteLogInfo($"WindowsImagePrinter: ticket {image.Width}×{image.Height} remis au spouleur '{document.PrinterSettings.PrinterName}'");
            return true;
        }
    }
}
