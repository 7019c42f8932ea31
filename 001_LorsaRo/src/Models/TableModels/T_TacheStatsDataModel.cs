/*
 * Holds one tache statistic row. DelayInSecTraitement and DtCalcul are non-nullable.
 * DelayInSecVenu, EchantillonCount, TopEchantillon, MinDat and TotalSec are nullable and may be
 * missing on any row.
 */
using System;

namespace LorsaRo.Models.TableModels;


public class T_TacheStatsDataModel
{
    public int IDStatTask { get; set; }

    public int IDFCompte { get; set; }

    public int IDFTache { get; set; }

    public int? IDFSite { get; set; }

    public int? DelayInSecVenu { get; set; }

    public int DelayInSecTraitement { get; set; }

    public int? EchantillonCount { get; set; }

    public int? Type { get; set; }

    public DateTime DtCalcul { get; set; }

    public string? Info { get; set; }

    public int? TopEchantillon { get; set; }

    public DateTime? MinDat { get; set; }
    public int? TotalSec { get; set; }
}
