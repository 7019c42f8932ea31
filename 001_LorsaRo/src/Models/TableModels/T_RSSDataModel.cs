/*
 * Holds one RSS row; only IDrss and LNG are non-nullable, and every other field may be null.
 */
namespace LorsaRo.Models.TableModels;

public class T_RSSDataModel
{
    public int IDrss { get; set; }

    public string? Title { get; set; }

    public string? Categorie { get; set; }

    public string? Url { get; set; }

    public int? IDFCompte { get; set; }

    public string LNG { get; set; } = null!;
}
