/*
 * Tache status codes: Default 11, Inactive 12, Priority 25, Disabilities 58.
 */
namespace LorsaRo.Enums.Tache
{
    public enum Statut_Tache
    {
        Default = 11,
        Inactive = 12,
        Priority = 25,
        Disabilities = 58,
    }
}
