/*
 * Holds one segment content row. IDFParentSegmentContent is nullable, so a row can have no parent.
 * TitleSegmentContent, Properties and LNG are declared non-null, and the remaining fields may be
 * absent.
 */
using System;

namespace LorsaRo.Models.TableModels;

public class T_SegmentContentDataModel
{
    public int IDSegmentContent { get; set; }

    public int? IDFCompte { get; set; }

    public int? IDFParentSegmentContent { get; set; }

    public string TitleSegmentContent { get; set; } = null!;

    public bool? IsPL { get; set; }

    public string? Comments { get; set; }

    public string Properties { get; set; } = null!;

    public int? TypeSegmentContent { get; set; }

    public int? StatutSegmentContent { get; set; }

    public DateTime? Date_MAJ { get; set; }

    public string? Auteur_MAJ { get; set; }

    public string LNG { get; set; } = null!;
}
