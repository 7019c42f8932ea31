using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using LorsaRo.DTO.APIQuery;
using LorsaRo.DTO.Playlist;
using LorveRia;
using LorveRia.Tools;
using LorveRia.Web;
using SyleTia.Classes;
using SyleTia.Classes.Controller;
using SyleTia.Classes.DownloadManagement;
using SyleTia.Classes.Extensions;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Logic;
using SyleTia.Classes.Platform.Web;
using SyleTia.DAL;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace SyleTia.Controls
{
    /// <summary>
    /// Widget « mediaplayer » : joue en boucle les playlists nommées par l'attribut
    /// <see cref="UsefullCommon.PlaylistIdsAttribute"/> (liste demandée au serveur,
    /// <c>GetMediaElementList</c>). Vidéos et sons par LibVLC (<see cref="VideoPlayerControl"/>),
    /// images décodées, pages web et vidéos YouTube/Dailymotion non téléchargées dans une vue web
    /// (pages serveur <c>/resources/youtube.html</c>, <c>/resources/dailymotion.html</c>).
    /// <para>Les médias passent par le cache local (<see cref="DownloadManager"/>) ; un média pas
    /// encore téléchargé est lu depuis le serveur en attendant. La liste est relue au serveur à
    /// chaque tour complet, et sauvegardée localement pour rejouer hors ligne. Chaque média lu (ou
    /// en échec) est signalé au serveur (<see cref="PlaybackReporter"/>). Les échecs consécutifs
    /// sont comptés (<see cref="MediaErrorPolicy"/>) et espacés (<see cref="MediaFailureBackoff"/>).</para>
    /// </summary>
    public class BelvarioMediaPlayer : BelvarioScrollableElement
    {
        /// <summary>Durée d'une image ou d'une page quand la playlist n'en donne pas (s).</summary>
        private const double DefaultImageSeconds = 10;
        private const double DefaultWebSeconds = 30;

        /// <summary>Une vidéo qui n'a pas démarré après ce délai compte comme un échec.</summary>
        private static readonly TimeSpan VideoStartTimeout = TimeSpan.FromSeconds(20);

        /// <summary>Pause avant le média suivant après un échec isolé.</summary>
        private static readonly TimeSpan ErrorSkipDelay = TimeSpan.FromSeconds(1);

        private readonly PlaylistSequencer _sequencer = new PlaylistSequencer();
        private readonly MediaErrorPolicy _errorPolicy = new MediaErrorPolicy();
        private readonly MediaFailureBackoff _backoff = new MediaFailureBackoff();

        private Grid _host;
        private Image _image;
        private VideoPlayerControl _video;
        private WebView2Adapter _web;
        private Control _shown;
        private IDisposable _pendingStep;
        private IDisposable _videoWatchdog;
        /// <summary>Incremented for every step; callbacks of an older step are ignored.</summary>
        private int _generation;
        /// <summary>
        /// Loaded can be raised again when the control is re-attached; playback is started only
        /// once.
        /// </summary>
        private bool _started;

        public BelvarioMediaPlayer(Dictionary<string, string> canvas_style, Dictionary<string, string> attributes, string id)
            : base(canvas_style, attributes, id)
        {
            Loaded += BelvarioMediaPlayer_Loaded;
        }

        /// <summary>Lecteur vidéo en cours d'affichage, sinon <c>null</c> (image, page web, arrêt).</summary>
        public VideoPlayerControl CurrentVideoPlayerOrNull =>
            _video != null && !_video.IsDisposed && ReferenceEquals(_shown, _video) ? _video : null;

        /// <summary>Adresse de la page web affichée ; chaîne vide si aucune page n'est affichée.</summary>
        public string GetBorwserURL()
        {
            if (_web == null || !ReferenceEquals(_shown, _web))
                return string.Empty;
            return _web.CurrentUrl ?? string.Empty;
        }

        /// <summary>Coupe le son de la page web (lecteurs vidéo/audio de la page et lecteurs YouTube intégrés).</summary>
        public void WebBroMute() => RunMuteScript(true);

        /// <summary>Rend le son à la page web.</summary>
        public void WebBroUnMute() => RunMuteScript(false);

        /// <summary>
        /// Only a value that bool.TryParse reads as true, e.g. "True", turns the download on.
        /// </summary>
        private bool DownloadStreamingMedia =>
            WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "downloadstreamingmedia")
            && bool.TryParse(ScrollableElement_attributes["downloadstreamingmedia"], out bool download) && download;

        protected override void Initialize()
        {
            base.Initialize();
            _host = new Grid
            {
                Width = ScrollableElementCanvas.Width,
                Height = ScrollableElementCanvas.Height,
                ClipToBounds = true,
                Name = TreeHelper.BuildElementName(Name, "_mediaHost"),
            };
            _image = new Image
            {
                Stretch = Stretch.Uniform,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                IsVisible = false,
                Name = TreeHelper.BuildElementName(Name, "_mediaImage"),
            };
            _host.Children.Add(_image);
            ScrollableElementCanvas.Children.Add(_host);
        }

        private async void BelvarioMediaPlayer_Loaded(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            if (_started || IsKilled) return;
            _started = true;
            try
            {
                await ReloadPlaylistAsync();
                await PlayNextAsync();
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError($"BelvarioMediaPlayer {Name} : démarrage", ex);
            }
        }

        #region Playlist

        /// <summary>
        /// Non-numeric or non-positive ids are dropped and duplicates removed, e.g. "3, x;3,7" →
        /// [3, 7].
        /// </summary>
        private int[] PlaylistIds()
        {
            if (!WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, UsefullCommon.PlaylistIdsAttribute))
                return Array.Empty<int>();
            return ScrollableElement_attributes[UsefullCommon.PlaylistIdsAttribute]
                .Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(s => int.TryParse(s, out int plid) ? plid : 0)
                .Where(plid => plid > 0)
                .Distinct()
                .ToArray();
        }

        /// <summary>
        /// Named after Id, or after Name when Id is empty.
        /// </summary>
        private string FallbackPlaylistFile =>
            Path.Combine(AppContextParams.BelvarioPlayerDataFolder, "Playlists", (string.IsNullOrEmpty(Id) ? Name : Id) + ".json");

        /// <summary>
        /// Relit la playlist au serveur ; sans réponse, reprend la dernière liste sauvegardée
        /// localement (lecture hors ligne).
        /// </summary>
        private async Task ReloadPlaylistAsync()
        {
            int[] ids = PlaylistIds();
            // An empty list makes PlayNextAsync wait with the backoff and ask again.
            if (ids.Length == 0)
            {
                PlayerErrorHelper.WriteLogInfo($"BelvarioMediaPlayer {Name} : aucun '{UsefullCommon.PlaylistIdsAttribute}' dans le modèle, rien à jouer");
                _sequencer.Reset(new List<PlaylistElement>());
                return;
            }

            List<PlaylistElement> list = null;
            try
            {
                list = await LorveRia.RestCaller.Inscription.GetMediaElementList(AppContextParams.ServerRoot, new GetMediaElementListParam
                {
                    plids = ids,
                    idcompte = AppContextParams.IDCompte,
                    width = ScrollableElementCanvas.Width,
                    height = ScrollableElementCanvas.Height,
                    pl_version = PlaylistElement.plVersion,
                    isWebPreview = false,
                });
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError($"BelvarioMediaPlayer {Name} : lecture de la playlist au serveur", ex);
            }

            if (list != null)
            {
                // Entries without Base or with a blank src are dropped; a missing ordering counts
                // as 0, and OrderBy keeps server order among equals.
                list = list.Where(e => e?.Base != null && !string.IsNullOrWhiteSpace(e.Base.src))
                           .OrderBy(e => e.Config?.ordering ?? 0)
                           .ToList();
                try
                {
                    // Saved after filtering; a failed save does not stop playback.
                    UsefullCommon.WriteJsonObjectToFile(list, FallbackPlaylistFile);
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.WriteLogError($"BelvarioMediaPlayer {Name} : sauvegarde locale de la playlist", ex);
                }
            }
            else
            {
                try
                {
                    // If the local file cannot be read, list stays null and the sequencer is
                    // emptied.
                    list = UsefullCommon.ReadJsonObjectFromFile<List<PlaylistElement>>(FallbackPlaylistFile);
                    PlayerErrorHelper.WriteLogInfo($"BelvarioMediaPlayer {Name} : serveur sans réponse, playlist locale ({list?.Count ?? 0} média(s))");
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.WriteLogError($"BelvarioMediaPlayer {Name} : lecture de la playlist locale", ex);
                }
            }

            // Killed while waiting: the sequencer is left untouched.
            if (IsKilled) return;
            _sequencer.Reset(list ?? new List<PlaylistElement>());
            PlayerErrorHelper.WriteLogInfo($"BelvarioMediaPlayer {Name} : playlist {string.Join(",", ids)} → {_sequencer.Count} média(s)");
        }

        #endregion

        #region Sequencing

        private async Task PlayNextAsync()
        {
            if (IsKilled) return;
            // Every step takes a new generation first; timers, watchdogs and LibVLC events that
            // captured an older one do nothing.
            int generation = ++_generation;
            // Also drops the watchdog of the previous video.
            CancelPendingStep();

            if (_sequencer.Count == 0)
            {
                // Nothing playable: wait longer and longer before asking the server again.
                TimeSpan pause = _backoff.Next(out bool reloadScreen);
                ShowOnly(null);
                PlayerErrorHelper.WriteLogInfo($"BelvarioMediaPlayer {Name} : playlist vide, nouvel essai dans {pause.TotalSeconds:0} s");
                // The backoff can also ask for a reload of the whole screen.
                if (reloadScreen)
                    RequestScreenReload();
                ScheduleStep(pause, generation, reloadFirst: true);
                return;
            }

            int previous = _sequencer.AdvanceToNext();
            // End of a full round: the list is asked again so the server's changes are played.
            if (_sequencer.ShouldReloadFromServer(previous, isFirst: false))
            {
                // After the reload the round restarts at index 0; an empty list schedules a step
                // at once, which lands in the backoff branch.
                await ReloadPlaylistAsync();
                // Another step may have started while the list was being read.
                if (IsKilled || generation != _generation) return;
                if (_sequencer.Count == 0)
                {
                    ScheduleStep(TimeSpan.Zero, generation, reloadFirst: false);
                    return;
                }
                _sequencer.CurrentIndex = 0;
            }

            PlaylistElement item = _sequencer.CurrentItem;
            try
            {
                await PlayItemAsync(item, generation);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError($"BelvarioMediaPlayer {Name} : lecture de '{item?.Base?.src}'", ex);
                // Any exception while starting a media counts as its failure.
                Fail(item, generation, ex.Message);
            }
        }

        /// <summary>Prochaine étape après <paramref name="delay"/>, si aucune autre n'a pris la main entre-temps.</summary>
        private void ScheduleStep(TimeSpan delay, int generation, bool reloadFirst)
        {
            // Only one pending step at a time: disposing the timer cancels the previous one.
            _pendingStep?.Dispose();
            _pendingStep = DispatcherTimer.RunOnce(async () =>
            {
                if (IsKilled || generation != _generation) return;
                try
                {
                    if (reloadFirst)
                        await ReloadPlaylistAsync();
                    await PlayNextAsync();
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError($"BelvarioMediaPlayer {Name} : étape suivante", ex);
                }
            }, delay < TimeSpan.FromMilliseconds(1) ? TimeSpan.FromMilliseconds(1) : delay);
        }

        private void CancelPendingStep()
        {
            _pendingStep?.Dispose();
            _pendingStep = null;
            _videoWatchdog?.Dispose();
            _videoWatchdog = null;
        }

        private void Succeed(PlaylistElement item, string playedSource)
        {
            // Any success clears the consecutive-error count and the backoff.
            _sequencer.ClearCurrentError();
            _errorPolicy.Reset();
            _backoff.Reset();
            Report(item, playedSource, string.Empty);
        }

        private void Fail(PlaylistElement item, int generation, string reason)
        {
            // A failure from a step that has been replaced, or after kill, is ignored.
            if (IsKilled || generation != _generation) return;
            _sequencer.SetCurrentError(reason);
            _errorPolicy.RegisterError();
            PlayerErrorHelper.WriteLogInfo($"BelvarioMediaPlayer {Name} : échec #{_errorPolicy.ConsecutiveErrors} index {_sequencer.CurrentIndex} '{item?.Base?.src}' : {reason}");
            // The info reads prefix + reason + "| current_index:" + index, e.g. "…image non
            // décodée| current_index:4".
            Report(item, item?.Base?.src ?? string.Empty,
                PlaybackReporter.ErrorPrefix + reason + "| current_index:" + _sequencer.CurrentIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));

            if (_errorPolicy.ShouldReloadScreen(_sequencer.MaxConsecutiveErrors))
            {
                // A whole round failed: pause (longer each time) before asking the server again.
                _errorPolicy.Reset();
                TimeSpan pause = _backoff.Next(out bool reloadScreen);
                ShowOnly(null);
                if (reloadScreen)
                    RequestScreenReload();
                ScheduleStep(pause, generation, reloadFirst: true);
                return;
            }
            // An isolated failure moves on to the next media after 1 s.
            ScheduleStep(ErrorSkipDelay, generation, reloadFirst: false);
        }

        private void RequestScreenReload()
        {
            MainView view = GetDisplayWindow();
            // Without a display window, no reload is asked for.
            if (view == null) return;
            PlayerErrorHelper.WriteLogInfo($"BelvarioMediaPlayer {Name} : échecs répétés, rechargement de l'écran demandé");
            Dispatcher.UIThread.Post(async () =>
            {
                try { await view.ReloadScreen(); }
                catch (Exception ex) { PlayerErrorHelper.SendError("BelvarioMediaPlayer.RequestScreenReload", ex); }
            });
        }

        #endregion

        #region Items

        private async Task PlayItemAsync(PlaylistElement item, int generation)
        {
            string type = item.Base.type ?? string.Empty;
            string src = item.Base.src.Trim();
            double duration = item.Config?.duration ?? 0;

            if (MediaSourceResolver.IsStreamingType(type))
            {
                // A downloaded copy is preferred; otherwise the platform's page is shown, for the
                // playlist duration or 30 s.
                string downloaded = DownloadStreamingMedia ? await LocalStreamingCopyAsync(item) : null;
                if (IsKilled || generation != _generation) return;
                if (!string.IsNullOrEmpty(downloaded))
                {
                    PlayVideo(item, downloaded, generation);
                    return;
                }
                ShowWeb(item, StreamingPageUrl(src, type), null, duration > 0 ? duration : DefaultWebSeconds, generation);
                return;
            }

            if (string.Equals(type, UseFullItems.MimeTypeHTML, StringComparison.InvariantCultureIgnoreCase)
                || type.StartsWith("text/html", StringComparison.InvariantCultureIgnoreCase))
            {
                // A src starting with "<" is markup shown as it is; anything else is an address.
                if (src.StartsWith("<", StringComparison.Ordinal))
                    ShowWeb(item, null, src, duration > 0 ? duration : DefaultWebSeconds, generation);
                else
                    ShowWeb(item, AbsoluteUrl(src), null, duration > 0 ? duration : DefaultWebSeconds, generation);
                return;
            }

            // Either a full local path or an address on the server.
            string path = await ResolveSourceAsync(item, type, src);
            if (IsKilled || generation != _generation) return;

            if (type.StartsWith("video/", StringComparison.InvariantCultureIgnoreCase)
                || type.StartsWith("audio/", StringComparison.InvariantCultureIgnoreCase))
            {
                PlayVideo(item, path, generation);
            }
            else if (type.StartsWith("image/", StringComparison.InvariantCultureIgnoreCase))
            {
                await ShowImageAsync(item, path, duration > 0 ? duration : DefaultImageSeconds, generation);
            }
            else
            {
                // Any other type fails and the next media follows after the error delay.
                Fail(item, generation, $"type de média non géré '{type}'");
            }
        }

        /// <summary>
        /// Chemin local du média s'il est téléchargé (sa date de lecture est notée), sinon son
        /// adresse sur le serveur : le téléchargement lancé par le cache le rendra local au tour suivant.
        /// </summary>
        private async Task<string> ResolveSourceAsync(PlaylistElement item, string type, string src)
        {
            if (MediaSourceResolver.ShouldUseSourceDirectly(type, src, DownloadStreamingMedia, WPFCommon.App_Current_Directory))
                return src;

            string url = AbsoluteUrl(src);
            string local = await DownloadManager.GetResourcePathAsync(url, item.Config?.title ?? string.Empty, type);
            // The local copy is used only when the file exists on disk; otherwise the server
            // address is played.
            if (!string.IsNullOrEmpty(local))
            {
                string full = local.ToFullPath();
                if (!string.IsNullOrEmpty(full) && File.Exists(full))
                {
                    await MarkPlayedAsync(full);
                    return full;
                }
            }
            return url;
        }

        /// <summary>Copie locale (.mp4) d'une vidéo YouTube/Dailymotion déjà téléchargée, sinon <c>null</c>.</summary>
        private async Task<string> LocalStreamingCopyAsync(PlaylistElement item)
        {
            string src = item.Base.src.Trim();
            // The cache starts the download when needed; the copy is used once it is on disk.
            await DownloadManager.GetResourcePathAsync(src, item.Config?.title ?? string.Empty, item.Base.type ?? string.Empty);
            string local = DownloadManager.ToLocalPath(src).ToFullPath();
            if (string.IsNullOrEmpty(local) || !File.Exists(local))
                return null;
            await MarkPlayedAsync(local);
            return local;
        }

        private static async Task MarkPlayedAsync(string fullPath)
        {
            // Only files under RootDataFolder are tracked, keyed by their relative path, e.g.
            // "<root>/media/a.mp4" → "media/a.mp4".
            if (!fullPath.StartsWith(AppContextParams.RootDataFolder, StringComparison.InvariantCultureIgnoreCase))
                return;
            try
            {
                await SQLiteDownloads.UpdateLastPlayed(fullPath.Replace($"{AppContextParams.RootDataFolder}{Path.DirectorySeparatorChar}", string.Empty)).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("BelvarioMediaPlayer.MarkPlayedAsync", ex);
            }
        }

        private static string AbsoluteUrl(string src)
        {
            // http(s) addresses and existing rooted files are kept; anything else is taken
            // relative to ServerRoot, e.g. "/media/a.jpg" → ServerRoot + "media/a.jpg".
            if (src.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || src.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                return src;
            if (Path.IsPathRooted(src) && File.Exists(src))
                return src;
            return AppContextParams.ServerRoot + src.TrimStart('/');
        }

        /// <summary>Page serveur qui intègre le lecteur de la plateforme pour la vidéo <paramref name="src"/>.</summary>
        private static string StreamingPageUrl(string src, string type)
        {
            string page;
            string videoId;
            // YouTube is chosen by type or by link; every other streaming source is handled as
            // Dailymotion.
            if (type.StartsWith(UseFullItems.MimeTypeYTB, StringComparison.InvariantCultureIgnoreCase) || MediaInfoUtil.IslnkFromYouTube(src))
            {
                page = "resources/youtube.html";
                videoId = MediaInfoUtil.GetYTVideoId(src);
            }
            else
            {
                page = "resources/dailymotion.html";
                videoId = MediaInfoUtil.GetDailyMotionVideoId(src).TrimEnd('/');
            }
            // Without a recognisable id the link itself is shown.
            if (string.IsNullOrEmpty(videoId))
                return AbsoluteUrl(src);
            // The id is escaped for the query string.
            return AppContextParams.ServerRoot + page + "?id=" + Uri.EscapeDataString(videoId);
        }

        private void PlayVideo(PlaylistElement item, string path, int generation)
        {
            // The path must parse as an absolute URI; local full paths and http(s) addresses both
            // do.
            if (!Uri.TryCreate(path, UriKind.Absolute, out Uri uri))
            {
                Fail(item, generation, "chemin vidéo illisible");
                return;
            }

            VideoPlayerControl video = EnsureVideo();
            ShowOnly(video);
            // The reused player is stopped before the new media is set.
            video.StopForReuse();
            video.SetMedia(uri);
            // A missing volume plays at 100; values are clamped, e.g. 150 → 100, −5 → 0.
            video.SetVolume((int)Math.Clamp(item.Config?.volume ?? 100, 0, 100));
            video.Play();

            // A video that never starts (codec, unreachable stream) is skipped.
            _videoWatchdog = DispatcherTimer.RunOnce(() =>
            {
                if (IsKilled || generation != _generation || _video == null) return;
                if (_video.IsPlaying()) return;
                Fail(item, generation, "la vidéo n'a pas démarré");
            }, VideoStartTimeout);

            // A positive duration cuts the media short; otherwise the step moves on at
            // VideoFinished.
            double duration = item.Config?.duration ?? 0;
            if (duration > 0)
                ScheduleStep(TimeSpan.FromSeconds(duration), generation, reloadFirst: false);
            // Reported as played once started; a later watchdog or LibVLC error still records a
            // failure for the same item.
            Succeed(item, path);
        }

        private VideoPlayerControl EnsureVideo()
        {
            // One player is reused across items and created again only once disposed; handlers are
            // attached once per instance.
            if (_video != null && !_video.IsDisposed)
                return _video;
            _video = new VideoPlayerControl
            {
                Width = _host.Width,
                Height = _host.Height,
                Name = TreeHelper.BuildElementName(Name, "_mediaVideo"),
                IsVisible = false,
            };
            _video.VideoFinished += OnVideoFinished;
            _video.VideoError += OnVideoError;
            _host.Children.Add(_video);
            return _video;
        }

        /// <summary>Raised on the LibVLC thread: the step moves on from the UI thread.</summary>
        private void OnVideoFinished()
        {
            // Read when the event is raised; an event from a replaced step is ignored.
            int generation = _generation;
            Dispatcher.UIThread.Post(async () =>
            {
                // Also ignored when the video is no longer the shown media.
                if (IsKilled || generation != _generation || !ReferenceEquals(_shown, _video)) return;
                try { await PlayNextAsync(); }
                catch (Exception ex) { PlayerErrorHelper.SendError("BelvarioMediaPlayer.OnVideoFinished", ex); }
            });
        }

        private void OnVideoError(string message)
        {
            int generation = _generation;
            Dispatcher.UIThread.Post(() =>
            {
                if (IsKilled || generation != _generation) return;
                // The failure is charged to the sequencer's current item.
                Fail(_sequencer.CurrentItem, generation, message);
            });
        }

        private async Task ShowImageAsync(PlaylistElement item, string path, double seconds, int generation)
        {
            if (!Uri.TryCreate(path, UriKind.Absolute, out Uri uri))
            {
                Fail(item, generation, "chemin image illisible");
                return;
            }
            var size = ScrollableElementCanvas.GetDisplaySize();
            bool portrait = ScrollableElementCanvas.Height > ScrollableElementCanvas.Width;
            // A canvas taller than wide decodes to the display height, otherwise to its width.
            Bitmap bitmap = await ImageController.BipmapImageFactory(uri, "", portrait ? -1 : size.Width, portrait ? size.Height : -1, true, false);
            if (IsKilled || generation != _generation)
            {
                // A bitmap decoded for a replaced step is released at once.
                ReleaseBitmap(bitmap);
                return;
            }
            if (bitmap == null)
            {
                Fail(item, generation, "image non décodée");
                return;
            }

            // The previous bitmap is released only after the new one is set, and never when it is
            // the same instance.
            Bitmap previous = _image.Source as Bitmap;
            _image.Stretch = StretchFor(item.Config?.imageScaling);
            _image.Source = bitmap;
            if (!ReferenceEquals(previous, bitmap))
                ReleaseBitmap(previous);
            ShowOnly(_image);
            ScheduleStep(TimeSpan.FromSeconds(seconds), generation, reloadFirst: false);
            Succeed(item, path);
        }

        /// <summary>Mise à l'échelle d'image de la playlist : Crop, Stretch, Best Fit (défaut).</summary>
        private static Stretch StretchFor(string scaling)
        {
            switch ((scaling ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "crop": return Stretch.UniformToFill;
                case "stretch": return Stretch.Fill;
                default: return Stretch.Uniform;
            }
        }

        private void ShowWeb(PlaylistElement item, string url, string html, double seconds, int generation)
        {
            WebView2Adapter web = EnsureWeb();
            ShowOnly(web);
            if (html != null)
                _ = web.NavigateToStringAsync(html);
            else
                _ = web.NavigateAsync(url);
            ScheduleStep(TimeSpan.FromSeconds(seconds), generation, reloadFirst: false);
            Succeed(item, url ?? item.Base.src);
        }

        private WebView2Adapter EnsureWeb()
        {
            if (_web != null)
                return _web;
            _web = new WebView2Adapter(TreeHelper.BuildElementName(Name, "_mediaWeb"), false)
            {
                Width = _host.Width,
                Height = _host.Height,
                IsVisible = false,
            };
            _host.Children.Add(_web);
            return _web;
        }

        /// <summary>Affiche un seul des supports ; les autres sont masqués et arrêtés (son coupé).</summary>
        private void ShowOnly(Control visible)
        {
            if (_video != null && !ReferenceEquals(visible, _video) && !_video.IsDisposed)
            {
                _video.StopForReuse();
                _video.IsVisible = false;
            }
            // Only a visible page is blanked; about:blank stops its sound.
            if (_web != null && !ReferenceEquals(visible, _web) && _web.IsVisible)
            {
                _ = _web.NavigateAsync("about:blank");
                _web.IsVisible = false;
            }
            // A bitmap is released as soon as the image is not the media shown.
            if (!ReferenceEquals(visible, _image) && _image.Source is Bitmap shownBitmap)
            {
                _image.Source = null;
                ReleaseBitmap(shownBitmap);
            }
            _image.IsVisible = ReferenceEquals(visible, _image);
            if (visible != null)
                visible.IsVisible = true;
            _shown = visible;
        }

        private static void ReleaseBitmap(Bitmap bitmap)
        {
            // Bitmaps held by BitmapMemoryCache are left to that cache.
            if (bitmap != null && !BitmapMemoryCache.IsCached(bitmap))
                BitmapMemoryCache.DisposeDeferred(bitmap);
        }

        private void RunMuteScript(bool mute)
        {
            if (_web == null) return;
            string flag = mute ? "true" : "false";
            string command = mute ? "mute" : "unMute";
            // Media elements of the page, then the players embedded through the YouTube iframe API.
            string script =
                "(function(){document.querySelectorAll('video,audio').forEach(function(m){m.muted=" + flag + ";});" +
                "document.querySelectorAll('iframe').forEach(function(f){try{f.contentWindow.postMessage(JSON.stringify({event:'command',func:'" + command + "',args:''}),'*');}catch(e){}});})();";
            // A script failure is only logged.
            _web.ExecuteScriptAsync(script).ContinueWith(
                t => PlayerErrorHelper.WriteLogError($"BelvarioMediaPlayer {Name} : son de la page web ({command})", t.Exception?.GetBaseException()),
                TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>Signale au serveur le média lu, ou l'échec (<paramref name="info"/> préfixé [ERROR]).</summary>
        private void Report(PlaylistElement item, string playedSource, string info)
        {
            // Nothing is reported for a missing item or source, or for files of the application
            // itself.
            if (item == null || string.IsNullOrEmpty(playedSource)) return;
            if (PlaybackReporter.IsLocalAppFile(playedSource, WPFCommon.App_Current_Directory)) return;
            string url;
            try
            {
                url = PlaybackReporter.BuildFlagUrl(AppContextParams.ServerRoot, AppContextParams.DeviceIdentity, Name,
                    playedSource, AppContextParams.BelvarioPlayerDataFolder, item.Config?.title ?? string.Empty, info, item.Config?.id ?? string.Empty);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("BelvarioMediaPlayer.Report", ex);
                return;
            }
            // Sent on the thread pool; a failed send is logged and not retried.
            _ = Task.Run(async () =>
            {
                try
                {
                    using var response = await ConnectionWeb.GetAnHttpClient.GetAsync(url).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.WriteLogInfo($"BelvarioMediaPlayer : signalement de lecture non transmis ({ex.Message})");
                }
            });
        }

        #endregion

        protected override void OnKill()
        {
            // Bumped first so pending timers and posted LibVLC events do nothing during teardown.
            _generation++;
            CancelPendingStep();
            Loaded -= BelvarioMediaPlayer_Loaded;

            if (_video != null)
            {
                _video.VideoFinished -= OnVideoFinished;
                _video.VideoError -= OnVideoError;
                _host?.Children.Remove(_video);
                _video.Dispose();
                _video = null;
            }
            if (_web != null)
            {
                _web.MuteNativeDelegationBeforeTeardown("BelvarioMediaPlayer.Kill");
                _host?.Children.Remove(_web);
                _web.Dispose();
                _web = null;
            }
            if (_image?.Source is Bitmap bitmap)
            {
                _image.Source = null;
                ReleaseBitmap(bitmap);
            }
            _shown = null;
            _host?.Children.Clear();
        }
    }
}
