using System;
using System.Threading;
using System.Threading.Tasks;
using LibVLCSharp.Shared;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Media
{
    // Instance LibVLC partagée par l'app + pré-chauffe du 1er MediaPlayer
    // (chantier 2026-06-18 — fortification TTS au démarrage).
    //
    // Constat : le 1er `LibVLCSharp.MediaPlayer` créé coûte 200-400 ms.
    // Symptôme classique : "Démarrer par le son" → première annonce interrompue
    // ou tronquée car SoundPlayer.Play est appelé alors qu'aucun MediaPlayer
    // n'a encore été instancié.
    //
    // Ce singleton (1) crée une instance LibVLC unique partagée par l'app,
    // (2) lance un PreWarmAsync différé (background) qui instancie un throw-away
    // MediaPlayer — l'init coûteux est payé pendant que l'écran se construit, donc
    // invisible côté utilisateur quand le vrai SoundPlayer arrive.
    public class LibVLCManager
    {
        private static LibVLCManager? _instance;
        private static readonly object _gate = new();
        private static int _preWarmDone;

        public static LibVLCManager Instance
        {
            get
            {
                // Fast path without the lock once the instance exists; the lock only serialises
                // the first creation so a single LibVLC is ever built.
                if (_instance != null) return _instance;
                lock (_gate)
                {
                    _instance ??= new LibVLCManager();
                    return _instance;
                }
            }
        }

        public LibVLC LibVLC { get; }

        // Pré-chauffe non bloquante — Task.Run n'attend pas, on crée un MediaPlayer
        // éphémère pour démarrer le playback thread en amont.
        // Idempotent (Interlocked) : seul le premier appel déclenche la pré-chauffe,
        // on peut donc appeler depuis N chemins d'init.
        public static Task PreWarmAsync()
        {
            // Exchange sets the flag before any work, so later calls return at once even if the
            // first warm-up is still running or failed; it is never retried.
            if (Interlocked.Exchange(ref _preWarmDone, 1) != 0) return Task.CompletedTask;

            // Sur Android, la pré-chauffe est ignorée : la lecture vidéo courante occupe
            // déjà l'instance LibVLC native partagée et la création concurrente d'un
            // MediaPlayer échoue. L'init lazy au premier Play() reste nominale.
            if (OperatingSystem.IsAndroid())
            {
                PlayerErrorHelper.WriteLogInfo("[LibVLCManager] PreWarm SKIPPED on Android (init lazy au 1er usage — cf. session 64)");
                return Task.CompletedTask;
            }

            // Runs on the thread pool so the caller never waits for the native MediaPlayer init.
            return Task.Run(WarmCore);
        }

        private static void WarmCore()
        {
            try
            {
                var sw = System.Diagnostics.Stopwatch.StartNew();
                // Reading Instance here may itself create the singleton and pay for
                // Core.Initialize on the background thread.
                var lib = Instance.LibVLC;
                // The player is created and disposed immediately: only the side effect of the
                // first native init matters.
                using (new LibVLCSharp.Shared.MediaPlayer(lib))
                {
                }
                sw.Stop();
                PlayerErrorHelper.WriteLogInfo($"[LibVLCManager] PreWarm done in {sw.ElapsedMilliseconds}ms");
            }
            catch (Exception ex)
            {
                // Failures are logged only; playback later falls back to initialising on first
                // use.
                PlayerErrorHelper.SendError("[LibVLCManager] PreWarm ERROR (ignored)", ex);
            }
        }

        private LibVLCManager()
        {
            // Core.Initialize must run before any LibVLC is constructed.
            LibVLCSharp.Shared.Core.Initialize();

            // Android : une instance unique partagée évite que VideoScreen ne crée la
            // sienne et ne paie de nouveau le coût d'init.
            if (OperatingSystem.IsAndroid())
            {
                LibVLC = new LibVLC(enableDebugLogs: false);
                return;
            }

            // Desktop / Linux : défauts SDK.
            LibVLC = new LibVLC(enableDebugLogs: false);
        }
    }
}
