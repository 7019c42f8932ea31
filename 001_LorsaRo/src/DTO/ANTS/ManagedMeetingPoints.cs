namespace LorsaRo.DTO.ANTS
{
    /// <summary>
    /// Meeting point published to the booking service.
    /// </summary>
    public class ManagedMeetingPoints
    {
        public string id { get; set; }

        public string name { get; set; }

        /// <summary>
        /// Coordinates in decimal degrees.
        /// </summary>
        public double longitude { get; set; }

        public double latitude { get; set; }

        /// <summary>
        /// en prod ANTS : public_entry_address, zip_code, city_name, contact_email
        /// </summary>
        public string public_entry_address { get; set; }

        /// <summary>
        /// Kept as a string, so leading zeros are preserved.
        /// </summary>
        public string zip_code { get; set; }

        public string city_name { get; set; }

        /// <summary>
        /// Optional public web site of the meeting point.
        /// </summary>
        public string website { get; set; }

        // URL public de la page logo de la commune, à passer à l'iframe
        // ANTS en parametre ?logo_url=
        public string city_logo { get; set; }
    }
}
