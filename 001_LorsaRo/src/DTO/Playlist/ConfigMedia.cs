namespace LorsaRo.DTO.Playlist
{
    /// <summary>
    /// Classe utilisée pour retourner l'état des médias de la playlist.
    /// </summary>
    public class ConfigMedia
    {
        public string id { get; set; }
        public string belvarioScaling { get; set; }

        public string title { get; set; }
        public string desc { get; set; }
        public string annotation { get; set; }
        public double width { get; set; }
        public double height { get; set; }
        public string poster { get; set; }
        public double duration { get; set; }
        public string imageScaling { get; set; }  //pour le scaling image.
        public string videoScaling { get; set; }  //pour le scaling des vidéos.
        public double volume { get; set; }
        /// <summary>
        /// Short, so positions above 32767 do not fit.
        /// </summary>
        public short ordering { get; set; }
    }
}
