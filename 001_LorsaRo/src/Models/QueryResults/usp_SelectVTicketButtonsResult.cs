/*
 * Defines a flat row with public settable properties and no logic. IDTache and IDFCompte are plain
 * ints that read 0 until set, while NbWaiting, valOrdering and the other int and date members may
 * hold null.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class usp_SelectVTicketButtonsResult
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
	public string valColor { get; set; }
	public int? valOrdering { get; set; }
	public int? NbWaiting { get; set; }
}
}
