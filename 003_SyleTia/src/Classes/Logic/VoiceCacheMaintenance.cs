using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using LorveRia.Voice;
using LorveRia.Web;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Logic
{
    // Purge des wav de voix d'annonce quand la voix a changé côté serveur.
    // Le contrôle interroge HandlerAudio avec la session authentifiée et compare la
    // signature renvoyée à celle connue du dossier cache (VoiceCacheGovernor).
    // Gardé opérationnellement : aucune exception ne doit remonter à l'appelant.
    public static class VoiceCacheMaintenance
    {
        // Un seul HttpClient, authentifié par la session (PlayerAuthHandler).
        private static readonly HttpClient _client = new HttpClient(new PlayerAuthHandler
        {
            InnerHandler = new HttpClientHandler()
        }) { Timeout = TimeSpan.FromSeconds(15) };

        // Un gardien par dossier cache, conservé entre deux rechargements d'un même screen.
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, VoiceCacheGovernor> _governors =
            new System.Collections.Concurrent.ConcurrentDictionary<string, VoiceCacheGovernor>(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Fire-and-forget à appeler APRÈS le rebuild du screen : contrôle de la signature
        /// de voix et purge éventuelle des wav du dossier de la langue courante.
        /// </summary>
        public static void RunAfterScreenBuilt()
        {
            try
            {
                // No probe is made before an account is known.
                if (AppContextParams.IDCompte <= 0) return;

                var voicesRoot = AppContextParams.VoicesFolder;
                var lng        = AppContextParams.Lng;
                if (string.IsNullOrEmpty(voicesRoot) || string.IsNullOrWhiteSpace(lng)) return;

                var cacheDir   = System.IO.Path.Combine(voicesRoot, lng);
                // One governor per folder, matched without regard to case, so repeated screen
                // builds share its known signature.
                var governor   = _governors.GetOrAdd(cacheDir, dir =>
                    new VoiceCacheGovernor(dir,
                        ct => Probe(lng, ct),
                        () => AudioAnnouncer.AnyTalking));

                // Fire-and-forget: the caller never waits for the network, and errors are only
                // logged.
                _ = Task.Run(async () =>
                {
                    try
                    {
                        var outcome = await governor.CheckAsync(CancellationToken.None).ConfigureAwait(false);
                        if (outcome == VoiceCacheOutcome.Purged || outcome == VoiceCacheOutcome.Adopted)
                            PlayerErrorHelper.WriteLogInfo($"[VOICE-SIG] {lng} : {outcome}, {governor.LastPurgedCount} .wav purge(s), signature={governor.CurrentState}");
                    }
                    catch (Exception gex)
                    {
                        PlayerErrorHelper.SendError($"{nameof(VoiceCacheMaintenance)}.{nameof(RunAfterScreenBuilt)}", gex);
                    }
                });
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError($"{nameof(VoiceCacheMaintenance)}.{nameof(RunAfterScreenBuilt)} (prepare)", ex);
            }
        }

        // Une requête HandlerAudio sur la voix de la langue demandée, avec la session ;
        // la signature est lue par VoiceCacheGovernor.FetchSignatureAsync.
        private static Task<string> Probe(string lng, CancellationToken ct)
        {
            // An empty TextToSpeak with signature=true asks only for the voice signature; lng is
            // inserted without URL encoding.
            var url = AppContextParams.ServerRoot
                    + $"httphandlers/HandlerAudio.ashx?TextToSpeak=&VoiceLNG={lng}"
                    + $"&IDCompte={AppContextParams.IDCompte}&signature=true";
            return VoiceCacheGovernor.FetchSignatureAsync(_client, url, ct);
        }

    }
}
