using System;

namespace LorsaRo.DTO.Server
{
    /// <summary>
    /// Describes an image served by the server, or its absence.
    /// </summary>
    public class ServerImageFileInfo
    {
        /// <summary>
        /// Full relative URL of image : http://localhost/myimage.jpg
        /// </summary>
        public string ImageUrl { get; set; }
        /// <summary>
        /// Content of the image file, in full size
        /// </summary>
        public Byte[] FullSizeImgbase64 { get; set; }
        /// <summary>
        /// True if no image is available
        /// </summary>
        public bool NoImageIsAvailable { get; set; }
        /// <summary>
        /// Media type to send with FullSizeImgbase64.
        /// </summary>
        public string ContentType { get; set; }
        /// <summary>
        /// Date of last modification of the file
        /// </summary>
        public DateTime LastFileModifUTC { get; set; }
    }
}
