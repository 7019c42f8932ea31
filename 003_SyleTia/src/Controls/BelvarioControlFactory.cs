/*
 * Builds the Avalonia control for one screen zone from its canvas style and tag attributes.
 * Widgets are chosen by the lower-cased "type" attribute; plain content becomes an image element
 * or an HTML text element. A text element with a "data-datasource" attribute is then filled in the
 * background from a catalogue URL, and on failure its {{...}} tokens are shown as "N/A". Listed
 * types then get a bitmap render cache. A static motif field shared by the reporting helpers keeps
 * the same failure from being reported twice in a row, and a successful load clears it.
 */
using Avalonia;
using Avalonia.Controls;
using LorveRia;
using LorveRia.Controller;
using LorsaRo.Extensions;
using SyleTia.Classes;
using SyleTia.Classes.Helper;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace SyleTia.Controls
{
	/// <summary>
	/// Holds no instance state; the only shared state is the static motif field and the static
	/// cache-type set.
	/// </summary>
	public class BelvarioControlFactory
	{
		// Last silent-binding motif reported; an identical motif is not reported again.
		private static string _dernierMotifBranchementMuet;

		public BelvarioControlFactory() { }
		/// <summary>
		/// Returns the control built so far, or null when construction throws; every exception is
		/// reported through SendError and not rethrown.
		/// </summary>
		public Control BuildControl(Dictionary<string, string> style_canvas, Dictionary<string, string> tag_attributes, bool is_usercontrol, bool ignoreZonecolor, string id = "", string content = "", string idelmt = "", string imgsrc = "")
		{
			Control zoneParent = null;
			string type = "";
			try
			{
				if (is_usercontrol)
				{
					// A missing "type" key throws here, so the catch reports it and the method
					// returns null.
					type = tag_attributes["type"].ToLower();
					switch (type)
					{
						case "textscroller": zoneParent = new BelvarioTextScroller(style_canvas, tag_attributes, id); break;
						case "iframe": zoneParent = new BelvarioWebBrowser(style_canvas, tag_attributes, id); break;
						case "meteo": zoneParent = new BelvarioMeteo(style_canvas, tag_attributes, id); break;
						case "clock": zoneParent = new BelvarioClock(style_canvas, tag_attributes, id); break;
						case "mediaplayer": zoneParent = new BelvarioMediaPlayer(style_canvas, tag_attributes, id); break;
						// A caller grid (gridstrongtype caller or caller_file_unique) gets its columns from the
						// public caller that holds it, so it is built as one.
						case "gridmatrix": zoneParent = tag_attributes.TryGetValue("gridstrongtype", out string gridType) && gridType.Trim().ToLower() is "caller" or "caller_file_unique"
							? new BelvarioCaller(style_canvas, tag_attributes, id) : new BelvarioGrid(style_canvas, tag_attributes, id); break;
						case "flash": zoneParent = new BelvarioWebBrowser(style_canvas, tag_attributes, id); break;
						case "devises": zoneParent = new BelvarioDevises(style_canvas, tag_attributes, id); break;
						case "inscriptionbasic": zoneParent = new BelvarioRegistration(style_canvas, tag_attributes, id); break;
						case "publiccaller": zoneParent = new BelvarioCaller(style_canvas, tag_attributes, id); break;
						// These three widget types are rendered as grids whose attributes are
						// rewritten by the helpers further down.
						case "statpartachepublic":
							zoneParent = new BelvarioGrid(style_canvas, GetAttributesStatParTachePublic(tag_attributes), id); break;
						case "temppartacheprevupublic":
							zoneParent = new BelvarioGrid(style_canvas, GetAttributesTempsParTachePrevuPublic(tag_attributes), id); break;
						case "waitingpeoplepublic":
							zoneParent = new BelvarioGrid(style_canvas, GetAttributesWaitingPeoplePublic(tag_attributes), id); break;
						case "langueselection": zoneParent = new BelvarioLangueSelection(style_canvas, tag_attributes, id); break;
						case "confirmrdv": zoneParent = new BelvarioConfirmRDV(style_canvas, tag_attributes, id); break;
						case "satisfaction": zoneParent = new BelvarioSatisfaction(style_canvas, tag_attributes, id); break;
						// An unknown widget type becomes a text element showing the
						// "WidgetNotFound" resource formatted with the type. Its name includes the current UTC
						// ticks so that the name differs from build to build.
						default: zoneParent = new BelvarioHtmlElement(style_canvas, tag_attributes, id, string.Format(UsefullCommon.GetResourcesMessages("WidgetNotFound", AppContextParams.Ci), tag_attributes["type"].ToLower()), TreeHelper.BuildElementName("BelvarioRD", DateTime.UtcNow.Ticks.ToString(), "")); break;
					}
				}
				else
				{
					if (content.StartsWith("<img", StringComparison.InvariantCultureIgnoreCase))
					{
						zoneParent = new BelvarioImageElement(style_canvas, tag_attributes, id, content, idelmt, imgsrc);
					}
					else
					{
						zoneParent = new BelvarioHtmlElement(style_canvas, tag_attributes, id, content, idelmt);
						BrancherTexteCatalogue((BelvarioHtmlElement)zoneParent, tag_attributes, content);
					}
					// The type string is set after construction so the cache step sees
					// "imageelement" or "htmlelement", which are both in the cache set.
					type = (zoneParent is BelvarioImageElement) ? "imageelement" : "htmlelement";
				}
				// Runs last, so a throw here is still reported but the already-built control is
				// returned.
				TryApplyRetainedCache(zoneParent, type, style_canvas, imgsrc);
			}
			catch (Exception Ex)
			{
				PlayerErrorHelper.SendError("Error occured BelvarioControlFactory BuildControl " + type, Ex);
			}
			return zoneParent;
		}

		/// <summary>
		/// The raw content passed in serves as the template whose tokens become "N/A" when the
		/// catalogue text can't be resolved.
		/// </summary>
		private static void BrancherTexteCatalogue(BelvarioHtmlElement zone, Dictionary<string, string> attrs, string gabarit)
		{
			if (attrs == null || !WPFStaticTools.DicEntryExistsAndNotEmpty(attrs, "data-datasource")) return;
			string racine = AppContextParams.ServerRoot;
			string chemin = AppContextParams.ScreenPath;
			// A missing or empty "id" gives an empty widget name, which CanBuild then judges.
			string widget = WPFStaticTools.DicEntryExistsAndNotEmpty(attrs, "id") ? attrs["id"] : string.Empty;
			if (!ReadWriteDataRSSController.CatalogUrls.CanBuild(racine, chemin, widget))
			{
				// The placeholder text is set at once, and a report is sent unless the previous
				// motif was also "CanBuild=false".
				SignalerZoneNonResolue(zone, gabarit, "CanBuild=false",
					() => $"racine='{racine}' chemin='{chemin}' widget(id)='{widget}' " +
						  $"datasource='{attrs["data-datasource"]}'");
				return;
			}
			string url = ReadWriteDataRSSController.CatalogUrls.Text(racine, chemin, widget);
			// Fire-and-forget: BuildControl returns before the text arrives, and any exception in
			// this task is only written to the log.
			_ = Task.Run(async () =>
			{
				try
				{
					var resultat = await ReadWriteDataRSSController
							.GetCatalogTextAsync(url)
							.ConfigureAwait(false);
					if (!resultat.HasText)
					{
						// FailureMotif becomes the dedup key, so the same failure reason from many
						// zones is sent once until a success resets it.
						SignalerZoneNonResolue(zone, gabarit, resultat.FailureMotif,
							() => $"url='{url}' http={resultat.HttpStatus}");
						return;
					}
					string texte = resultat.Text;
					// The fetch finishes on a pool thread, so the content update is marshalled to
					// the UI thread.
					await Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() =>
					{
						// The zone may have been removed while the request ran; this case is
						// logged as info, not sent as an error, and the content is left unchanged.
						if (!zone.EstEncoreMontee)
						{
							TracerBranchementMuet("zone detruite pendant l'appel",
								() => $"url='{url}' longueur={texte.Length}");
							return;
						}
						zone.UpdateContent(texte, 0);
						// A fresh result re-arms reporting of the next failure motif.
						System.Threading.Interlocked.Exchange(ref _dernierMotifBranchementMuet, null);
					});
				}
				catch (Exception Ex)
				{
					PlayerErrorHelper.WriteLogError("BelvarioControlFactory.BrancherTexteCatalogue", Ex);
				}
			});
		}

		/// <summary>
		/// Matches a double-braced token with no braces inside, so "Queue {{q1}} open" becomes
		/// "Queue N/A open", while "{{a{b}}" is not matched.
		/// </summary>
		private static readonly Regex RegexJetonCatalogue = new Regex(@"\{\{[^{}]*\}\}");

		// Replaces the catalogue tokens of the template by "N/A".
		private static void PoserTexteNonResolu(BelvarioHtmlElement zone, string gabarit)
		{
			if (zone == null || string.IsNullOrEmpty(gabarit)) return;
			string replie = RegexJetonCatalogue.Replace(gabarit, "N/A");
			// A template with no tokens is left unchanged, so no UI update is queued.
			if (string.Equals(replie, gabarit, StringComparison.Ordinal)) return;
			// Callers run either on the UI thread (the synchronous CanBuild path) or on a pool
			// thread (after the fetch), so both cases are handled.
			if (Avalonia.Threading.Dispatcher.UIThread.CheckAccess())
			{
				zone.UpdateContent(replie, 0);
			}
			else
			{
				Avalonia.Threading.Dispatcher.UIThread.Post(() => zone.UpdateContent(replie, 0));
			}
		}

		private static void SignalerZoneNonResolue(BelvarioHtmlElement zone, string gabarit, string motif, Func<string> details)
		{
			PoserTexteNonResolu(zone, gabarit);
			// Exchange stores the new motif and returns the previous one, so two consecutive equal
			// motifs send one report. The placeholder is still set every time, and alternating
			// motifs are each reported.
			if (System.Threading.Interlocked.Exchange(ref _dernierMotifBranchementMuet, motif) == motif) return;
			PlayerErrorHelper.SendError(
				"[A-AVA-187] zone de texte NON resolue — " + motif + " — " + details(),
				null);
		}

		private static void TracerBranchementMuet(string motif, Func<string> details)
		{
			// Shares the dedup field with SignalerZoneNonResolue, so a "not mounted" trace and a
			// failure report reset each other.
			if (System.Threading.Interlocked.Exchange(ref _dernierMotifBranchementMuet, motif) == motif) return;
			PlayerErrorHelper.WriteLogInfo("[A-AVA-187] zone de texte NON branchee — " + motif + " — " + details());
		}

		private static void TryApplyRetainedCache(Control ctrl, string ctrltype,
			System.Collections.Generic.Dictionary<string, string> style_canvas, string imgsrc)
		{
			// Missing or unparsable sizes count as 0, so they never exceed the 8192 limit below.
			double CssDip(Dictionary<string, string> css, string key)
			{
				if (css != null && css.TryGetValue(key, out string valeur) && ExtensionString.TryStrToDouble(valeur, out double dip))
					return dip;
				return 0;
			}

			if (ctrl == null || string.IsNullOrEmpty(ctrltype)) return;
			// Caching is applied only when the resolved RetainedWidgetCache setting allows it.
			if (!RetainedCachePolicy.Resolve(SettingsHelper.AppSettings?.RetainedWidgetCache)) return;
			if (!_retainedCacheTypes.Contains(ctrltype)) return;
			// A zone whose image source ends in ".gif" is never cached.
			if (!string.IsNullOrEmpty(imgsrc) && imgsrc.EndsWith(".gif", StringComparison.InvariantCultureIgnoreCase)) return;
			// A scrollable element whose border has an effect is left uncached.
			if (ctrl is BelvarioScrollableElement scrollable && scrollable.ScrollableElement_MBBorder?.Effect != null) return;
			// Either dimension above 8192 skips caching. For example, a width of "9000" returns
			// here.
			if (CssDip(style_canvas, "width") > 8192 || CssDip(style_canvas, "height") > 8192) return;
			// A non-positive WidthCoeff counts as 1. The clamp then turns 3 into 2 and 0.1 into
			// 0.25.
			double scale = AppContextParams.WidthCoeff > 0 ? AppContextParams.WidthCoeff : 1;
			ctrl.CacheMode = new Avalonia.Media.BitmapCache
			{
				RenderAtScale = Math.Clamp(scale, 0.25, 2)
			};
			SyleTia.Classes.Diagnostics.UiDiag.Log(
				$"[AN-R3] cache retenu posé : type={ctrltype} coeff={scale:F2}");
		}

		/// <summary>
		/// Case-insensitive. Types not listed, such as clock, textscroller, mediaplayer or iframe,
		/// are never cached. A "gridmatrix" built as a caller still matches because the check uses
		/// the attribute string.
		/// </summary>
		private static readonly HashSet<string> _retainedCacheTypes = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase)
		{
			"meteo",
			"devises",
			"gridmatrix",
			"statpartachepublic",
			"temppartacheprevupublic",
			"waitingpeoplepublic",
			"htmlelement",
			"imageelement"
		};

		/// <summary>
		/// Writes into the caller's dictionary itself and returns that same instance. It overwrites
		/// gridtitle, gridstrongtype and cacheduration ("5000"), and copies pagesize only when
		/// "statpartachepublicpagesize" is present and non-empty.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, string> GetAttributesStatParTachePublic(System.Collections.Generic.Dictionary<string, string> attr)
		{
			System.Collections.Generic.Dictionary<string, string> attribute = attr;
			AddOrModifyAttribute("gridtitle", UsefullCommon.GetResourceStatParTachePublic("TmpdAttenteMoyenService", AppContextParams.Ci), ref attribute);
			AddOrModifyAttribute("gridstrongtype", "statpartachepublic", ref attribute);
			if (WPFStaticTools.DicEntryExistsAndNotEmpty(attr, "statpartachepublicpagesize"))
				AddOrModifyAttribute("pagesize", attr["statpartachepublicpagesize"], ref attribute);
			AddOrModifyAttribute("cacheduration", "5000", ref attribute);
			return attribute;
		}
		private System.Collections.Generic.Dictionary<string, string> GetAttributesTempsParTachePrevuPublic(System.Collections.Generic.Dictionary<string, string> attr)
		{
			System.Collections.Generic.Dictionary<string, string> attribute = attr;
			AddOrModifyAttribute("gridtitle", UsefullCommon.GetResourceTempParTachePrevuPublic("StatTempProbable", AppContextParams.Ci), ref attribute);
			AddOrModifyAttribute("gridstrongtype", "temppartacheprevupublic", ref attribute);
			if (WPFStaticTools.DicEntryExistsAndNotEmpty(attr, "statpartachepublicpagesize"))
				AddOrModifyAttribute("pagesize", attr["statpartachepublicpagesize"], ref attribute);
			AddOrModifyAttribute("cacheduration", "5000", ref attribute);
			return attribute;
		}
		/// <summary>
		/// Same rewrite as the other two grid helpers, but with an empty title instead of a
		/// resource string.
		/// </summary>
		private Dictionary<string, string> GetAttributesWaitingPeoplePublic(Dictionary<string, string> attr)
		{
			System.Collections.Generic.Dictionary<string, string> attribute = attr;
			AddOrModifyAttribute("gridtitle", "", ref attribute);
			AddOrModifyAttribute("gridstrongtype", "waitingpeoplepublic", ref attribute);
			if (WPFStaticTools.DicEntryExistsAndNotEmpty(attr, "statpartachepublicpagesize"))
				AddOrModifyAttribute("pagesize", attr["statpartachepublicpagesize"], ref attribute);
			AddOrModifyAttribute("cacheduration", "5000", ref attribute);
			return attribute;
		}

		/// <summary>
		/// Sets the key whether or not it exists, so repeated calls never raise a duplicate-key
		/// exception.
		/// </summary>
		private void AddOrModifyAttribute(string key, string value, ref System.Collections.Generic.Dictionary<string, string> Dico)
		{
			if (Dico.ContainsKey(key) == true)
			{
				Dico[key] = value;
			}
			else
			{
				Dico.Add(key, value);
			}
		}
	}
}
