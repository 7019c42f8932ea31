namespace LorsaRo.Models.QueryResults
{
    /// <summary>
    /// Résultat de la requête rqt_GetDeviceProp.
    /// </summary>
    public class GetDevicePropResult
    {
        /// <summary>
        /// Raw device and site property text, parsed by the caller.
        /// </summary>
        public string DeviceProperties { get; set; }
        public string SiteInfos { get; set; }
        public int IDFCompte { get; set; }
    }
}
