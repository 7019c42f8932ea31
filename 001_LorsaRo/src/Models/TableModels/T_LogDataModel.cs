/*
 * Log row for a device and a site with start and end times, error text, exchange source and
 * account, properties, file played, type, status and update date.
 */
using System;

namespace LorsaRo.Models.TableModels
{
    public class T_LogDataModel
    {
        public long IDLog { get; set; }
        public int? IDFDevice { get; set; }
        public int? IDFSite { get; set; }
        public DateTime? LogStartTime { get; set; }
        public DateTime? LogEndTime { get; set; }
        public string Error { get; set; }
        public string ExchangeFrom { get; set; }
        public int? ExchangeIDCompte { get; set; }
        public string Properties { get; set; }
        public string FilePlayed { get; set; }
        public int? Type_Log { get; set; }
        public int? Statut_Log { get; set; }
        public DateTime? Date_MAJ { get; set; }
        /// <summary>
        /// IDItemPlayed is an int stored beside the string Table_ItemPlayed, and both may be null.
        /// </summary>
        public int? IDItemPlayed { get; set; }
        public string Table_ItemPlayed { get; set; }
    }
}
