/*
 * Site type codes; the only value, 39, marks a group site.
 */
namespace LorsaRo.Enums.Site
{
    public enum Type_Site
    {
        cstTypeSiteIsGroupe = 39,
    }
}
