namespace LorsaRo.DTO.APIQuery
{
    /// <summary>
    /// Screenshot upload: raw file bytes with a name and an account.
    /// </summary>
    public class UploadScreenShotParam
    {
        /// <summary>
        /// Raw file content; it may be large.
        /// </summary>
        public byte[] f { get; set; }

        public int idcompte { get; set; }

        public string fileName { get; set; }

        /// <summary>
        /// Correspond au path du device à créer si besoin
        /// </summary>
        public string options { get; set; }
    }
}
