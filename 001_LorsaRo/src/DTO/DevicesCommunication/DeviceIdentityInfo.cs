namespace LorsaRo.DTO.DevicesCommunication;

/// <summary>Identity and configuration fields returned after a device login.</summary>
public class DeviceIdentityInfo
{
    /// <summary>Numeric identifier of the account (Compte). Corresponds to "5Compte" in the legacy protocol.</summary>
    public int IDCompte { get; set; }

    /// <summary>Numeric identifier of the site (DISite). Corresponds to "6Site" in the legacy protocol.</summary>
    public int IDSite { get; set; }

    /// <summary>Device type/model identifier. Player box → T0/T1/T2; players → 25–29; free Windows player → 30.</summary>
    public string LibelleMateriel { get; set; }

    /// <summary>Country of the account (ISO 3166-1 alpha-2, e.g. "FR", "BE", "LU", "CA").</summary>
    public string CompteCountry { get; set; } = "FR";

    /// <summary>Country of the site (ISO 3166-1 alpha-2).</summary>
    public string SiteCountry { get; set; } = "FR";

    /// <summary>Account type (mirrors <see cref="IDCompte"/> for legacy compatibility).</summary>
    public int TypeCompte { get; set; }

    /// <summary>Demo mode flag.</summary>
    public bool ModeDemo { get; set; }

    /// <summary>APK update URL. Format:
    /// http://(site.url or serveur url)/Maintenance/offline/filename/version/build/ID_MAC_session/typeH/config/?param
    /// where typeH: ALL=0, tablet=1, objects=2, totem-kiosque=3, digital-signage=4, totem-Windows=5, G4APK_dig_apps=100.
    /// Cron: 0 * * * * *
    /// </summary>
    public string AppUpdateURL { get; set; }

    /// <summary>Device identifier required for further sync calls.</summary>
    public int IDDevice { get; set; }
}
