/*
 * Holds one statut row; IDStatutParent and SpecificIDFCompte are nullable, and the three strings
 * are declared non-null.
 */
namespace LorsaRo.Models.TableModels;

public class T_StatutDataModel
{
    public int IDStatut { get; set; }
    public int? IDStatutParent { get; set; }
    public string Libelle { get; set; } = null!;
    public string Lng { get; set; } = null!;
    public string Table_liee { get; set; } = null!;
    public int? SpecificIDFCompte { get; set; }
}
