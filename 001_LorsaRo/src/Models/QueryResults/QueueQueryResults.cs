/*
 * Defines two flat row types for a queue entry. The list variant has all sixteen properties of the
 * called variant, with the same types, plus two task fields, Code_Tache and Lib_Tache. Neither
 * type inherits from the other, so moving data between them means copying each property by hand.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class usp_SelectQueueCalledResult
	{
	public long IDInscription { get; set; }
	public DateTime Date_RDV { get; set; }
	/// <summary>
	/// Date_Reception_Agent and LastCallDate are nullable, so an unset value reads null. The
	/// non-nullable Date_RDV and Date_Modification read DateTime.MinValue until assigned.
	/// </summary>
	public DateTime? Date_Reception_Agent { get; set; }
	public int IDFSite { get; set; }
	public string Libelle_Guichet { get; set; }
	public string NumTicket { get; set; }
	public string Code_Guichet { get; set; }
	public int IDGuichet { get; set; }
	public int IDTache { get; set; }
	public DateTime Date_Modification { get; set; }
	public string FullName { get; set; }
	public int Statut_Inscription { get; set; }
	public int Type_Inscription { get; set; }
	public string OtherCallingInfoProp { get; set; }
	public DateTime? LastCallDate { get; set; }
	public string UserLNG { get; set; }
}

    public class usp_SelectQueueListResult
	{
	public long IDInscription { get; set; }
	public DateTime Date_RDV { get; set; }
	public DateTime? Date_Reception_Agent { get; set; }
	public int IDFSite { get; set; }
	public string Libelle_Guichet { get; set; }
	public string NumTicket { get; set; }
	public string Code_Guichet { get; set; }
	public int IDGuichet { get; set; }
	public int IDTache { get; set; }
	public DateTime Date_Modification { get; set; }
	public string FullName { get; set; }
	public int Statut_Inscription { get; set; }
	public int Type_Inscription { get; set; }
	public string OtherCallingInfoProp { get; set; }
	public DateTime? LastCallDate { get; set; }
	public string UserLNG { get; set; }
	public string Code_Tache { get; set; }
	public string Lib_Tache { get; set; }
}
}
