using LorsaRo.Models.QueryResults;

namespace LorsaRo.Interfaces.Repository;

/// <summary>
/// Contract for counters (guichets) of a site.
/// </summary>
public interface IGuichetRepository
{
    Task<int> Delete(int IDGuichet);
    /// <summary>
    /// Obtenir le lib et le code du guichet a partir de l'IDInscription
    /// </summary>
    Task<GetGuichetNameAndCodeByIDInscription> GetNameAndCodeByIDInscription(long IDInscription);
    /// <summary>
    /// IDAgent is required while site and account are optional, so the result depends on which
    /// agent is asking.
    /// </summary>
    Task<IEnumerable<GuichetsNonAffectesResult>> GuichetsNonAffectes(int? IDSite, int? IDCompte, int IDAgent);
    /// <summary>
    /// Insertion d'un nouveau guichet
    /// </summary>
    /// <param name="IDFSite">Identifiant du site</param>
    /// <param name="Libelle_Guichet">Libellé du guichet</param>
    /// <param name="Code_Guichet">Code du guichet (généré automatiquement par le back-office)</param>
    /// <param name="Infos">--DÉPRÉCIÉ-- INFOS: Infos sur le guichet, non utilisé sur ArianeWeb</param>
    /// <param name="Statut_Guichet">Statut du guichet</param>
    /// <param name="Type_Guichet">
    /// TYPE_GUICHET:
    ///          0 ARRIVEE,
    ///          1 DEPART,
    ///          2 ATTENTE,
    ///          3 SORTIE,
    ///          4 ACCUEIL
    /// </param>
    /// <param name="Date_Creation">Date de création du guichet</param>
    /// <param name="Date_Modification">Date de modification du guichet</param>
    /// <param name="Auteur">--DÉPRÉCIÉ-- AUTEUR: Auteur de la dernière modification du guichet, non utilisé sur ArianeWeb</param>
    Task<usp_T_GuichetInsertResult> Insert(int IDFSite, string Libelle_Guichet, string Code_Guichet, string Infos, int? Statut_Guichet, int? Type_Guichet, DateTime? Date_Creation, DateTime? Date_Modification, string Auteur);
    /// <summary>
    /// Sélection des informations d'un guichet par son ID
    /// </summary>
    /// <param name="IDGuichet">Identifiant du guichet</param>
    /// <param name="Lng">Langue: toutes les langues sont toujours retournées</param>
    /// <param name="IDFCompte">Identifiant du compte (permet de tous les récupérer)</param>
    /// <param name="Statut">
    /// Statut du guichet
    /// MODE DE SELECTION
    /// 0: tout selectionner
    /// 1: tous les enregistrement sauf ceux mis en veille et supprimé
    /// n'importe qu'elle autre valeur sélectionne suivant le statut passé.
    /// </param>
    /// <param name="Type">Type du guichet</param>
    /// <param name="IDFSite">Identifiant du site</param>
    /// <param name="Libelle_Guichet">Libellé du guichet</param>
    /// <param name="Code_Guichet">Code du guichet</param>
    Task<IEnumerable<SelectGuichetResult>> SelectBy(int? IDGuichet, string Lng, int? IDFCompte, int? Statut, int? Type, int? IDFSite, string Libelle_Guichet, string Code_Guichet);
    /// <summary>
    /// A device id narrows the counters to those shown on that device.
    /// </summary>
    Task<IEnumerable<SelectGuichetForDisplayResult>> SelectGuichetForDisplay(int? IDFCompte, int? IDFDevice, string Lng, int? Statut, int? Type, int? IDFSite);
    /// <summary>
    /// Returns ids from a check that the counter is not held by another agent; call it before
    /// letting an agent open a counter.
    /// </summary>
    Task<IEnumerable<int>> sp_chekcGuichetNotOccupiedBySomeoneElse(int? IDAgent, int? IDGuichet);
    /// <summary>
    /// Mise à jour des informations d'un guichet
    /// </summary>
    /// <param name="IDGuichet">Identifiant du guichet</param>
    /// <param name="IDFSite">Identifiant du site</param>
    /// <param name="Libelle_Guichet">Libellé du guichet</param>
    /// <param name="Code_Guichet">Code du guichet</param>
    /// <param name="Infos">--DÉPRÉCIÉ-- INFOS: Infos sur le guichet, non utilisé sur ArianeWeb</param>
    /// <param name="Statut_Guichet">Statut du guichet</param>
    /// <param name="Type_Guichet">
    /// TYPE_GUICHET:
    ///          0 ARRIVEE,
    ///          1 DEPART,
    ///          2 ATTENTE,
    ///          3 SORTIE,
    ///          4 ACCUEIL
    /// </param>
    /// <param name="Date_Creation">Date de création du guichet</param>
    /// <param name="Date_Modification">Date de modification du guichet</param>
    /// <param name="Auteur">--DÉPRÉCIÉ-- AUTEUR: Auteur de la dernière modification du guichet, non utilisé sur ArianeWeb</param>
    Task<usp_T_GuichetUpdateResult> Update(int IDGuichet, int IDFSite, string Libelle_Guichet, string Code_Guichet, string Infos, int? Statut_Guichet, int? Type_Guichet, DateTime? Date_Creation, DateTime? Date_Modification, string Auteur);
}
