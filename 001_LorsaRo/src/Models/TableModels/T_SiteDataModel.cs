/*
 * Holds one site row. Libelle, Code_Site, Adresse, Code_Postal, Ville and Pays are declared
 * non-null strings. IDFParent, the status, type and audit fields, SiteCountryCode and SiteTimeZone
 * are nullable.
 */
using System;

namespace LorsaRo.Models.TableModels;


public class T_SiteDataModel
{
    public int IDSite { get; set; }

    public int IDFCompte { get; set; }

    public string Libelle { get; set; } = null!;

    public string Code_Site { get; set; }  = null!;

    public string Adresse { get; set; }  = null!;

    public string Code_Postal { get; set; } = null!;

    public string Ville { get; set; }  = null!;

    public string Pays { get; set; }  = null!;

    public string? Infos { get; set; }

    public string? ScrollText { get; set; }  = null!;

    public string? Autres_Infos { get; set; } = null!;

    public int? Statut_Site { get; set; }

    public int? Type_Site { get; set; }

    public DateTime? Date_Creation { get; set; }

    public DateTime? Date_Modification { get; set; }

    public string? Auteur { get; set; }

    public int? IDFParent { get; set; }

    public string? _Permalink { get; set; }

    public string? SiteCountryCode { get; set; }

    /// <summary>
    /// A nullable string, so code that converts times must handle a site with no time zone.
    /// </summary>
    public string? SiteTimeZone { get; set; }
}
