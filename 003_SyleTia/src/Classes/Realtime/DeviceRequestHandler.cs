using System;
using System.Threading.Tasks;
using Avalonia;
using LorsaRo.DTO.DevicesCommunication;
using LorveRia.RestCaller;
using LorveRia.Web;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Realtime
{
    /// <summary>
    /// Exécute côté lecteur une consigne structurée reçue par le temps réel
    /// (CHANGESERVERURLBYMAC, GETSERVERURLBYMAC, GETCONFIGBYMAC) : le traitement et le
    /// bilan posté au serveur sont ceux de <see cref="DeviceRequestProcessor"/>, ce handler
    /// fournit le contexte du lecteur (client HTTP, serveur en service, identité,
    /// fichier de réglages) et l'application d'une nouvelle URL serveur.
    /// </summary>
    public static class DeviceRequestHandler
    {
        public static async Task HandleAsync(DeviceRequest request)
        {
            try
            {
                var context = new DeviceRequestContext
                {
                    Client = ConnectionWeb.GetAnHttpClient,
                    CurrentServerRoot = () => AppContextParams.ServerRoot,
                    ImmatDevice = AppContextParams.DeviceIdentity,
                    DeviceId = SettingsHelper.AppSettings?.DeviceID ?? 0,
                    ApplyServerUrlAsync = ApplyServerUrlAsync,
                    SettingsFilePath = () => SettingsHelper.SettingsManager.FilePath,
                };
                await DeviceRequestProcessor.HandleAsync(request, context, PlayerErrorHelper.WriteLogInfo).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Lancé sans attente depuis le message temps réel : l'erreur est tracée ici.
                PlayerErrorHelper.SendError($"DeviceRequestHandler.HandleAsync {request?.Command} id={request?.RequestId}", ex);
            }
        }

        /// <summary>
        /// Nouvelle URL serveur vérifiée (le serveur connaît ce même appareil) : elle est
        /// enregistrée avec les infos de l'appareil qu'il a rendues, les caches liés à la
        /// configuration sont vidés et la connexion temps réel est refaite vers ce serveur.
        /// </summary>
        private static async Task ApplyServerUrlAsync(string serverUrl, DeviceIdentityInfo deviceInfo)
        {
            string previous = AppContextParams.ServerRoot;
            SettingsHelper.AppSettings.serverRoot = serverUrl;
            await SettingsHelper.SaveAppSettingsAsync().ConfigureAwait(false);
            PlayerAppHelper.ResetOnchangeConfig();
            await PlayerApiHelper.SaveBaseInfo(deviceInfo).ConfigureAwait(false);
            PlayerErrorHelper.WriteLogInfo($"[DEVICE-REQUEST] URL serveur changée '{previous}' → '{AppContextParams.ServerRoot}'");

            if (Application.Current is SingleInstanceApplication app)
                await app.ReconnectSignalRAsync().ConfigureAwait(false);
        }
    }
}
