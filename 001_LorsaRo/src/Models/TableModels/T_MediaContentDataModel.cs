/*
 * Holds one media content row as settable properties. Strings without ? are initialised with
 * null!, which silences the compiler, but they hold null until assigned. The ? strings and the
 * nullable numbers mark values that can be absent.
 */
using System;

namespace LorsaRo.Models.TableModels;


public class T_MediaContentDataModel
{
    public int IDMediaContent { get; set; }

    public int? IDFMediaContent { get; set; }

    public int? IDFCompte { get; set; }

    public int? IDFCategorieContent { get; set; }

    public string PathContent { get; set; } = null!;

    public string TitleContent { get; set; } = null!;

    public string? TextContent { get; set; }

    public int? DefaultDuree { get; set; }

    /// <summary>
    /// Declared short? rather than int, so values must fit in 16 bits; Ordering has the same limit.
    /// </summary>
    public short? DefaultVolume { get; set; }

    public string Properties { get; set; } = null!;

    public string Comments { get; set; } = null!;

    public string MediaType { get; set; } = null!;

    public string LNG { get; set; } = null!;

    public int? TypeContent { get; set; }

    public int? StatutContent { get; set; }

    public string? Auteur_MAJ { get; set; }

    public DateTime? Date_MAJ { get; set; }

    public int? MediaLength { get; set; }

    public int? MediaExchangeStatus { get; set; }

    public short? Ordering { get; set; }
}
