/*
 * Plays one audio file at a time on a single MediaPlayer built on the shared LibVLC instance, and
 * reports the outcome only through two events. LibVLC's EndReached becomes PlaybackFinished and
 * EncounteredError becomes PlaybackError, so an owner such as AudioAnnouncer can move to its next
 * file after either one. Play checks that the file exists, swaps in a new Media, starts it, and
 * then releases the previous Media. A missing file or an exception raises PlaybackError during the
 * Play call instead of playing. Dispose hands the native teardown to a background task.
 */
using System;
using System.IO;
using LibVLCSharp.Shared;
using SyleTia.Classes.Diagnostics;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Media
{
    public class SoundPlayer : IDisposable, IAudioOutput
    {
        private readonly LibVLC _libVLC;
        /// <summary>
        /// The same player is reused for every Play call; only the Media object changes for each
        /// file.
        /// </summary>
        private readonly MediaPlayer _mediaPlayer;
        /// <summary>
        /// Keeps the playing Media referenced so it can be released when the next file replaces it,
        /// or at Dispose.
        /// </summary>
        private LibVLCSharp.Shared.Media? _currentMedia;
        private volatile bool _disposed;

        public event Action? PlaybackFinished;
        public event Action<string>? PlaybackError;

        public SoundPlayer()
        {
            AudioDiag.Log("[TTS] SoundPlayer ctor — using shared LibVLC");
            // Instance partagée via LibVLCManager — l'init native du MediaPlayer est
            // déjà payée par PreWarmAsync (fortification 2026-06-18 "son au démarrage").
            _libVLC = LibVLCManager.Instance.LibVLC;
            _mediaPlayer = new MediaPlayer(_libVLC);
            // Forwarding this event is what lets the owner start the next queued file.
            _mediaPlayer.EndReached += (_, _) =>
            {
                AudioDiag.Log("[TTS] SoundPlayer EndReached fired");
                PlaybackFinished?.Invoke();
            };
            _mediaPlayer.EncounteredError += (_, _) =>
            {
                AudioDiag.Log("[TTS] SoundPlayer EncounteredError fired");
                PlaybackError?.Invoke("Erreur lors de la lecture audio");
            };
            AudioDiag.Log("[TTS] SoundPlayer ctor — done");
        }

        public void Play(string filePath)
        {
            if (AudioDiag.Enabled) AudioDiag.Log($"[TTS] SoundPlayer.Play — filePath='{filePath}' exists={File.Exists(filePath)}");
            // A missing file raises the error synchronously inside Play, so an AudioAnnouncer
            // subscriber posts its advance immediately and skips that entry.
            if (!File.Exists(filePath))
            {
                PlayerErrorHelper.WriteLogInfo($"[TTS] SoundPlayer.Play — File.Exists=false → PlaybackError");
                PlaybackError?.Invoke($"Fichier non trouvé : {filePath}");
                return;
            }

            try
            {
                if (AudioDiag.Enabled) AudioDiag.Log($"[TTS] SoundPlayer.Play — pre-play state Volume={_mediaPlayer.Volume} Mute={_mediaPlayer.Mute} AudioDevices={_mediaPlayer.AudioOutputDeviceEnum?.Length ?? -1}");
                // Forcer 100 % pour l'audibilité des MP3 TTS.
                ForceFullVolume();
                var prev = _currentMedia;
                // new Uri needs an absolute path; a relative one throws UriFormatException, which
                // the catch below turns into PlaybackError.
                _currentMedia = new LibVLCSharp.Shared.Media(_libVLC, new Uri(filePath));
                AudioDiag.Log("[TTS] SoundPlayer.Play — calling _mediaPlayer.Play(media)");
                // The returned flag is only logged; failures reach the owner through
                // EncounteredError or the catch block.
                var ok = _mediaPlayer.Play(_currentMedia);
                // Re-forcer Unmute + Volume=100 après Play() : le sink audio peut être
                // construit de façon asynchrone au 1er Play().
                ForceFullVolume();
                if (AudioDiag.Enabled) AudioDiag.Log($"[TTS] SoundPlayer.Play — Play returned {ok} ; post-play Volume={_mediaPlayer.Volume} Mute={_mediaPlayer.Mute}");
                // The old Media is disposed only after the player has switched to the new one, so
                // it is never released while still attached.
                prev?.Dispose();
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogInfo($"[TTS] SoundPlayer.Play — exception : {ex.Message}");
                PlaybackError?.Invoke($"Exception : {ex.Message}");
            }
        }

        private void ForceFullVolume()
        {
            // Démute et force le volume à 100 % (le sink peut être initialisé muet).
            _mediaPlayer.Mute = false;
            _mediaPlayer.Volume = 100;
        }

        public void Stop()
        {
            _mediaPlayer?.Stop();
        }

        public void Dispose()
        {
            // Repeated calls do nothing; the volatile flag makes a second thread see the first
            // call.
            if (_disposed) return;
            _disposed = true;

            // AUD-25 — Stop + Dispose déplacés en arrière-plan, best-effort :
            // _mediaPlayer.Dispose() synchrone sur le thread UI peut bloquer.
            MediaPlayer? player = _mediaPlayer;
            // The current objects are copied to locals and the field is cleared first, so the
            // background task releases exactly what existed at this moment.
            LibVLCSharp.Shared.Media? media = _currentMedia;
            _currentMedia = null;
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    player?.Stop();
                    media?.Dispose();
                    player?.Dispose();
                }
                catch (Exception ex)
                {
                    // Nothing awaits this task, so errors are reported here instead of being
                    // rethrown.
                    Helper.PlayerErrorHelper.SendError("SoundPlayer.Dispose teardown async (AUD-25)", ex);
                }
            });
        }
    }
}
