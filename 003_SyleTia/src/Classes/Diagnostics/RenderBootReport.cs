using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Avalonia.Rendering.Composition;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Diagnostics
{
    /// <summary>
    /// Rapport de démarrage du rendu : l'hôte (Program) note les options de rendu qu'il demande
    /// pendant la construction de l'AppBuilder, puis l'App journalise, une fois le framework
    /// initialisé, ces demandes à côté de ce qu'Avalonia a effectivement retenu (moteur de rendu,
    /// contexte graphique GPU ou rendu logiciel).
    /// </summary>
    public static class RenderBootReport
    {
        private static readonly object _lock = new object();
        private static readonly List<string> _requested = new List<string>();

        /// <summary>Note une option de rendu demandée par l'hôte.</summary>
        public static void RecordRequested(string entry)
        {
            if (string.IsNullOrWhiteSpace(entry)) return;
            lock (_lock)
            {
                _requested.Add(entry);
            }
        }

        /// <summary>
        /// Journalise les demandes notées, puis le rendu effectivement en place : rendu GPU si le
        /// compositeur par défaut offre l'interopérabilité GPU, sinon rendu logiciel. La seconde
        /// ligne arrive quand le thread de rendu a répondu.
        /// </summary>
        public static void LogEffective()
        {
            try
            {
                string requested;
                lock (_lock)
                {
                    requested = _requested.Count == 0 ? "(aucune, défauts Avalonia)" : string.Join(" | ", _requested);
                }
                PlayerErrorHelper.WriteLogInfo($"[RENDER-BOOT] demandé : {requested}");

                string setting = $"accélération matérielle (réglage)={SettingsHelper.AppSettings?.UseHardwareAcceleration.ToString() ?? "?"} os={Environment.OSVersion.VersionString}";
                Compositor compositor = Compositor.TryGetDefaultCompositor();
                if (compositor == null)
                {
                    PlayerErrorHelper.WriteLogInfo($"[RENDER-BOOT] effectif : compositeur indisponible — {setting}");
                    return;
                }
                compositor.TryGetCompositionGpuInterop().AsTask().ContinueWith(t =>
                {
                    if (t.IsFaulted)
                    {
                        PlayerErrorHelper.WriteLogError("RenderBootReport.LogEffective", t.Exception?.GetBaseException());
                        return;
                    }
                    ICompositionGpuInterop gpu = t.Result;
                    string effective = gpu == null
                        ? "rendu logiciel (pas d'interop GPU)"
                        : $"rendu GPU (adaptateur {(gpu.DeviceLuid == null ? "?" : Convert.ToHexString(gpu.DeviceLuid))}, surfaces {string.Join(",", gpu.SupportedImageHandleTypes)})";
                    PlayerErrorHelper.WriteLogInfo($"[RENDER-BOOT] effectif : {effective} — {setting}");
                }, TaskScheduler.Default);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("RenderBootReport.LogEffective", ex);
            }
        }
    }
}
