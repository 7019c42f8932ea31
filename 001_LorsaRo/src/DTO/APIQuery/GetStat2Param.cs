using System;

namespace LorsaRo.DTO.APIQuery
{
    /// <summary>
    /// Pour faciliter l'appel aux requetes stockée
    /// </summary>
    public class GetStat2Param
    {
        /// <summary>
        /// Statistics parameters; task and counter lists are passed as strings.
        /// </summary>
        public Int32 IDSite { get; set; }
        public Int32 IDCompte { get; set; }
        public string ListTaches { get; set; }

        public string Lstguichet { get; set; }
        /// <summary>
        /// Base value for the real-time calculation, passed through unchanged.
        /// </summary>
        public Int32 tpsReelBaseCalcul { get; set; }
    }
}
