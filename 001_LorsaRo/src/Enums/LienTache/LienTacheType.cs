/*
 * LienTache kinds with explicit codes 17 to 20, one per link type.
 */
namespace LorsaRo.Enums.LienTache
{
    public enum LienTacheType
    {
        Redirection = 17,
        NouvelleOperation = 18,
        NouvelleOperationPourSoi = 19, // user connecté
        AffectationSecondaire = 20,
    }
}
