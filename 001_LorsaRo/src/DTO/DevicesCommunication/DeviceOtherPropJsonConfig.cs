namespace LorsaRo.DTO.DevicesCommunication;

/// <summary>Additional device properties returned to the player when RETOUR_FULL_PLAYER=1. Mirrors the source StationsInfossups_class class.</summary>
public class DeviceOtherPropJsonConfig
{
    /// <summary>
    /// When true, one-way identification with EID reading and registration is required.
    /// Covers the use case where only the EID is identified as the unique login (second GEN2 PCSC device such as Identiv SCM or any recent card reader).
    /// </summary>
    public bool IsEidRequired { get; set; }

    /// <summary>Device identifier.</summary>
    public int DeviceID { get; set; }

    /// <summary>Ticketing app remote-session login identifier.</summary>
    public string RemoteId { get; set; }
}
