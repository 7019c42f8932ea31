/*
 * Media type codes with explicit values: Remplir 55, AspectRatio 56.
 */
namespace LorsaRo.Enums.MediaContent
{
    public enum MediaType
    {
        Remplir = 55,
        AspectRatio = 56
    }
}
