/*
 * Site status codes with explicit values: Active 3, Inactive 4.
 */
namespace LorsaRo.Enums.Site
{
    public enum SiteStatus
    {
        Active = 3,
        Inactive = 4,
    }
}
