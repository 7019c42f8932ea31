using System;

namespace SyleTia.Classes;

/// <summary>
/// Fenêtre de grâce au démarrage Android pour les handlers de lifecycle
/// (OnSurfaceDestroyed → OnDeactivated, OnSurfaceChanged). Pendant cette
/// fenêtre, les événements doivent être traités comme des transitions
/// transitoires et ne pas piloter MediaElement Stop/Play. Hors fenêtre,
/// le comportement runtime reste inchangé.
/// </summary>
public static class AndroidBootGracePolicy
{
    /// <summary>
    /// Durée (en secondes) de la fenêtre de boot pendant laquelle les handlers
    /// Android sont en lecture seule (log, pas d'effet sur MediaElement). Doit
    /// couvrir le délai entre Application.OnCreate et le premier
    /// OnSurfaceChanged avec width/height valides.
    /// </summary>
    public const int BootSplashWindowSeconds = 120;

    /// <summary>
    /// true tant que la boot splash window n'est pas écoulée. Lu par les
    /// handlers Android du player pour court-circuiter les actions PLAY
    /// pendant le démarrage (les SurfaceView transitoires peuvent déclencher
    /// un OnSurfaceDestroyed/Created/Changed sans signifier une scène
    /// durablement disparue).
    /// </summary>
    public static bool IsInBootSplashWindow
    {
        get
        {
            // Outside Android the window is always closed, so lifecycle handlers keep their normal
            // Stop/Play behaviour.
            if (!OperatingSystem.IsAndroid())
            {
                return false;
            }
            // A missing hook yields long.MaxValue, which fails the window test, so the grace
            // window never applies when no boot clock is wired.
            long elapsed = AppContextParams.AndroidElapsedRealtimeMsHook?.Invoke() ?? long.MaxValue;
            // elapsed >= 0 protège contre une valeur invalide (compteur de boot
            // non encore amorcé). Cas particulier : long.MaxValue indique que
            // le hook n'est pas branché — pas de court-circuit.
            return elapsed >= 0L && elapsed < BootSplashWindowSeconds * 1000L;
        }
    }
}
