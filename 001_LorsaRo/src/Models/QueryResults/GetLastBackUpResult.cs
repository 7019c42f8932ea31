/*
 * Reports one backup entry; backup_finish_date and device_type are non-nullable, so an unset
 * instance shows DateTime.MinValue and 0.
 */
namespace LorsaRo.Models.QueryResults
{
    public class GetLastBackUpResult
    {
        public string? database_name { get; set; }
        public DateTime backup_finish_date { get; set; }
        public string? physical_device_name { get; set; }
        public int device_type { get; set; }
    }
}
