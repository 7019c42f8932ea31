using LorsaRo.Models.TableModels;

namespace LorsaRo.Interfaces.Repository;

/// <summary>
/// Acc&#232;s aux colonnes d&#8217;acc&#232;s &#224; distance de <c>T_Device</c> (identifiants RustDesk des postes Belvario via la pochette).
/// </summary>
public interface IDeviceRemoteAccessRepository
{
    /// <summary>
    /// Enregistre / met &#224; jour l&#8217;identifiant RustDesk d&#8217;un poste &#224; partir du POST de la pochette (<c>usp_DeviceUpsertRustDeskId</c>).
    /// Rejette (ErrorNumber=1003) si l&#8217;immatriculation est inconnue, ou (1004) si l&#8217;appareil est rattach&#233; &#224; un autre compte.
    /// </summary>
    Task<int> UpsertRustDeskId(LorsaRo.DTO.DevicesCommunication.RustDeskRegistrationModel reg);

    /// <summary>
    /// Tous les devices avec un identifiant RustDesk actif, enrichis du libell&#233; compte/site (<c>usp_GetAllDevicesWithRemoteAccess</c>).
    /// </summary>
    Task<IEnumerable<DeviceRemoteAccessInfo>> GetAllDevicesWithRemoteAccess(int? idCompte = null, int? idSite = null);

    /// <summary>
    /// R&#233;cup&#233;ration des infos RustDesk d&#8217;un device par son ID.
    /// </summary>
    Task<DeviceRemoteAccessInfo?> GetByIDDevice(int idDevice);

    /// <summary>
    /// D&#233;sactivation de l&#8217;acc&#232;s distant pour un device (usp_DeactivateRustDesk).
    /// </summary>
    Task<int> DeactivateRustDesk(int idDevice);
}
