using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Avalonia.Threading;
using LorveRia.Layout;
using SyleTia.Classes.Helper;

namespace SyleTia.UIReader
{
    /// <summary>
    /// Profil de la surface d'affichage réelle (DIP) dans laquelle un écran est construit : le
    /// layout de design est adapté à <see cref="LogicalWidth"/> × <see cref="LogicalHeight"/>.
    /// Un profil n'est fourni que pour une géométrie valide (≥ <see cref="LayoutAdapter.MinValidDip"/>
    /// sur chaque axe) : une vue pas encore mesurée ou minimisée n'en donne pas.
    /// </summary>
    public sealed class DeviceProfile
    {
        /// <summary>Intervalle entre deux relevés de la taille de la vue pendant l'attente.</summary>
        private static readonly TimeSpan PollInterval = TimeSpan.FromMilliseconds(100);

        private DeviceProfile(double logicalWidth, double logicalHeight)
        {
            LogicalWidth = logicalWidth;
            LogicalHeight = logicalHeight;
        }

        /// <summary>Largeur logique de la surface (DIP).</summary>
        public double LogicalWidth { get; }

        /// <summary>Hauteur logique de la surface (DIP).</summary>
        public double LogicalHeight { get; }

        /// <summary>
        /// Attend que la vue principale ait une taille valide et en renvoie le profil ;
        /// <c>null</c> si la vue est absente ou si <paramref name="timeout"/> s'écoule avant
        /// (l'appelant construit alors sans adaptation).
        /// </summary>
        public static async Task<DeviceProfile> WaitForValidAsync(MainView view, TimeSpan timeout)
        {
            if (view == null)
                return null;

            var clock = Stopwatch.StartNew();
            while (true)
            {
                DeviceProfile profile = await Dispatcher.UIThread.InvokeAsync(() => TryRead(view));
                if (profile != null)
                    return profile;

                if (clock.Elapsed >= timeout)
                {
                    PlayerErrorHelper.WriteLogInfo($"DeviceProfile.WaitForValidAsync — pas de géométrie valide après {timeout.TotalSeconds:0.#} s (Width={view.Width} Bounds={view.Bounds.Width}x{view.Bounds.Height}) → null");
                    return null;
                }
                await Task.Delay(PollInterval);
            }
        }

        /// <summary>
        /// Taille de la vue : la taille posée (Width/Height) et la taille mise en page (Bounds) ;
        /// quand les deux sont connues, la plus contrainte l'emporte sur chaque axe.
        /// </summary>
        private static DeviceProfile TryRead(MainView view)
        {
            double w = Constrained(view.Width, view.Bounds.Width);
            double h = Constrained(view.Height, view.Bounds.Height);
            if (!IsValid(w) || !IsValid(h))
                return null;
            return new DeviceProfile(w, h);
        }

        private static double Constrained(double declared, double laidOut)
        {
            bool hasDeclared = IsValid(declared);
            bool hasLaidOut = IsValid(laidOut);
            if (hasDeclared && hasLaidOut) return Math.Min(declared, laidOut);
            if (hasDeclared) return declared;
            return hasLaidOut ? laidOut : double.NaN;
        }

        private static bool IsValid(double v) =>
            !double.IsNaN(v) && !double.IsInfinity(v) && v >= LayoutAdapter.MinValidDip;
    }
}
