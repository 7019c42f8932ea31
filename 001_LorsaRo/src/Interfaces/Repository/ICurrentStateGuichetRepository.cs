using LorsaRo.Models.QueryResults;

namespace LorsaRo.Interfaces.Repository;

/// <summary>
/// Contract for the live state of counters (guichets).
/// </summary>
public interface ICurrentStateGuichetRepository
{
    /// <summary>
    /// Looks up by counter id, so there is one current state per counter.
    /// </summary>
    Task<GetCurrentStateGuichetByIDResult> GetByID(int IDFGuichet);
    Task<IEnumerable<GetGuichetStateListBySiteResult>> GetGuichetStateListBySite(int IDFSite);
    /// <summary>
    /// Mettre a jour le status du guichet, ajoute la personne authentifier comme ouvrant le guichet
    /// si le status est > a 0
    /// </summary>
    Task<int> NewState(int IDFGuichet, int Stateguichet, int IDFAgent);
    /// <summary>
    /// Taches and Guichets are passed as single strings, and IDFSite is optional.
    /// </summary>
    Task<IEnumerable<SelectPublicStateGuichetResult>> SelectPublicStateGuichet(string Lng, string Taches, string Guichets, int? IDFSite);
    /// <summary>
    /// Met &#224; jour les informations du guichet.
    /// </summary>
    /// <param name="IDFGuichet">l&#8217;identifiant du guichet</param>
    /// <param name="IDAgent">identifiant de l&#8217;agent qui appelle</param>
    /// <param name="State">le nouvel &#233;tat du guichet</param>
    Task<int> Update(int IDFGuichet, int IDAgent, int State);
}
