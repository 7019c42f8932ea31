/*
 * Learns which displays of the host window are touch screens and keeps that per display name in a
 * JSON file. The constructor resolves the main and legacy file paths, loads the saved state and
 * reconciles it with the screens Avalonia reports, then hooks pointer presses and screen-set
 * changes on the window. A touch press is mapped to the physical screen under it, and the first
 * touch on a screen sets its IsTouch flag, saves the file and raises ScreenBecameTouch. The static
 * LoadState, Reconcile and helpers make the loading decisions without UI or writes, and are
 * reached through LoadFromJson and the screens-changed handler.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Platform;
using SyleTia.Classes.Helper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace SyleTia.Classes.Helper
{
    public class TouchScreenService : IDisposable
    {
        /// <summary>
        /// Main state file, read and rewritten on every save.
        /// </summary>
        private readonly string _jsonPath;
        /// <summary>
        /// Legacy file, only read when the main file does not exist, and never written.
        /// </summary>
        private readonly string _legacyJsonPath;
        /// <summary>
        /// Guards AttachHandlers against subscribing twice and lets Dispose detach only once.
        /// </summary>
        private bool _isAttached;
        private readonly Window _hostWindow;

        /// <summary>Nouveau fichier (schéma DisplayName, tolérant aux absents).</summary>
        public const string JsonFileName = "screensConfigNext.json";
        /// <summary>Ancien fichier, reconnu ponctuellement pour la reprise unique (laissé intact).</summary>
        internal const string LegacyJsonFileName = "screensConfig.json";
        /// <summary>
        /// Shared by every screen with a blank DisplayName, so two unnamed screens end up with the
        /// same key and only the first matching entry is ever flagged.
        /// </summary>
        internal const string FallbackScreenName = "Screen";

        public event Action<ScreenInfo> ScreenBecameTouch = null!;

        /// <summary>
        /// Identifiant d'un écran sous Avalonia : son DisplayName, ou un nom de repli
        /// lorsque celui-ci est vide.
        /// </summary>
        public static string ScreenKey(Avalonia.Platform.Screen screen)
        {
            // The null-conditional also sends a null screen to the fallback name.
            if (!string.IsNullOrWhiteSpace(screen?.DisplayName))
            {
                return screen.DisplayName;
            }
            return FallbackScreenName;
        }

        /// <summary>
        /// Rebuilt as a whole on load and on display changes; entries are matched by DeviceName,
        /// ignoring case.
        /// </summary>
        public ObservableCollection<ScreenInfo> Screens { get; } = new();

        public TouchScreenService(Window hostWindow, string jsonFilePath)
        {
            _hostWindow = hostWindow ?? throw new ArgumentNullException(nameof(hostWindow));

            // Both files sit in the same folder; jsonFilePath is the caller's name, not
            // necessarily JsonFileName.
            var keepDir = Path.Combine(AppContextParams.RootDataFolder, AppContextParams.MBLocalResourcesFolder);
            _jsonPath = Path.Combine(keepDir, jsonFilePath);
            _legacyJsonPath = Path.Combine(keepDir, LegacyJsonFileName);
            // Loading comes before AttachHandlers so the list is filled before any touch press or
            // display change is handled; load failures are logged and end in a fresh list, so
            // construction goes on.
            LoadFromJson();
            AttachHandlers();
        }

        /// <summary>
        /// Fallback used only when LoadFromJson throws: every entry starts non-touch and nothing is
        /// saved.
        /// </summary>
        private void PopulateScreens()
        {
            Avalonia.Threading.Dispatcher.UIThread.Invoke(() =>
            {
                Screens.Clear();
                var all = _hostWindow.Screens?.All;
                if (all == null) return;
                foreach (var screen in all)
                    Screens.Add(new ScreenInfo(ScreenKey(screen), screen.IsPrimary));
            });
        }

        private void AttachHandlers()
        {
            if (_isAttached) return;
            // Listening in both tunnel and bubble phases can run the handler twice for one press;
            // the IsTouch check makes the second run do nothing. Presses already marked handled
            // are not seen.
            _hostWindow.AddHandler(
                InputElement.PointerPressedEvent,
                HostWindow_PointerPressed,
                RoutingStrategies.Tunnel | RoutingStrategies.Bubble,
                handledEventsToo: false);
            // Screens.Changed is only subscribed if Screens exists when this runs.
            if (_hostWindow.Screens != null) _hostWindow.Screens.Changed += HostWindow_ScreensChanged;
            _isAttached = true;
        }

        /// <summary>
        /// Display changes rebuild the list from the present screens, keeping the IsTouch flags
        /// learned so far, and that state is saved.
        /// </summary>
        private void HostWindow_ScreensChanged(object? sender, EventArgs e)
        {
            Avalonia.Threading.Dispatcher.UIThread.Invoke(() =>
            {
                var all = _hostWindow.Screens?.All;
                // The return leaves only the lambda, so with no screens reported the list stays as
                // it was and is still saved below.
                if (all == null || all.Count == 0) return;
                // Touch flags come from the old list by name, so a screen that disappears and
                // returns later loses its flag unless the single-screen rule in Reconcile applies.
                var present = all.Select(s => (Name: ScreenKey(s), IsPrimary: s.IsPrimary)).ToList();
                var reconciled = Reconcile(present, Screens.ToList());
                Screens.Clear();
                foreach (var si in reconciled) Screens.Add(si);
            });
            SaveToJson();
        }

        private void HostWindow_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            try
            {
                if (e.Pointer.Type != PointerType.Touch) return;   // no-op mouse / pen

                // Position is in device-independent units relative to the window, while Position
                // and screen bounds are in pixels: a window at (1920,0) with scaling 1.5 and a
                // press at (100,200) gives (2070,300).
                var posInWindow = e.GetPosition(_hostWindow);
                double scaling = _hostWindow.RenderScaling;
                var screenPos = new PixelPoint(
                    _hostWindow.Position.X + (int)(posInWindow.X * scaling),
                    _hostWindow.Position.Y + (int)(posInWindow.Y * scaling));

                var screen = _hostWindow.Screens?.ScreenFromPoint(screenPos);
                if (screen == null) return;
                string name = ScreenKey(screen);

                var matching = Screens.FirstOrDefault(si =>
                    string.Equals(si.DeviceName, name, StringComparison.OrdinalIgnoreCase));

                // Once a screen is flagged, later touches on it do nothing, so the event fires
                // once per screen until ResetFlags.
                if (matching != null && !matching.IsTouch)
                    Avalonia.Threading.Dispatcher.UIThread.Invoke(() =>
                    {
                        // Flag, save, then event, so handlers see state that is already on disk.
                        matching.IsTouch = true;
                        SaveToJson();
                        ScreenBecameTouch?.Invoke(matching);
                    });
            }
            catch (Exception ex) { PlayerErrorHelper.WriteLogError("[TouchScreen] HostWindow_PointerPressed", ex); }
        }

        /// <summary>
        /// Only DeviceName and IsTouch are written; IsPrimary comes back from the present screens
        /// when the file is reconciled. Write errors are logged and swallowed.
        /// </summary>
        private void SaveToJson()
        {
            try
            {
                var options = new JsonSerializerOptions { WriteIndented = true };
                var json = JsonSerializer.Serialize(
                    Screens.Select(si => new { si.DeviceName, si.IsTouch }),
                    options);
                File.WriteAllText(_jsonPath, json);
            }
            catch (Exception ex) { PlayerErrorHelper.WriteLogError("[TouchScreen] SaveToJson", ex); }
        }

        private void LoadFromJson()
        {
            try
            {
                // present stays null when no screens are reported, which makes LoadState keep the
                // file contents as read.
                var all = _hostWindow.Screens?.All;
                var present = (all == null || all.Count == 0)
                    ? null
                    : all.Select(s => (Name: ScreenKey(s), IsPrimary: s.IsPrimary)).ToList();

                var result = LoadState(_jsonPath, _legacyJsonPath, present);

                Screens.Clear();
                foreach (var si in result.Screens) Screens.Add(si);

                // LoadState sets Error only together with a Log message, so the null-forgiving Log
                // is filled there.
                if (result.Error != null) PlayerErrorHelper.WriteLogError(result.Log!, result.Error);
                else if (result.Log != null) PlayerErrorHelper.WriteLogInfo(result.Log);

                if (result.Save) SaveToJson();
            }
            catch (Exception ex)
            {
                // Reached when the main file cannot be read or parsed, since LoadState lets that
                // exception through.
                PlayerErrorHelper.WriteLogError("[TouchScreen] LoadFromJson", ex);
                PopulateScreens();
            }
        }

        // ── Pur : quels écrans retient-on, et doit-on récrire ? ────────

        internal sealed record LoadResult(List<ScreenInfo> Screens, bool Save, string? Log, Exception? Error);

        /// <summary>
        /// Logique de chargement pure (aucune UI, aucune sauvegarde).
        ///
        /// Source de vérité : la JSON « principale » (tolérante aux écrans absents).
        /// Son absence déclenche :
        /// - la REPRISE UNIQUE de l'ancienne screensConfig.json ; l'ancien fichier est laissé INTACT ;
        /// - à défaut, un départ à neuf.
        /// La liste retenue reflète les écrans présents ; elle est réécrite si l'état reconstitué
        /// diffère du fichier (entrées retirées, reprise de l'ancien fichier). present=null
        /// (Screens.All vide) garde le contenu du fichier tel quel.
        /// </summary>
        internal static LoadResult LoadState(string jsonPath, string legacyJsonPath,
                                             IReadOnlyList<(string Name, bool IsPrimary)>? present)
        {
            // A JSON null document gives an empty list and null entries are dropped; parse errors
            // are not caught here.
            List<ScreenInfo> Read(string path)
                => (JsonSerializer.Deserialize<ScreenInfo[]>(File.ReadAllText(path)) ?? Array.Empty<ScreenInfo>())
                   .Where(si => si != null).ToList();

            if (File.Exists(jsonPath))
            {
                var fromFile = Read(jsonPath);
                // With nothing to reconcile against, the file is kept as it is and not rewritten.
                if (present == null) return new LoadResult(fromFile, false, null, null);
                var reconciled = Reconcile(present, fromFile);
                // A rewrite happens only when names, flags or their order differ from the file.
                return SameEntries(fromFile, reconciled)
                    ? new LoadResult(reconciled, false, null, null)
                    : new LoadResult(reconciled, true,
                        $"[TouchScreen] JSON reconcilie avec les ecrans presents : {Describe(fromFile)} -> {Describe(reconciled)}", null);
            }

            if (legacyJsonPath != null && File.Exists(legacyJsonPath))
            {
                List<ScreenInfo> legacy;
                try { legacy = Read(legacyJsonPath); }
                catch (Exception ex)
                {
                    // An unreadable legacy file means a fresh start, saved only when screens are
                    // present, with the error returned for logging.
                    return new LoadResult(ToScreenInfos(present), present != null,
                        "[TouchScreen] screensConfig.json illisible, ignore (depart a neuf)",
                        new InvalidDataException($"Lecture de {legacyJsonPath}", ex));
                }
                if (present == null) return new LoadResult(legacy, false, null, null);
                var reconciled = Reconcile(present, legacy);
                // Save is always true here, which creates the main file so the next load takes the
                // first branch and the legacy file is read only this once.
                return new LoadResult(reconciled, true,
                    $"[TouchScreen] reprise unique de screensConfig.json (laisse intact) : {Describe(legacy)} -> {Describe(reconciled)}", null);
            }

            // Neither file exists: every present screen starts non-touch and the list is saved
            // when screens are present.
            return new LoadResult(ToScreenInfos(present), present != null, null, null);
        }

        /// <summary>Reconstruit la liste retenue à partir des écrans actuellement détectés et de l'état
        /// tactile déclaré, sans détecter la tactilité (celle-ci revient aux saisies réelles).</summary>
        internal static List<ScreenInfo> Reconcile(IReadOnlyList<(string Name, bool IsPrimary)> current,
                                              IReadOnlyList<ScreenInfo> saved)
        {
            // The result follows the order and count of the current screens; saved entries for
            // absent screens are dropped.
            var result = new List<ScreenInfo>(current.Count);
            foreach (var (name, primary) in current)
                result.Add(new ScreenInfo(name, primary)
                {
                    IsTouch = saved.Any(si => si != null && si.IsTouch && SameName(si.DeviceName, name)),
                });

            // Un seul écran présent, inconnu du fichier : il reprend la tactilité déclarée ailleurs.
            if (result.Count == 1
                && !saved.Any(si => si != null && SameName(si.DeviceName, result[0].DeviceName))
                && saved.Any(si => si != null && si.IsTouch))
            {
                // Example: saved [A touch] with only screen B present gives [B touch]; with two
                // screens present nothing is carried over.
                result[0].IsTouch = true;
            }
            return result;
        }
        private static bool SameName(string? a, string? b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Compares by position, so the same entries in another order count as different; IsPrimary
        /// is ignored and a null entry never matches.
        /// </summary>
        private static bool SameEntries(IReadOnlyList<ScreenInfo> a, IReadOnlyList<ScreenInfo> b)
        {
            if (a.Count != b.Count) return false;
            for (int i = 0; i < a.Count; i++)
            {
                if (a[i] == null || b[i] == null) return false;
                if (!SameName(a[i].DeviceName, b[i].DeviceName) || a[i].IsTouch != b[i].IsTouch) return false;
            }
            return true;
        }

        /// <summary>
        /// Formats a list such as "['A' tactile, 'B']" for the log messages.
        /// </summary>
        private static string Describe(IEnumerable<ScreenInfo> list)
            => "[" + string.Join(", ", list.Where(si => si != null).Select(si => "'" + si.DeviceName + "'" + (si.IsTouch ? " tactile" : ""))) + "]";

        /// <summary>
        /// Each cleared flag raises PropertyChanged, but ScreenBecameTouch is not raised; the next
        /// touch on a screen flags it and raises the event again.
        /// </summary>
        public void ResetFlags()
        {
            foreach (var si in Screens) si.IsTouch = false;
            SaveToJson();
        }

        public bool IsTouchScreen(string deviceName)
        {
            // Unknown names give false; the name is compared ignoring case.
            var si = Screens.FirstOrDefault(s => string.Equals(s.DeviceName, deviceName, StringComparison.OrdinalIgnoreCase));
            return si != null && si.IsTouch;
        }

        public void Dispose()
        {
            // Only detaches what AttachHandlers attached, so repeated calls are harmless.
            if (_isAttached)
            {
                _hostWindow.RemoveHandler(InputElement.PointerPressedEvent, HostWindow_PointerPressed);
                if (_hostWindow.Screens != null) _hostWindow.Screens.Changed -= HostWindow_ScreensChanged;
                _isAttached = false;
            }
        }

        /// <summary>
        /// A null list gives an empty list; otherwise each present screen becomes a non-touch
        /// entry.
        /// </summary>
        internal static List<ScreenInfo> ToScreenInfos(IReadOnlyList<(string Name, bool IsPrimary)>? p)
            => p?.Select(x => new ScreenInfo(x.Name, x.IsPrimary)).ToList() ?? new List<ScreenInfo>();
    }

    /// <summary>
    /// One display entry: its key, whether it is touch and whether it is primary; only IsTouch
    /// raises change notifications.
    /// </summary>
    public class ScreenInfo : System.ComponentModel.INotifyPropertyChanged
    {
        public string DeviceName { get; set; }
        private bool _isTouch;
        public bool IsTouch
        {
            get => _isTouch;
            // Notifies on every set, even when the value is unchanged.
            set { _isTouch = value; OnPropertyChanged(nameof(IsTouch)); }
        }
        public bool IsPrimary { get; set; }

        /// <summary>
        /// Used by the JSON deserializer in LoadState, which then fills the properties present in
        /// the file.
        /// </summary>
        public ScreenInfo() { }

        public ScreenInfo(string deviceName, bool isPrimary)
        {
            DeviceName = deviceName;
            _isTouch = false;
            IsPrimary = isPrimary;
        }

        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? propName = null)
            => PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
    }
}
