using System;
using System.Globalization;
using System.Threading;
using LorsaRo.Extensions;
using SkiaSharp;

namespace SyleTia.Classes.Helper
{
	/// <summary>
	/// Process-wide cap of the Skia resource and font caches, resolved from the SkiaCacheCapMB setting
	/// ("Off", "Auto" or an explicit value in MB), plus a periodic gauge (every 60 s) that logs cache usage
	/// when it changes noticeably or at least every 10 minutes.
	/// </summary>
	public static class SkiaCacheGovernor
	{
		/// <summary>Auto cap of the resource cache (MB); never raises an already lower limit.</summary>
		public const int ResourceCapAutoMb = 256;

		/// <summary>Auto cap of the font cache (MB); never raises an already lower limit.</summary>
		public const int FontCapAutoMb = 16;

		/// <summary>Auto cap of the font cache strike count; never raises an already lower limit.</summary>
		public const int FontCacheCountCapAuto = 256;

		private const long Mb = 1024L * 1024L;
		private static int _started;
		private static Timer? _gaugeTimer;
		private static long _lastLoggedRes = -1;
		private static long _lastLoggedFont = -1;
		private static int _lastLoggedStrikes = -1;
		private static DateTime _lastEmitUtc = DateTime.MinValue;

		/// <summary>
		/// Sets the process caps once (idempotent) and starts the gauge timer.
		/// </summary>
		public static void Start()
		{
			// The first caller wins; later calls neither reapply caps nor start a second timer.
			if (Interlocked.Exchange(ref _started, 1) != 0)
			{
				return;
			}

			try
			{
				ApplyCaps(SettingsHelper.AppSettings?.SkiaCacheCapMB);
				// The timer is kept in a static field so it stays reachable and keeps firing.
				_gaugeTimer = new Timer(_ => EmitGauge(), null, TimeSpan.FromSeconds(60), TimeSpan.FromSeconds(60));
			}
			catch (Exception ex)
			{
				PlayerErrorHelper.WriteLogError("[SKIA] SkiaCacheGovernor.Start", ex);
			}
		}

		internal static void ApplyCaps(string? settingValue)
		{
			// Empty or missing setting behaves as Auto.
			string value = string.IsNullOrWhiteSpace(settingValue) ? "Auto" : settingValue!.Trim();
			if (string.Equals(value, "Off", StringComparison.OrdinalIgnoreCase))
			{
				PlayerErrorHelper.WriteLogInfo(string.Format(
					CultureInfo.InvariantCulture,
					"[SKIA] cap DÉSACTIVÉ (réglage 'Off') — défauts Skia conservés : res limit={0:0.#} Mo, font limit={1:0.#} Mo",
					SKGraphics.GetResourceCacheTotalByteLimit() / (double)Mb,
					SKGraphics.GetFontCacheLimit() / (double)Mb));
				return;
			}

			long currentRes = SKGraphics.GetResourceCacheTotalByteLimit();
			long currentFont = SKGraphics.GetFontCacheLimit();
			long targetRes;
			string mode;
			if (!string.Equals(value, "Auto", StringComparison.OrdinalIgnoreCase)
				&& value.TryStrToDouble(out double explicitMb)
				&& explicitMb > 0)
			{
				// The value is clamped to 32–2048 MB and truncated before the multiply: 100.7
				// gives 100 MB, 5000 gives 2048 MB.
				targetRes = (long)Math.Clamp(explicitMb, 32.0, 2048.0) * Mb;
				mode = "EXPLICITE";
			}
			else
			{
				// A limit of 0 or below counts as unlimited, so Auto gives 256 MB; an existing 128
				// MB limit stays 128 MB.
				targetRes = Math.Min(currentRes > 0 ? currentRes : long.MaxValue, ResourceCapAutoMb * Mb);
				mode = "AUTO";
			}

			// The font limits follow Auto even under an explicit setting; only the resource cap
			// uses the explicit value.
			long targetFont = Math.Min(currentFont > 0 ? currentFont : long.MaxValue, FontCapAutoMb * Mb);
			int currentCount = SKGraphics.GetFontCacheCountLimit();
			int targetCount = currentCount > 0 ? Math.Min(currentCount, FontCacheCountCapAuto) : FontCacheCountCapAuto;

			SKGraphics.SetResourceCacheTotalByteLimit(targetRes);
			SKGraphics.SetFontCacheLimit(targetFont);
			SKGraphics.SetFontCacheCountLimit(targetCount);

			PlayerErrorHelper.WriteLogInfo(string.Format(
				CultureInfo.InvariantCulture,
				"[SKIA] cap {0} posé : res {1:0.#} → {2:0.#} Mo, font {3:0.#} → {4:0.#} Mo, strikes {5} → {6} (réglage '{7}') — A-AVA-117",
				mode,
				currentRes / (double)Mb, targetRes / (double)Mb,
				currentFont / (double)Mb, targetFont / (double)Mb,
				currentCount, targetCount, value));
		}

		private static void EmitGauge()
		{
			try
			{
				long usedRes = SKGraphics.GetResourceCacheTotalBytesUsed();
				long usedFont = SKGraphics.GetFontCacheUsed();
				int usedStrikes = SKGraphics.GetFontCacheCountUsed();
				// Log only on a significant change: 1 MB of resources, 256 KB of fonts or 8 strikes.
				bool changed =
					Math.Abs(usedRes - _lastLoggedRes) >= Mb
					|| Math.Abs(usedFont - _lastLoggedFont) >= 262144
					|| Math.Abs(usedStrikes - _lastLoggedStrikes) >= 8;
				// Plus a heartbeat (10 min) proving the gauge is alive through long idle windows.
				bool periodic = DateTime.UtcNow - _lastEmitUtc >= TimeSpan.FromMinutes(10);
				if (!changed && !periodic)
				{
					return;
				}

				_lastLoggedRes = usedRes;
				_lastLoggedFont = usedFont;
				_lastLoggedStrikes = usedStrikes;
				_lastEmitUtc = DateTime.UtcNow;
				PlayerErrorHelper.WriteLogInfo(string.Format(
					CultureInfo.InvariantCulture,
					"[SKIA] res={0:0.0}/{1:0.#} Mo font={2:0.00}/{3:0.#} Mo strikes={4}/{5}",
					usedRes / (double)Mb, SKGraphics.GetResourceCacheTotalByteLimit() / (double)Mb,
					usedFont / (double)Mb, SKGraphics.GetFontCacheLimit() / (double)Mb,
					usedStrikes, SKGraphics.GetFontCacheCountLimit()));
			}
			catch (Exception ex)
			{
				// A failing gauge must never take the decode surface down — stop the timer instead.
				PlayerErrorHelper.WriteLogError("[SKIA] jauge arrêtée sur exception", ex);
				// Disposal errors are swallowed so the catch itself cannot throw on the timer
				// thread.
				try { _gaugeTimer?.Dispose(); } catch { /* ignore */ }
				_gaugeTimer = null;
			}
		}
	}
}
