using System;
using System.Text.Json.Serialization;

namespace LorsaRo.DTO.ANTS
{
    /// <summary>
    /// Search request for time slots.
    /// </summary>
    public class RequestTimeSlots
    {
        /// <summary>
        /// Liste des IDs des ANTS MeetingPoint managés par BelvarioBorn
        /// Non nul obligatoire
        /// </summary>
        public String[] meeting_point_ids { get; set; }

        /// <summary>
        /// Debut de la période de recherche
        /// Non nul obligatoire
        /// </summary>
        public DateTime start_date { get; set; }

        /// <summary>
        /// Fin de la période de recherche
        /// Non nul obligatoire
        /// </summary>
        public DateTime end_date { get; set; }

        /// <summary>
        /// In fine le Motif("PASSPORT_DEMAND" ou "IDENTITY_CARD_DEMAND")
        /// </summary>
        public string reason { get; set; }

        /// <summary>
        /// In fine « 1 » pour les CNI, « 2 » pour les titres autres : 
        /// A valeur a ne pas passer dans le controle API, bug de la liste deroulante
        /// qui passe en or les valeur > 9. 
        /// documents_number obligatoire pour fonctionner
        /// </summary>
        public int documents_number { get; set; }
    }

}
