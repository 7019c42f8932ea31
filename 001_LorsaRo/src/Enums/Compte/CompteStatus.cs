/*
 * Account status codes with explicit numbers: Active 1, Inactive 2.
 */
namespace LorsaRo.Enums.Compte
{
    public enum CompteStatus
    {
        Active = 1,
        Inactive = 2,
    }
}
