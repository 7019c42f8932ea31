using System;
using System.CodeDom.Compiler;
using System.Threading.Tasks;
using Avalonia.Controls;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Platform.Input;
using LibVLCSharp.Shared;
using System.Diagnostics.CodeAnalysis;
using SyleTia.Classes.Diagnostics;
using System.Diagnostics;
using Avalonia.Threading;

namespace SyleTia;

public partial class VideoPlayerControl : UserControl, IDisposable
{
    /// <summary>
    /// This value comes from LibVLC event MediaPlayerMediaChanged. It is sent asynchronously
    /// to LibVLC managed thread.
    /// One can subscribe to this event if they are interested to know
    /// what media VLC is about to play.
    /// </summary>
    public event Action<object?, MediaPlayerMediaChangedEventArgs>? MediaChanged;

    /// <summary>
    /// Fires when playback reaches the end of the current media. Raised on the
    /// LibVLC thread.
    /// </summary>
    public event Action? VideoFinished;

    /// <summary>Fires whenever VLC reports a render error.</summary>
    public event Action<string>? VideoError;

    private readonly LibVLC _libVLC;
    private readonly MediaPlayer _libMediaPlayer;
    private bool _disposed;


    // Volume value (0-100) that is restored when unmuting. -1 means no volume to restore.
    private int _volumeBeforeMute = -1;
    // True between Mute() and the paired Unmute().
    private bool _muted;
    // Audio track id that is restored when unmuting. -1 means not currently muted.
    private int _audioTrackBeforeMute = -1;

    public VideoPlayerControl()
    {
        var swProf = System.Diagnostics.Stopwatch.StartNew();
        InitializeComponent();
        var axamlMs = swProf.ElapsedMilliseconds;
        _libVLC = SyleTia.Classes.Media.LibVLCManager.Instance.LibVLC;
        swProf.Restart();
        _libMediaPlayer = new MediaPlayer(_libVLC);
        var newMediaPlayerMs = swProf.ElapsedMilliseconds;

        _libMediaPlayer.EndReached += OnEndReached;
        _libMediaPlayer.MediaChanged += OnMediaChanged;
        _libMediaPlayer.EncounteredError += OnEncounteredError;

        // VLC may select an audio track after Play(), once the media is parsed.
        // If that happens while muted, re-apply the "no audio" setting (see OnESSelected below).
        _libMediaPlayer.ESSelected += OnESSelected;

        VideoViewControl.MediaPlayer = _libMediaPlayer;
        VideoDiag.Log($"[VID-PROF] ctor axaml={axamlMs}ms newMediaPlayer={newMediaPlayerMs}ms (UI)");
    }

    private void OnMediaChanged(object? sender, MediaPlayerMediaChangedEventArgs e)
    {
        MediaChanged?.Invoke(sender, e);
    }

    private void OnEndReached(object? sender, EventArgs e)
    {
        VideoFinished?.Invoke();
    }

    private void OnEncounteredError(object? sender, EventArgs e)
    {
        VideoError?.Invoke("Erreur de lecture");
    }

    private void OnESSelected(object? sender, MediaPlayerESSelectedEventArgs e)
    {
        if (e.Type != TrackType.Audio || e.Id < 0)
        {
            return;
        }
        var trackId = e.Id;
        // Runs on the LibVLC thread: marshal back to the UI thread to touch the player.
        Dispatcher.UIThread.Post(() => KeepMutedOnAudioTrackSelected(trackId));
    }

    private void KeepMutedOnAudioTrackSelected(int trackId)
    {
        if (_disposed || !IsMuted())
        {
            return;
        }
        _audioTrackBeforeMute = trackId;
        _libMediaPlayer.Mute = true;
        _libMediaPlayer.Volume = 0;
        var trackOff = _libMediaPlayer.SetAudioTrack(-1);
        PlayerErrorHelper.WriteLogInfo($"[MUTE-DIAG] VideoPlayerControl.KeepMuted — piste audio {trackId} selectionnee pendant la sourdine, coupee trackOff={trackOff}");
    }

    public void SetMedia(Uri filePath)
    {
        SetMediaCore(filePath, false);
    }

    public void SetMediaNoAudio(Uri filePath)
    {
        // Loads the media with its own audio blocked from the output, e.g. while muted.
        SetMediaCore(filePath, true);
    }

    private void SetMediaCore(Uri filePath, bool noAudio)
    {
        var swProf = System.Diagnostics.Stopwatch.StartNew();
        var media = new Media(_libVLC, filePath);
        var newMediaMs = swProf.ElapsedMilliseconds;
        if (noAudio)
        {
            try
            {
                // Per-media configuration: block audio output.
                media.AddOption(":no-audio");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("VideoPlayerControl.SetMediaNoAudio AddOption", ex);
            }
        }
        ApplyAndroidMediaOptions(media);
        swProf.Restart();
        _libMediaPlayer.Media = media;
        var setMediaMs = swProf.ElapsedMilliseconds;
        swProf.Restart();
        media.Dispose();
        VideoDiag.Log($"[VID-PROF] SetMedia newMedia={newMediaMs}ms set_media={setMediaMs}ms mediaDispose={swProf.ElapsedMilliseconds}ms " +
                      $"(onUI={Dispatcher.UIThread.CheckAccess()})");
    }

    /// <summary>
    /// On Android, forces software decoding by disabling the hardware decoder for the media.
    /// </summary>
    private static void ApplyAndroidMediaOptions(Media media)
    {
        if (!OperatingSystem.IsAndroid())
        {
            return;
        }
        try
        {
            media.AddOption(":avcodec-hw=none");
        }
        catch
        {
        }
    }

    public void Play()
    {
        _libMediaPlayer.Play();
        NativeInputPassThrough.Apply(this, "VLC video main", Name ?? "video");
    }

    public bool IsPlaying()
    {
        return _libMediaPlayer.IsPlaying;
    }

    public float GetPosition()
    {
        return _libMediaPlayer.Position;
    }

    /// <summary>True once Dispose has been called (see the deferred dispose in Dispose()).</summary>
    public bool IsDisposed => _disposed;

    /// <summary>
    /// Whether the native surface this control would attach VLC to is available.
    /// True when there is no video view.
    /// </summary>
    public bool IsRenderSurfaceReady => VideoViewControl?.IsNativeSurfaceReady ?? true;

    /// <summary>
    /// Number of frames actually displayed for the current media (LibVLC stat).
    /// -1 when there is no media, the control is disposed or the query fails.
    /// </summary>
    public int GetDisplayedPictures()
    {
        try
        {
            if (_disposed) return -1;
            using var media = _libMediaPlayer.Media;
            return media?.Statistics.DisplayedPictures ?? -1;
        }
        catch
        {
            return -1;
        }
    }

    /// <summary>
    /// True when LibVLC actually allocated a video output (vout) for the current media.
    /// </summary>
    public bool HasVideoOutput()
    {
        return _libMediaPlayer.VoutCount > 0;
    }

    public void SetVolume(int volume)
    {
        if (volume is < 0 or > 100)
            throw new ArgumentOutOfRangeException(nameof(volume));

        // Keep the muted state: update the value that will be restored instead of un-muting.
        if (IsMuted())
        {
            _volumeBeforeMute = volume;
            return;
        }

        _libMediaPlayer.Volume = volume;
    }

    public int GetVolume()
    {
        return _libMediaPlayer.Volume;
    }

    /// <summary>
    /// Silences the player while keeping it playing. The previous volume and audio track
    /// are remembered so <see cref="Unmute"/> can restore them.
    /// </summary>
    public void Mute()
    {
        if (_disposed || IsMuted())
        {
            return;
        }
        _volumeBeforeMute = _libMediaPlayer.Volume;
        _muted = true;
        // Remember the current audio track too: it is deselected below.
        _audioTrackBeforeMute = _libMediaPlayer.AudioTrack;
        _libMediaPlayer.Mute = true;
        _libMediaPlayer.Volume = 0;
        // Deselecting the track stops its audio entirely, in addition to VLC's mute flag.
        // Unmute() restores the track by id.
        var trackOff = _libMediaPlayer.SetAudioTrack(-1);
        PlayerErrorHelper.WriteLogInfo($"[MUTE-DIAG] VideoPlayerControl.Mute — IsPlaying={_libMediaPlayer.IsPlaying} savedVol={_volumeBeforeMute} savedTrack={_audioTrackBeforeMute} trackOff={trackOff} volAfter={_libMediaPlayer.Volume}");
    }

    /// <summary>
    /// Restores the audio track and volume saved by <see cref="Mute"/> and un-mutes VLC.
    /// </summary>
    public void Unmute()
    {
        if (_disposed || !IsMuted())
        {
            return;
        }
        var trackOn = _audioTrackBeforeMute >= 0 && _libMediaPlayer.SetAudioTrack(_audioTrackBeforeMute);
        if (_volumeBeforeMute >= 0)
        {
            _libMediaPlayer.Volume = _volumeBeforeMute;
        }
        _libMediaPlayer.Mute = false;
        _muted = false;
        PlayerErrorHelper.WriteLogInfo($"[MUTE-DIAG] VideoPlayerControl.Unmute — restoredTrack={_audioTrackBeforeMute} trackOn={trackOn} restoredVol={_volumeBeforeMute} volAfter={_libMediaPlayer.Volume}");
        _volumeBeforeMute = -1;
        _audioTrackBeforeMute = -1;
    }

    /// <summary>True when <see cref="Mute"/> has silenced the player without a paired Unmute.</summary>
    public bool IsMuted()
    {
        return _muted;
    }

    /// <summary>
    /// Stops playback if it is running and releases the current media, keeping the player
    /// itself alive.
    /// </summary>
    public void StopForReuse()
    {
        if (_disposed)
        {
            return;
        }
        if (_libMediaPlayer.IsPlaying)
        {
            _libMediaPlayer.Stop();
        }
        _libMediaPlayer.Media?.Dispose();
    }

    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }
        _disposed = true;
        PlayerErrorHelper.WriteLogInfo("VideoPlayerControl Dispose >>>");

        // Detach event handlers up front so VLC cannot call back into the disposed control
        // while the deferred Dispose is still pending.
        _libMediaPlayer.EndReached -= OnEndReached;
        _libMediaPlayer.MediaChanged -= OnMediaChanged;
        _libMediaPlayer.EncounteredError -= OnEncounteredError;
        _libMediaPlayer.ESSelected -= OnESSelected;

        // Stopping and freeing the player can block, so it runs off the UI thread.
        // Every public method short-circuits on _disposed from here on.
        Task.Run(async () =>
        {
            try
            {
                var swProf = Stopwatch.StartNew();
                if (_libMediaPlayer.IsPlaying)
                {
                    _libMediaPlayer.Stop();
                }
                var stopMs = swProf.ElapsedMilliseconds;
                swProf.Restart();
                _libMediaPlayer.Media?.Dispose();
                var mediaDisposeMs = swProf.ElapsedMilliseconds;
                long detachUiMs = -1;
                // Detach the view from the player on the UI thread, before the player is freed.
                await Dispatcher.UIThread.InvokeAsync(() =>
                {
                    var swDetach = Stopwatch.StartNew();
                    try { VideoViewControl.MediaPlayer = null; } catch { }
                    detachUiMs = swDetach.ElapsedMilliseconds;
                });
                // Give the detach time to settle before the player is released.
                await Task.Delay(1000);
                swProf.Restart();
                _libMediaPlayer.Dispose();
                VideoDiag.Log($"[VID-PROF] Dispose stop={stopMs}ms mediaDispose={mediaDisposeMs}ms detachUI={detachUiMs}ms " +
                              $"mpDispose={swProf.ElapsedMilliseconds}ms (off-UI sauf detachUI)");
                PlayerErrorHelper.WriteLogInfo("VideoPlayerControl Dispose <<<");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("VideoPlayerControl deferred dispose ERROR", ex);
            }
        });
    }
}
