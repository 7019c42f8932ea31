/*
 * Media status codes with explicit values: Active 70, Inactive 71.
 */
namespace LorsaRo.Enums.MediaContent
{
    public enum MediaStatus
    {
        Active = 70,
        Inactive = 71,
    }
}
