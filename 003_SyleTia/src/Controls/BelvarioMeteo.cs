/*
 * Fetches weather for a configured location on a repeating dispatcher timer and draws the current
 * conditions and forecast days as tiles on a Canvas, with optional animated SVG pictograms.
 * Initialize arms the refresh timer and a Loaded hook. RefreshContent downloads and parses the
 * weather XML, then ApplyContent builds a text signature of the displayed values and redraws only
 * when the draw guard reports a change. DrawMeteoAsync rasterizes tinted pictograms on the thread
 * pool and then builds and attaches the view on the UI dispatcher. It then fades the tiles in and
 * starts the frame animation. BuildMeteoView plans the cells, measures the text, resolves a shared
 * font scale for each group, and drops detail lines until the remaining ones are legible. OnKill
 * tears down the timers, handlers, bitmaps and cached data.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Shapes;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using HtmlAgilityPack;
using LorveRia;
using LorveRia.Widget;
using LorsaRo.DTO.Weather;
using LorsaRo.Extensions;
using SyleTia.Classes;
using SyleTia.Classes.Controller;
using SyleTia.Classes.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using Helper = SyleTia.Classes.Helper;

namespace SyleTia.Controls
{
	/// <summary>
	/// Configuration is read lazily from ScrollableElement_attributes using lowercase keys. Most
	/// properties cache the value in a backing field on the first read, so a later attribute change
	/// is not seen unless a setter puts the sentinel value back.
	/// </summary>
	public class BelvarioMeteo : BelvarioScrollableElement, IDisposable
	{
		public BelvarioMeteo(Dictionary<string, string> canvas_style, Dictionary<string, string> attributes, string id) : base(canvas_style, attributes, id) { }
		//Weather
		private DispatcherTimer MeteoTimer;
		/// <summary>
		/// The parsed data is replaced only when a fetch returns a document, so after a failed
		/// request the previous values stay on screen.
		/// </summary>
		private WeatherConditions _currentConditions = null;
		private List<WeatherConditions> _conditionsForecast = null;
		/// <summary>
		/// Null means the attribute has not been read yet. An empty string is the resolved value
		/// when the attribute is absent, and it is passed as is to GetWeatherAsync.
		/// </summary>
		private string _geonameId = null;
		private string _displayOptions = string.Empty;
		private string _temperatureType = null;
		private string _direction = null;
		/// <summary>
		/// -1 is the "not yet read" sentinel. Setting -1 makes the getter parse the attribute
		/// again.
		/// </summary>
		private int _maxDayNumber = -1;
		/// <summary>
		/// 0 is the "not yet read" sentinel, so assigning 0 through the setter makes the next read
		/// parse the attribute again.
		/// </summary>
		private int _timerMeteoValue = 0;
		private string _location = string.Empty;

		/// <summary>
		/// Holds the last logged list of dropped details, so that LogDroppedDetailsOnce writes a
		/// line only when the set changes.
		/// </summary>
		private string _lastDroppedTrace = null;
		public string DisplayOptions
		{
			get
			{
				// An empty value, whether never read or set to empty, is resolved again from the
				// attribute. The comma list is only tested by substring in the Show*Option
				// properties, so the default enables text, wind and rain.
				if (string.IsNullOrEmpty(_displayOptions))
				{
					if (ScrollableElement_attributes.ContainsKey("displayoptions") && ScrollableElement_attributes["displayoptions"] != null && !string.IsNullOrEmpty(ScrollableElement_attributes["displayoptions"]))
						_displayOptions = ScrollableElement_attributes["displayoptions"];
					else
						_displayOptions = "text,wind,rain";
				}
				return _displayOptions;
			}
			set { _displayOptions = value; }
		}
		public int MaxDayNumber
		{
			// The default is 4 when the attribute is absent, and int.Parse throws on a non-numeric
			// attribute. The count includes the current day: with 4, BuildDayViews shows the
			// current conditions plus forecast entries 0, 1 and 2.
			get { if (_maxDayNumber == -1) { if (!WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "maxdaynumber")) _maxDayNumber = 4; else return _maxDayNumber = int.Parse(ScrollableElement_attributes["maxdaynumber"]); } return _maxDayNumber; }
			set { _maxDayNumber = value; }
		}
		public string GeonameId
		{
			get { if (_geonameId == null) { _geonameId = WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "geonameid") ? ScrollableElement_attributes["geonameid"] : string.Empty; } return _geonameId; }
			set { _geonameId = value; }
		}
		public string Location
		{
			// The fixed default is used when the attribute is absent or empty. Setting an empty
			// value falls back to the attribute or the default again on the next read.
			get { if (string.IsNullOrEmpty(_location)) { if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "location")) _location = ScrollableElement_attributes["location"]; else _location = "Paris, FRANCE"; } return _location; }
			set { _location = value; }
		}
		public string TemperatureType
		{
			// "CC" selects the Celsius and km fields (TempC, HighC, LowC, WindK) in BuildDayViews.
			// Any other value selects the Fahrenheit and mile fields.
			get { if (_temperatureType == null) { _temperatureType = WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "temperaturetype") ? ScrollableElement_attributes["temperaturetype"] : "CC"; } return _temperatureType; }
			set { _temperatureType = value; }
		}
		public string Direction
		{
			// Only the returned value is lowercased. IsHorizontal compares it with "horizontal",
			// so "Horizontal" in the attribute also counts.
			get { if (_direction == null) { _direction = WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "direction") ? ScrollableElement_attributes["direction"] : "horizontal"; } return _direction.ToLower(); }
			set { _direction = value; }
		}
		public int TimerMeteoValue
		{
			// The value is in milliseconds, 10000 by default. It is read once, when Initialize
			// creates MeteoTimer, so a later change does not affect the running timer.
			get { if (_timerMeteoValue == 0) { _timerMeteoValue = WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "timermeteovalue") ? int.Parse(ScrollableElement_attributes["timermeteovalue"]) : 10000; } return _timerMeteoValue; }
			set { _timerMeteoValue = value; }
		}
		private bool _displayEphemeride = false;
		public bool DisplayEphemeride
		{
			// The attribute is parsed again on every read, so a value given to the setter is
			// overwritten by the next get. bool.Parse throws on anything other than true or false.
			get { _displayEphemeride = WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "displayephemeride") ? bool.Parse(ScrollableElement_attributes["displayephemeride"]) : false; return _displayEphemeride; }
			set { _displayEphemeride = value; }
		}

		/// <summary>
		/// Tick is unhooked before Stop, and MeteoTimer is set to null. RefreshContent and
		/// ApplyContent both return early on a null timer, so a pending refresh stops there.
		/// Animations are released before the picto cache so that Image sources are cleared before
		/// their bitmaps are disposed. The draw guard is reset so that a later draw is not skipped
		/// as unchanged.
		/// </summary>
		protected override void OnKill()
		{
			if (MeteoTimer != null) { MeteoTimer.Tick -= RefreshContent; MeteoTimer.Stop(); }
			Loaded -= BelvarioMeteo_Loaded;
			MeteoTimer = null;
			ReleaseAnimation();
			ReleasePictoCache();
			_drawGuard.Reset();
			_currentConditions = null;
			_conditionsForecast = null;
		}
		protected override void Initialize()
		{
			base.Initialize();
			// The interval comes from TimerMeteoValue, 10000 ms unless configured.
			MeteoTimer = new DispatcherTimer(DispatcherPriority.Normal) { Interval = TimeSpan.FromMilliseconds(TimerMeteoValue) };
			MeteoTimer.Tick += RefreshContent;
			Loaded += BelvarioMeteo_Loaded; // this will let the animation start after the whole page is loaded (in case we need to do a server intervention)
			// The first Tick comes one interval later. The Loaded handler gives the immediate
			// first refresh.
			MeteoTimer.Start();
		}

		//On Page Loaded
		private async void BelvarioMeteo_Loaded(object sender, RoutedEventArgs e)
		{
			// This is an async void event handler. Exceptions other than cancellation are caught
			// and reported inside RefreshContent.
			await RefreshContent();
		}

		//Page Periodic Refresh
		private async Task RefreshContent()
		{
			// Stopping the timer for the duration of the request keeps a slow fetch from
			// overlapping the next tick. The finally block restarts it unless the control has been
			// killed.
			if (MeteoTimer == null) return;
			MeteoTimer.Stop();
			try
			{
				// A new Weather object is created for each refresh, bound to the current server
				// root.
				LorveRia.Widget.Weather MeteoObj = new LorveRia.Widget.Weather(AppContextParams.ServerRoot);
				XmlDocument MeteoXML = await MeteoObj.GetWeatherAsync(Location, GeonameId, AppContextParams.Ci);
				// Current conditions and forecast are parsed from the same document. A null
				// document leaves both fields unchanged.
				if (MeteoXML != null) { _currentConditions = MeteoObj.GetCurrentConditions(MeteoXML, AppContextParams.Ci); _conditionsForecast = MeteoObj.GetForecast(MeteoXML, AppContextParams.Ci); }
				// This runs even when no document came back, so a redraw can still happen if the
				// signature changed for another reason, such as the ephemeride date moving to a
				// new day.
				await ApplyContent();
			}
			catch (OperationCanceledException) { return; }
			catch (Exception ex) { Helper.PlayerErrorHelper.SendError("BelvarioMeteo.RefreshContent (AUD-28)", ex); }
			finally { if (!IsKilled) MeteoTimer?.Start(); }
		}
		/// <summary>
		/// Adapter between the timer's Tick event and the Task-returning refresh.
		/// </summary>
		private async void RefreshContent(object s, EventArgs a) => await RefreshContent();
		protected async Task ApplyContent()
		{
			// A null timer means the control has been killed, so nothing is drawn.
			if (MeteoTimer == null) return;
			string sig = BuildContentSignature();
			// The guard compares the signature with the last successful draw, and the element Name
			// goes with it. An unchanged signature skips the whole rebuild, including picto
			// preloading.
			if (_drawGuard.ShouldSkipDraw(sig, Name)) return;
			await DrawMeteoAsync(sig);
			if (!IsKilled) MeteoTimer?.Start();
		}
		/// <summary>
		/// Draws that succeed are recorded in DrawMeteoAsync through OnDrawSucceeded. OnKill resets
		/// the guard.
		/// </summary>
		private readonly Helper.DrawSignatureGuard _drawGuard = new Helper.DrawSignatureGuard("[METEO]");
		/// <summary>
		/// Static bitmaps keyed by resource path, all rasterized with _tintInUse. They are disposed
		/// through BitmapMemoryCache when the tint changes or on kill.
		/// </summary>
		private readonly Dictionary<string, Avalonia.Media.Imaging.Bitmap> _pictoCache = new Dictionary<string, Avalonia.Media.Imaging.Bitmap>();
		/// <summary>
		/// Animation frames keyed by resource path, filled only from _animFramesEnCours after a
		/// preload has finished.
		/// </summary>
		private readonly Dictionary<string, Avalonia.Media.Imaging.Bitmap[]> _animFrames = new Dictionary<string, Avalonia.Media.Imaging.Bitmap[]>();
		/// <summary>
		/// Pairs each Image placed by CreatePicto with the path of its frame array. The list is
		/// rebuilt on every draw, because preloading clears it when animation is requested.
		/// </summary>
		private readonly List<KeyValuePair<string, Avalonia.Controls.Image>> _animTargets = new List<KeyValuePair<string, Avalonia.Controls.Image>>();
		private int _animCycleMs = 0;
		private int _animFrameCount = 0;
		/// <summary>
		/// The combined cycle is capped at 6 s. At 12 frames per second a cycle gets at most 48
		/// frames, which is 4 s worth, so longer cycles run at a lower effective rate.
		/// </summary>
		private const int AnimCycleMaxMs = 6000;
		private const int AnimFramesPerSecond = 12;
		private const int AnimFramesMax = 48;
		private const int AnimRasterSize = 128;
		private const int PictoRasterSize = 256;
		private DispatcherTimer _animTimer = null;
		private int _animIndex = 0;
		/// <summary>
		/// Animation needs an animatable picto set and a pictoanim value accepted by
		/// IsAnimationRequested. A missing attribute passes null.
		/// </summary>
		private bool AnimationRequested => WeatherPictoSet.IsAnimatable(LorveRia.Widget.WeatherPicto.GetPictoSet(ScrollableElement_attributes))
			&& LorveRia.Widget.WeatherPicto.IsAnimationRequested(ScrollableElement_attributes?.TryGetValue("pictoanim", out var value) == true ? value : null);

		/// <summary>
		/// Reads the SVG resource as UTF-8 text and asks WeatherPicto for its animation cycle in
		/// milliseconds. A missing or empty resource, or any exception, gives 0, which the preload
		/// loop treats as "not animated".
		/// </summary>
		private int LireCyclePicto(string pictoPath)
		{
			try
			{
				var brut = ImageHelper.ReadResourceBytes(pictoPath);
				if (brut == null || brut.Length == 0) return 0;
				return LorveRia.Widget.WeatherPicto.GetAnimationCycleMs(System.Text.Encoding.UTF8.GetString(brut));
			}
			catch { return 0; }
		}

		/// <summary>
		/// The previous timer is always stopped first, so two frame timers never run together. The
		/// interval is the cycle divided by the frame count: 3000 ms over 36 frames gives about
		/// 83.3 ms per frame.
		/// </summary>
		private void StartAnimationIfNeeded()
		{
			StopAnimation();
			if (_animTargets.Count == 0 || _animFrames.Count == 0) return;
			// Both values are written only when a positive combined cycle was found during
			// preload.
			if (_animCycleMs <= 0 || _animFrameCount <= 0) return;
			_animIndex = 0;
			_animTimer = new DispatcherTimer(DispatcherPriority.Normal) { Interval = TimeSpan.FromMilliseconds((double)_animCycleMs / _animFrameCount) };
			_animTimer.Tick += AnimTick;
			_animTimer.Start();
			Helper.PlayerErrorHelper.WriteLogInfo(string.Format(System.Globalization.CultureInfo.InvariantCulture,
				"[PICTO] animation armee : cycle={0}ms images={1} ({2:F1} img/s) pictos={3} cibles={4}",
				_animCycleMs, _animFrameCount, 1000.0 * _animFrameCount / _animCycleMs, _animFrames.Count, _animTargets.Count));
		}

		private void StopAnimation()
		{
			if (_animTimer == null) return;
			_animTimer.Tick -= AnimTick;
			_animTimer.Stop();
			_animTimer = null;
		}

		private void AnimTick(object sender, EventArgs e)
		{
			// The index wraps at the shared frame count and is reduced again by each array's own
			// length. A target whose array is shorter therefore never indexes out of range.
			_animIndex = (_animIndex + 1) % _animFrameCount;
			for (int i = 0; i < _animTargets.Count; i++)
			{
				var cible = _animTargets[i];
				if (cible.Value != null && _animFrames.TryGetValue(cible.Key, out var cadres) && cadres != null && cadres.Length > 0)
					cible.Value.Source = cadres[_animIndex % cadres.Length];
			}
		}

		/// <summary>
		/// Only the targets are dropped. The frames stay in _animFrames and are reused by the next
		/// draw with the same tint.
		/// </summary>
		private void ClearAnimationTargets()
		{
			StopAnimation();
			_animTargets.Clear();
		}

		/// <summary>
		/// Image sources are cleared before the frames are disposed, so no Image keeps rendering a
		/// disposed bitmap. Disposal is deferred through BitmapMemoryCache, and per-item exceptions
		/// are swallowed so that cleanup continues.
		/// </summary>
		private void ReleaseAnimation()
		{
			StopAnimation();
			for (int i = 0; i < _animTargets.Count; i++)
			{
				var cible = _animTargets[i].Value;
				if (cible != null) { try { cible.Source = null; } catch { } }
			}
			foreach (var cadres in _animFrames.Values)
				if (cadres != null) foreach (var cadre in cadres) { try { BitmapMemoryCache.DisposeDeferred(cadre); } catch { } }
			_animFrames.Clear();
			_animTargets.Clear();
		}

		/// <summary>
		/// RGB of the CSS background, or null when no background colour is set. It is passed to
		/// ResolveTintHex together with the text colour.
		/// </summary>
		private byte[] BackColorBytes => CssBackColor.HasValue ? new[] { CssBackColor.Value.R, CssBackColor.Value.G, CssBackColor.Value.B } : null;
		// Rasterise tous les pictos la premiere fois (ou si la teinte change),
		// sur threadpool, AVANT la pose d'UI.
		private async Task PreloadPictosAsync()
		{
			var attrs = ScrollableElement_attributes;
			var css = CssFontColor;
			var tint = LorveRia.Widget.WeatherPicto.ResolveTintHex(attrs, css.R, css.G, css.B, BackColorBytes);
			// The comparison is ordinal and null equals null. A different tint invalidates every
			// cached bitmap and frame, because they were rasterized with the old colour.
			if (!string.Equals(tint, _tintInUse, StringComparison.Ordinal))
			{
				ReleaseAnimation();
				ReleasePictoCache();
				_tintInUse = tint;
			}
			var chemins = CollectAllSvgPaths();
			var aTraiter = new List<string>();
			// Only paths that are not cached yet are rasterized again.
			foreach (var p in chemins) if (!_pictoCache.ContainsKey(p)) aTraiter.Add(p);
			var animation = AnimationRequested;
			// Targets are cleared because the view is about to be rebuilt, and CreatePicto
			// registers the new Images.
			if (animation) ClearAnimationTargets();
			// The early exit applies only without animation. When animation is requested, the task
			// always runs so that the cycle and frame count are recomputed for the current set of
			// pictos.
			if (aTraiter.Count == 0 && !animation) return;
			var cheminsAnimes = animation ? chemins : new List<string>();

			var resultat = await Task.Run(() =>
			{
				var cadres = new List<KeyValuePair<string, Avalonia.Media.Imaging.Bitmap>>();
				foreach (var p in aTraiter)
				{
					// A failed rasterization returns null and is skipped. LoadPicto then falls
					// back to the shared resource cache for that path.
					var bmp = RasterizePicto(p, tint);
					if (bmp != null) cadres.Add(new KeyValuePair<string, Avalonia.Media.Imaging.Bitmap>(p, bmp));
				}
				// cycle commun des pictos animes, borne a AnimCycleMaxMs
				int cycleCommun = 0;
				foreach (var cheminAnime in cheminsAnimes)
				{
					int cycle = LireCyclePicto(cheminAnime);
					if (cycle <= 0) continue;
					// Each picto with a positive cycle is folded in with CombineCycles. The first
					// valid cycle is used as the starting value.
					cycleCommun = cycleCommun == 0 ? cycle : LorveRia.Widget.WeatherPicto.CombineCycles(cycleCommun, cycle);
				}
				if (cycleCommun > AnimCycleMaxMs) cycleCommun = AnimCycleMaxMs;
				if (cycleCommun > 0)
				{
					// Frame count examples: a 6000 ms cycle gives 72, capped to 48; 1500 ms gives
					// 18; 100 ms gives round(1.2) = 1, which is raised to 2.
					int images = (int)System.Math.Round(cycleCommun * (double)AnimFramesPerSecond / 1000);
					if (images > AnimFramesMax) images = AnimFramesMax;
					if (images < 2) images = 2;
					_animCycleMs = cycleCommun;
					_animFrameCount = images;
					foreach (var cheminAnime in cheminsAnimes)
						if (!_animFrames.ContainsKey(cheminAnime))
							_animFramesEnCours[cheminAnime] = RasterizeAnimationFrames(cheminAnime, tint, cycleCommun, images);
				}
				return cadres;
			}).ConfigureAwait(true); // reprend sur le dispatcher Avalonia (meme thread que l'UI appelante)
			// If the control was killed during rasterization, everything produced by this call is
			// disposed and the staging map is emptied. Nothing goes into the caches.
			if (IsKilled)
			{
				foreach (var cadre in resultat) BitmapMemoryCache.DisposeDeferred(cadre.Value);
				foreach (var cadres in _animFramesEnCours.Values) if (cadres != null) foreach (var cadre in cadres) if (cadre != null) BitmapMemoryCache.DisposeDeferred(cadre);
				_animFramesEnCours.Clear();
				return;
			}
			foreach (var cadre in resultat)
			{
				// Another preload may already have cached this path. The first bitmap is kept and
				// the duplicate is disposed.
				if (!_pictoCache.ContainsKey(cadre.Key)) _pictoCache[cadre.Key] = cadre.Value;
				else BitmapMemoryCache.DisposeDeferred(cadre.Value);
			}
			foreach (var cadres in _animFramesEnCours)
				if (cadres.Value != null && cadres.Value.Length > 0) _animFrames[cadres.Key] = cadres.Value;
			_animFramesEnCours.Clear();
		}

		// Tous les pictos impliques, actuel + previsions : rend la teinte et la duree commune calculables avant le premier rendu.
		private List<string> CollectAllSvgPaths()
		{
			var liste = new List<string>();
			void Ajouter(WeatherConditions c)
			{
				// Entries without an image name are skipped, the same filter BuildDayViews
				// applies.
				if (c == null || string.IsNullOrEmpty(c.NewImage)) return;
				var p = LorveRia.Widget.WeatherPicto.ResolvePath(ScrollableElement_attributes, c);
				// Only .svg paths are collected, and duplicates are skipped. Other formats are
				// loaded unrasterized by LoadPicto.
				if (p.EndsWith(".svg", StringComparison.OrdinalIgnoreCase) && !liste.Contains(p)) liste.Add(p);
			}
			Ajouter(_currentConditions);
			// Uses the same bounds as BuildDayViews: forecast entries 0 through MaxDayNumber − 2.
			for (int d = 1; d < MaxDayNumber && d - 1 < _conditionsForecast.Count; d++) Ajouter(_conditionsForecast[d - 1]);
			return liste;
		}

		/// <summary>
		/// Uses the same tint pipeline as RasterizePicto but produces frameCount frames at 128 px
		/// spread over cycleMs. A null tint uses the raw bytes. Errors are logged and return null.
		/// </summary>
		private Avalonia.Media.Imaging.Bitmap[] RasterizeAnimationFrames(string pictoPath, string tintHex, int cycleMs, int frameCount)
		{
			try
			{
				var brut = ImageHelper.ReadResourceBytes(pictoPath);
				if (brut == null || brut.Length == 0) return null;
				if (tintHex != null)
				{
					var svg = System.Text.Encoding.UTF8.GetString(brut);
					var tinted = LorveRia.Widget.WeatherPicto.ApplyTint(svg, ScrollableElement_attributes, tintHex);
					brut = System.Text.Encoding.UTF8.GetBytes(tinted);
				}
				return ImageController.CreateSvgAnimationFrames(brut, AnimRasterSize, AnimRasterSize, frameCount, cycleMs);
			}
			catch (Exception ex) { Helper.PlayerErrorHelper.WriteLogError(ex, $"[PICTO] animation impossible : {pictoPath}"); return null; }
		}

		/// <summary>
		/// The SVG text gets the tint applied and is rendered once at 256 px. Errors are logged and
		/// give null.
		/// </summary>
		private Avalonia.Media.Imaging.Bitmap RasterizePicto(string pictoPath, string tintHex)
		{
			try
			{
				var brut = ImageHelper.ReadResourceBytes(pictoPath);
				if (brut == null || brut.Length == 0) return null;
				if (tintHex != null)
				{
					var svg = System.Text.Encoding.UTF8.GetString(brut);
					var tinted = LorveRia.Widget.WeatherPicto.ApplyTint(svg, ScrollableElement_attributes, tintHex);
					brut = System.Text.Encoding.UTF8.GetBytes(tinted);
				}
				return ImageController.CreateSvgBitmap(brut, PictoRasterSize, PictoRasterSize);
			}
			catch (Exception ex) { Helper.PlayerErrorHelper.WriteLogError(ex, $"[PICTO] rasterisation impossible : {pictoPath}"); return null; }
		}

		/// <summary>
		/// A hit returns the tinted rasterized bitmap. Otherwise the untinted resource is loaded
		/// through the shared cache, which is not disposed by ReleasePictoCache.
		/// </summary>
		private Avalonia.Media.Imaging.Bitmap LoadPicto(string pictoPath)
		{
			if (_pictoCache.TryGetValue(pictoPath, out var bmp)) return bmp;
			return ImageHelper.LoadFromResourceCached(pictoPath);
		}

		private void ReleasePictoCache()
		{
			// Each disposal is deferred and guarded, so one failure does not stop the cache from
			// being cleared.
			foreach (var bmp in _pictoCache.Values) { try { BitmapMemoryCache.DisposeDeferred(bmp); } catch { } }
			_pictoCache.Clear();
		}

		// Signature du rendu produit : jour (ephemeride), image, valeurs affichees, ville.
		private string BuildContentSignature()
		{
			var sb = new System.Text.StringBuilder(256);
			// The site-local date is included only when the ephemeride is shown, so the view
			// redraws on the next refresh after the date changes.
			if (DisplayEphemeride) sb.Append(GetNowSite().ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture)).Append('\u001E');
			AppendConditionsSignature(sb, _currentConditions);
			if (_conditionsForecast != null) foreach (var c in _conditionsForecast) AppendConditionsSignature(sb, c);
			return sb.ToString();
		}
		private static void AppendConditionsSignature(System.Text.StringBuilder sb, WeatherConditions c)
		{
			// A missing condition still writes a record separator, so the records after it keep
			// their positions.
			if (c == null) { sb.Append('\u001E'); return; }
			// Every displayed field is joined with U+001F and each record ends with U+001E. A
			// change in any of them produces a new signature.
			sb.Append(c.NewImage).Append('\u001F').Append(c.TempC).Append('\u001F').Append(c.TempF).Append('\u001F').Append(c.LowC).Append('\u001F').Append(c.HighC)
				.Append('\u001F').Append(c.LowF).Append('\u001F').Append(c.HighF).Append('\u001F').Append(c.DayOfWeek).Append('\u001F').Append(c.NewLib)
				.Append('\u001F').Append(c.WindK).Append('\u001F').Append(c.WindM).Append('\u001F').Append(c.PrecipMMPrecise).Append('\u001F').Append(c.City).Append('\u001E');
		}
		/// <summary>
		/// Converts the machine's local time to the time zone from the app settings. Any exception
		/// falls back to plain local time.
		/// </summary>
		private static DateTime GetNowSite()
		{
			try { return LorveRia.Controller.TimeZoneController.ConvertDt(DateTime.Now, LorveRia.Controller.TimeZoneController.DefaultMachineAppTimeZone, Helper.SettingsHelper.AppSettings.TimeZone); }
			catch { return DateTime.Now; }
		}

		/// <summary>
		/// Passes null when the fontgrowmax attribute is absent and leaves the default to
		/// ParseFontGrowMax.
		/// </summary>
		private double FontGrowMax => WeatherFormat.ParseFontGrowMax(
			ScrollableElement_attributes != null && ScrollableElement_attributes.TryGetValue("fontgrowmax", out var v) ? v : null);
		/// <summary>
		/// Builds one list of parts per displayed detail line. An option counts only if it is
		/// configured and not dropped for this group. Without joinWindRain, a shown but missing
		/// wind or rain value still adds an empty line, so the number of lines depends only on the
		/// options and not on the data.
		/// </summary>
		private List<List<DetailPart>> DetailLines(DayView d, bool joinWindRain, string group)
		{
			var lignes = new List<List<DetailPart>>();
			bool montrerTexte = Shows("text", group, ShowTextOption);
			bool montrerVent = Shows("wind", group, ShowWindOption);
			bool montrerPluie = Shows("rain", group, ShowRainOption);
			if (montrerTexte) lignes.Add(new List<DetailPart> { new DetailPart { Text = d.Text ?? string.Empty } });
			if (joinWindRain)
			{
				// In joined mode, wind and rain share a single line, and that line is added even
				// when both values are null.
				if (montrerVent || montrerPluie)
				{
					var e = new List<DetailPart>();
					if (montrerVent && d.Wind != null) e.Add(d.Wind);
					if (montrerPluie && d.Rain != null) e.Add(d.Rain);
					lignes.Add(e);
				}
			}
			else
			{
				if (montrerVent) lignes.Add(d.Wind == null ? new List<DetailPart>() : new List<DetailPart> { d.Wind });
				if (montrerPluie) lignes.Add(d.Rain == null ? new List<DetailPart>() : new List<DetailPart> { d.Rain });
			}
			return lignes;
		}
		private class DetailPart { public string IconData; public string Text; }
		/// <summary>
		/// Display data for one tile, taken from one WeatherConditions entry. Low and High are set
		/// only for forecast days whose values start with a number.
		/// </summary>
		private class DayView
		{
			public string Day;                     // "today" / libelle jour
			public string TempMain;                // "23°C" (mis en gras)
			public string TempLow;                 // Min, affiche a part
			public double? Low, High;              // pour la barre de plage
			public bool IsCurrent;
			public string Text;                    // condition meteo (NewLib)
			public DetailPart Wind;                // { icone, texte "x km/h" }
			public DetailPart Rain;                // { icone, texte "x mm" }
			public string PictoPath;
		}
		/// <summary>
		/// Path markup parsed with Geometry.Parse in CreateText and drawn as a stroke in the ink
		/// colour.
		/// </summary>
		private static readonly string WindIconData = "M3 8h10a3 3 0 1 0 -3 -3 M3 12h15a3 3 0 1 1 -3 3 M3 16h7";
		private static readonly string DropIconData = "M12 3 C12 3 18 9.6 18 14 A6 6 0 0 1 6 14 C6 9.6 12 3 12 3 Z";

		private List<DayView> BuildDayViews()
		{
			var views = new List<DayView>();
			// Without current conditions no tile is produced, and BuildMeteoView draws only the
			// titles.
			if (_currentConditions == null) return views;
			var ci = AppContextParams.Ci;
			bool celsius = TemperatureType == "CC";

			// Ajoute la vue de la condition ``c`` (actuelle si TempC valide, jour de prevision sinon).
			void AddView(WeatherConditions c)
			{
				if (c == null || string.IsNullOrEmpty(c.NewImage)) return;
				// An entry whose TempC is the literal "No Data" is treated as a forecast day. Any
				// other entry is shown as the current one, labelled with the "today" resource.
				bool now = c.TempC != "No Data";
				var d = new DayView
				{
					IsCurrent = now,
					Day = now ? UsefullCommon.GetResourcesMeteo("today", ci) : c.DayOfWeek.Capitalize(),
					PictoPath = LorveRia.Widget.WeatherPicto.ResolvePath(ScrollableElement_attributes, c),
				};
				// The current temperature is trimmed and " °" is collapsed: "23 °C" becomes
				// "23°C".
				if (now) d.TempMain = (celsius ? c.TempC : c.TempF).Trim().Replace(" °", "°");
				else
				{
					var high = celsius ? c.HighC : c.HighF; var low = celsius ? c.LowC : c.LowF;
					d.TempMain = WeatherFormat.DegreesOnly(high);
					d.TempLow = WeatherFormat.DegreesOnly(low);
					// The range-bar values are set only when both high and low parse, so
					// CreateRangeBar skips days that have only one of them.
					if (WeatherFormat.TryLeadingNumber(high, out var h) && WeatherFormat.TryLeadingNumber(low, out var l)) { d.High = h; d.Low = l; }
				}
				if (ShowTextOption) d.Text = c.NewLib ?? string.Empty;
				if (ShowWindOption) d.Wind = new DetailPart { IconData = WindIconData, Text = WeatherFormat.ValueWithUnit(celsius ? c.WindK : c.WindM) };
				// Rain is shown only when the precipitation parses to a value above zero. It is
				// written as the formatted value, a non-breaking space and the localized unit.
				if (ShowRainOption && ExtensionString.TryStrToDouble(c.PrecipMMPrecise, out var pmm) && pmm > 0) d.Rain = new DetailPart { IconData = DropIconData, Text = WeatherFormat.FormatPrecipitation(c.PrecipMMPrecise, ci) + '\u00A0' + UsefullCommon.GetResourcesMeteo("mm", ci) };

				views.Add(d);
			}

			AddView(_currentConditions);
			// At least one day is shown, and the forecast loop uses the same bounds as
			// CollectAllSvgPaths.
			int days = Math.Max(1, MaxDayNumber);
			if (_conditionsForecast != null)
				for (int i = 1; i < days && i - 1 < _conditionsForecast.Count; i++) AddView(_conditionsForecast[i - 1]);
			return views;
		}

		/// <summary>
		/// IndexOf is a substring test, so any options string containing the word enables that
		/// detail.
		/// </summary>
		private bool ShowTextOption => DisplayOptions.IndexOf("text") > -1;
		private bool ShowWindOption => DisplayOptions.IndexOf("wind") > -1;
		private bool ShowRainOption => DisplayOptions.IndexOf("rain") > -1;

		private bool IsHorizontal => Direction == "horizontal";

		/// <summary>
		/// Tint used for the bitmaps currently cached. It starts as null, which equals a null
		/// resolved tint, so the first preload releases nothing.
		/// </summary>
		private string _tintInUse = null;
		/// <summary>
		/// Filled inside Task.Run in PreloadPictosAsync, then merged into _animFrames or disposed
		/// once the await resumes.
		/// </summary>
		private readonly Dictionary<string, Avalonia.Media.Imaging.Bitmap[]> _animFramesEnCours = new Dictionary<string, Avalonia.Media.Imaging.Bitmap[]>();

		private async Task DrawMeteoAsync(string signature)
		{
			try
			{
				// Pictos are preloaded only when there is data. Every await is followed by a kill
				// check, because OnKill can run in between.
				if (_currentConditions != null) { await PreloadPictosAsync(); if (IsKilled) return; }

				// La vue est construite ET posee sur le dispatcher Avalonia.
				Canvas root = null;
				await Dispatcher.UIThread.InvokeAsync(() =>
				{
					if (IsKilled) return;
					// The old view is removed even when BuildMeteoView returns null for an unsized
					// canvas, so the element is then left empty.
					Helper.TextLayoutReleaseHelper.ClearChildrenReleasingText(ScrollableElementCanvas);
					root = BuildMeteoView();
					if (root != null) ScrollableElementCanvas.Children.Add(root);
				}, DispatcherPriority.Normal, WPFCommon.ApplicationCancelTokenSource.Token);
				if (IsKilled || root == null) return;

				RevealTiles(root);
				StartAnimationIfNeeded();
				// The guard records success only after the view is attached. After a failure the
				// same signature is drawn again on the next refresh.
				_drawGuard.OnDrawSucceeded(signature);
			}
			catch (Exception ex) { Helper.PlayerErrorHelper.SendError("BelvarioMeteo.DrawMeteoAsync : ", ex); }
		}

		/// <summary>
		/// Tiles are created with Opacity 0. Posting at Background priority lets them render once
		/// at 0 first, so the DoubleTransition fades them in. Title borders keep the default
		/// opacity of 1 and are not affected.
		/// </summary>
		private static void RevealTiles(Canvas root)
		{
			if (root == null) return;
			Dispatcher.UIThread.Post(() =>
			{
				// Opacite affectee apres le premier dessin : les DoubleTransition sont bien jouees.
				foreach (var child in root.Children)
					if (child is Border t && t.Opacity == 0) t.Opacity = 1;
			}, DispatcherPriority.Background);
		}

		// Fondu decale a l'entree des tuiles : l'opacite part de 0 puis passe a 1 (``RevealTiles``),
		// avec un decalage par tuile.
		private const int TileFadeMs = 450;
		private const int TileFadeStaggerMs = 70;
		/// <summary>
		/// Multipliers applied to CssFontsize to give each text's base size before fitting. With a
		/// font size of 20, a card temperature starts at 40 and a hero temperature at 60.
		/// </summary>
		private const double CoefCity = 1.2, CoefEphemeride = 0.8, CoefDay = 1f, CoefDayHero = 1f, CoefTempCard = 2, CoefTempSide = 2, CoefTempRow = 2, CoefTempHero = 3, CoefTempHeroRow = 3, CoefDetail = 1D, CoefDetailHero = 1D;

		/// <summary>
		/// These factors scale the alpha of the CSS text colour through InkBrush. AlphaShadow is
		/// also reused as the factor that turns the border radius into outer padding.
		/// </summary>
		private const double AlphaSecondary = 0.72,
				AlphaLow = 0.55,
				AlphaTile = 0.08,
				AlphaTileHero = 0.12,
				AlphaTrack = 0.16,
				AlphaFill = 0.70,
				AlphaShadow = 0.35;

		/// <summary>
		/// Extra render scale applied to the picto image whenever a picto set is configured.
		/// </summary>
		private const double MeteoconsVisualScale = 1.25;

		/// <summary>
		/// The thin space separates Max from Min in temperatures, and the em space separates detail
		/// segments. Measure and CreateText use the same strings so that widths match.
		/// </summary>
		private const string ThinSpace = "\u2009", NoBreakSpace = "\u00A0", EmSpace = "\u2003";

		/// <summary>
		/// Turns a cell group "n" or "h" into its detail group "nd" or "hd".
		/// </summary>
		private const string DetailGroupSuffix = "d";
		/// <summary>
		/// Keys have the form "group:option", such as "n:wind". The set is cleared at the start of
		/// each BuildMeteoView.
		/// </summary>
		private readonly HashSet<string> _droppedDetails = new HashSet<string>(StringComparer.Ordinal);

		enum TextKind { Plain, Temperature, Detail }

		// Un texte a poser : boite au repos, echelle decidee par ``ResolveSizes``.
		private class TextItem
		{
			public TextKind Kind;
			public string Text;
			public string Low;                            // Min, detache de Max
			public List<DetailPart> Parts;
			public bool Bold;
			public double Base, BoxW, BoxH;               // taille de base et boite au repos
			public string Group;                          // partage d'echelle
			public string Follow;                         // suit l'echelle d'un autre groupe (a defaut "h")
			public double NeedW, NeedH;                   // mesure au repos
			public double Alpha = 1;                      // opacite du pinceau
			public double Size;                           // taille retenue
			/// <summary>
			/// Measured height scaled by Size/Base: NeedH 24 at Base 40 with Size 30 gives 18.
			/// </summary>
			public double Height => NeedH * (Base > 0 ? Size / Base : 1);
		}
		private Typeface TypefaceFor(bool bold)
		{
			return new Typeface(CssFontFamily, FontStyle.Normal, bold ? FontWeight.Bold : FontWeight.Normal, FontStretch.Normal);
		}

		private Size MeasureText(string text, double size, bool bold)
		{
			// An empty text is laid out as "0" to get a real line height, but its width is
			// reported as 0, so empty lines still reserve their height.
			using (var tl = new Avalonia.Media.TextFormatting.TextLayout(string.IsNullOrEmpty(text) ? "0" : text, TypefaceFor(bold), size, Brushes.Black, TextAlignment.Left, TextWrapping.NoWrap))
				return new Size(string.IsNullOrEmpty(text) ? 0 : tl.WidthIncludingTrailingWhitespace, tl.Height);
		}

		private void Measure(TextItem t)
		{
			// Every measurement is taken at the base size. ResolveSizes turns the result into a
			// scale factor.
			var size = t.Base;
			switch (t.Kind)
			{
				case TextKind.Temperature:
					// Meme decomposition que le rendu (CreateText) : gros nombre, puis le Min detache juste apres.
					var main = MeasureText(t.Text, size, true);
					double tw = main.Width, th = main.Height;
					if (!string.IsNullOrEmpty(t.Low))
					{
						var es = MeasureText(ThinSpace + " ", size, false);
						var lo = MeasureText(t.Low, size, false);
						tw += es.Width + lo.Width;
						th = Math.Max(th, lo.Height);
					}
					t.NeedW = tw; t.NeedH = th;
					break;
				case TextKind.Detail:
					// Segments sur une ligne : icone + texte, separes par un espace cadratin.
					double lw = 0; var lh = MeasureText(null, size, false).Height;
					var parts = t.Parts ?? new List<DetailPart>();
					for (int i = 0; i < parts.Count; i++)
					{
						if (i > 0) lw += MeasureText(EmSpace, size, false).Width;
						// Each icon adds 1.23 × size, which matches CreateText: an icon 0.95 ×
						// size wide plus a right margin of 0.28 × size.
						if (parts[i].IconData != null) lw += size * 1.23;
						lw += MeasureText(parts[i].Text, size, false).Width;
					}
					t.NeedW = lw; t.NeedH = lh;
					break;
				default:
					var s = MeasureText(t.Text, size, t.Bold);
					t.NeedW = s.Width; t.NeedH = s.Height;
					break;
			}
		}

		/// <summary>
		/// Measures every item, computes one capped scale per group, then gives each item its final
		/// integer Size. It returns the group scales.
		/// </summary>
		private Dictionary<string, double> ResolveSizes(List<TextItem> items)
		{
			foreach (var t in items) Measure(t);
			double growMax = FontGrowMax;

			// Echelle commune par groupe, bornee par FontGrowMax
			var sizes = items.Where(t => t.Group != null).GroupBy(t => t.Group).ToDictionary(g => g.Key, g => Math.Min(growMax, SyleTia.Classes.Helper.MeteoLayout.CommonScale(g.Select(t => SyleTia.Classes.Helper.MeteoLayout.ScaleFor(t.NeedW, t.NeedH, t.BoxW, t.BoxH)))));

			// Details d'un groupe : jamais plus grands que l'echelle du groupe.
			foreach (var cle in sizes.Keys.Where(k => k.EndsWith(DetailGroupSuffix)).ToList())
			{
				var base_ = cle.Substring(0, cle.Length - DetailGroupSuffix.Length);
				// A detail group is never larger than its base group. For example "nd" is limited
				// to the scale of "n".
				if (sizes.TryGetValue(base_, out var v)) sizes[cle] = Math.Min(sizes[cle], v);
			}

			foreach (var t in items)
			{
				double want = SyleTia.Classes.Helper.MeteoLayout.ScaleFor(t.NeedW, t.NeedH, t.BoxW, t.BoxH);
				double f;
				// A grouped item takes its group's scale. A following item takes its own fit,
				// capped by the followed group, then by "h", then by 1. An ungrouped item can
				// shrink but never grows above 1.
				if (t.Group != null) f = sizes[t.Group];
				else if (t.Follow != null)
				{
					double s; double pm; double cap = sizes.TryGetValue(t.Follow, out s) ? s : (sizes.TryGetValue("h", out pm) ? pm : 1);
					f = Math.Min(want, cap);
				}
				else f = Math.Min(1, want);
				// An infinite or NaN factor, for example from a zero-sized box, falls back to 1.
				if (double.IsInfinity(f) || double.IsNaN(f)) f = 1;
				// The size is floored to whole pixels with a minimum of 1: base 40 times 0.83
				// gives 33.
				t.Size = Math.Max(1, Math.Floor(t.Base * f));
			}
			return sizes;
		}

		/// <summary>
		/// Alpha multiplies the colour's own alpha: A = 255 with alpha 0.72 gives round(183.6) =
		/// 184.
		/// </summary>
		private IBrush InkBrush(double alpha = 1) { var c = CssFontColor; return new SolidColorBrush(Color.FromArgb((byte)Math.Round(c.A * alpha), c.R, c.G, c.B)); }
		private TextAlignment ConfiguredTextAlignment
		{
			get
			{
				// Any alignment other than Center or Right maps to Left.
				return CssHorizontalAlignment switch
				{
					Avalonia.Layout.HorizontalAlignment.Center => TextAlignment.Center,
					Avalonia.Layout.HorizontalAlignment.Right => TextAlignment.Right,
					_ => TextAlignment.Left,
				};
			}
		}

		private Control CreateText(TextItem t, TextAlignment align)
		{
			var ha = align switch { TextAlignment.Right => Avalonia.Layout.HorizontalAlignment.Right, TextAlignment.Center => Avalonia.Layout.HorizontalAlignment.Center, _ => Avalonia.Layout.HorizontalAlignment.Left };
			// Details become a horizontal row of icon and text pairs, laid out in the same order
			// Measure used.
			if (t.Kind == TextKind.Detail)
			{
				var row = new StackPanel { Orientation = Avalonia.Layout.Orientation.Horizontal, HorizontalAlignment = ha, Height = t.Height };
				var parts = t.Parts ?? new List<DetailPart>();
				var ink = InkBrush(t.Alpha);
				for (int i = 0; i < parts.Count; i++)
				{
					if (parts[i].IconData != null)
						row.Children.Add(new Avalonia.Controls.Shapes.Path
						{
							Data = Avalonia.Media.Geometry.Parse(parts[i].IconData), Stroke = ink, StrokeThickness = Math.Max(1, t.Size * 0.95 * 2.2 / 24),
							StrokeLineCap = PenLineCap.Round, StrokeJoin = PenLineJoin.Round, Stretch = Stretch.Uniform, Width = t.Size * 0.95, Height = t.Size * 0.95, Margin = new Avalonia.Thickness(0, 0, t.Size * 0.28, 0), VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center,
						});
					// The em space is added to every segment but the last, matching the width
					// counted in Measure.
					row.Children.Add(new TextBlock { Text = parts[i].Text + (i < parts.Count - 1 ? EmSpace : string.Empty), FontSize = t.Size, FontFamily = CssFontFamily, Foreground = ink, TextWrapping = TextWrapping.NoWrap, VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center });
				}
				return new Border { Width = t.BoxW, Child = row };
			}

			// The width is fixed to the planned box and the height to the scaled measured height,
			// with no wrapping, so an overflowing text is clipped and not reflowed.
			var tb = new TextBlock { Width = t.BoxW, Height = t.Height, FontSize = t.Size, FontFamily = CssFontFamily, FontWeight = t.Bold ? FontWeight.Bold : FontWeight.Normal, Foreground = InkBrush(t.Alpha), TextAlignment = align, TextWrapping = TextWrapping.NoWrap };
			if (t.Kind == TextKind.Temperature && !string.IsNullOrEmpty(t.Low))
			{
				// Min detache de Max : poids normal et opacite reduite.
				tb.Inlines = new InlineCollection { new Run(t.Text) { FontWeight = FontWeight.Bold }, new Run(ThinSpace + " ") { FontWeight = FontWeight.Normal }, new Run(t.Low) { FontWeight = FontWeight.Normal, Foreground = InkBrush(AlphaLow) } };
			}
			else tb.Text = t.Text ?? string.Empty;
			return tb;
		}


		private Control CreatePicto(DayView d, double size, int idx)
		{
			Avalonia.Media.Imaging.Bitmap bmp = null;
			// A load failure is logged, and the Image is still placed with a null source so that
			// the tile layout does not change.
			try { bmp = LoadPicto(d.PictoPath); } catch (Exception ex) { Helper.PlayerErrorHelper.WriteLogError(ex, $"[PICTO] chargement impossible : {d.PictoPath}"); }
			var set = LorveRia.Widget.WeatherPicto.GetPictoSet(ScrollableElement_attributes);
			var img = new Image { Source = bmp, Width = size, Height = size, Stretch = Stretch.Uniform, Name = TreeHelper.BuildElementName(Name, $"Meteo_IMG", "_idx" + idx) };
			if (!string.IsNullOrEmpty(set)) img.RenderTransform = new ScaleTransform(MeteoconsVisualScale, MeteoconsVisualScale);
			if (string.Equals(set, "fill", StringComparison.OrdinalIgnoreCase))
			{
				// fill est noir plein : une ombre portee dans la teinte du texte rend le picto lisible sur fond clair.
				var fill = CssFontColor;
				// The blur is at least 2 and the offset at least 1. The shadow alpha is round(255
				// × 0.35) = 89, in the text colour.
				img.Effect = new DropShadowEffect { BlurRadius = Math.Max(2, size * 0.04), OffsetX = 0, OffsetY = Math.Max(1, size * 0.02), Color = Color.FromArgb((byte)Math.Round(255 * AlphaShadow), fill.R, fill.G, fill.B), Opacity = 1 };
			}
			// An Image is registered as an animation target only when frames exist for its path.
			// StartAnimationIfNeeded reads the list after the view is built.
			if (_animFrames.ContainsKey(d.PictoPath)) _animTargets.Add(new KeyValuePair<string, Avalonia.Controls.Image>(d.PictoPath, img));
			return new Border { Width = size, Height = size, Child = img, HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Center };
		}

		private Control CreateRangeBar(DayView d, double width, double height, double weekMin, double weekMax)
		{
			// Days without both Low and High, which includes the current day, get no bar.
			if (!d.Low.HasValue || !d.High.HasValue) return null;

			if (!SyleTia.Classes.Helper.MeteoLayout.RangeFractions(d.Low.Value, d.High.Value, weekMin, weekMax, out var left, out var fill)) return null;

			var grid = new Grid { Width = width, Height = height, HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Center };
			// Three star columns: left offset, filled range, remainder. Left 0.25 and fill 0.5
			// give 0.25*, 0.5*, 0.25*. Each weight has a floor of 0.0001 so that no column
			// collapses to zero.
			grid.ColumnDefinitions = new ColumnDefinitions { new ColumnDefinition(Math.Max(0.0001, left), GridUnitType.Star), new ColumnDefinition(Math.Max(0.0001, fill), GridUnitType.Star), new ColumnDefinition(Math.Max(0.0001, 1 - left - fill), GridUnitType.Star) };

			// The track spans all three columns and the fill covers only the middle one. Both are
			// fully rounded at half the bar height.
			var track = new Border { Background = InkBrush(AlphaTrack), CornerRadius = new CornerRadius(height / 2) }; Avalonia.Controls.Grid.SetColumnSpan(track, 3);
			var fillBar = new Border { Background = InkBrush(AlphaFill), CornerRadius = new CornerRadius(height / 2) }; Avalonia.Controls.Grid.SetColumn(fillBar, 1);
			grid.Children.Add(track); grid.Children.Add(fillBar);
			return grid;
		}

		private TextItem Item(TextKind kind, string text, double coef, double boxW, double boxH, string group, bool bold = false, double alpha = 1)
		{
			// Negative boxes are clamped to 0. ScaleFor then receives a zero box, and ResolveSizes
			// handles any non-finite result.
			return new TextItem { Kind = kind, Text = text, Base = CssFontsize * coef, BoxW = Math.Max(0, boxW), BoxH = Math.Max(0, boxH), Group = group, Bold = bold, Alpha = alpha };
		}
		private TextItem TempItem(DayView d, double coef, double boxW, double boxH, string group)
		{
			var t = Item(TextKind.Temperature, d.TempMain, coef, boxW, boxH, group, bold: true);
			t.Low = d.TempLow; return t;
		}
		private TextItem DetailItem(List<DetailPart> parts, double coef, double boxW, double boxH, string group)
		{
			// The group gets the detail suffix, so details are sized separately but capped by
			// their cell group.
			var t = Item(TextKind.Detail, null, coef, boxW, boxH, group + DetailGroupSuffix, alpha: AlphaSecondary); t.Parts = parts; return t;
		}
		private bool Shows(string option, string group, bool configured) => configured && !_droppedDetails.Contains(group + ":" + option);
		/// <summary>
		/// The plan methods add their texts to Texts first. ResolveSizes must set every Size before
		/// Build runs, because Build reads those sizes to create the controls.
		/// </summary>
		private class CellPlan
		{
			public DayView Day;
			public SyleTia.Classes.Helper.MeteoBox Box;
			public bool Hero, ShowBar;
			public SyleTia.Classes.Helper.MeteoCellMode Mode;
			public Func<Control> Build;
			public List<TextItem> Texts = new List<TextItem>();
		}

		private void PlanCard(CellPlan c, double weekMin, double weekMax)
		{
			double cw = c.Box.W, ch = c.Box.H; string g = c.Hero ? "h" : "n";
			// With a 200×300 cell, min(300, 300) × 0.04 gives a pad of 12 and an inner height of
			// 276. The picto size here is only provisional; Build recomputes it.
			double pad = Math.Max(4, Math.Min(ch, cw * 1.5) * 0.04), ih = ch - 2 * pad, ps = Math.Min(ih, cw * 1.5);
			var lignes = DetailLines(c.Day, joinWindRain: false, group: g); int L = lignes.Count;
			double boxW = cw - 8, barH = c.ShowBar ? Math.Max(3, ps * 0.018) : 0, barM = c.ShowBar ? ps * 0.02 : 0;
			var day = Item(TextKind.Plain, c.Day.Day, c.Hero ? CoefDay : CoefDayHero, boxW, ih * 0.15, g, false, AlphaSecondary);
			var temp = TempItem(c.Day, c.Hero ? CoefTempHero : CoefTempCard, boxW, ih * 0.2, g);
			// All detail lines together get 27% of the inner height: with two lines, each box is
			// 13.5% of it.
			var details = lignes.Select(l => DetailItem(l, c.Hero ? CoefDetail : CoefDetailHero, boxW, L > 0 ? ih * 0.27 / L : 0, g)).ToList();
			c.Texts.Add(day); c.Texts.Add(temp); c.Texts.AddRange(details);
			c.Build = () =>
			{
				// The picto gets whatever height the resolved texts, the bar and its margins leave
				// over. This is why Build must run after ResolveSizes.
				double fix = day.Height + temp.Height + details.Sum(x => x.Height) + barH + 2 * barM;
				double ps = SyleTia.Classes.Helper.MeteoLayout.PictoSize(cw, ih - fix);
				var p = new StackPanel { Orientation = Avalonia.Layout.Orientation.Vertical, Margin = new Avalonia.Thickness(4, pad), VerticalAlignment = CssVerticalAlignment, HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Center };
				p.Children.Add(CreateText(day, TextAlignment.Center)); p.Children.Add(CreatePicto(c.Day, ps, idx: 0)); p.Children.Add(CreateText(temp, TextAlignment.Center));
				// When a bar cannot be drawn, an empty Border of the same height keeps cards
				// aligned.
				if (c.ShowBar) { var bar = CreateRangeBar(c.Day, cw * 0.62, barH, weekMin, weekMax); p.Children.Add(bar == null ? new Border { Height = barH + 2 * barM } : new Border { Margin = new Avalonia.Thickness(0, barM), Child = bar }); }
				foreach (var d in details) p.Children.Add(CreateText(d, TextAlignment.Center));
				return p;
			};
		}

		private void PlanSide(CellPlan c, double weekMin, double weekMax)
		{
			double cw = c.Box.W, ch = c.Box.H; string g = c.Hero ? "h" : "n";
			// The picto takes up to 40% of the width or 92% of the inner height. The text column
			// gets what remains after both paddings, the picto and a 5% gap.
			double padV = Math.Max(5, ch * 0.06), padH = Math.Max(5, cw * 0.035), ih = Math.Max(0, ch - 2 * padV), ps = Math.Min(cw * 0.4, ih * 0.92), cw2 = Math.Max(0, cw - 2 * padH - ps - cw * 0.05);
			var lignes = DetailLines(c.Day, joinWindRain: c.Hero, group: g);
			// A bar is drawn only on forecast cells that are not the hero cell.
			bool bar1 = c.ShowBar && !c.Day.IsCurrent && !c.Hero;
			double dayH = ih * 0.17, detH = lignes.Count > 0 ? ih * 0.15 : 0, barH = bar1 ? Math.Max(3, ih * 0.035) : 0;
			// The temperature gets the remaining height. The bar reserves three times its height:
			// the bar itself plus a top and bottom margin of barH each.
			double tempH = ih - dayH - detH * lignes.Count - barH * 3;
			var day = Item(TextKind.Plain, c.Day.Day, c.Hero ? CoefDay : CoefDayHero, cw2, dayH, g, false, AlphaSecondary);
			var temp = TempItem(c.Day, c.Hero ? CoefTempHero : CoefTempSide, cw2, tempH, g);
			var texts = Shows("text", g, ShowTextOption);
			var details = lignes.Select((l, i) => DetailItem(l, c.Hero && i == 0 && texts ? CoefDetail : CoefDetailHero, cw2, detH, g)).ToList();
			c.Texts.Add(day); c.Texts.Add(temp); c.Texts.AddRange(details);
			var align = ConfiguredTextAlignment;
			c.Build = () =>
			{
				var p = new Grid { Margin = new Avalonia.Thickness(padH, padV) };
				p.ColumnDefinitions = new ColumnDefinitions { new ColumnDefinition(ps, GridUnitType.Pixel), new ColumnDefinition(1, GridUnitType.Star) };
				var picto = CreatePicto(c.Day, ps, idx: 0); picto.VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center; p.Children.Add(picto);
				var txt = new StackPanel { Orientation = Avalonia.Layout.Orientation.Vertical, VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center, HorizontalAlignment = CssHorizontalAlignment, Margin = new Avalonia.Thickness(cw * 0.05, 0, 0, 0) };
				txt.Children.Add(CreateText(day, align)); txt.Children.Add(CreateText(temp, align));
				// A missing bar is replaced by a Border of the reserved height.
				if (bar1) { var bar = CreateRangeBar(c.Day, cw2 * 0.75, barH, weekMin, weekMax); if (bar != null) { bar.HorizontalAlignment = CssHorizontalAlignment; bar.Margin = new Avalonia.Thickness(0, barH); txt.Children.Add(bar); } else txt.Children.Add(new Border { Height = barH * 3 }); }
				foreach (var d in details) txt.Children.Add(CreateText(d, align));
				Avalonia.Controls.Grid.SetColumn(txt, 1); p.Children.Add(txt);
				return p;
			};
		}

		private void PlanRow(CellPlan c, double weekMin, double weekMax)
		{
			double cw = c.Box.W, ch = c.Box.H; string g = c.Hero ? "h" : "n";
			// mode Row : jour, picto, temperature, puis les details en colonne a droite.
			double pad = Math.Max(6, Math.Min(cw, ch) * 0.08), ih = ch * 0.86;
			var lignes = DetailLines(c.Day, joinWindRain: false, group: g);
			int L = lignes.Count;
			// The day column takes 24% of the width when there are details and 30% otherwise. The
			// detail column takes 28% or 0.
			double dayW = cw * (L > 0 ? 0.24 : 0.3), picS = Math.Min(ih, cw * 0.2), detW = L > 0 ? cw * 0.28 : 0;
			// The temperature gets the remaining width, at least 10.
			double tw = Math.Max(10, cw - 2 * pad - dayW - picS - detW - pad * 1.8);
			bool bar1 = c.ShowBar && !c.Day.IsCurrent && !c.Hero;
			var day = Item(TextKind.Plain, c.Day.Day, c.Hero ? CoefDay : CoefDayHero, dayW, ih * 0.5, g, false, AlphaSecondary);
			var temp = TempItem(c.Day, c.Hero ? CoefTempHeroRow : CoefTempRow, tw, ih * (bar1 ? AlphaLow : AlphaFill), g);
			// Each detail line gets the inner height divided by at least 2, so a single line uses
			// half of it.
			var details = lignes.Select(l => DetailItem(l, CoefDetail, detW, ih / Math.Max(L, 2), g)).ToList();
			c.Texts.Add(day); c.Texts.Add(temp); c.Texts.AddRange(details);
			var align = ConfiguredTextAlignment;
			c.Build = () =>
			{
				var p = new Grid { Margin = new Avalonia.Thickness(pad, 0) };
				p.ColumnDefinitions = new ColumnDefinitions { new ColumnDefinition(dayW, GridUnitType.Pixel), new ColumnDefinition(picS + pad * 0.6, GridUnitType.Pixel), new ColumnDefinition(1, GridUnitType.Star), new ColumnDefinition(detW, GridUnitType.Pixel) };
				var dayText = CreateText(day, align); dayText.VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center; p.Children.Add(dayText);
				var picto = CreatePicto(c.Day, picS, idx: 0); picto.VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center; Avalonia.Controls.Grid.SetColumn(picto, 1); p.Children.Add(picto);
				var txt = new StackPanel { Orientation = Avalonia.Layout.Orientation.Vertical, VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center, HorizontalAlignment = CssHorizontalAlignment };
				txt.Children.Add(CreateText(temp, align));
				if (bar1) { var bar = CreateRangeBar(c.Day, tw * 0.80, Math.Max(3, ch * 0.04), weekMin, weekMax); if (bar != null) { bar.HorizontalAlignment = CssHorizontalAlignment; bar.Margin = new Avalonia.Thickness(0, ch * 0.04, 0, 0); txt.Children.Add(bar); } }
				Avalonia.Controls.Grid.SetColumn(txt, 2); p.Children.Add(txt);
				if (L > 0)
				{
					var col = new StackPanel { Orientation = Avalonia.Layout.Orientation.Vertical, VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center };
					foreach (var d in details) col.Children.Add(CreateText(d, align));
					Avalonia.Controls.Grid.SetColumn(col, 3); p.Children.Add(col);
				}
				return p;
			};
		}

		// Rend le composant meteo : la vue est un simple ``Canvas`` aux enfants positionnes,
		// construit sur le dispatcher Avalonia.
		private Canvas BuildMeteoView()
		{
			double w = ScrollableElementCanvas.Width, h = ScrollableElementCanvas.Height;
			// DrawMeteoAsync then leaves the cleared canvas empty.
			if (double.IsNaN(w) || double.IsNaN(h) || w <= 0 || h <= 0) return null; // pas de dessin sur un canevas non dimensionne
			bool horizontal = IsHorizontal; double style = CssFontsize;

			// Marge externe : proportionnelle a la taille, agrandie selon le plus large rayon de la bordure.
			double borderRadius = ScrollableElement_MBBorder?.CornerRadius is { } cr ? Math.Max(Math.Max(cr.TopLeft, cr.TopRight), Math.Max(cr.BottomLeft, cr.BottomRight)) : 0;
			// The pad is 4.5% of the smaller side, clamped to 6–20 and rounded: 300×100 gives 6,
			// 800×600 gives 20.
			double pad = Math.Round(Math.Max(6, Math.Min(20, Math.Min(w, h) * 0.045)));
			// A rounded border enlarges the pad: a radius of 80 gives round(80 × 0.35) = 28.
			if (borderRadius > 0) pad = Math.Max(pad, Math.Round(borderRadius * AlphaShadow));
			double x = pad, y = pad, iw = w - 2 * pad, ih = h - 2 * pad;
			var views = BuildDayViews();
			int n = views.Count;

			// Titre : "Ville et N Day(s) de Meteo", ephemeride dessous.
			var en_tetes = new List<TextItem>();
			var titres = new List<(TextItem lib, double ox, double oy, TextAlignment ha)>();
			var align = ConfiguredTextAlignment;
			string city = LorsaRo.Extensions.ExtensionString.MeteoRemoveCountryFromLocation(Location);
			if (_currentConditions != null && !string.IsNullOrWhiteSpace(_currentConditions.City)) city = _currentConditions.City;
			// The title uses the location without its country, replaced by the city from the
			// current conditions when there is one, together with MaxDayNumber.
			string titre = string.Format(UsefullCommon.GetResourcesMeteo("TitreMeteo", AppContextParams.Ci), city.Trim(), MaxDayNumber.ToString());
			string eph = DisplayEphemeride ? GetEphemerideText() : null;
			// A single day uses the hero group. Both title items follow it when titles sit above
			// the cells.
			string heroGroup = n == 1 ? "h" : "n";

			// Bandeau : ville a gauche, cellules a droite
			if (SyleTia.Classes.Helper.MeteoLayout.IsBandeau(w, h, horizontal) && n > 0)
			{
				// In banner layout the title column gets 17% of the inner width, at most 320, and
				// the cells move right by that column plus a pad.
				double columnW = Math.Min(iw * 0.17, 320);
				var ct = Item(TextKind.Plain, titre, CoefCity, columnW, ih * (eph != null ? 0.6 : 0.7), null, bold: true);
				en_tetes.Add(ct);
				titres.Add((ct, x, y + (eph != null ? 0 : ih * 0.15), align));
				if (eph != null)
				{
					var ce = Item(TextKind.Plain, eph, CoefEphemeride, columnW, ih * 0.35, null, alpha: AlphaSecondary);
					en_tetes.Add(ce);
					titres.Add((ce, x, y + ih * 0.6, align));
				}
				x += columnW + pad; iw -= columnW + pad; // bandeau : ville a gauche, cellules a droite
			}
			else
			{
				double t1h = SyleTia.Classes.Helper.MeteoLayout.TitleHeight(h, style, horizontal);
				double t2h = eph != null ? t1h * 0.6 : 0;
				// Following the group caps the title at the day texts' scale, so it never grows
				// beyond them.
				var c1 = Item(TextKind.Plain, titre, CoefCity, iw, t1h, null, bold: true); c1.Follow = heroGroup;
				en_tetes.Add(c1);
				titres.Add((c1, x, y, align));
				if (eph != null)
				{
					var c2 = Item(TextKind.Plain, eph, CoefEphemeride, iw, t2h, null, alpha: AlphaSecondary); c2.Follow = heroGroup;
					en_tetes.Add(c2);
					titres.Add((c2, x, y + t1h, align));
				}
				double titleH = t1h + t2h + pad * 0.4; y += titleH; ih -= titleH;
			}

			// Mise en page des cellules : tant qu'un groupe a des details sous la taille
			// minimale lisible, on retire le detail suivant et on recommence.
			var jours = new List<TextItem>(en_tetes);
			var cellules = new List<CellPlan>();
			_droppedDetails.Clear();
			double minDetail = SyleTia.Classes.Helper.MeteoLayout.MinLegibleDetailSize(style);
			const int maxLayoutPasses = 7;

			for (int layout = 0; layout < maxLayoutPasses; layout++)
			{
				// Everything is replanned on each pass, because DetailLines reads _droppedDetails,
				// which the previous pass may have extended.
				jours = new List<TextItem>(en_tetes);
				cellules = new List<CellPlan>();

				if (n > 0 && ih > 0 && iw > 0)
				{
					double gap = Math.Max(6, pad * 0.6);
					var cells = SyleTia.Classes.Helper.MeteoLayout.SplitCells(new SyleTia.Classes.Helper.MeteoBox(x, y, iw, ih), n, horizontal, gap);
					bool bar = SyleTia.Classes.Helper.MeteoLayout.ShowRangeBar(n);
					// Range extremes over all days that have values. They are 0 when no day has
					// one.
					double weekMin = views.Where(d => d.Low.HasValue).Select(d => d.Low.Value).DefaultIfEmpty(0).Min();
					double weekMax = views.Where(d => d.High.HasValue).Select(d => d.High.Value).DefaultIfEmpty(0).Max();

					for (int i = 0; i < n; i++)
					{
						var c = new CellPlan { Day = views[i], Box = cells[i], Hero = SyleTia.Classes.Helper.MeteoLayout.IsHero(n, i) };
						c.Mode = SyleTia.Classes.Helper.MeteoLayout.ModeFor(cells[i].W, cells[i].H);
						c.ShowBar = bar;
						switch (c.Mode) { case SyleTia.Classes.Helper.MeteoCellMode.Card: PlanCard(c, weekMin, weekMax); break; case SyleTia.Classes.Helper.MeteoCellMode.Side: PlanSide(c, weekMin, weekMax); break; default: PlanRow(c, weekMin, weekMax); break; }
						jours.AddRange(c.Texts); cellules.Add(c);
					}
				}

				// Sets Size on every title and cell item. The returned group scales are not needed
				// here.
				ResolveSizes(jours);

				bool removed = false;
				foreach (var g in new[] { "n", "h" })
				{
					// Smallest size among non-empty detail items of the group. It is +∞ when there
					// are none, so that group is skipped.
					double minCurrent = jours.Where(t => t.Group == g + DetailGroupSuffix && t.Parts != null && t.Parts.Count > 0).Select(t => t.Size).DefaultIfEmpty(double.PositiveInfinity).Min();
					if (minCurrent >= minDetail) continue;

					string dropped = SyleTia.Classes.Helper.MeteoLayout.NextDetailToDrop(
						Shows("text", g, ShowTextOption),
						Shows("rain", g, ShowRainOption),
						Shows("wind", g, ShowWindOption));
					// NextDetailToDrop gets only the options still shown. Null means nothing is
					// left to drop for the group.
					if (dropped == null) continue;

					_droppedDetails.Add(g + ":" + dropped);
					removed = true;
				}
				// Layout stops when a pass drops nothing. After seven passes it stops anyway, even
				// if some details are still under the minimum.
				if (!removed) break;
			}

			if (_droppedDetails.Count > 0)
				LogDroppedDetailsOnce(string.Join(",", _droppedDetails.OrderBy(x => x, StringComparer.Ordinal)), minDetail);

			var rootCanvas = new Avalonia.Controls.Canvas { Width = w, Height = h, Name = TreeHelper.BuildElementName(Name, "MeteoRoot", "") };
			foreach (var t in titres)
			{
				// Each title is centred vertically inside a Border of its planned box, at an
				// absolute position on the root canvas.
				var c = CreateText(t.lib, t.ha); c.VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center;
				var b = new Border { Width = t.lib.BoxW, Height = t.lib.BoxH, Child = c }; Avalonia.Controls.Canvas.SetLeft(b, t.ox); Avalonia.Controls.Canvas.SetTop(b, t.oy); rootCanvas.Children.Add(b);
			}

			// Tile radius: 60% of the element border radius, at least 4. Without a border radius
			// each tile uses 7% of its smaller side, also at least 4, so a 150×90 tile gets
			// round(6.3) = 6.
			double tileR = borderRadius > 0 ? Math.Max(4, borderRadius * 0.6) : -1;
			for (int i = 0; i < cellules.Count; i++)
			{
				var c = cellules[i];
				double r = tileR > 0 ? tileR : Math.Max(4, Math.Round(Math.Min(c.Box.W, c.Box.H) * 0.07));
				// The radius never exceeds half the tile height.
				r = Math.Min(r, c.Box.H / 2);
				// Build runs here, after sizes are resolved and after preloading cleared the old
				// targets, so the new picto Images register for animation. The current day gets
				// the stronger background alpha.
				var tile = new Border { Width = c.Box.W, Height = c.Box.H, CornerRadius = new CornerRadius(r), Background = InkBrush(c.Day.IsCurrent ? AlphaTileHero : AlphaTile), Child = c.Build(), Opacity = 0, Name = TreeHelper.BuildElementName(Name, $"MeteoTile", "_idx" + i) }; // invisible d'abord, revelee par RevealTiles
				// Tile i starts fading after i × 70 ms and takes 450 ms, so tile 3 starts at 210
				// ms and is fully shown at 660 ms.
				tile.Transitions = new Avalonia.Animation.Transitions { new Avalonia.Animation.DoubleTransition { Property = Visual.OpacityProperty, Duration = TimeSpan.FromMilliseconds(TileFadeMs), Delay = TimeSpan.FromMilliseconds(i * TileFadeStaggerMs), Easing = new Avalonia.Animation.Easings.SineEaseInOut() } };
				Avalonia.Controls.Canvas.SetLeft(tile, c.Box.X); Avalonia.Controls.Canvas.SetTop(tile, c.Box.Y); rootCanvas.Children.Add(tile);
			}

			return rootCanvas;
		}

		private void LogDroppedDetailsOnce(string dropped, double minDetail)
		{
			// The caller passes the dropped keys sorted ordinally, so the same set always produces
			// the same string and is logged only once.
			if (string.Equals(dropped, _lastDroppedTrace, StringComparison.Ordinal)) return;
			_lastDroppedTrace = dropped;

			Helper.PlayerErrorHelper.WriteLogInfo(string.Format(
				System.Globalization.CultureInfo.InvariantCulture,
				"[METEO] {0} : details retires sous {1:0.#} px (illisibles) : {2}",
				Name,
				minDetail,
				dropped));
		}

		/// <summary>
		/// Ephemeride text for the site-local month and day in the app language, taken from the
		/// Weather widget during view construction.
		/// </summary>
		private static string GetEphemerideText()
		{
			var d = GetNowSite();
			var m = new LorveRia.Widget.Weather(AppContextParams.ServerRoot);
			return m.GetBelvarioEphemeride(AppContextParams.Lng, (short)d.Month, (short)d.Day);
		}
	}
}
