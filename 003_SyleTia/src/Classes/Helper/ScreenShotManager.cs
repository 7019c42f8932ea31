using System;
using System.IO;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using LorsaRo.DTO.APIQuery;
using SkiaSharp;

namespace SyleTia.Classes.Helper
{
    /// <summary>
    /// Capture de l'écran affiché (fenêtre principale ou vue principale) envoyée au serveur,
    /// qui la montre sur la fiche de l'appareil. Le fichier est nommé
    /// <c>&lt;appareil&gt;_&lt;yyyyMMddHHmmss&gt;.jpg</c> (UTC), le format que le rangement des
    /// captures côté serveur attend (PlayerScreenShotController).
    /// </summary>
    public class ScreenShotManager
    {
        /// <summary>Qualité JPEG des captures envoyées.</summary>
        private const int JpegQuality = 80;

        /// <summary>
        /// Capture <paramref name="target"/>, garde la capture dans le dossier local des captures
        /// (seule la dernière est conservée) et l'envoie au serveur. Vrai si le serveur l'a reçue.
        /// </summary>
        public async Task<bool> DoScreenShot(Control target)
        {
            if (target == null)
                return false;

            // Le rendu d'un visuel ne se fait que sur le thread UI.
            byte[] png = await Dispatcher.UIThread.InvokeAsync(() => RenderToPng(target));
            if (png == null)
            {
                PlayerErrorHelper.WriteLogInfo($"ScreenShotManager: rien à capturer ({target.GetType().Name} sans taille)");
                return false;
            }

            byte[] jpeg = ToJpeg(png);
            string fileName = $"{AppContextParams.DeviceIdentity}_{DateTime.UtcNow:yyyyMMddHHmmss}.jpg";
            SaveLocally(fileName, jpeg);

            string answer = await LorveRia.RestCaller.Inscription.UploadScreenShot(AppContextParams.ServerRoot, new UploadScreenShotParam
            {
                f = jpeg,
                idcompte = AppContextParams.IDCompte,
                fileName = fileName,
                options = AppContextParams.ScreenPath,
            }).ConfigureAwait(false);

            PlayerErrorHelper.WriteLogInfo($"ScreenShotManager: {fileName} ({jpeg.Length} o) {(answer != null ? "envoyée" : "non envoyée")}");
            return answer != null;
        }

        private static byte[] RenderToPng(Control target)
        {
            Size size = target.Bounds.Size;
            if (size.Width < 1 || size.Height < 1)
                return null;

            // Capture à la résolution réelle de l'écran (mise à l'échelle du système comprise).
            double scaling = TopLevel.GetTopLevel(target)?.RenderScaling ?? 1d;
            var pixelSize = PixelSize.FromSize(size, scaling);
            using var bitmap = new RenderTargetBitmap(pixelSize, new Vector(96d * scaling, 96d * scaling));
            bitmap.Render(target);
            using var stream = new MemoryStream();
            bitmap.Save(stream);
            return stream.ToArray();
        }

        private static byte[] ToJpeg(byte[] png)
        {
            using SKImage image = SKImage.FromEncodedData(png);
            using SKData data = image.Encode(SKEncodedImageFormat.Jpeg, JpegQuality);
            return data.ToArray();
        }

        private static void SaveLocally(string fileName, byte[] jpeg)
        {
            string folder = AppContextParams.BelvarioPlayerScreenShotFolder;
            if (string.IsNullOrWhiteSpace(folder))
                return;
            try
            {
                // Seule la dernière capture est gardée : les précédentes sont supprimées.
                foreach (string old in Directory.GetFiles(folder, "*.jpg"))
                    File.Delete(old);
                File.WriteAllBytes(Path.Combine(folder, fileName), jpeg);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogInfo($"ScreenShotManager: capture non gardée dans '{folder}' : {ex.Message}");
            }
        }
    }
}
