using LorsaRo.Models.QueryResults;

namespace LorsaRo.Interfaces.Repository;

/// <summary>
/// Contract for content exchanges between accounts and sites.
/// </summary>
public interface IExchangeRepository
{
    /// <summary>
    /// IDExchanges is a single string, so several exchanges are answered together; accepted is an
    /// int code rather than a bool.
    /// </summary>
    Task<IEnumerable<usp_AcceptRefuseExchangeResult>> usp_AcceptRefuseExchange(string IDExchanges, int? IDCompteDest, int? accepted);
    /// <summary>
    /// Validation journalière des logs Exchange
    /// </summary>
    Task<IEnumerable<usp_CheckLogsExchangeResult>> CheckLogsExchange();
    /// <summary>
    /// Retrouver dans l&#8217;ensemble des &#233;changes possibles (en s&#233;lectionnant le SITE de destination)
    /// la visiblit&#233; des horaires de la destination
    /// </summary>
    Task<IEnumerable<usp_Q_TExchange_THoraire_Select_JoinOnIDExchangeResult>> usp_Q_TExchange_THoraire_Select_JoinOnIDExchange(int? IDFCompteSrc, int? IDFSiteDest, int? IDFCompteDest, DateTime? Date_MAJ);
    /// <summary>
    /// Retrouver les demandes pour un nouveau d&#233;clenchement de timer
    /// </summary>
    Task<IEnumerable<int?>> usp_Q_T_Exchange_Select_getNewRequest(int IDFCompteDest);
    /// <summary>
    /// The method names repeat the stored procedure names as they are.
    /// </summary>
    Task<IEnumerable<usp_Q_T_Exchange_Select_getPropertiesbyIDExchangeResult>> usp_Q_T_Exchange_Select_getPropertiesbyIDExchange(int IDExchange);
    /// <summary>
    /// Mettre &#224; jour le param&#232;tre &lt;prop&gt; sur les lectures de messages de type 0 pour les &#233;changes
    /// inter-agents
    /// </summary>
    Task<string> usp_Q_T_Exchange_Update_SetProptoRead(int IDExchange, string prop);
    /// <summary>
    /// Insertion d&#8217;un nouvel &#233;change Exchange (partage de contenus inter-agents)
    /// </summary>
    Task<int> usp_T_Exchange_Insert(int? IDFCompteSrc, int? IDFSiteSrc, int? UserSrc, int? IDFScreen, int? Duree, string Jours, int? CreditMax, int? CreditSpent, DateTime? DateStartExchange, DateTime? DateEndExchange, DateTime? DateDemande, DateTime? DateResponse, string MessageTitle, string MessageBody, string MessageAnswer, int? IDFCompteDest, string IDFSiteDest, int? UserDst, string Properties, int? Type_Exchange, DateTime? Date_MAJ, string Auteur_MAJ, int? ReturnedValue);
    /// <summary>
    /// Selection d&#8217;objets Exchanges
    /// </summary>
    Task<usp_T_Exchange_SelectResult> usp_T_Exchange_Select(int IDExchange, int? IDFCompteSrc, int? IDFSiteSrc, int? UserSrc, int? IDFScreen, int? Duree, string Jours, int? CreditMax, int? CreditSpent, DateTime? DateStartExchange, DateTime? DateEndExchange, DateTime? DateDemande, DateTime? DateResponse, string MessageTitle, string MessageBody, string MessageAnswer, int? IDFCompteDest, string IDFSiteDest, int? UserDst, string Properties, int? Type_Exchange, int? Statut_Exchange, DateTime? Date_MAJ, string Auteur_MAJ, int? OwnAcccount, string VillePays, int? CodePostal, int? BusinessType, string SiteOrBusiness, int? ReadMode, int? UnreadOnly, string Lng);
    /// <summary>
    /// Mise &#224; jour d&#8217;un &#233;change Exchange entre sites
    /// </summary>
    Task<int?> usp_T_Exchange_Update(int IDExchange, int? IDFCompteSrc, int? IDFSiteSrc, int? UserSrc, int? IDFScreen, int? Duree, string Jours, int? CreditMax, int? CreditSpent, DateTime? DateStartExchange, DateTime? DateEndExchange, DateTime? DateDemande, DateTime? DateResponse, string MessageTitle, string MessageBody, string MessageAnswer, int? IDFCompteDest, string IDFSiteDest, int? UserDst, string Properties, int? Type_Exchange, DateTime? Date_MAJ, string Auteur_MAJ);
}
