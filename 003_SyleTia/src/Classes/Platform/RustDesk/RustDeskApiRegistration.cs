/*
 * Posts the device's RustDesk identity to the API as JSON and turns the outcome into a string:
 * null on success, a short diagnostic otherwise. The payload combines the arguments with the
 * access mode stored by RustDeskServiceManager, the app version, the machine name and the current
 * UTC time. A successful post also stamps the stored last start date. Any exception is caught and
 * returned as text rather than thrown.
 */
using LorveRia;
using LorveRia.Web;
using LorsaRo.Enums.RustDesk;
using LorsaRo.RustDesk;
using SyleTia.Classes.Services;
using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace SyleTia.Classes.Platform.RustDesk;

/// <summary>
/// Enregistrement de l'ID RustDesk auprès de l'API.
/// Couche application pure : aucune dépendance de plateforme.
/// </summary>
public static class RustDeskApiRegistration
{
    /// <summary>
    /// Envoie l'ID RustDesk à l'API — message de diagnostic en cas d'échec,
    /// <c>null</c> si l'API a accepté.
    /// </summary>
    public static async Task<string?> RegisterAsync(string apiEndpoint, string immatDevice, string rustdeskId, string password, InstallMode installMode)
    {
        try
        {
            string platformVersion = AssemblyInfoHelper.GetAppVersion;
            RustDeskInfo info = RustDeskServiceManager.LoadInfo();
            HttpClient httpClient = ConnectionWeb.GetAnHttpClient;
            var payload = new
            {
                RustDeskId          = rustdeskId,
                RustDeskPassword    = password,
                ImmatDevice          = immatDevice,
                MachineName         = Environment.MachineName,
                InstallMode         = installMode.ToString(),
                AccessMode          = info.AccessMode.ToString(),
                PlatformVersion     = platformVersion,
                Date                = DateTime.UtcNow
            };
            var content = JsonSerializer.Serialize(payload);
            using var request = new HttpRequestMessage(HttpMethod.Post, apiEndpoint)
            {
                Content = new StringContent(content, Encoding.UTF8, "application/json")
            };
            using var response = await httpClient.SendAsync(request).ConfigureAwait(false);
            // A non-success status such as 500 yields "API RustDesk retourne HTTP 500" and skips
            // the last start date update.
            if (!response.IsSuccessStatusCode)
                return $"API RustDesk retourne HTTP {(int)response.StatusCode}";
            // This runs only after a success status. If the update throws, the catch still returns
            // an error even though the API already accepted the post.
            await RustDeskServiceManager.UpdateInfoAsync(i => i.LastStartDate = DateTime.UtcNow).ConfigureAwait(false);
            return null;
        }
        catch (Exception ex)
        {
            return "Envoi ID RustDesk à l'API : " + ex.Message;
        }
    }
}
