/*
 * Holds one agent session row with no key of its own; only IDFAgent is non-nullable.
 */
using System;

namespace LorsaRo.Models.TableModels;


public class T_SessionAgentDataModel
{
    public int IDFAgent { get; set; }

    public DateTime? StartSession { get; set; }

    public DateTime? EndSession { get; set; }

    public string? SessionID { get; set; }

    public int? Statut { get; set; }
}
