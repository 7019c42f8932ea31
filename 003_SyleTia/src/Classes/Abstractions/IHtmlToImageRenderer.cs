using System.Threading;
using System.Threading.Tasks;

namespace SyleTia.Classes.Abstractions
{
    /// <summary>
    /// Rendu local d'une page HTML (ticket) en image PNG à la largeur d'impression.
    /// </summary>
    public interface IHtmlToImageRenderer
    {
        /// <summary>
        /// Rend la page <paramref name="url"/> en PNG large de <paramref name="targetWidthDots"/> points ;
        /// null si le rendu échoue.
        /// </summary>
        Task<byte[]> RenderUrlToPngAsync(string url, int targetWidthDots, CancellationToken ct = default);
    }
}
