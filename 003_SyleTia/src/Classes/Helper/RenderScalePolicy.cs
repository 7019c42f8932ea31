using System;
using LorveRia;
using LorsaRo.Extensions;

namespace SyleTia.Classes.Helper
{
	/// <summary>
	/// Decode resolution policy. Pure functions only so every branch is unit-testable; the one impure
	/// accessor (<see cref="Cap"/>) is resolved once per process. Mode "Off" or RenderScaling 1 decodes
	/// exactly at the logical resolution.
	/// </summary>
	public static class RenderScalePolicy
	{
		/// <summary>
		/// RAM threshold (KB) of the "Auto" cap: 4.5 GiB. At or below it, decoding stays at the logical resolution.
		/// </summary>
		public const long LowRamThresholdKb = 4718592L;

		public const string Auto = "Auto";

		/// <summary>
		/// The device's cap — resolved ONCE per process (total RAM is flat for the session; one log line).
		/// While the settings are not loaded yet, the cap is computed quietly and not memoized.
		/// </summary>
		public static double Cap
		{
			get
			{
				// -1 marks "not resolved"; any resolved cap is at least 1, so the sentinel never
				// collides.
				if (_cap < 0)
				{
					LorsaRo.Models.Shared.SELNONORAppSettings? settings = SettingsHelper.AppSettings;
					// Settings not loaded yet: the cap is computed from RAM without logging and
					// left unmemoized, so an explicit setting read later still applies.
					if (settings == null)
						return ResolveCap(null, quiet: true);
					_cap = ResolveCap(settings.RenderScaleCap);
				}
				return _cap;
			}
		}

		/// <summary>
		/// Fail-safe: any mode/input not explicitly handled returns 1 (logical resolution), so a corrupted
		/// setting can never crash decode.
		/// </summary>
		public static double ResolveContentScale(string mode, double renderScaling, double cap, out string raison)
		{
			bool isOn = string.Equals(mode, RetainedCachePolicy.On, StringComparison.OrdinalIgnoreCase);
			bool isAuto = string.Equals(mode, Auto, StringComparison.OrdinalIgnoreCase);
			if (!isOn && !isAuto)
			{
				raison = "mode '" + (mode ?? "(null)") + "' — décodage à la résolution logique";
				return 1.0;
			}
			// NaN or density 1 or below gives nothing to gain from physical-resolution decoding.
			if (double.IsNaN(renderScaling) || renderScaling <= 1.0)
			{
				raison = "densité 1 ou invalide — rien à gagner";
				return 1.0;
			}
			// Auto gives nothing for fractional densities below 2, for example 1.5; only On
			// decodes them physically.
			if (isAuto && renderScaling < 2.0)
			{
				raison = "Auto exige RenderScaling >= 2";
				return 1.0;
			}
			double scale = ClampToCap(renderScaling, cap);
			// Scale 1 here means the cap clamped a density above 1, for example density 2 with cap
			// 1 gives 1.
			raison = scale > 1.0
				? "décodage à la résolution PHYSIQUE"
				: "plafonné par RenderScaleCap (device contraint)";
			return scale;
		}

		/// <summary>
		/// The scale decode applies on THIS device, clamped by the device cap.
		/// </summary>
		public static double Effective(double renderScaling) =>
			ClampToCap(renderScaling, Cap);

		/// <summary>
		/// Clamps the scale to [1, cap]; NaN on either side gives 1.
		/// </summary>
		private static double ClampToCap(double renderScaling, double cap)
		{
			if (double.IsNaN(renderScaling) || double.IsNaN(cap))
				return 1.0;
			// Example: density 2.5 with cap 2 gives 2; density 2.5 with cap double.MaxValue gives
			// 2.5.
			return Math.Max(1.0, Math.Min(renderScaling, cap));
		}

		/// <summary>
		/// Explicit value → clamped to >= 1. "Auto" (or empty/invalid) → 1.0 at or below the RAM threshold or when
		/// the RAM cannot be read; above it → no cap. Any exception → 1.0.
		/// </summary>
		internal static double ResolveCap(string? settingValue) => ResolveCap(settingValue, quiet: false);

		/// <summary>
		/// quiet: resolves without writing the diagnostic log lines.
		/// </summary>
		internal static double ResolveCap(string? settingValue, bool quiet)
		{
			try
			{
				// Values of zero or below fail this test and fall through to the RAM-based Auto
				// path.
				if (!string.IsNullOrWhiteSpace(settingValue)
					&& !string.Equals(settingValue.Trim(), Auto, StringComparison.OrdinalIgnoreCase)
					&& settingValue!.TryStrToDouble(out double parsed)
					&& parsed > 0.0)
				{
					// An explicit cap of 0.5 becomes 1, so decoding never goes below logical
					// resolution.
					double explicitCap = Math.Max(1.0, parsed);
					if (!quiet)
						PlayerErrorHelper.WriteLogInfo(
							"[RENDERSCALE] cap EXPLICITE = " + explicitCap.ToString("0.##")
							+ " (réglage '" + settingValue + "')");
					return explicitCap;
				}

				long memKb = OSVersionInfo.GetPhysicallyInstalledSystemMemory();
				// 4718592 KB is 4.5 x 1048576; exactly 4.5 GiB still counts as low RAM.
				if (memKb <= 0 || memKb <= LowRamThresholdKb)
				{
					if (!quiet)
						PlayerErrorHelper.WriteLogInfo(
							"[RENDERSCALE] cap AUTO = 1.0 (RAM=" + (memKb <= 0 ? "indétectable" : (memKb / 1048576.0).ToString("0.#") + " Go")
							+ " ≤ seuil 4,5 Go — décodage à la résolution logique)");
					return 1.0;
				}
				if (!quiet)
					PlayerErrorHelper.WriteLogInfo(
						"[RENDERSCALE] cap AUTO = aucun (RAM=" + ((double)memKb / 1048576.0).ToString("0.#")
						+ " Go > 4,5 Go — densité libre = RenderScaling)");
				// double.MaxValue means no cap; ClampToCap then keeps the full RenderScaling.
				return double.MaxValue;
			}
			catch (Exception ex)
			{
				if (!quiet)
					PlayerErrorHelper.WriteLogInfo(
						"[RENDERSCALE] cap = 1.0 (fail-safe sur exception : " + ex.Message + ")");
				return 1.0;
			}
		}

		private static double _cap = -1;
	}
}
