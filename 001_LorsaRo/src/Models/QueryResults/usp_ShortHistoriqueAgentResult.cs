/*
 * Defines a flat row with no logic. IDInscription is an int here, unlike the long used by the
 * queue types, and IDFTache and IDTache are plain ints. Type_Inscription, Statut_Inscription and
 * Date_RDV accept null.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class usp_ShortHistoriqueAgentResult
	{
	public int IDInscription { get; set; }
	public string NumTicket { get; set; }
	public DateTime? Date_Fin_Reception { get; set; }
	public int IDFTache { get; set; }
	public string LibelleStatut { get; set; }
	public string Motif { get; set; }
	public string Code_Tache { get; set; }
	public int IDTache { get; set; }
	public string Nom { get; set; }
	public string Prenom { get; set; }
	public string UserLNG { get; set; }
	public string Mobile { get; set; }
	public int? Type_Inscription { get; set; }
	public DateTime? Date_RDV { get; set; }
	public int? Statut_Inscription { get; set; }
	public string RefExterne { get; set; }
}
}
