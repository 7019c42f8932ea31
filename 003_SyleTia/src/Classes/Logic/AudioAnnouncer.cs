using System;
using System.Collections.Generic;
using System.Threading;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Media;

namespace SyleTia.Classes.Logic
{
    /// <summary>
    /// File ordonnée des annonces audio. Deux protocoles bilingues existent —
    /// (a) fichiers pré-générés joués puis suppression différée (MP3/SSML multi-fichiers),
    /// (b) texte unique vocalisé (TextToSpeak→MP3→play→delete). Les deux se réduisent à
    /// « une séquence de fichiers ». Cette classe ne connaît pas les chemins de fichiers
    /// (c'est l'intégrant qui les fournit).
    /// </summary>
    public sealed class AudioAnnouncer : IDisposable
    {
        /// <summary>
        /// Not thread-safe: every member except AnyTalking is meant to be used from one thread,
        /// which is why player callbacks go through _uiPost.
        /// </summary>
        readonly IAudioOutput _player;
        readonly Action<Action> _uiPost;
        readonly Queue<QueueEntry>    _queue = new();   // fichier OU marqueur (ordre = séquence de travail)
        bool                          _talking;
        bool                          _disposed;
        int                           _holdCount;        // > 0 : suspendu
        int                           _generation;       // incrémenté par Clear : rappels player antérieurs ignorés
        bool                          _idleInHold;       // file vide pendant un hold → reprise à EndHold/Enqueue
        /// <summary>
        /// Static and shared by every instance; SetTalking keeps it balanced by counting only real
        /// changes of _talking.
        /// </summary>
        static int                    _activeSpeakers;   // annonces encore "en parole", tous écrans confondus

        /// <summary>Vrai tant qu'un fichier suivant est attendu — sert aux écrans pour sérialiser l'état UI.</summary>
        public bool IsTalking => _talking;

        /// <summary>
        /// Vrai tant qu'au moins une annonce est encore en parole dans le process,
        /// tous écrans confondus.
        /// </summary>
        public static bool AnyTalking => Volatile.Read(ref _activeSpeakers) > 0;

        void SetTalking(bool value)
        {
            // Skipping the no-op case keeps _activeSpeakers balanced; a double increment would
            // leave AnyTalking stuck true.
            if (_talking == value) return;
            _talking = value;
            if (value) Interlocked.Increment(ref _activeSpeakers);
            else       Interlocked.Decrement(ref _activeSpeakers);
        }

        // Diagnostic : nombre d'entrées en attente dans la file.
        public int PendingCount => _queue.Count;

        public event Action? SpeechStarted;   // entrée en parole (après un arrêt — dès le 1er élément)
        public event Action? SpeechFinished;  // arrêt : file vidée sans suivant après EndReached

        /// <param name="uiPost">
        /// Re-dispatch des rappels player : ramène l'avancée sur le thread UI pour éviter la
        /// race avec les écrans qui lisent _talking. Défaut : appel direct — suffisant pour les
        /// tests et les contextes mono-thread ; les intégrateurs UI passent
        /// `a => Dispatcher.UIThread.Post(a)`.
        /// </param>
        public AudioAnnouncer(IAudioOutput player, Action<Action>? uiPost = null)
        {
            _player = player ?? throw new ArgumentNullException(nameof(player));
            _uiPost = uiPost ?? (a => a());
            _player.PlaybackFinished += OnPlayerAdvance;
            _player.PlaybackError    += OnPlayerError;
        }

        /// <summary>
        /// Ajoute un fichier en fin de file. Si l'annonce attendait en état tenu (file vide
        /// pendant un hold), elle repart aussitôt.
        /// </summary>
        public void Enqueue(string? file)
        {
            if (string.IsNullOrWhiteSpace(file)) return;
            _queue.Enqueue(new QueueEntry(file, null));
            // Without this, a file queued while idle in a hold would wait forever, since no
            // EndReached will come.
            if (_idleInHold && !_disposed)
            {
                _idleInHold = false;
                // Enqueue alone does not start playback otherwise; the caller must call Start.
                PlayNextOrFinish();
            }
        }

        /// <summary>
        /// Marqueur : <paramref name="reached"/> est invoqué quand ce point de la séquence est
        /// ATTEINT — exécution synchrone si l'annonce n'est pas en parole et que la file est
        /// vide, sinon quand la lecture arrive à ce point de la file.
        /// </summary>
        public void EnqueueMarker(Action? reached)
        {
            if (reached is null || _disposed) return;
            // With nothing playing and nothing queued, the marker runs at once, before this method
            // returns.
            if (!_talking && _queue.Count == 0) { InvokeMarker(reached); return; }
            _queue.Enqueue(new QueueEntry(null, reached));
            if (_idleInHold) { _idleInHold = false; PlayNextOrFinish(); }
        }

        static void InvokeMarker(Action marker)
        {
            try { marker(); }
            catch (Exception ex)
            { PlayerErrorHelper.SendError("AudioAnnouncer marker failed", ex); }
        }

        /// <summary>
        /// Suspend la file (après passage de l'élément courant). Tant qu'au moins un hold est actif,
        /// l'annonce ne se termine pas : à la vacuité suivante on entre en idle-in-hold (IsTalking
        /// reste vrai) au lieu de libérer l'état. EndHold libère alors tout de suite.
        /// </summary>
        public void BeginHold() { if (!_disposed) _holdCount++; }

        /// <summary>
        /// Extra EndHold calls are ignored rather than letting the counter go below zero.
        /// </summary>
        public void EndHold()
        {
            if (_holdCount > 0) _holdCount--;
            // Finishing here replaces the SpeechFinished that PlayNextOrFinish skipped while the
            // hold was active.
            if (_holdCount == 0 && _idleInHold)
            {
                _idleInHold = false;
                SetTalking(false);
                SpeechFinished?.Invoke();
            }
        }

        /// <summary>Variante bilingue (mp3/SSML multi) — chaque fichier est mis en file.</summary>
        public void Enqueue(IEnumerable<string?>? files)
        {
            if (files is null) return;
            foreach (var f in files) Enqueue(f);
        }

        public void Start()
        {
            // Start is ignored while already talking, so calling it after each Enqueue is
            // harmless.
            if (_disposed || _talking || _queue.Count == 0) return;
            SetTalking(true);
            SpeechStarted?.Invoke();
            PlayNextOrFinish();
        }

        void PlayNextOrFinish()
        {
            if (_disposed) return;
            // All leading markers run before the next file; a marker that disposes the announcer
            // stops the loop.
            while (_queue.Count > 0 && _queue.Peek().Marker is not null)
            {
                var marker = _queue.Dequeue().Marker!;
                InvokeMarker(marker);
                if (_disposed) return;
            }

            if (_queue.Count > 0)
            {
                // Only one file is handed to the player at a time; the next one is played on its
                // finish or error.
                _player.Play(_queue.Dequeue().File!);
            }
            else if (_holdCount > 0)
            {
                _idleInHold = true;  // reste "talking" : l'annonce est suspendue, pas finie
            }
            else
            {
                SetTalking(false);
                SpeechFinished?.Invoke();
            }
        }

        void OnPlayerAdvance() => PostAdvance();

        void PostAdvance()
        {
            var gen = Volatile.Read(ref _generation);
            _uiPost(() => { if (gen == Volatile.Read(ref _generation)) PlayNextOrFinish(); });
        }

        /// <summary>
        /// An error advances like a normal end, so one bad file never stalls the queue.
        /// </summary>
        void OnPlayerError(string _) => PostAdvance();  // on enchaîne sur l'élément suivant

        /// <summary>
        /// Vide la file et interrompt : aucun callback déclenché. Sert un remplacement
        /// de contenu.
        /// </summary>
        public void Clear()
        {
            _queue.Clear();
            _holdCount = 0;
            _idleInHold = false;
            if (_talking)
            {
                SetTalking(false);    // transition talking→false SANS SpeechFinished
                // The state is reset before Stop so a finish callback raised by Stop finds an
                // empty queue.
                _player.Stop();
                Interlocked.Increment(ref _generation);
            }
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            SetTalking(false);
            _player.PlaybackFinished -= OnPlayerAdvance;
            _player.PlaybackError    -= OnPlayerError;
            _queue.Clear();
            // The announcer owns the player and disposes it; the player must not be shared with
            // another announcer.
            _player.Dispose();
        }

        readonly record struct QueueEntry(string? File, Action? Marker);
    }
}
