using LorsaRo.Enums.RustDesk;
using System;

namespace SyleTia.Classes.Platform.RustDesk;

/// <summary>
/// Rail de sécurité des modes d'accès RustDesk, pur et sans dépendance Windows.
/// </summary>
public static class RustDeskAccessModePolicy
{
    private const string InputServiceShort = "com.carriez.flutter_hbb/.InputService";
    private const string InputServiceLong = "com.carriez.flutter_hbb/com.carriez.flutter_hbb.InputService";

    /// <summary>
    /// Le <c>:</c> de <c>accessibility_enabled</c> est un séparateur de LISTE, pas un
    /// élément de chaîne : seul le service d'entrée compte.
    /// </summary>
    public static bool IsInputServiceEnabled(string? enabledAccessibilityServices)
    {
        if (string.IsNullOrWhiteSpace(enabledAccessibilityServices))
            return false;

        // Split on ':' so a neighbouring service whose name only contains the input service's name
        // does not count.
        foreach (var entry in enabledAccessibilityServices.Split(':'))
        {
            var trimmed = entry.Trim();
            // The service may be listed in short or fully qualified form; both match, ignoring
            // case.
            if (trimmed.Equals(InputServiceShort, StringComparison.OrdinalIgnoreCase) ||
                trimmed.Equals(InputServiceLong, StringComparison.OrdinalIgnoreCase))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Mode réellement appliqué. <see cref="RemoteAccessMode.SupportActive"/> est rabattu
    /// sur <see cref="RemoteAccessMode.TechnicianSupport"/> sans service d'accessibilité.
    /// </summary>
    public static RemoteAccessMode Effective(RemoteAccessMode chosen, bool controlAvailable)
        => chosen == RemoteAccessMode.SupportActive && controlAvailable
            ? RemoteAccessMode.SupportActive
            : RemoteAccessMode.TechnicianSupport;

    /// <summary>
    /// Autorisation de transition : <see cref="RemoteAccessMode.SupportActive"/> n'est
    /// accepté que si le poste peut l'honorer.
    /// </summary>
    public static bool CanSwitchTo(RemoteAccessMode requested, bool controlAvailable)
        => requested != RemoteAccessMode.SupportActive || controlAvailable;
}
