/*
 * Declares the asynchronous data-access contract for accounts (comptes), keyed by IDCompte. It
 * covers account creation, search and full update, contact and address data, storage capacity and
 * usage, and licence and payment status. Every write returns an int. Reads return either one typed
 * result or a sequence.
 */
using LorsaRo.Models.QueryResults;
using LorsaRo.Models.TableModels;

namespace LorsaRo.Interfaces.Repository;

public interface ICompteRepository
{
    Task<usp_CheckRegSitesDevices_Result> CheckRegSitesDevices(int IDCompte);
    Task<int> Delete(int IDCompte);
    Task<usp_Q_T_Compte_Select_getAdressInfosResult> GetAdressInfos(int IDCompte);
    Task<T_CompteDataModel> GetByID(int iDCompte);
    /// <summary>
    /// The ISSuperUser flag is passed alongside IDFCompte, so the list returned can depend on the
    /// caller's role as well as the account.
    /// </summary>
    Task<IEnumerable<GetCompteList>> GetCompteList(string Lng, string Table_liee, int IDFCompte, bool ISSuperUser);
    Task<int> GetCountExistingEmail(string Email);
    /// <summary>
    /// The result is nullable, so callers must handle a null capacity rather than assume a number.
    /// </summary>
    Task<int?> GetStorageCapacity(int IDCompte);
    /// <summary>
    /// This takes a long positional list. Most optional fields are nullable value types or strings,
    /// and the list ends with nom, prenom, identifiant, password and email.
    /// </summary>
    Task<int> InsertCompte2(string libelle, string proprietes, int? type_Compte, int? statut_Compte, DateTime? date_Creation, DateTime? date_Modification, string auteur, int? paymentStatus, int? businessType, string motdepassegeneral, string defaultLNG, string nomContact, string prenomContact, string emailContact, string companyName, string numTVA, string siret, string adresseFacturation, string adresseFacturation2, string cP, string ville, string pays, string tel, string fax, bool? civilite, string paymentHistory, string retourBank, string serialKey, short? deviceNB, short? siteNB, DateTime? endValidity, double? prixTotal, double? prixUnitaire, DateTime? dateAnniversaire, string commentaires, string authentificationURL, int? storageCapacity, int? currentSpacedUsed, string privateComments, string discountOffer, bool? acceptExchange, string nom, string prenom, string identifiant, string password, string email);
    /// <summary>
    /// The filter fields match InsertCompte2 in order up to acceptExchange. After them come Lng, a
    /// libOrCompanyLike text and an optional iDCompte, which defaults to null when omitted.
    /// </summary>
    Task<IEnumerable<usp_T_Compte_Select_2Result>> SelectBy(string libelle, string proprietes, int? type_Compte, int? statut_Compte, DateTime? date_Creation, DateTime? date_Modification, string auteur, int? paymentStatus, int? businessType, string motdepassegeneral, string defaultLNG, string nomContact, string prenomContact, string emailContact, string companyName, string numTVA, string siret, string adresseFacturation, string adresseFacturation2, string cP, string ville, string pays, string tel, string fax, bool? civilite, string paymentHistory, string retourBank, string serialKey, short? deviceNB, short? siteNB, DateTime? endValidity, double? prixTotal, double? prixUnitaire, DateTime? dateAnniversaire, string commentaires, string authentificationURL, int? storageCapacity, int? currentSpacedUsed, string privateComments, string discountOffer, bool? acceptExchange, string Lng, string libOrCompanyLike, int? iDCompte = default);
    Task<IEnumerable<SelectForUpdateAllLicence>> SelectForUpdateAllLicence();
    Task<int> UpdateAccountAfterModify(int IDCompte, double NewPrice, DateTime TransactionDate, string DiscountOffer);
    Task<int> UpdateAccountCurrentSpacedUsed(int IDCompte, int SpaceUsedKO);
    /// <summary>
    /// Site and device counts are short? here, while UpdateForLicencePaid takes them as plain ints.
    /// </summary>
    Task<int> UpdateByID(int IDCompte, int? Statut_Compte, string SerialKey, short? SiteNB, short? DeviceNB, int? StorageCapacity, string AuthentificationURL);
    /// <summary>
    /// The order differs from InsertCompte2: iDCompte comes first, Identifiant sits between
    /// privateComments and discountOffer, and there are no nom, prenom, password or email
    /// parameters. Positional calls must follow this exact order.
    /// </summary>
    Task<int> UpdateCompte(int iDCompte, string libelle, string proprietes, int? type_Compte, int? statut_Compte, DateTime? date_Creation, DateTime? date_Modification, string auteur, int? paymentStatus, int? businessType, string motdepassegeneral, string defaultLNG, string nomContact, string prenomContact, string emailContact, string companyName, string numTVA, string siret, string adresseFacturation, string adresseFacturation2, string cP, string ville, string pays, string tel, string fax, bool? civilite, string paymentHistory, string retourBank, string serialKey, short? deviceNB, short? siteNB, DateTime? endValidity, double? prixTotal, double? prixUnitaire, DateTime? dateAnniversaire, string commentaires, string authentificationURL, int? storageCapacity, int? currentSpacedUsed, string privateComments, string Identifiant, string discountOffer, bool? acceptExchange);
    Task<int> UpdateEndValidityByIDCompte(int IDCompte, DateTime CancelDate);
    Task<int> UpdateForLicenceNotPaid(int IDCompte, int PaymentStatus);
    /// <summary>
    /// StatutCompte is optional and defaults to 1 when the caller does not pass it.
    /// </summary>
    Task<int> UpdateForLicencePaid(int IDCompte, int StorageCapacity, int DeviceNB, int SiteNB, int PaymentStatus, string RetourBank, string AuthentificationURL, string SerialKey, int StatutCompte = 1);
}
