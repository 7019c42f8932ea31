using System.Threading;
using System.Threading.Tasks;

namespace SyleTia.Classes.Abstractions
{
    /// <summary>
    /// Imprime une image PNG de ticket sur une imprimante de la plateforme (réseau TCP,
    /// Bluetooth, spouleur Windows, CUPS).
    /// </summary>
    public interface IImagePrinter
    {
        /// <summary>
        /// Envoie <paramref name="pngBytes"/> à l'imprimante désignée par <paramref name="printerTarget"/>,
        /// dont le sens suit le transport : <c>hôte[:port]</c> en TCP, adresse MAC en Bluetooth,
        /// nom d'imprimante pour le spouleur / CUPS. Vrai si l'impression a été transmise.
        /// </summary>
        Task<bool> PrintAsync(byte[] pngBytes, string printerTarget, CancellationToken ct = default);
    }
}
