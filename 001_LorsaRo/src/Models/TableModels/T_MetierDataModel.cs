/*
 * Holds one metier row; IDMetierParent is nullable, while Libelle, LNG and TypeMetier are declared
 * non-null.
 */
namespace LorsaRo.Models.TableModels;


public class T_MetierDataModel
{
    public int IDMetier { get; set; }
    public int? IDMetierParent { get; set; }
    public string Libelle { get; set; } = null!;
    public string LNG { get; set; } = null!;
    public string TypeMetier { get; set; } = null!;
}
