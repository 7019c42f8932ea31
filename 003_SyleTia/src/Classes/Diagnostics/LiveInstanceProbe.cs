using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Diagnostics
{
    /// <summary>
    /// Sonde de fuite : suit par référence faible les widgets créés et, après chaque
    /// reconstruction d'écran, journalise combien d'instances de chaque type sont encore vivantes
    /// après un GC complet. Actif seulement si le réglage <c>LiveInstanceProbe</c> est coché.
    /// </summary>
    public static class LiveInstanceProbe
    {
        /// <summary>Laisse l'ancien écran se détacher complètement avant de compter.</summary>
        private static readonly TimeSpan ReportDelay = TimeSpan.FromSeconds(5);

        private static readonly object _lock = new object();
        private static readonly List<WeakReference> _tracked = new List<WeakReference>();

        /// <summary>Vrai quand le réglage LiveInstanceProbe est actif.</summary>
        public static bool Enabled => SettingsHelper.AppSettings?.LiveInstanceProbe == true;

        /// <summary>Suit <paramref name="instance"/> (référence faible, sans la retenir).</summary>
        public static void Track(object instance)
        {
            if (instance == null || !Enabled) return;
            lock (_lock)
            {
                _tracked.Add(new WeakReference(instance));
            }
        }

        /// <summary>
        /// Après une reconstruction d'écran : collecte complète puis journalisation des instances
        /// suivies encore vivantes, par type. Travail différé hors du thread UI.
        /// </summary>
        public static void ReportAfterRebuild(string label)
        {
            if (!Enabled) return;
            _ = Task.Run(async () =>
            {
                try
                {
                    await Task.Delay(ReportDelay).ConfigureAwait(false);
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();

                    Dictionary<string, int> alive;
                    int dropped;
                    lock (_lock)
                    {
                        dropped = _tracked.RemoveAll(w => !w.IsAlive);
                        alive = _tracked
                            .Select(w => w.Target)
                            .Where(t => t != null)
                            .GroupBy(t => t.GetType().Name)
                            .ToDictionary(g => g.Key, g => g.Count());
                    }

                    string detail = alive.Count == 0
                        ? "aucune"
                        : string.Join(" ", alive.OrderByDescending(p => p.Value).Select(p => $"{p.Key}={p.Value}"));
                    PlayerErrorHelper.WriteLogInfo($"[LIVE-PROBE] {label} : vivantes {detail} (libérées depuis le dernier relevé : {dropped})");
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.WriteLogError("LiveInstanceProbe.ReportAfterRebuild", ex);
                }
            });
        }
    }
}
