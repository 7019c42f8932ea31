/*
 * Defines plain property bags with public getters and setters and no logic. Nothing here validates
 * or converts a value, or links one type to another. Nullable members read null until assigned,
 * while non-nullable value types such as int and DateTime read 0 and DateTime.MinValue.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class usp_StatSimulationResult
	{
	/// <summary>
	/// Rang is a plain int, so it reads 0 until set, while the identifiers next to it are nullable
	/// and read null.
	/// </summary>
	public int Rang { get; set; }
	public int? IDInscription { get; set; }
	public string NumTicket { get; set; }
	public int? IDFTache { get; set; }
	public string Code_Tache { get; set; }
	public string LibTache { get; set; }
	public string Libelle_Guichet { get; set; }
	public string AgentDenom { get; set; }
	public DateTime? Date_Reception_Agent { get; set; }
	public DateTime? DateFinRecption { get; set; }
	/// <summary>
	/// Kept as text, and nothing here parses it, so callers get back whatever string was assigned.
	/// </summary>
	public string traitementduration { get; set; }
	public DateTime? Date_RDV { get; set; }
}

    public class usp_Stats_ProductiviteGuichetResult
	{
	public DateTime? DateJour { get; set; }
	public int IDGuichet { get; set; }
	public string Libelle_Guichet { get; set; }
	public string Code_Guichet { get; set; }
	public string Site_Guichet { get; set; }
	/// <summary>
	/// Minutes are stored as decimal? next to a separate HHMM string. These are independent
	/// properties, and nothing here keeps them in step.
	/// </summary>
	public decimal? workDurationMinute { get; set; }
	public string workDurationHHMM { get; set; }
	public decimal? ReceptionMinute { get; set; }
	public string ReceptionHHMM { get; set; }
	public int? Nb_Served { get; set; }
	public int? TicketServed { get; set; }
	public decimal? rate { get; set; }
}

    public class usp_Stats_StatdeRefResult
	{
	/// <summary>
	/// IDTache and IDFTache are both non-nullable ints, unlike IDFSite beside them, so each reads 0
	/// when never assigned.
	/// </summary>
	public int IDTache { get; set; }
	public string Code_Tache { get; set; }
	public string LibelleTache { get; set; }
	public int IDStatTask { get; set; }
	public int IDFTache { get; set; }
	public int? IDFSite { get; set; }
	public int? DelayInSecVenu { get; set; }
	/// <summary>
	/// DelayInSecTraitement is the only seconds value in this type that can't be null;
	/// DelayInSecVenu, TotalSec and the reaction values are int? and stay null when unset.
	/// </summary>
	public int DelayInSecTraitement { get; set; }
	public int? EchantillonCount { get; set; }
	public int? Type { get; set; }
	public DateTime DtCalcul { get; set; }
	public string Info { get; set; }
	public int? TopEchantillon { get; set; }
	public DateTime? MinDat { get; set; }
	public int? TotalSec { get; set; }
	public int? ReactionDelaySec { get; set; }
	public int? ReactionMeasuredSec { get; set; }
	public int? ReactionSampleCount { get; set; }
}

    public class usp_Stats_StateGuichetResult
	{
	public string Libelle_Guichet { get; set; }
	public string Identifiant { get; set; }
	public int? IDAffectation { get; set; }
	public string NumTicket { get; set; }
	public string libinscstatut { get; set; }
	/// <summary>
	/// IsGuichetOpen is an int rather than a bool, so any integer can be stored here, not just two
	/// states.
	/// </summary>
	public int IsGuichetOpen { get; set; }
	public string TacheData { get; set; }
	public int? IDAgent { get; set; }
}

    public class usp_Stats_TempsTraitementResult
	{
	public decimal? TempsDePriseEnchargeMoyen { get; set; }
	public string TempsDePriseEnchargeMoyenHHMM { get; set; }
	public decimal? TempsDePriseEnchargeMax { get; set; }
	public string TempsDePriseEnchargeMaxHHMM { get; set; }
	public int? TicketEmis { get; set; }
	public int? TicketServed { get; set; }
	public string code_tache { get; set; }
	public int IDFTache { get; set; }
	public string LibelleTache { get; set; }
}

    /// <summary>
    /// Shares DateJour, TicketEmis and TicketServed with the type below and adds code_tache, while
    /// the type below adds split counts instead; the two have no common base.
    /// </summary>
    public class usp_Stats_TicketEmisServiChartResult
	{
	public DateTime? DateJour { get; set; }
	public int? TicketEmis { get; set; }
	public int? TicketServed { get; set; }
	public string code_tache { get; set; }
}

    public class usp_Stats_TicketEmisServiResult
	{
	public DateTime? DateJour { get; set; }
	public int? TicketEmis { get; set; }
	public int? TicketServed { get; set; }
	public int? TicketEmisBorne { get; set; }
	public int? TicketServedBorne { get; set; }
	public int? TicketEmisVTicket { get; set; }
	public int? TicketServedVTicket { get; set; }
}

    /// <summary>
    /// Has all thirteen properties of the batch type below with matching types, plus person and
    /// inscription details. The classes are separate, so copying between them goes member by
    /// member.
    /// </summary>
    public class usp_Stats_TicketStateResult
	{
	public string NumTicket { get; set; }
	public DateTime? Date_RDV { get; set; }
	public DateTime? Called_at { get; set; }
	public DateTime? Date_Reception_Agent { get; set; }
	public DateTime? Date_Fin_Reception { get; set; }
	public int? Recu_par { get; set; }
	public int? Statut_inscription { get; set; }
	public string Libelle { get; set; }
	public string Code_Tache { get; set; }
	public int? IDFGuichet { get; set; }
	public string Code_Guichet { get; set; }
	public string Identifiant { get; set; }
	/// <summary>
	/// Typed int, whereas the queue types use long for IDInscription, so moving a value over from
	/// them needs an explicit cast.
	/// </summary>
	public int IDInscription { get; set; }
	public int IDFCompte { get; set; }
	public int IDFTache { get; set; }
	public string LibelleTache { get; set; }
	public string Nom { get; set; }
	public string Prenom { get; set; }
	public int Type_Inscription { get; set; }
	public string Mobile { get; set; }
	public string RefExterne { get; set; }
	public string Infos { get; set; }
}

    public class usp_Stats_TicketTerminatedInBatchResult
	{
	public string NumTicket { get; set; }
	public DateTime? Date_RDV { get; set; }
	public DateTime? Called_at { get; set; }
	public DateTime? Date_Reception_Agent { get; set; }
	public DateTime? Date_Fin_Reception { get; set; }
	public int? Recu_par { get; set; }
	public int? Statut_inscription { get; set; }
	public string Libelle { get; set; }
	public string Code_Tache { get; set; }
	public int? IDFGuichet { get; set; }
	public string Code_Guichet { get; set; }
	public int IDFTache { get; set; }
	public string LibelleTache { get; set; }
}
}
