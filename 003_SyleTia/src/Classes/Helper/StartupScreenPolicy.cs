using Avalonia;
using Avalonia.Controls;
using Avalonia.Platform;
using SyleTia.Classes;
using SyleTia.Classes.PlayerConfig;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SyleTia.Classes.Helper
{
    /// <summary>
    /// Description immuable d'un écran, isolée de Avalonia pour que la décision
    /// soit testable.
    /// </summary>
    public readonly struct ScreenDescriptor
    {
        public ScreenDescriptor(int width, int height, int x, int y, bool isPrimary)
        {
            Width = width;
            Height = height;
            X = x;
            Y = y;
            IsPrimary = isPrimary;
        }

        public int Width { get; }
        public int Height { get; }
        public int X { get; }
        public int Y { get; }
        public bool IsPrimary { get; }
    }

    /// <summary>
    /// Règle de choix de l'écran de démarrage.
    ///
    /// Le réglage est une clé synthétique (taille + position du rectangle de
    /// l'écran) plutôt qu'un numéro d'écran. Quand l'écran voulu ne peut pas
    /// être retrouvé sans ambiguïté, on retombe sur l'écran principal.
    /// </summary>
    public static class StartupScreenPolicy
    {
        // Préfixe des traces de placement.
        public const string LogTag = "[SCREEN-BOOT]";

        // Valeur vide / absente : aucune préférence exprimée → écran principal.
        public const string PrimarySetting = "";

        /// <summary>
        /// Encode en clé canonique : "WIDTHxHEIGHT@X,Y".
        /// </summary>
        public static string Encode(ScreenDescriptor s) =>
            string.Format(CultureInfo.InvariantCulture, "{0}x{1}@{2},{3}", s.Width, s.Height, s.X, s.Y);

        /// <summary>
        /// Reverses Encode; any malformed part, a missing separator or a non-positive size gives
        /// false with a default descriptor. Example: "1920x1080@-1920,0" gives 1920, 1080, -1920,
        /// 0.
        /// </summary>
        public static bool TryDecode(string setting, out ScreenDescriptor descriptor)
        {
            descriptor = default;
            if (string.IsNullOrWhiteSpace(setting))
            {
                return false;
            }

            int at = setting.IndexOf('@');
            int x = setting.IndexOf('x');
            // 'x' must come before '@'; that ordering rules out keys such as "1@2x3".
            if (at <= 0 || x <= 0 || x > at)
            {
                return false;
            }

            // The search starts after '@' so a comma before it is ignored.
            int comma = setting.IndexOf(',', at + 1);
            if (comma < 0)
            {
                return false;
            }

            if (!int.TryParse(setting.Substring(0, x), NumberStyles.Integer, CultureInfo.InvariantCulture, out var w)
                || !int.TryParse(setting.Substring(x + 1, at - x - 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out var h)
                || !int.TryParse(setting.Substring(at + 1, comma - at - 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out var px)
                || !int.TryParse(setting.Substring(comma + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out var py))
            {
                return false;
            }

            if (w <= 0 || h <= 0)
            {
                return false;
            }

            // IsPrimary is not part of the key, so decoded descriptors are never primary.
            descriptor = new ScreenDescriptor(w, h, px, py, false);
            return true;
        }

        /// <summary>
        /// Choisit l'index de l'écran de démarrage parmi <paramref name="screens"/>.
        /// Retourne -1 quand la plateforme ne déclare aucun écran exploitable
        /// (l'appelant laisse alors tout à la plateforme).
        /// </summary>
        public static int Resolve(IReadOnlyList<ScreenDescriptor> screens, string setting, out string reason)
        {
            if (screens == null || screens.Count == 0)
            {
                reason = "aucun ecran declare par la plateforme";
                return -1;
            }

            // Computed before the setting is checked so every fallback path returns the same
            // screen.
            int primary = IndexOfPrimary(screens);

            if (string.IsNullOrWhiteSpace(setting))
            {
                reason = "aucun reglage : ecran principal (defaut)";
                return primary;
            }

            if (!TryDecode(setting, out var wanted))
            {
                reason = "reglage illisible ('" + setting + "') : repli sur l'ecran principal";
                return primary;
            }

            // Passe 1 — même taille et même position. Plusieurs correspondances
            // exactes : repli sur le principal plutôt qu'un choix arbitraire.
            int exactCount = 0;
            int exactIndex = -1;
            int sizeCount = 0;
            int sizeIndex = -1;
            // One pass counts both exact and same-size matches; each index keeps the first hit.
            for (int i = 0; i < screens.Count; i++)
            {
                var s = screens[i];
                if (s.Width != wanted.Width || s.Height != wanted.Height)
                {
                    continue;
                }

                sizeCount++;
                if (sizeIndex < 0)
                {
                    sizeIndex = i;
                }

                if (s.X == wanted.X && s.Y == wanted.Y)
                {
                    exactCount++;
                    if (exactIndex < 0)
                    {
                        exactIndex = i;
                    }
                }
            }

            if (exactCount == 1)
            {
                reason = "correspondance exacte (" + setting + ")";
                return exactIndex;
            }

            if (exactCount > 1)
            {
                reason = "correspondance ambigue (" + exactCount + " ecrans pour '" + setting + "') : repli sur l'ecran principal";
                return primary;
            }

            // Passe 2 — un seul écran de la même taille, à une autre position
            // du bureau : la taille suffit alors à le retrouver.
            if (sizeCount == 1)
            {
                var actual = screens[sizeIndex];
                reason = "ecran retrouve a une AUTRE position (reglage '" + setting + "', maintenant " + Encode(actual) + ")";
                return sizeIndex;
            }

            reason = sizeCount == 0
                ? "ecran '" + setting + "' ABSENT (debranche ou arrangement modifie) : ecran principal"
                : "ecran '" + setting + "' introuvable sans ambiguite (" + sizeCount + " candidats de meme taille) : ecran principal";
            // Several same-size candidates at other positions cannot be told apart, so the primary
            // is used.
            return primary;
        }

        private static int IndexOfPrimary(IReadOnlyList<ScreenDescriptor> screens)
        {
            for (int i = 0; i < screens.Count; i++)
            {
                if (screens[i].IsPrimary)
                {
                    return i;
                }
            }

            // La plateforme ne désigne aucun principal : le premier écran.
            return 0;
        }

        /// <summary>
        /// Projections Avalonia → descriptions pures.
        /// </summary>
        public static List<ScreenDescriptor> Describe(Screens screens)
        {
            var result = new List<ScreenDescriptor>();
            if (screens == null)
            {
                return result;
            }

            // Bounds are in physical pixels, which matches the PixelPoint set by ApplyAtStartup.
            foreach (var screen in screens.All)
            {
                result.Add(new ScreenDescriptor(
                    screen.Bounds.Width,
                    screen.Bounds.Height,
                    screen.Bounds.X,
                    screen.Bounds.Y,
                    screen.IsPrimary));
            }

            return result;
        }

        /// <summary>
        /// Place la fenêtre dans l'écran voulu. Pose uniquement la position,
        /// jamais l'état de la fenêtre.
        /// </summary>
        public static void ApplyAtStartup(Window window, string setting)
        {
            try
            {
                if (window == null)
                {
                    return;
                }

                LogInventory(window.Screens);
                var descriptors = Describe(window.Screens);
                int selected = Resolve(descriptors, setting, out string reason);
                if (selected < 0)
                {
                    PlayerErrorHelper.WriteLogInfo(LogTag + " placement laisse a la plateforme — " + reason);
                    return;
                }

                var screen = descriptors[selected];
                // Moves the window to the top-left of the chosen screen's bounds; size and window
                // state are left unchanged.
                window.Position = new PixelPoint(screen.X, screen.Y);
                // Screens are numbered from 1 in the log to match LogInventory.
                PlayerErrorHelper.WriteLogInfo(LogTag + " ecran retenu #" + (selected + 1) + " (" + Encode(screen) + (screen.IsPrimary ? ", principal" : string.Empty) + ") — " + reason);
            }
            catch (Exception ex)
            {
                // Placement failure is logged only; startup continues at the platform default
                // position.
                PlayerErrorHelper.WriteLogError("[SCREEN-BOOT] placement de l'ecran de demarrage impossible", ex);
            }
        }

        /// <summary>
        /// Trace l'inventaire des écrans tel que la plateforme les déclare.
        /// </summary>
        public static void LogInventory(Screens screens)
        {
            try
            {
                if (screens == null)
                {
                    PlayerErrorHelper.WriteLogInfo(LogTag + " aucun service d'ecrans disponible (backend absent ou non pret)");
                    return;
                }

                var all = screens.All;
                PlayerErrorHelper.WriteLogInfo(LogTag + " " + all.Count + " ecran(s) detecte(s)");
                for (int i = 0; i < all.Count; i++)
                {
                    var s = all[i];
                    var sb = new StringBuilder();
                    sb.Append(LogTag).Append("   #").Append(i + 1);
                    sb.Append(s.IsPrimary ? " PRINCIPAL " : " secondaire");
                    sb.Append(" cle=").Append(Encode(new ScreenDescriptor(s.Bounds.Width, s.Bounds.Height, s.Bounds.X, s.Bounds.Y, s.IsPrimary)));
                    sb.Append(" nom='").Append(s.DisplayName ?? "<null>").Append('\'');
                    sb.Append(" travail=").Append(s.WorkingArea.Width).Append('x').Append(s.WorkingArea.Height);
                    sb.Append(" echelle=").Append(s.Scaling.ToString("0.00", CultureInfo.InvariantCulture));
                    sb.Append(" orientation=").Append(s.CurrentOrientation);
                    PlayerErrorHelper.WriteLogInfo(sb.ToString());
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("[SCREEN-BOOT] inventaire des ecrans impossible", ex);
            }
        }
    }
}
