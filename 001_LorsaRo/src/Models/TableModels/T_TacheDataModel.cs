/*
 * Holds one tache row. IDTache, IDFCompte, Libelle and Code_Tache are required. The rest,
 * including AmplitudeRDV and the AdditionalInfos and TaskProperties text, may be null.
 */
using System;

namespace LorsaRo.Models.TableModels;


public class T_TacheDataModel
{
    public int IDTache { get; set; }

    public int IDFCompte { get; set; }

    public string Libelle { get; set; } = null!;

    public string Code_Tache { get; set; } = null!;

    public string? Infos { get; set; }

    public int? Statut_Tache { get; set; }

    public int? Type_Tache { get; set; }

    public DateTime? Date_Creation { get; set; }

    public DateTime? Date_Modification { get; set; }

    public string? Auteur { get; set; }

    public int? AmplitudeRDV { get; set; }
    public string? AdditionalInfos { get; set; }
    public string? TaskProperties { get; set; }
}
