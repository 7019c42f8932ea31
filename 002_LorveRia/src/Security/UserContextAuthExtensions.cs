/*
 * Role checks: IsAdmin users may edit configuration and any site; IsChefDeCentre users may edit
 * configuration but only their IDFSite.
 */
namespace LorveRia.Security;

public static class UserContextAuthExtensions
{
    public static bool IsConfigEditor(this IUserContext user)
        => user.IsAdmin || user.IsChefDeCentre;

    public static bool CanModifySite(this IUserContext user, int? siteId)
        => user.IsAdmin || (user.IsChefDeCentre && siteId == user.IDFSite);
}
