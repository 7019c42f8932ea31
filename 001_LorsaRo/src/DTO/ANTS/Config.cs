using System;
using System.Collections.Generic;

namespace LorsaRo.DTO.ANTS
{
    /// <summary>
    /// Settings for the identity-appointment booking integration.
    /// </summary>
    public class Config
    {
        public Int32 account { get; set; }
        /// <summary>
        /// ID de la tache CNI pour les titres d'identité
        /// </summary>
        public Int32 taskID_CNI { get; set; }
        /// <summary>
        /// ID de la tache Passeport pour les titres d'identité
        /// </summary>
        public Int32 taskID_PASSPORT { get; set; }
        public String serverId { get; set; }
        public String tokenId { get; set; }
        /// <summary>
        /// Second token, kept separate from tokenId.
        /// </summary>
        public String tokenIdBrataVex { get; set; }
        public String antsServerUrl { get; set; }
        public bool applicationIdRequired { get; set; }

        /// <summary>
        /// Start times kept as plain strings.
        /// </summary>
        public List<String> allowedStartTime { get; set; }

        /// <summary>
        /// Meeting points managed by this account.
        /// </summary>
        public List<ManagedMeetingPoints> siteList { get; set; }

    }
}
