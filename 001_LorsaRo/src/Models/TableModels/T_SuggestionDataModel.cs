/*
 * Holds one suggestion row. Libelle_Suggestion, Commentaire, Type_Suggestion and Auteur_Suggestion
 * are declared non-null strings. Every WebMaster field, Statut_Suggestion, Etat, Date_Suggestion,
 * IDFCompte and IDFAgent are nullable.
 */
using System;

namespace LorsaRo.Models.TableModels;


public class T_SuggestionDataModel
{
    public int IDSuggestion { get; set; }

    public string Libelle_Suggestion { get; set; } = null!;

    public string Commentaire { get; set; } = null!;

    public string Type_Suggestion { get; set; } = null!;

    public string? Statut_Suggestion { get; set; }

    public string Auteur_Suggestion { get; set; } = null!;

    public DateTime? Date_Suggestion { get; set; }

    public string? Classification_Webmaster { get; set; }

    public string? Commentaires_WebMaster { get; set; }

    public string? Etat { get; set; }

    public string? Auteur_WebMaster { get; set; }

    public DateTime? Date_MAJ_WebMaster { get; set; }

    public int? IDFCompte { get; set; }

    public int? IDFAgent { get; set; }
}
