/*
 * Defines mutable types whose only members are auto-properties, filled by whatever code creates
 * them and sets values by name. Several pairs overlap without sharing a base type: the two agent
 * types, and the two Guichet types, which are identical. Nothing here checks ranges, formats or
 * required values. A non-nullable field that is never set silently holds its type's default, such
 * as 0 for int or false for bool.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    /// <summary>
    /// Has seventeen properties. The auto-login type below repeats all of them with the same types
    /// and adds ExtID, but the two are unrelated types, so one can't be passed where the other is
    /// expected.
    /// </summary>
    public class usp_T_AgentInsertAndUpdateResult
    {
        public int IDAgent { get; set; }
        public int IDFCompte { get; set; }
        /// <summary>
        /// IDFSite is nullable here while IDFCompte is not, so a row can carry no site, but an
        /// unset account reads 0.
        /// </summary>
        public int? IDFSite { get; set; }
        public string Nom { get; set; }
        public string Prenom { get; set; }
        public string Matricule { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public string Infos { get; set; }
        public int? Droit { get; set; }
        public int? Statut_Agent { get; set; }
        public int? Type_Agent { get; set; }
        public DateTime? Date_Creation { get; set; }
        public DateTime? Date_Modification { get; set; }
        public string Auteur { get; set; }
        public string Identifiant { get; set; }
        /// <summary>
        /// DroitPerso is a string beside the int? Droit; the two are independent, and nothing ties
        /// one to the other.
        /// </summary>
        public string DroitPerso { get; set; }
    }

    public class usp_T_Agent_AutoLoginAndCreateResult
    {
        public int IDAgent { get; set; }
        public int IDFCompte { get; set; }
        public int? IDFSite { get; set; }
        public string Nom { get; set; }
        public string Prenom { get; set; }
        public string Matricule { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public string Infos { get; set; }
        public int? Droit { get; set; }
        public int? Statut_Agent { get; set; }
        public int? Type_Agent { get; set; }
        public DateTime? Date_Creation { get; set; }
        public DateTime? Date_Modification { get; set; }
        public string Auteur { get; set; }
        public string Identifiant { get; set; }
        public string DroitPerso { get; set; }
        /// <summary>
        /// ExtID is the only member that the insert-and-update type above lacks.
        /// </summary>
        public string ExtID { get; set; }
    }

    /// <summary>
    /// Holds account, site and agent identifiers side by side. IDCompte, IDSite and IDAgent are
    /// non-nullable, so each reads 0 if never set, while CountDevices and BusinessType may be null.
    /// </summary>
    public class usp_T_Compte_ExchangeResult
    {
        public int IDCompte { get; set; }
        public int IDSite { get; set; }
        public int IDAgent { get; set; }
        public string LibelleCompte { get; set; }
        public string Contact { get; set; }
        public string Email { get; set; }
        public string CompanyName { get; set; }
        public string LibelleSite { get; set; }
        public string Code_Postal { get; set; }
        public string Ville { get; set; }
        public string Pays { get; set; }
        public int? CountDevices { get; set; }
        public string urlLogo { get; set; }
        public string AuthentificationURL { get; set; }
        /// <summary>
        /// Member names such as _permalink and urlLogo are kept exactly as declared, and any code
        /// that binds values by name depends on these spellings.
        /// </summary>
        public string _permalink { get; set; }
        public string fullAdress { get; set; }
        public int? BusinessType { get; set; }
    }

    /// <summary>
    /// Every member except IDCompte accepts null: strings are reference types, and each value-type
    /// member here is declared nullable. An unset IDCompte reads 0.
    /// </summary>
    public class usp_T_Compte_Select_2Result
    {
        public int IDCompte { get; set; }
        public string Libelle { get; set; }
        public string Proprietes { get; set; }
        public int? Type_Compte { get; set; }
        public int? Statut_Compte { get; set; }
        public DateTime? Date_Creation { get; set; }
        public DateTime? Date_Modification { get; set; }
        public string Auteur { get; set; }
        public int? PaymentStatus { get; set; }
        public int? BusinessType { get; set; }
        public string Motdepassegeneral { get; set; }
        public string DefaultLNG { get; set; }
        public string NomContact { get; set; }
        public string PrenomContact { get; set; }
        public string EmailContact { get; set; }
        public string CompanyName { get; set; }
        public string NumTVA { get; set; }
        public string Siret { get; set; }
        public string AdresseFacturation { get; set; }
        public string AdresseFacturation2 { get; set; }
        public string CP { get; set; }
        public string Ville { get; set; }
        public string Pays { get; set; }
        public string Tel { get; set; }
        public string Fax { get; set; }
        /// <summary>
        /// Civilite is bool?, so it has three states: true, false and null.
        /// </summary>
        public bool? Civilite { get; set; }
        public string PaymentHistory { get; set; }
        public string RetourBank { get; set; }
        public string SerialKey { get; set; }
        /// <summary>
        /// DeviceNB and SiteNB are short?, so their values range from -32768 to 32767.
        /// </summary>
        public short? DeviceNB { get; set; }
        public short? SiteNB { get; set; }
        public DateTime? EndValidity { get; set; }
        /// <summary>
        /// Prices are double?, which is binary floating point. A value such as 0.1 is stored only
        /// approximately, unlike the decimal figures in the statistics types.
        /// </summary>
        public double? PrixTotal { get; set; }
        public double? PrixUnitaire { get; set; }
        public DateTime? DateAnniversaire { get; set; }
        public string Commentaires { get; set; }
        public string AuthentificationURL { get; set; }
        public int? StorageCapacity { get; set; }
        public int? CurrentSpacedUsed { get; set; }
        public string PrivateComments { get; set; }
        public string DiscountOffer { get; set; }
        public bool? AcceptExchange { get; set; }
        public string Type_LibelleCompte { get; set; }
        public string Statut_LibelleCompte { get; set; }
        public string Identifiant { get; set; }
    }

    /// <summary>
    /// IDDevice is the only non-nullable member. The Libelle strings sit beside the int? codes
    /// Type_Device and Statut_Device as separate, unlinked values.
    /// </summary>
    public class usp_T_Device_SelectResult
    {
        public int IDDevice { get; set; }
        public int? IDFSite { get; set; }
        public string Libelle_Device { get; set; }
        public string ImmatDevice { get; set; }
        public string Infos { get; set; }
        public string Properties { get; set; }
        public int? Type_Device { get; set; }
        public int? Statut_Device { get; set; }
        public DateTime? Date_Creation { get; set; }
        public DateTime? Date_Modification { get; set; }
        public string Auteur { get; set; }
        public string Libelle_Site { get; set; }
        public string Type_LibelleDevice { get; set; }
        public string Statut_LibelleDevice { get; set; }
    }

    /// <summary>
    /// NumMois and NumJour are short?, while ordre is a plain int, so an unset ordre reads 0 and
    /// can't be told apart from a real 0.
    /// </summary>
    public class usp_T_Ephemeride_SelectResult
    {
        public int IDEphemeride { get; set; }
        public int? IDEphemerideParent { get; set; }
        public string Saint { get; set; }
        public string Jour { get; set; }
        public string Mois { get; set; }
        public string LNG { get; set; }
        public short? NumMois { get; set; }
        public short? NumJour { get; set; }
        public int ordre { get; set; }
    }

    /// <summary>
    /// IDExchange is the only non-nullable member. Source and destination each have their own
    /// account, site and user fields, and nothing here requires them to differ.
    /// </summary>
    public class usp_T_Exchange_SelectResult
    {
        public int IDExchange { get; set; }
        public int? IDFCompteSrc { get; set; }
        public string Localite { get; set; }
        public int? IDFSiteSrc { get; set; }
        public string sitesrclibelle { get; set; }
        public int? UserSrc { get; set; }
        public string UserSrcName { get; set; }
        public string CompanyName { get; set; }
        public int? IDFScreen { get; set; }
        public string ContentName { get; set; }
        public string Autres_infos { get; set; }
        public int? Duree { get; set; }
        public string Jours { get; set; }
        /// <summary>
        /// CreditMax and CreditSpent are separate int? values, and nothing here keeps CreditSpent
        /// at or below CreditMax.
        /// </summary>
        public int? CreditMax { get; set; }
        public int? CreditSpent { get; set; }
        public DateTime? DateStartExchange { get; set; }
        public DateTime? DateEndExchange { get; set; }
        public DateTime? DateDemande { get; set; }
        public DateTime? DateReponse { get; set; }
        public string MessageTitle { get; set; }
        public string MessageBody { get; set; }
        public string MessageAnswer { get; set; }
        public int? IDFCompteDest { get; set; }
        public int? IDFSiteDest { get; set; }
        public string sitedestlibelle { get; set; }
        public int? UserDst { get; set; }
        public string Properties { get; set; }
        public int? Type_Exchange { get; set; }
        public int? Statut_Exchange { get; set; }
        public string LibelleStatut { get; set; }
        public DateTime? Date_MAJ { get; set; }
        public string Auteur_MAJ { get; set; }
        public string ProprietesDst { get; set; }
    }

    /// <summary>
    /// Has ten properties, identical in names and types to usp_T_GuichetUpdateResult below. The
    /// classes are distinct, so a value of one can't be assigned to a variable of the other without
    /// copying each property.
    /// </summary>
    public class usp_T_GuichetInsertResult
    {
        public int IDGuichet { get; set; }
        public int IDFSite { get; set; }
        public string Libelle_Guichet { get; set; }
        public string Code_Guichet { get; set; }
        public string Infos { get; set; }
        public int? Statut_Guichet { get; set; }
        public int? Type_Guichet { get; set; }
        public DateTime? Date_Creation { get; set; }
        public DateTime? Date_Modification { get; set; }
        public string Auteur { get; set; }
    }

    /// <summary>
    /// Has the same shape as the insert type above, but a change to one does not carry over to the
    /// other.
    /// </summary>
    public class usp_T_GuichetUpdateResult
    {
        public int IDGuichet { get; set; }
        public int IDFSite { get; set; }
        public string Libelle_Guichet { get; set; }
        public string Code_Guichet { get; set; }
        public string Infos { get; set; }
        public int? Statut_Guichet { get; set; }
        public int? Type_Guichet { get; set; }
        public DateTime? Date_Creation { get; set; }
        public DateTime? Date_Modification { get; set; }
        public string Auteur { get; set; }
    }

    /// <summary>
    /// A two-field row with a long RowID and a ticketNum string; RowID reads 0 until set.
    /// </summary>
    public class usp_T_Inscription_DoCloneResult
    {
        public long RowID { get; set; }
        public string ticketNum { get; set; }
    }

    /// <summary>
    /// A large flat row that repeats fields also found in the queue and counter types, such as
    /// NumTicket, Code_Guichet and Libelle_Guichet, without sharing a base with any of them.
    /// </summary>
    public class usp_T_Inscription_Select_Result
    {
        /// <summary>
        /// IDInscription is long here, matching the queue types but not the int used by several
        /// statistics types.
        /// </summary>
        public long IDInscription { get; set; }
        public int IDFSite { get; set; }
        public string Nom { get; set; }
        public string Prenom { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Tel { get; set; }
        public string Mobile { get; set; }
        public string Fax { get; set; }
        public string Adresse { get; set; }
        public string Code_Postal { get; set; }
        public string Ville { get; set; }
        public string Pays { get; set; }
        public string Infos { get; set; }
        public string Autres_Infos { get; set; }
        public DateTime Date_RDV { get; set; }
        public int? Recu_par { get; set; }
        public DateTime? Called_At { get; set; }
        public DateTime? Date_Reception_Agent { get; set; }
        public DateTime? Date_Fin_Reception { get; set; }
        public int Statut_Inscription { get; set; }
        public int Type_Inscription { get; set; }
        public DateTime Date_Creation { get; set; }
        public DateTime Date_Modification { get; set; }
        public string Auteur { get; set; }
        public string NumTicket { get; set; }
        public string RefExterne { get; set; }
        public string UserLNG { get; set; }
        public string AdditionalProp { get; set; }
        public string TicketTimeZone { get; set; }
        public string Site { get; set; }
        public string Tache { get; set; }
        public string Code_Tache { get; set; }
        public string InfoTask { get; set; }
        public int IDFTache { get; set; }
        public string LibelleStatut { get; set; }
        public string LibelleType { get; set; }
        public string agent { get; set; }
        public string AgIdentifiant { get; set; }
        public int IDFCompte { get; set; }
        /// <summary>
        /// IDGuichet and IDFGuichet are both int? and independent, and nothing here makes them
        /// agree.
        /// </summary>
        public int? IDGuichet { get; set; }
        public string Libelle_Guichet { get; set; }
        public string Code_Guichet { get; set; }
        public string Info_guichet { get; set; }
        public int? Statut_Guichet { get; set; }
        public int? Type_Guichet { get; set; }
        public int? IDFGuichet { get; set; }
        public int? IDFAffectation { get; set; }
        public DateTime? LastCallDate { get; set; }
        public DateTime? ExpectedStart { get; set; }
        public DateTime? ExpectedEnd { get; set; }
        /// <summary>
        /// NbOperation is a non-nullable short and IsStatIgnorable a bool, so when unset they read
        /// 0 and false.
        /// </summary>
        public short NbOperation { get; set; }
        public DateTime? CancelDate { get; set; }
        public string CancelAuthor { get; set; }
        public bool IsStatIgnorable { get; set; }
        public string Tags { get; set; }
        public string DynamicJsonProps { get; set; }
        public string AgentQualificationsList { get; set; }
    }

    /// <summary>
    /// IDLog is a long, while the device and site references are int?, so a row with no device
    /// still fits this shape, with IDFDevice null.
    /// </summary>
    public class usp_T_Log_SelectResult
    {
        public long IDLog { get; set; }
        public int? IDFDevice { get; set; }
        public int? IDFSite { get; set; }
        public DateTime? LogStartTime { get; set; }
        public DateTime? LogEndTime { get; set; }
        public string Error { get; set; }
        public string ExchangeFrom { get; set; }
        public int? ExchangeIDCompte { get; set; }
        public string Properties { get; set; }
        public string FilePlayed { get; set; }
        public int? Type_Log { get; set; }
        public int? Statut_Log { get; set; }
        public DateTime? Date_MAJ { get; set; }
        public int? IDItemPlayed { get; set; }
        public string Table_ItemPlayed { get; set; }
        public string Libelle_Device { get; set; }
        public string ImmatDevice { get; set; }
        public string Libelle_site { get; set; }
        public string Type_LibelleLog { get; set; }
        public string Statut_LibelleLog { get; set; }
    }

    /// <summary>
    /// IDMediaContent and IDFMediaContent are both int-based, but only the first is non-nullable;
    /// the F-prefixed one may be null.
    /// </summary>
    public class usp_T_MediaContent_SelectResult
    {
        public int IDMediaContent { get; set; }
        public int? IDFMediaContent { get; set; }
        public int? IDFCompte { get; set; }
        public int? IDFCategorieContent { get; set; }
        public string PathContent { get; set; }
        public string TitleContent { get; set; }
        public string TextContent { get; set; }
        public int? DefaultDuree { get; set; }
        public short? DefaultVolume { get; set; }
        public string Properties { get; set; }
        public string Comments { get; set; }
        public string MediaType { get; set; }
        public string LNG { get; set; }
        public int? TypeContent { get; set; }
        public int? StatutContent { get; set; }
        public DateTime? Date_MAJ { get; set; }
        public string Auteur_MAJ { get; set; }
        public int? MediaLength { get; set; }
        public int? MediaExchangeStatus { get; set; }
        public short? Ordering { get; set; }
        public string LibelleTypeCat { get; set; }
        public int? IDTypeParent { get; set; }
    }

    /// <summary>
    /// IDSite and IDFCompte are non-nullable, while IDFParent is int?, so a site row may carry no
    /// parent and then reads null there.
    /// </summary>
    public class usp_T_SiteSelectResult
    {
        public int IDSite { get; set; }
        public int IDFCompte { get; set; }
        public string Libelle { get; set; }
        public string Code_Site { get; set; }
        public string Adresse { get; set; }
        public string Code_Postal { get; set; }
        public string Ville { get; set; }
        public string Pays { get; set; }
        public string Infos { get; set; }
        public string ScrollText { get; set; }
        public string Autres_Infos { get; set; }
        public int? Statut_Site { get; set; }
        public int? Type_Site { get; set; }
        public DateTime? Date_Creation { get; set; }
        public DateTime? Date_Modification { get; set; }
        public string Auteur { get; set; }
        public int? IDFParent { get; set; }
        public string SiteCountryCode { get; set; }
        /// <summary>
        /// SiteTimeZone is plain text, and nothing here checks it against any list of time zones.
        /// </summary>
        public string SiteTimeZone { get; set; }
        public string _Permalink { get; set; }
    }
}
