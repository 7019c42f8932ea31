/*
 * Plain data classes, each holding one row of a query result as public auto-properties, with no
 * methods, constructors, validation or shared state. Code fills an instance by creating it and
 * setting properties by name, so the order of assignment never matters. A property left unset
 * keeps its type's default: null for strings and nullable types, 0 for numeric value types, false
 * for bool, DateTime.MinValue for DateTime. Several classes repeat the same run of properties
 * without a common base type, so moving data from one shape to another means copying members one
 * by one.
 */
using System;
using System.Text.Json.Serialization;

namespace LorsaRo.Models.QueryResults;

/// <summary>
/// Every member is nullable, so an instance that was never filled has only nulls. DeviceNB and
/// SiteNB are short (range -32768 to 32767) while the counts are int; adding a short to an int
/// yields an int.
/// </summary>
public class usp_CheckRegSitesDevices_Result
{
	public short? DeviceNB { get; set; }
	public short? SiteNB { get; set; }
	public int? RegisteredDevices { get; set; }
	public int? RegisteredSites { get; set; }
	public int? IzBtnRegistered { get; set; }
	public int? ScreenAndKioskRegistered { get; set; }
	public int? IzBtnNB { get; set; }
}

/// <summary>
/// The four ID members IDInscription, IDFSite, IDFCompte and IDFTache are non-nullable int. An
/// unset value reads as 0 and cannot be told apart from a real 0, while the nullable dates and
/// statuses keep null distinct.
/// </summary>
public class usp_GetAlertesRDVResult
{
	public int IDInscription { get; set; }
	public int IDFSite { get; set; }
	public string Nom { get; set; }
	public string Prenom { get; set; }
	public string Email { get; set; }
	public string Password { get; set; }
	public string Tel { get; set; }
	public string Mobile { get; set; }
	public string Fax { get; set; }
	public string RDVCountry { get; set; }
	public DateTime? Date_Creation { get; set; }
	public DateTime? Date_RDV { get; set; }
	public int? Recu_par { get; set; }
	public DateTime? Called_At { get; set; }
	public DateTime? Date_Reception_Agent { get; set; }
	public DateTime? Date_Fin_Reception { get; set; }
	public int? Statut_Inscription { get; set; }
	public int? Type_Inscription { get; set; }
	public string RefExterne { get; set; }
	public string NumTicket { get; set; }
	public string UserLNG { get; set; }
	public string AdditionalProp { get; set; }
	public string TicketTimeZone { get; set; }
	/// <summary>
	/// An int? rather than a TimeSpan, so it carries a bare count with no unit attached by the
	/// type.
	/// </summary>
	public int? datedifference { get; set; }
	public string Site { get; set; }
	public int IDFCompte { get; set; }
	public string Adresse { get; set; }
	public string Code_Postal { get; set; }
	public string Ville { get; set; }
	public string SitePays { get; set; }
	public string Tache { get; set; }
	public string AdditionalInfos_Tache { get; set; }
	public string Code_Tache { get; set; }
	public string InfoTask { get; set; }
	public int IDFTache { get; set; }
	/// <summary>
	/// Held as a string although the name suggests a count, so any arithmetic on it needs an
	/// explicit parse first, and a null or non-numeric value has to be handled by the caller.
	/// </summary>
	public string alerteNDaysBeforeRDV { get; set; }
}

public class GetChefDeSiteResult
{
	public int IDAgent { get; set; }
	public string Email { get; set; }
	public int? Droit { get; set; }
	public int IDFCompte { get; set; }
	public int? IDSite { get; set; }
	public int? PaymentStatus { get; set; }
}

/// <summary>
/// The day and the block bounds are stored apart: dateOnly is a DateTime? while blockStart and
/// blockEnd are TimeSpan?. A full moment is rebuilt as dateOnly.Value.Date + blockStart.Value, and
/// a block of 09:00 to 10:30 gives blockEnd - blockStart = 90 minutes. Each of the three must be
/// checked with HasValue before .Value, or an InvalidOperationException is thrown.
/// </summary>
public class usp_getRDVAvailabilities_Result
{
	public DateTime? dateOnly { get; set; }
	public TimeSpan? blockStart { get; set; }
	public TimeSpan? blockEnd { get; set; }
	public string codeTache { get; set; }
	public int? nbSlotToBloc { get; set; }
	public int? nbDeSlotDispo { get; set; }
	public int? taskDurationFor1Slot { get; set; }
}

/// <summary>
/// ID is a string here, unlike the numeric IDs in the other classes, so comparing it with an int ID
/// needs a conversion.
/// </summary>
public class GetTreeviewContentResult
{
	public string ID { get; set; }
	public string category { get; set; }
	public string TitleContent { get; set; }
	public string Comment { get; set; }
	public DateTime? Date_MAJ { get; set; }
	public string PathContent { get; set; }
	public string MediaType { get; set; }
	public int? MediaLength { get; set; }
	public string Type { get; set; }
}

public class GetUserSessionInfoResult
{

	/// <summary>
	/// The null! initializer only quiets the compiler's null-state analysis; at runtime SessionId
	/// is still null until it is set.
	/// </summary>
	public string SessionId { get; set; } = null!;
	/// <summary>
	/// Created, Expires, LockDate, LockDateLocal and AjaxCallUTCdate are non-nullable DateTime, so
	/// a missing value shows up as DateTime.MinValue rather than null; only StartSession and
	/// EndSession can hold null.
	/// </summary>
	public DateTime Created { get; set; }
	public DateTime Expires { get; set; }
	public DateTime LockDate { get; set; }
	public DateTime LockDateLocal { get; set; }
	public int LockCookie { get; set; }
	public int Timeout { get; set; }
	/// <summary>
	/// Defaults to false when not set, which is indistinguishable from an explicit false.
	/// </summary>
	public bool Locked { get; set; }
	public int IDFAgent { get; set; }
	public DateTime? StartSession { get; set; }
	public DateTime? EndSession { get; set; }
	public DateTime AjaxCallUTCdate { get; set; }
}

public class usp_get_Agent_byMailResult
{
	public int IDAgent { get; set; }
	public string Identifiant { get; set; }
	public string Password { get; set; }
	public string Libelle { get; set; }
	/// <summary>
	/// Nullable&lt;int&gt; is the same type as int?, just written in long form.
	/// </summary>
	public Nullable<int> Type_Compte { get; set; }
	public int IDFCompte { get; set; }
}

public class usp_InscriptionEventsListResult
{
	/// <summary>
	/// Nullable&lt;short&gt; is the same type as short?, so the sequence is limited to the short
	/// range.
	/// </summary>
	public Nullable<short> SeqNumber { get; set; }
	public string InscriptionStatusLibelle { get; set; }
	public string Libelle_Guichet { get; set; }
	public string Code_Guichet { get; set; }
	public Nullable<System.DateTime> EventDate { get; set; }
	public Nullable<System.DateTime> UTCEventDateAdded { get; set; }
	public string AgentIdentifiant { get; set; }
}

/// <summary>
/// No member marks a row as first or last; the order of a history list depends only on how the rows
/// were collected.
/// </summary>
public class usp_InscriptionRedirectionHistoryResult
{
	public Nullable<int> ParcoursLevel { get; set; }
	public string Cle { get; set; }
	public string ElmtOrigine { get; set; }
	public int IDInscription { get; set; }
	public string NumTicket { get; set; }
	public Nullable<System.DateTime> Date_Creation { get; set; }
	public string current_infos { get; set; }
	public Nullable<int> TypeLienTache { get; set; }
	public string libredir { get; set; }
	public string curcodeTask { get; set; }
	public string prevcodeTask { get; set; }
	/// <summary>
	/// curagentID and prevagentID are strings, unlike the int agent IDs in other classes, so
	/// matching them against those needs a conversion.
	/// </summary>
	public string curagentID { get; set; }
	public string prevagentID { get; set; }
}

/// <summary>
/// The first nineteen members match usp_SelectPlayMediaExhangeResult in name and type; Ordering,
/// LibelleTypeCat and IDTypeParent exist only here.
/// </summary>
public class usp_ItemToPL_SelectResult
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
	public string Auteur_MAJ { get; set; }
	public DateTime? Date_MAJ { get; set; }
	public int? MediaLength { get; set; }
	public int? MediaExchangeStatus { get; set; }
	/// <summary>
	/// A short?, so sorting on it must decide where null rows go; with
	/// Comparer&lt;short?&gt;.Default, nulls sort before every number.
	/// </summary>
	public short? Ordering { get; set; }
	public string LibelleTypeCat { get; set; }
	public int? IDTypeParent { get; set; }
}

public class usp_ListOfActiveTasksResult
{
	public int IDTache { get; set; }
	public int IDFCompte { get; set; }
	public string Libelle { get; set; }
	public string Code_Tache { get; set; }
	public string Infos { get; set; }
	public int? Statut_Tache { get; set; }
	public int? Type_Tache { get; set; }
	public DateTime? Date_Creation { get; set; }
	public DateTime? Date_Modification { get; set; }
	public string Auteur { get; set; }
	public int? AmplitudeRDV { get; set; }
	public string AdditionalInfos { get; set; }
	public string TaskProperties { get; set; }
	public int? serviceordering { get; set; }
}

/// <summary>
/// Two-member shape; usp_list_typeResult has the same layout with IDTypeParent in place of
/// IDStatutParent.
/// </summary>
public class usp_list_statutResult
{
	public int? IDStatutParent { get; set; }
	public string Libelle { get; set; }
}

public class usp_list_typeResult
{
	public int? IDTypeParent { get; set; }
	public string Libelle { get; set; }
}

/// <summary>
/// The widest row shape in the file, mixing nullable timing data with non-nullable IDs
/// (IDInscription, IDFSite, IDFTache, IDFCompte) and RankTask, all of which read 0 when not set.
/// </summary>
public class usp_LiveWaitingTimeResult
{
	public int? indexrowSimul { get; set; }
	public int? IDGuichet { get; set; }
	public DateTime? Date_Reception_Agent { get; set; }
	/// <summary>
	/// DateFinRecption and Date_Fin_Reception are two separate properties of the same type; setting
	/// one leaves the other unchanged.
	/// </summary>
	public DateTime? DateFinRecption { get; set; }
	public string NumTicket { get; set; }
	public string ListTaches { get; set; }
	public int? StatusInscription { get; set; }
	/// <summary>
	/// durationSec and DifferenceReceptionFinReception are int?, so a sum or difference involving a
	/// null member is itself null under lifted operators, e.g. 30 + null gives null.
	/// </summary>
	public int? durationSec { get; set; }
	public int? DifferenceReceptionFinReception { get; set; }
	public int IDInscription { get; set; }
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
	public DateTime? Date_RDV { get; set; }
	public int? Recu_par { get; set; }
	public DateTime? Called_At { get; set; }
	public DateTime? Date_Fin_Reception { get; set; }
	public int? Statut_Inscription { get; set; }
	public int? Type_Inscription { get; set; }
	public DateTime? Date_Creation { get; set; }
	public DateTime? Date_Modification { get; set; }
	public string Auteur { get; set; }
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
	public string Libelle_Guichet { get; set; }
	public string Code_Guichet { get; set; }
	public int? Statut_Guichet { get; set; }
	public int? Type_Guichet { get; set; }
	/// <summary>
	/// Non-nullable, so an unset rank reads 0.
	/// </summary>
	public int RankTask { get; set; }
}

/// <summary>
/// QPriority is a double?, the only floating-point priority in the file; with
/// Comparer&lt;double?&gt;.Default, ascending order puts null first, then NaN, then numbers.
/// </summary>
public class usp_ManageQueueViewResult
{
	public string NumTicket { get; set; }
	public DateTime? Date_RDV { get; set; }
	public string Auteur { get; set; }
	public DateTime? ModifStatutDate { get; set; }
	/// <summary>
	/// Spelled Called_at here, while other classes use Called_At; binding by exact name treats them
	/// as different members.
	/// </summary>
	public DateTime? Called_at { get; set; }
	public DateTime? Date_Reception_Agent { get; set; }
	public DateTime? Date_Fin_Reception { get; set; }
	public int? Recu_par { get; set; }
	public int? Statut_inscription { get; set; }
	public int? Type_Inscription { get; set; }
	public string StatutLib { get; set; }
	public string Code_Tache { get; set; }
	public string TypeLib { get; set; }
	public int IDInscription { get; set; }
	public int IDFCompte { get; set; }
	public int IDFTache { get; set; }
	public string LibelleTache { get; set; }
	public double? QPriority { get; set; }
}

/// <summary>
/// All members are strings except PaymentStatus, which is an int? and may be null.
/// </summary>
public class usp_Q_TAgent_TCompte_TSite_Select_getAgentDataResult
{
	public string Nom { get; set; }
	public string Prenom { get; set; }
	public string Matricule { get; set; }
	public string Email { get; set; }
	public string LibelleSite { get; set; }
	public string LibelleCompte { get; set; }
	public int? PaymentStatus { get; set; }
}

/// <summary>
/// All three IDs are non-nullable int, so a row missing any of them reads as 0 rather than null.
/// </summary>
public class usp_Q_TDevice_TSite_Select_GetIDCompteFromImmatDeviceResult
{
	public int IDFCompte { get; set; }
	public int IDSite { get; set; }
	public int IDDevice { get; set; }
	public string ImmatDevice { get; set; }
	public string Libelle_Device { get; set; }
}

/// <summary>
/// The start and end members are nullable DateTime, so a range may be open on either side.
/// </summary>
public class usp_Q_TExchange_THoraire_Select_JoinOnIDExchangeResult
{
	public int IDExchange { get; set; }
	public DateTime? DateStartExchange { get; set; }
	public DateTime? DateEndExchange { get; set; }
	public string MessageTitle { get; set; }
	public string MessageBody { get; set; }
	public string Autres_infos { get; set; }
}

/// <summary>
/// NBItemsInPL is an int?, so a null count differs from 0; using it as 0 needs ?? 0.
/// </summary>
public class GetNbItemInPlResult
{
	public int IDSegmentContent { get; set; }
	public int? NBItemsInPL { get; set; }
}

public class usp_Q_TSegmentContent_TType_Select_getTypeCatResult
{
	public string LNG { get; set; }
	public string LibelleTypeCat { get; set; }
	public int? IDTypeParent { get; set; }
}

/// <summary>
/// Only strings, so every member may be null.
/// </summary>
public class GetSiteInfoWithCompanyNameByIDFSiteResult
{
	public string Libelle { get; set; }
	public string Code_Postal { get; set; }
	public string Ville { get; set; }
	public string Pays { get; set; }
	public string CompanyName { get; set; }
}

/// <summary>
/// IDFSite is int? here while IDDevice and IDFCompte are non-nullable int.
/// </summary>
public class usp_Q_TSite_TDevice_Select_byImmatDeviceResult
{
	public int IDDevice { get; set; }
	public int? IDFSite { get; set; }
	public string Libelle_Device { get; set; }
	public string ImmatDevice { get; set; }
	public string Infos { get; set; }
	public string Properties { get; set; }
	public int? Type_Device { get; set; }
	public int? Statut_Device { get; set; }
	public int IDFCompte { get; set; }
	public string LibelleSite { get; set; }
}

/// <summary>
/// CountDevices is int?, so null and 0 are kept apart.
/// </summary>
public class usp_Q_TSite_TDevice_TCompte_Select_getSelectedSitesResult
{
	public int IDSite { get; set; }
	public string Libelle { get; set; }
	public string Ville { get; set; }
	public string Code_Postal { get; set; }
	public int IDFCompte { get; set; }
	public int? CountDevices { get; set; }
	public string _permalink { get; set; }
	public string AuthentificationUrl { get; set; }
}

public class usp_Q_TType_TSegmentContent_Select_isCatResult
{
	public string Libelle { get; set; }
	public string LNG { get; set; }
}

/// <summary>
/// Three members only, with IDFCompte non-nullable and so 0 when not set.
/// </summary>
public class usp_Q_T_Agent_Select_byIDCptandIDAgentResult
{
	public string Identifiant { get; set; }
	public int IDFCompte { get; set; }
	public string Password { get; set; }
}

/// <summary>
/// A single-row shape mixing non-nullable IDAgent and IDFCompte with a nullable IDFSite and
/// nullable status, type and right values.
/// </summary>
public class usp_Q_T_Agent_Select_ByIDResult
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
	public string ExtID { get; set; }
}

/// <summary>
/// Three string members only.
/// </summary>
public class usp_Q_T_Agent_Select_by_IDCompteSiteorStatusResult
{
	public string Nom { get; set; }
	public string Prenom { get; set; }
	public string Email { get; set; }
}

/// <summary>
/// Four string members only.
/// </summary>
public class usp_Q_T_Compte_Select_getAdressInfosResult
{
	public string CompanyName { get; set; }
	public string CP { get; set; }
	public string Ville { get; set; }
	public string Pays { get; set; }
}

/// <summary>
/// Both account IDs are int? and can be null independently of each other.
/// </summary>
public class usp_Q_T_Exchange_Select_getPropertiesbyIDExchangeResult
{
	public int? IDFCompteDest { get; set; }
	public string Properties { get; set; }
	public int? IDFCompteSrc { get; set; }
}

/// <summary>
/// Ouverture and Fermeture are TimeSpan? times of day with no date, while Date_Exception,
/// date_start and date_end are DateTime?; for example Fermeture 18:00 minus Ouverture 08:30 gives
/// 9.5 hours.
/// </summary>
public class usp_Q_T_Horaire_TType_Select_getHorairebyIDResult
{
	public int IDHoraire { get; set; }
	public int IDFCompte { get; set; }
	public int? IDFSite { get; set; }
	public string Jour { get; set; }
	public string Autres_Infos { get; set; }
	public TimeSpan? Ouverture { get; set; }
	public TimeSpan? Fermeture { get; set; }
	public DateTime? Date_Exception { get; set; }
	public int? Type { get; set; }
	public int? Statut { get; set; }
	public DateTime? date_start { get; set; }
	public DateTime? date_end { get; set; }
	public string Auteur { get; set; }
	public DateTime? Date_Creation { get; set; }
	public DateTime? Date_Modification { get; set; }
}

/// <summary>
/// Two-member shape holding the non-nullable IDHoraire and a name string.
/// </summary>
public class usp_Q_T_Hotaire_Select_ShortByIDCompteResult
{
	public int IDHoraire { get; set; }
	public string InterfaceName { get; set; }
}

/// <summary>
/// Two-member shape holding the non-nullable IDSegmentContent and a title string.
/// </summary>
public class GetPlaylistsByIDFCompteResult
{
	public int IDSegmentContent { get; set; }
	public string TitleSegmentContent { get; set; }
}

/// <summary>
/// IDInscriptionQualification is long and IDFInscription is Nullable&lt;long&gt;, wider than the
/// int IDs used elsewhere.
/// </summary>
public class usp_SelectAvisClientResult
{
	public long IDInscriptionQualification { get; set; }
	public Nullable<long> IDFInscription { get; set; }
	public int IDFSite { get; set; }
	public string LibSite { get; set; }
	public string SiteTimeZone { get; set; }
	/// <summary>
	/// decimal? keeps base-10 values exactly, so 4.5 stays 4.5 with no binary rounding.
	/// </summary>
	public decimal? Note { get; set; }
	public string Commentaire { get; set; }
	/// <summary>
	/// DateAvisUTC is non-nullable, so an unset value reads as DateTime.MinValue.
	/// </summary>
	public DateTime DateAvisUTC { get; set; }
	public string Nom { get; set; }
	public string Prenom { get; set; }
	public string NumTicket { get; set; }
	public int? IDFTache { get; set; }
	public string Code_Tache { get; set; }
	public string LibelleTache { get; set; }
}

public class usp_SelectInscriptionSearch_Result
{
	/// <summary>
	/// A long; assigning it to an int needs an explicit cast, which wraps silently in an unchecked
	/// context when the value exceeds int.MaxValue.
	/// </summary>
	public long IDInscription { get; set; }

	public int IDFSite { get; set; }

	/// <summary>
	/// Nom, Prenom, Auteur, NumTicket, Site, Tache and Code_Tache carry null!, which affects only
	/// compiler warnings; each is still null at runtime until set.
	/// </summary>
	public string Nom { get; set; } = null!;

	public string Prenom { get; set; } = null!;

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

	/// <summary>
	/// Date_RDV, Statut_Inscription, Type_Inscription, Date_Creation and Date_Modification are
	/// non-nullable here, while the matching members of usp_GetAlertesRDVResult are nullable.
	/// </summary>
	public DateTime Date_RDV { get; set; }

	public int? Recu_par { get; set; }

	public DateTime? Called_At { get; set; }

	public DateTime? Date_Reception_Agent { get; set; }

	public DateTime? Date_Fin_Reception { get; set; }

	public int Statut_Inscription { get; set; }

	public int Type_Inscription { get; set; }

	public DateTime Date_Creation { get; set; }

	public DateTime Date_Modification { get; set; }

	public string Auteur { get; set; } = null!;

	public string RefExterne { get; set; }

	public string NumTicket { get; set; } = null!;

	public string UserLNG { get; set; }

	public string AdditionalProp { get; set; }

	public string TicketTimeZone { get; set; }

	public int? IDFGuichet { get; set; }

	public int? IDFAffectation { get; set; }

	public DateTime? LastCallDate { get; set; }

	public DateTime? ExpectedStart { get; set; }

	public DateTime? ExpectedEnd { get; set; }

	/// <summary>
	/// A short, non-nullable, so it reads 0 when not set and cannot exceed 32767.
	/// </summary>
	public short NbOperation { get; set; }

	public DateTime? CancelDate { get; set; }

	public string CancelAuthor { get; set; }

	/// <summary>
	/// A bool that defaults to false when not set.
	/// </summary>
	public bool IsStatIgnorable { get; set; }

	public string Tags { get; set; }

	public string DynamicJsonProps { get; set; }

	public string Site { get; set; } = null!;

	public string Tache { get; set; } = null!;

	public string Code_Tache { get; set; } = null!;

	public int IDFTache { get; set; }

	public string LibelleStatut { get; set; }

	public string LibelleType { get; set; }

	/// <summary>
	/// dtDebut and dtFin are nullable, so either bound may be absent independently.
	/// </summary>
	public DateTime? dtDebut { get; set; }

	public DateTime? dtFin { get; set; }

	public string Planninginfosinfos { get; set; }

	public string TaskProperties { get; set; }
}

/// <summary>
/// Its members from IDInscription to DynamicJsonProps match usp_SelectInscriptionSearch_Result in
/// name and type, but without the null! initializers; the two classes share no base type.
/// </summary>
public class usp_SelectNextVisitor_Result
{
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
	public string RefExterne { get; set; }
	public string NumTicket { get; set; }
	public string UserLNG { get; set; }
	public string AdditionalProp { get; set; }
	public string TicketTimeZone { get; set; }
	public int? IDFGuichet { get; set; }
	public int? IDFAffectation { get; set; }
	public DateTime? LastCallDate { get; set; }
	public DateTime? ExpectedStart { get; set; }
	public DateTime? ExpectedEnd { get; set; }
	public short NbOperation { get; set; }
	public DateTime? CancelDate { get; set; }
	public string CancelAuthor { get; set; }
	public bool IsStatIgnorable { get; set; }
	public string Tags { get; set; }
	public string DynamicJsonProps { get; set; }
	public string Motif { get; set; }
	public string LibelleType { get; set; }
	/// <summary>
	/// Named IDTache here, while the search shape uses IDFTache.
	/// </summary>
	public int IDTache { get; set; }
	public string LibelleStatut { get; set; }
	public string Code_Tache { get; set; }
	public string AgentQualificationsList { get; set; }
}

/// <summary>
/// The first nineteen members repeat usp_ItemToPL_SelectResult; the last member, Col19, is a
/// non-nullable int, so it reads 0 when not set.
/// </summary>
public class usp_SelectPlayMediaExhangeResult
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
	public string Auteur_MAJ { get; set; }
	public DateTime? Date_MAJ { get; set; }
	public int? MediaLength { get; set; }
	public int? MediaExchangeStatus { get; set; }
	public int Col19 { get; set; }
}
