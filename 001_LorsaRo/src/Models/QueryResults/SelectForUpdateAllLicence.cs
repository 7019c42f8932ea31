/*
 * Holds an IDCompte with three nullable limits. DeviceNB and SiteNB are shorts, so each tops out
 * at 32767.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class SelectForUpdateAllLicence
    {
        public int IDCompte { get; set; }
        public Nullable<short> DeviceNB { get; set; }
        public Nullable<short> SiteNB { get; set; }
        public Nullable<int> StorageCapacity { get; set; }
        
    }

}
