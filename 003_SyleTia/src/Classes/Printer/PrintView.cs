using System;
using System.IO;
using System.Threading.Tasks;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Printer
{
    /// <summary>
    /// Impression d'une image de ticket déjà rendue et posée sur disque (PNG), par la même chaîne
    /// que les tickets du navigateur : <see cref="PrintFromBrowserManager.PrintImageBytesAsync"/>
    /// (transport configuré, garde "imprimante configurée", impression sérialisée, délai dur).
    /// </summary>
    public static class PrintView
    {
        /// <summary>
        /// Lit le PNG <paramref name="imagePath"/> et l'envoie à l'imprimante ; l'issue, réussie ou
        /// non, arrive une fois par <paramref name="onPrintEnd"/>, éventuellement hors du thread UI.
        /// </summary>
        public static async Task PrintFromBrowserAsync(string imagePath, EventHandler<PrintFromBrowserArgs> onPrintEnd)
        {
            var manager = new PrintFromBrowserManager();
            if (onPrintEnd != null)
                manager.PrintEndReach += onPrintEnd;
            try
            {
                byte[] png = await File.ReadAllBytesAsync(imagePath).ConfigureAwait(false);
                // PrintImageBytesAsync rapporte lui-même chacune de ses issues par PrintEndReach.
                await manager.PrintImageBytesAsync(png).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Fichier absent ou illisible : l'appelant reçoit l'échec comme pour une impression.
                PlayerErrorHelper.SendError("PrintView.PrintFromBrowserAsync", ex);
                onPrintEnd?.Invoke(manager, new PrintFromBrowserArgs(ex.Message, 0, false));
            }
            finally
            {
                if (onPrintEnd != null)
                    manager.PrintEndReach -= onPrintEnd;
            }
        }
    }
}
