using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using LorsaRo.Voice;
using LorveRia.Controller;

namespace LorveRia.Voice
{
    /// <summary>
    /// Orchestrateur de la politique de fraîcheur du cache local de voix :
    /// obtient la signature publiée par le serveur, la compare à la signature
    /// mémorisée localement et, en cas de changement, purge les .wav du cache
    /// puis mémorise la nouvelle signature.
    /// </summary>
    /// <remarks>
    /// Les cloches (Gong) n'appartiennent pas à ce cache : la purge ne les
    /// touche jamais.
    /// </remarks>
    public sealed class VoiceCacheGovernor
    {
        /// <summary>Intervalle mini entre deux sondes.</summary>
        public static readonly TimeSpan DefaultMinInterval = TimeSpan.FromMinutes(10);
        public const string StateFileName = ".signature";

        private readonly string _voicesFolder;
        private readonly Func<CancellationToken, Task<string>> _fetchSignature;
        private readonly Func<bool> _isBusy;
        private readonly Func<DateTime> _clock;
        private readonly object _gate = new object();
        private DateTime _lastProbeUtc = DateTime.MinValue;
        private int _running;
        private bool _unavailableEpisodeOpen;

        public VoiceCacheGovernor(
            string voicesFolder,
            Func<CancellationToken, Task<string>> fetchSignature,
            Func<bool> isBusy = null,
            TimeSpan? minInterval = null,
            Func<DateTime> clock = null)
        {
            if (string.IsNullOrWhiteSpace(voicesFolder))
                throw new ArgumentNullException(nameof(voicesFolder));
            _voicesFolder = voicesFolder;
            _fetchSignature = fetchSignature ?? throw new ArgumentNullException(nameof(fetchSignature));
            _isBusy = isBusy ?? (() => false);
            _clock = clock ?? (() => DateTime.UtcNow);
            MinInterval = minInterval ?? DefaultMinInterval;
        }

        /// <summary>Intervalle mini effectif entre deux sondes.</summary>
        public TimeSpan MinInterval { get; }

        /// <summary>Signature actuellement adoptée localement (null = aucune).</summary>
        public string CurrentState => ReadState(_voicesFolder);

        /// <summary>Nombre de .wav effacés au dernier changement adopté.</summary>
        public int LastPurgedCount { get; private set; }

        /// <summary>
        /// Passe UNIQUE, exécutée par l'application au démarrage puis à chaque
        /// timer : obtient la signature, applique la décision (purge ou non),
        /// écrit la mémoire. Sûre pour les appelants fire-and-forget : les
        /// exceptions de plateforme (réseau, disque) sont bornées ici, une
        /// annulation est respectée, un second appel concurrent est écarté.
        /// </summary>
        public async Task<VoiceCacheOutcome> CheckAsync(CancellationToken ct = default)
        {
            // A second call made while a pass is running returns Throttled at once, without
            // waiting. The finally block always releases the flag.
            if(Interlocked.CompareExchange(ref _running, 1, 0) != 0)
                return VoiceCacheOutcome.Throttled;
            try
            {
                var now = _clock();
                lock(_gate)
                {
                    // _lastProbeUtc starts at MinValue, so the first call always probes. The
                    // window is taken before fetching, so a failed probe also waits MinInterval
                    // before the next try.
                    if(now - _lastProbeUtc < MinInterval)
                        return VoiceCacheOutcome.Throttled;
                    _lastProbeUtc = now;
                }
                string signature;
                try
                {
                    // Cancellation is rethrown to the caller. Any other fetch error counts as "no
                    // signature", and the cache is kept as it is.
                    signature = await _fetchSignature(ct).ConfigureAwait(false);
                }
                catch(OperationCanceledException) { throw; }
                catch(Exception ex)
                {
                    TracerLog.WriteLogWarn("[VOICE-SIG] sonde en erreur, statu quo", ex);
                    signature = null;
                }
                if(!VoiceCacheSignature.IsWellFormed(signature))
                {
                    // Serveur antérieur au lot (entête absent), 404, chaîne
                    // malformée ou panne réseau : le cache est conservé tel quel.
                    if(!_unavailableEpisodeOpen)
                    {
                        _unavailableEpisodeOpen = true;
                        TracerLog.WriteLogInfo("[VOICE-SIG] signature indisponible (serveur anterieur au lot, 404 ou reseau) : "
                            + "cache conserve tel quel. Episode ouvert, trace unique jusqu'au retour.");
                    }
                    return VoiceCacheOutcome.Unknown;
                }
                if(_unavailableEpisodeOpen)
                {
                    _unavailableEpisodeOpen = false;
                    TracerLog.WriteLogInfo("[VOICE-SIG] signature de nouveau disponible : " + signature);
                }
                var adopted = ReadState(_voicesFolder);
                // Comparison is ordinal, so a change of case alone counts as a new signature.
                if(string.Equals(adopted, signature, StringComparison.Ordinal))
                    return VoiceCacheOutcome.Unchanged;
                if(_isBusy())
                {
                    // REPORT, pas adoption refusée : on libère la fenêtre de
                    // sonde pour retenter au prochain timer.
                    lock(_gate) { _lastProbeUtc = DateTime.MinValue; }
                    TracerLog.WriteLogInfo("[VOICE-SIG] changement detecte mais annonce en cours : purge differee");
                    return VoiceCacheOutcome.Deferred;
                }
                // Purge runs before the state is written. If the process stops in between, the old
                // state remains and the next pass purges again. Writing first could mark stale
                // files as fresh.
                var purged = Purge(_voicesFolder);
                LastPurgedCount = purged;
                // La nouvelle signature n'est adoptée qu'après la purge.
                WriteState(_voicesFolder, signature);
                // Even the first adoption purges once, because earlier files cannot be matched to
                // any signature.
                if(adopted is null)
                {
                    TracerLog.WriteLogInfo("[VOICE-SIG] premiere signature adoptee " + signature
                        + " : " + purged + " .wav purge(s) une fois (cloches conservees)");
                    return VoiceCacheOutcome.Adopted;
                }
                TracerLog.WriteLogInfo("[VOICE-SIG] changement " + adopted + " -> " + signature
                    + " : " + purged + " .wav purge(s), cloches conservees ; les mots seront re-telecharges a la demande");
                return VoiceCacheOutcome.Purged;
            }
            catch(OperationCanceledException) { throw; }
            catch(Exception ex)
            {
                TracerLog.WriteLogError("[VOICE-SIG] passage en echec, statu quo", ex);
                return VoiceCacheOutcome.Unknown;
            }
            finally
            {
                Interlocked.Exchange(ref _running, 0);
            }
        }

        /// <summary>
        /// Effacement des .wav du dossier voices et de ses sous-dossiers, hors
        /// cloches. Un fichier verrouillé ailleurs reste en place : rien n'est
        /// forcé. Retourne le nombre de fichiers effacés.
        /// </summary>
        public static int Purge(string voicesFolder)
        {
            if(string.IsNullOrEmpty(voicesFolder) || !Directory.Exists(voicesFolder))
                return 0;
            var removed = 0;
            foreach(var fullPath in Directory.EnumerateFiles(voicesFolder, "*.wav", SearchOption.AllDirectories))
            {
                if(VoiceWords.IsGongFile(fullPath))
                    continue;
                try
                {
                    File.Delete(fullPath);
                    removed++;
                }
                catch { }
            }
            return removed;
        }

        /// <summary>Signature mémorisée, ou null (fichier absent, vide,
        /// illisible, ou au format inconnu).</summary>
        public static string ReadState(string voicesFolder)
        {
            try
            {
                var path = Path.Combine(voicesFolder, StateFileName);
                if(!File.Exists(path)) return null;
                var raw = File.ReadAllText(path).Trim();
                return VoiceCacheSignature.IsWellFormed(raw) ? raw : null;
            }
            catch { return null; }
        }

        /// <summary>Mémorisation via un fichier temporaire puis remplacement
        /// du fichier d'état.</summary>
        public static void WriteState(string voicesFolder, string signature)
        {
            Directory.CreateDirectory(voicesFolder);
            var path = Path.Combine(voicesFolder, StateFileName);
            // A unique temp name stops two writers from overwriting each other's partial file.
            var temp = path + "." + Guid.NewGuid().ToString("N") + ".tmp";
            File.WriteAllText(temp, signature);
            if(File.Exists(path)) File.Delete(path);
            File.Move(temp, path);
        }

        /// <summary>
        /// Suppression de la mémoire de fraîcheur. Aucun .wav n'est touché.
        /// Best-effort : jamais de throw.
        /// </summary>
        public static void DeleteState(string voicesFolder)
        {
            try
            {
                var path = Path.Combine(voicesFolder, StateFileName);
                if(File.Exists(path)) File.Delete(path);
            }
            catch { }
        }

        /// <summary>
        /// Suppression de tous les fichiers de signature sous la racine
        /// <paramref name="voicesRoot"/>. Best-effort : jamais de throw.
        /// Retourne le nombre de fichiers effacés.
        /// </summary>
        public static int DeleteAllStates(string voicesRoot)
        {
            var removed = 0;
            try
            {
                if (string.IsNullOrEmpty(voicesRoot) || !Directory.Exists(voicesRoot))
                    return 0;
                foreach (var path in Directory.EnumerateFiles(voicesRoot, StateFileName, SearchOption.AllDirectories))
                {
                    try
                    {
                        File.Delete(path);
                        removed++;
                    }
                    catch { }
                }
            }
            catch { }
            return removed;
        }

        /// <summary>
        /// Sonde unique de la signature : GET, en-têtes uniquement (aucun corps
        /// lu). Retourne la première valeur bien formée de l'en-tête, sinon null.
        /// Toute erreur hors annulation : null.
        /// </summary>
        public static async Task<string> FetchSignatureAsync(
            HttpClient client, string url, CancellationToken ct)
        {
            try
            {
                // ResponseHeadersRead returns once the headers arrive, and disposing the response
                // drops the body unread.
                using(var response = await client
                    .GetAsync(url, HttpCompletionOption.ResponseHeadersRead, ct)
                    .ConfigureAwait(false))
                {
                    if(!response.IsSuccessStatusCode)
                        return null;
                    IEnumerable<string> values;
                    if(!response.Headers.TryGetValues("voiceSignature", out values))
                        return null; // Entête absent : serveur antérieur
                    // When the header repeats, the first well-formed value is used and the others
                    // are ignored.
                    foreach(var value in values)
                    {
                        var candidate = (value ?? string.Empty).Trim();
                        if(VoiceCacheSignature.IsWellFormed(candidate))
                            return candidate;
                    }
                    return null;
                }
            }
            catch(OperationCanceledException) { throw; }
            catch(Exception ex)
            {
                TracerLog.WriteLogDebug("[VOICE-SIG] sonde HTTP en echec : " + ex.Message);
                return null;
            }
        }
    }
}
