using System;
using System.Threading.Tasks;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Power;

/// <summary>
/// Redémarrage programmé qui rallume d'abord l'écran.
///
/// Principe : avant de relancer le player, on réveille/déverrouille l'écran
/// quand il est éteint ou verrouillé, puis on attend qu'il soit prêt.
///
/// Architecture : les deux effets matériels sont exposés en hooks
/// statiques, fournis par l'implémentation plateforme. Sans hook,
/// le redémarrage part immédiatement.
///
/// Sûreté : toute exception du hook est attrapée — si l'écran ne peut pas
/// être rallumé, le redémarrage est simplement reporté.
/// </summary>
public static class ScreenWakeBeforeRestart
{
    /// <summary>Durée max d'attente que l'écran s'allume (20 s).</summary>
    public static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(20);

    /// <summary>Pas d'interrogation de l'état d'affichage (500 ms).</summary>
    public static readonly TimeSpan DefaultPollStep = TimeSpan.FromMilliseconds(500);

    /// <summary>Laisse le temps au rendu de se stabiliser avant le redémarrage.</summary>
    public static readonly TimeSpan DefaultSettle = TimeSpan.FromMilliseconds(1500);

    /// <summary>
    /// Préfixe propre à cette fonctionnalité dans le log.
    /// </summary>
    private const string LogTag = "[A-AVA-301]";

    /// <summary>
    /// Fenêtre, après la demande de rallumage, pendant laquelle le rallumage
    /// est considéré comme actif.
    /// </summary>
    public static readonly TimeSpan RestartWakeWindow = TimeSpan.FromSeconds(60);

    /// <summary>Instant de la demande de rallumage en cours. Null = aucune.</summary>
    private static DateTime? _wakeStartedUtc;

    /// <summary>
    /// Horloge injectable. Lit <see cref="DateTime.UtcNow"/> à chaque
    /// appel (la référence reste substituable).
    /// </summary>
    internal static Func<DateTime> UtcNow { get; set; } = () => DateTime.UtcNow;

    /// <summary>Vrai tant qu'un rallumage demandé est dans sa fenêtre.</summary>
    public static bool IsRestartWakeActive
    {
        get
        {
            // The field is copied to a local once so that the null test and the subtraction read
            // the same value even if another thread clears it in between.
            DateTime? started = _wakeStartedUtc;
            return started.HasValue && UtcNow() - started.Value < RestartWakeWindow;
        }
    }

    /// <summary>
    /// Implémentation plateforme : <c>true</c> quand l'affichage est prêt à
    /// accueillir le rendu du player (écran allumé et déverrouillé).
    /// </summary>
    public static Func<bool>? IsScreenReadyHook { get; set; }

    /// <summary>
    /// Implémentation plateforme : allume l'écran (veille puis
    /// déverrouillage). Appelée uniquement quand l'état n'est pas prêt.
    /// </summary>
    public static Action? WakeScreenHook { get; set; }

    /// <summary>
    /// Version utilisée en production : bornes par défaut
    /// (<see cref="DefaultTimeout"/>/<see cref="DefaultPollStep"/>/<see cref="DefaultSettle"/>).
    /// </summary>
    public static Task<bool> EnsureAsync() =>
        EnsureAsync(DefaultTimeout, DefaultPollStep, DefaultSettle, Task.Delay);

    /// <summary>Surcharge testable :
    /// le rallumage est demandé seulement quand l'état n'est pas prêt, puis
    /// on ré-interroge à chaque pas jusqu'à ce que
    /// <see cref="IsScreenReadyHook"/> retourne vrai ou que le timeout soit
    /// atteint.
    /// </summary>
    public static async Task<bool> EnsureAsync(
        TimeSpan timeout,
        TimeSpan pollStep,
        TimeSpan settle,
        Func<TimeSpan, Task> delay)
    {
        // The hook is read once; a hook swapped during the wait does not change which probe this
        // call uses.
        Func<bool>? isReady = IsScreenReadyHook;
        if (isReady == null)
        {
            // Plateforme non câblée : on ne sait pas mesurer l'état.
            // Le redémarrage part immédiatement.
            return true;
        }

        // A screen already ready returns true without waking, without logging and without marking
        // a wake request.
        if (Probe(isReady))
        {
            return true;
        }

        PlayerErrorHelper.WriteLogInfo(LogTag + " écran éteint ou verrouillé au moment du redémarrage : rallumage avant redémarrage");

        // Marque la demande de rallumage avant de la déclencher.
        _wakeStartedUtc = UtcNow();

        try
        {
            // The wake start is stamped before this call, so IsRestartWakeActive is already true
            // while the hook runs and while polling.
            WakeScreenHook?.Invoke();
        }
        catch (Exception ex)
        {
            // Rallumage impossible : on reporte le redémarrage, le player
            // reste en place.
            _wakeStartedUtc = null;
            PlayerErrorHelper.SendError("[A-AVA-301] rallumage de l'écran impossible : redémarrage REPORTÉ (le player reste en place)", ex);
            return false;
        }

        // Elapsed time is the sum of poll steps, not wall time: with a 20 s timeout and 500 ms
        // steps the screen is probed at most 40 times, and slow delays stretch the real wait.
        TimeSpan elapsed = TimeSpan.Zero;
        while (elapsed < timeout)
        {
            // A zero or negative pollStep never advances elapsed, so the loop would not end unless
            // the screen becomes ready.
            await delay(pollStep);
            elapsed += pollStep;

            if (Probe(isReady))
            {
                PlayerErrorHelper.WriteLogInfo($"{LogTag} écran prêt après {elapsed.TotalMilliseconds:0} ms : redémarrage dans {settle.TotalMilliseconds:0} ms");
                // The settle delay is skipped for zero or negative values; with the defaults the
                // restart goes ahead 1500 ms after the screen is seen ready.
                if (settle > TimeSpan.Zero)
                {
                    await delay(settle);
                }
                // La demande reste marquée : le redémarrage qui suit a lieu
                // dans la fenêtre RestartWakeWindow.
                return true;
            }
        }

        // Timeout : l'écran n'est pas revenu. On reporte ce coup-ci.
        _wakeStartedUtc = null;
        PlayerErrorHelper.SendError($"{LogTag} écran non rallumé après {timeout.TotalSeconds:0} s : redémarrage REPORTÉ (le player reste en place, l'extinction planifiée reprendra au prochain contrôle)");
        return false;
    }

    /// <summary>
    /// Lecture défensive de <see cref="IsScreenReadyHook"/> : une exception
    /// du hook plateforme est journalisée et l'écran est considéré non
    /// prêt.
    /// </summary>
    private static bool Probe(Func<bool> isReady)
    {
        try
        {
            // Any exception from the platform hook counts as "not ready", so a failing probe ends
            // in the timeout path rather than escaping.
            return isReady();
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.WriteLogError("[A-AVA-301] lecture de l'état de l'écran impossible : considéré non prêt", ex);
            return false;
        }
    }
}
