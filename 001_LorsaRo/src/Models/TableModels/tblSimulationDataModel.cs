/*
 * Simulation row with guichet, inscription, site, task and agent ids, reception start and end,
 * ticket number, a task list string, status and durationSec.
 */
using System;

namespace LorsaRo.Models.TableModels
{
    public class tblSimulationDataModel
    {
        /// <summary>
        /// Every property, including indexrowSimul, is nullable.
        /// </summary>
        public int? indexrowSimul { get; set; }
        public int? IDGuichet { get; set; }
        public int? IDInscription { get; set; }
        public int? IDFSite { get; set; }
        public int? IDFTache { get; set; }
        public int? IDFAgent { get; set; }
        public DateTime? Date_Reception_Agent { get; set; }
        public DateTime? DateFinRecption { get; set; }
        public string NumTicket { get; set; }
        public string ListTaches { get; set; }
        public int? StatusInscription { get; set; }
        public int? durationSec { get; set; }
    }
}
