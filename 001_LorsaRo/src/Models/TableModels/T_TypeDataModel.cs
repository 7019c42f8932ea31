/*
 * Same shape as T_StatutDataModel: IDTypeParent and SpecificIDFCompte are nullable, and the three
 * strings are declared non-null.
 */
namespace LorsaRo.Models.TableModels;

public class T_TypeDataModel
{
    public int IDType { get; set; }
    public int? IDTypeParent { get; set; }
    public string Libelle { get; set; } = null!;
    public string Lng { get; set; } = null!;
    public string Table_liee { get; set; } = null!;
    public int? SpecificIDFCompte { get; set; }
}
