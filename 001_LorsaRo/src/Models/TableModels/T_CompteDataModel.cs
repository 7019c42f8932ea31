/*
 * Account row with identity, contact, billing address, licensing counts, validity, pricing,
 * storage and payment fields. Almost all of them are nullable, so readers must check HasValue
 * before use.
 */
using System;

namespace LorsaRo.Models.TableModels
{
    public class T_CompteDataModel
    {
        /// <summary>
        /// IDCompte is the only non-nullable value member; every other value column is a nullable
        /// type, and the strings may be null too.
        /// </summary>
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
        /// A nullable bool, so Civilite has three states: true, false and unset.
        /// </summary>
        public bool? Civilite { get; set; }
        public string PaymentHistory { get; set; }
        public string RetourBank { get; set; }
        public string SerialKey { get; set; }
        /// <summary>
        /// DeviceNB and SiteNB are short?, so counts above 32767 cannot be stored.
        /// </summary>
        public short? DeviceNB { get; set; }
        public short? SiteNB { get; set; }
        public DateTime? EndValidity { get; set; }
        /// <summary>
        /// Prices are double?, a binary floating type, so decimal amounts such as 0.1 are not held
        /// exactly.
        /// </summary>
        public double? PrixTotal { get; set; }
        public double? PrixUnitaire { get; set; }
        public DateTime? DateAnniversaire { get; set; }
        public string Commentaires { get; set; }
        public string AuthentificationURL { get; set; }
        /// <summary>
        /// StorageCapacity and CurrentSpacedUsed are int? with no unit stated here; their maximum
        /// is 2,147,483,647.
        /// </summary>
        public int? StorageCapacity { get; set; }
        public int? CurrentSpacedUsed { get; set; }
        public string PrivateComments { get; set; }
        public string DiscountOffer { get; set; }
        public bool? AcceptExchange { get; set; }
        public int? IDOwner { get; set; }
    }
}
