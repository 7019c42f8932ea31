/*
 * Summarises a database's last full backup, with its size in MB held as a nullable decimal.
 */
using System.ComponentModel;

namespace LorsaRo.Models.QueryResults
{
    public class GetLatestDBBackupHistoResult
    {
        public string? Database { get; set; }
        public decimal? BackupSizeMB { get; set; }
        /// <summary>
        /// The Description attribute supplies this label to code that reads attributes through
        /// reflection or TypeDescriptor, and the property name stays unchanged.
        /// </summary>
        [Description("Last Full DB Backup Date")]
        public DateTime? Last_Full_DB_Backup_Date { get; set; }
        [Description("Backup File Location")]
        public string? Backup_File_Location { get; set; }
    }
}
