/*
 * Declares asynchronous data access for an account's sites, keyed by IDFCompte or IDCompte,
 * covering insert, update, delete, filtered and agent-scoped listings, default-site and time-zone
 * lookups, and a target-site query for alerts.
 */
using LorsaRo.Models.QueryResults;
using LorsaRo.Models.TableModels;

namespace LorsaRo.Interfaces.Repository
{
    public interface ISiteRepository
    {
        Task<int> Delete(int IDSite);
        /// <summary>
        /// IDSite defaults to null, so the call compiles with no argument, whereas GetByIDQuery
        /// requires an id and yields a single model.
        /// </summary>
        Task<IEnumerable<usp_T_SiteSelectResult>> GetByID(int? IDSite = null);
        Task<T_SiteDataModel> GetByIDQuery(int IDSite);
        Task<IEnumerable<T_SiteDataModel>> GetByIDFCompteAndFilterExpression(int IDCompte, string filterexpression = "");
        /// <summary>
        /// The result is int?, so callers must handle a null value.
        /// </summary>
        Task<int?> SelectDefaultSite(int IDCompte);
        Task<string> GetLibelleByID(int IDSite);
        Task<IEnumerable<GetSiteByIDCompteAndTypeSiteOrStatutSite>> GetSiteByIDCompteAndParameters(int IDFCompte, int? TypeSite = null, int? StatutSite = null);
        Task<string> GetSiteTimeZoneByIDSite(int IDSite);
        Task<IEnumerable<GetTargetSitesResult>> AlerteGetTargetSites();
        /// <summary>
        /// Insert and Update both yield the site model rather than an int; Update additionally
        /// takes IDSite and accepts null creation and modification dates.
        /// </summary>
        Task<T_SiteDataModel> Insert(int IDFCompte, string Libelle, string Code_Site, string Adresse, string Code_Postal, string ville, string Pays, string Infos, string ScrollText, string Autres_Infos, int Statut_Site, int Type_Site, DateTime Date_Creation, DateTime Date_Modification, string Auteur, string SiteCountryCode, string SiteTimeZone, int IDFParent, string _Permalink);
        /// <summary>
        /// Both listings take the current agent's site and access level, so these arguments are
        /// passed alongside the account and zone filters.
        /// </summary>
        Task<IEnumerable<LoadListOfSearchSitesResult>> LoadListOfSearchSites(int IDCompte, string zone, string filter, int IDFSiteCurrentAgent, int CurrentAgentDroit);
        Task<IEnumerable<LoadListOfSitesResult>> LoadListOfSites(int IDFCompte, string zone, int IDCurrentAgent, int IDFSiteCurrentAgent, int CurrentAgentDroit, string UserSiteAccueilPerimetre, bool FilterSiteOnlyNotGroup);
        Task<IEnumerable<SelectSiteResult>> List(int? IDSite, string Lng, int? IDFCompte, int? Statut, int? Type, string CodeSite, string CodePostale);
        Task<int> SetSiteDefaultTimeZone(string siteTimeZone, string countryCode, int idCompte, string ctName = "");
        Task<T_SiteDataModel> Update(int IDSite, int IDFCompte, string Libelle, string Code_Site, string Adresse, string Code_Postal, string ville, string Pays, string Infos, string ScrollText, string Autres_Infos, int Statut_Site, int Type_Site, DateTime? Date_Creation, DateTime? Date_Modification, string Auteur, string SiteCountryCode, string SiteTimeZone, int IDFParent, string _Permalink);
    }
}
