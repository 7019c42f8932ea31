using LorsaRo.Models.QueryResults;

namespace LorsaRo.Interfaces.Repository;

/// <summary>
/// Contract for display devices and physical buttons, keyed by serial or registration number
/// (ImmatDevice).
/// </summary>
public interface IDeviceRepository
{   
    Task<IEnumerable<usp_ApiButtonConnect_Result>> ApiButtonConnect(string serial);
    Task<IEnumerable<usp_ApiButtonDisconnect_Result>> ApiButtonDisconnect(string serial);
    /// <summary>
    /// invertCmd is an int flag passed through with the press; state and Mode are raw codes read by
    /// the data layer.
    /// </summary>
    Task<IEnumerable<usp_ApiPressButton>> ApiPressButton(string serial, int IDFCompte, int IDFSite, int state, int IDFDevice, int IDFGuichet, int Mode, int IDFAgent, string Tasklist, string options, int invertCmd);
    /// <summary>
    /// Links an existing device id to a registration number.
    /// </summary>
    Task<int> AssociateDeviceByID(string ImmatDevice, int IDDevice);
    Task<int> Delete(int IDDevice);
    Task<GetDevicePropResult> GetDeviceProp(int IDDevice);
    Task<IEnumerable<GetDevicePropWithIsSuperUserProperties>> GetDevicePropWithIsSuperUserProperties(int IDFCompte, bool ISSuperUser);
    /// <summary>
    /// (WEBSERVICE XITI) Recueil de l’</summary>
    /// <param name="ImmatDevice">(WEBSERVICE XITI) Recueil de l’</param>
    Task<IEnumerable<usp_Q_TDevice_TSite_Select_GetIDCompteFromImmatDeviceResult>> GetIDCompteFromImmatDevice(string ImmatDevice);
    /// <summary>
    /// Returns possible players to associate depending on the company ID
    /// </summary>
    Task<IEnumerable<GetItemToAssociate>> GetItemToAssociate(int IDFCompte);
    /// <summary>
    /// Returns only the ids of button devices for a site, not full device records.
    /// </summary>
    Task<IEnumerable<int>> GetBelvarioButtonIDDeviceByIDFSite(int IDSite);
    /// <summary>
    /// Return list of players of a company with version if Izybox account
    /// </summary>
    Task<IEnumerable<GetPlayerVersionsByIDFCompte>> GetPlayerVersionsByIDFCompte(int IDFCompte);
    Task<int> Insert(int IDFSite, string LibelleDevice, string ImmatDevice, string Infos, string Properties, int TypeDevice, int StatutDevice, DateTime? Date_Creation, DateTime? Date_Modification, string Auteur);
    /// <summary>
    /// Load the player list, regarding to the user rights
    /// </summary>
    Task<IEnumerable<LoadListOfDevices>> LoadListOfDevices(string filter, int IDFCompte, int CurrentAgentIDFSite, int CurrentAgentIDAgent, int CurrentAgentDroit, string ZoneUser, string UserSiteAccueilPerimetre, string LNG);
    Task<IEnumerable<usp_T_Device_SelectResult>> SelectBy(int? IDDevice, int? IDFSite, string LibelleDevice, string ImmatDevice, string Infos, string Properties, int? TypeDevice, int? StatutDevice, DateTime? Date_Creation, DateTime? Date_Modification, string Auteur, string Lng, int? IDFCompte);
    Task<IEnumerable<usp_Q_TSite_TDevice_Select_byImmatDeviceResult>> SelectByImmatDevice(string ImmatDevice);
    /// <summary>
    /// Nullable: null when the device has no site or does not exist.
    /// </summary>
    Task<int?> SelectIDFSite(int IDDevice);
    Task<string> SelectShortByImat(string ImmatDevice);
    Task<int> Update(int IDDevice, int? IDFSite, string LibelleDevice, string ImmatDevice, string Infos, string Properties, int? TypeDevice, int? StatutDevice, DateTime? Date_Creation, DateTime? Date_Modification, string Auteur);
    /// <summary>
    /// Update the deviceCode of a player
    /// </summary>
    Task<int> UpdateImmatDeviceByDeviceCODE(string deviceImmat, string deviceCode);
}
