using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using LorsaRo.DTO.DevicesCommunication;

namespace LorveRia.RestCaller;

/// <summary>
/// Contexte d'un passage de consigne : le HttpClient du lecteur, la racine du
/// serveur en service, l'identité de l'appareil local, l'action qui applique une
/// nouvelle URL serveur et le chemin du fichier de réglages.
/// </summary>
public sealed class DeviceRequestContext
{
    public HttpClient Client { get; set; }

    /// <summary>Racine du serveur en service.</summary>
    public Func<string> CurrentServerRoot { get; set; }

    public string ImmatDevice { get; set; }
    public int DeviceId { get; set; }

    /// <summary>Applique la nouvelle URL serveur côté client.</summary>
    public Func<string, DeviceIdentityInfo, Task> ApplyServerUrlAsync { get; set; }

    /// <summary>Chemin du fichier de réglages lu par GETCONFIGBYMAC.</summary>
    public Func<string> SettingsFilePath { get; set; }
}

/// <summary>
/// Exécute une consigne reçue par l'appareil et poste le bilan au serveur qui l'a
/// posée.
/// </summary>
public static class DeviceRequestProcessor
{
    /// <summary>Route, relative à la racine du serveur, qui reçoit les bilans.</summary>
    public const string ResponseRoute = "apinos/kiosk/DeviceRequestResponse";

    public const int ReplyTimeoutSec = 30;

    /// <summary>Le changement d'URL a levé une exception ; l'appareil n'a rien changé.</summary>
    public const string ApplyFailedOutcome = "ApplyFailed";

    /// <summary>Consigne traitée sans changement à appliquer, ou réglages lus et rendus.</summary>
    public const string AnsweredOutcome = "Answered";

    /// <summary>Le fichier de réglages est absent, trop gros ou illisible.</summary>
    public const string SettingsReadFailedOutcome = "SettingsReadFailed";

    /// <summary>Taille maximale du fichier de réglages rendu au serveur.</summary>
    public const int MaxSettingsBytes = 262144;

    /// <summary>
    /// Traite une consigne, trace son bilan et le poste au serveur qui l'a posée.
    /// </summary>
    public static async Task<DeviceRequestResponse> HandleAsync(
        DeviceRequest request,
        DeviceRequestContext context,
        Action<string> log)
    {
        if (request == null) throw new ArgumentNullException(nameof(request));
        if (context == null) throw new ArgumentNullException(nameof(context));
        // A null log becomes a no-op, so the steps below never have to check it.
        log ??= _ => { };

        var response = await ExecuteAsync(request, context, log).ConfigureAwait(false);

        log($"[DEVICE-REQUEST] {request.Command} id={request.RequestId} → {(response.Success ? "OK" : "KO")} {response.Outcome}"
            + (string.IsNullOrEmpty(response.Detail) ? string.Empty : " — " + response.Detail));
        // The reply goes to the root named in the request, which may differ from the server
        // currently in service.
        var post = await PostResponseAsync(context.Client, request.ReplyServerRoot, response).ConfigureAwait(false);
        log("[DEVICE-REQUEST] réponse " + post);
        return response;
    }

    internal static async Task<DeviceRequestResponse> ExecuteAsync(
        DeviceRequest request,
        DeviceRequestContext context,
        Action<string> log)
    {
        var response = new DeviceRequestResponse
        {
            RequestId = request.RequestId,
            Command = request.Command,
            ImmatDevice = context.ImmatDevice,
            IDDevice = context.DeviceId,
            RequestedUrl = request.Argument
        };

        // Commands are matched exactly and case-sensitively; any other text falls through to the
        // plain answer.
        if (string.Equals(request.Command, "CHANGESERVERURLBYMAC", StringComparison.Ordinal))
        {
            try
            {
                var switched = await ServerUrlSwitch.TrySwitchAsync(
                    context.Client,
                    context.CurrentServerRoot?.Invoke(),
                    request.Argument,
                    context.ImmatDevice,
                    context.DeviceId,
                    context.ApplyServerUrlAsync)
                    .ConfigureAwait(false);
                response.Success = switched.IsApplied;
                response.Outcome = switched.Outcome.ToString();
                response.Detail = switched.Detail;
            }
            catch (Exception ex)
            {
                response.Success = false;
                response.Outcome = ApplyFailedOutcome;
                response.Detail = $"{ex.GetType().Name} : {ex.Message}";
                log($"[DEVICE-REQUEST] application du changement d'URL en échec : {ex}");
            }
        }
        else if (string.Equals(request.Command, "GETCONFIGBYMAC", StringComparison.Ordinal))
        {
            await ReadSettingsAsync(context, response, log).ConfigureAwait(false);
        }
        else
        {
            // Consigne inconnue : rien à appliquer, on répond simplement.
            response.Success = true;
            response.Outcome = AnsweredOutcome;
        }

        // Constaté après application : l'adresse EN SERVICE, pas celle de la consigne
        response.ServerUrl = context.CurrentServerRoot?.Invoke();
        response.PlayerVersion = AssemblyInfoHelper.GetAppVersion;
        return response;
    }

    /// <summary>
    /// Lit le fichier de réglages et le rend au serveur dans SettingsJson, les
    /// secrets masqués en chemin, après contrôle de sa taille.
    /// </summary>
    private static async Task ReadSettingsAsync(
        DeviceRequestContext context,
        DeviceRequestResponse response,
        Action<string> log)
    {
        string path = context.SettingsFilePath?.Invoke();
        try
        {
            // A missing file is raised as FileNotFoundException, an IOException, so the filter
            // below turns it into SettingsReadFailed.
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                throw new FileNotFoundException("Fichier de réglages introuvable", path);
            response.SettingsFileName = Path.GetFileName(path);
            string lu;
            // Sharing ReadWrite and Delete lets the player keep writing or replacing the file
            // while it is read.
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete, 4096, true))
            {
                // The size is checked before reading; the limit is 256 KiB.
                if (fs.Length > MaxSettingsBytes)
                    throw new InvalidDataException($"Fichier de réglages trop gros : {fs.Length} octets (max {MaxSettingsBytes})");
                using var reader = new StreamReader(fs, Encoding.UTF8);
                lu = await reader.ReadToEndAsync().ConfigureAwait(false);
            }
            // A JsonException from masking is caught below as a read failure, and no unmasked text
            // is returned.
            response.SettingsJson = DeviceSettingsMasker.MaskSettingsJson(lu);
            response.Success = true;
            response.Outcome = AnsweredOutcome;
        }
        catch (Exception ex) when (ex is IOException or InvalidDataException or UnauthorizedAccessException or JsonException)
        {
            response.SettingsJson = null;
            response.Success = false;
            response.Outcome = SettingsReadFailedOutcome;
            response.Detail = $"{ex.GetType().Name} : {ex.Message}";
            log($"[DEVICE-REQUEST] lecture des réglages en échec '{path}' : {ex}");
        }
    }

    /// <summary>
    /// POST du résultat à la route de la racine du serveur qui a posé la consigne, sur le
    /// client du lecteur. Ne lève pas sur un refus, un échec réseau ou un délai dépassé ;
    /// rend un compte rendu en clair.
    /// </summary>
    internal static async Task<string> PostResponseAsync(HttpClient client, string replyServerRoot, DeviceRequestResponse response)
    {
        // An invalid root skips the POST and is reported in the returned text.
        if (!DeviceRequestCommand.TryNormalizeServerRoot(replyServerRoot, out var root))
            return $"non envoyée : racine de réponse invalide '{replyServerRoot}'";
        var endpoint = root + ResponseRoute;
        using var timeout = new CancellationTokenSource();
        timeout.CancelAfter(TimeSpan.FromSeconds(ReplyTimeoutSec));
        try
        {
            var json = JsonSerializer.Serialize(response);
            using var content = new StringContent(json, Encoding.UTF8, "application/json");
            using var reply = await client.PostAsync(endpoint, content, timeout.Token).ConfigureAwait(false);
            return reply.IsSuccessStatusCode
                ? "envoyée à " + endpoint
                : $"refusée par {endpoint} : HTTP {(int)reply.StatusCode}";
        }
        catch (OperationCanceledException)
        {
            return $"non envoyée : délai de {ReplyTimeoutSec} s dépassé sur {endpoint}";
        }
        catch (HttpRequestException ex)
        {
            return $"non envoyée à {endpoint} : {ex.Message}"
                + (ex.InnerException != null ? " / " + ex.InnerException.Message : string.Empty);
        }
    }
}
