/*
 * Horaire kinds as fixed codes, from opening hours (7) to player model (106); the values are not
 * contiguous.
 */
namespace LorsaRo.Enums.Horaire
{
    
    public enum HoraireType
    {
        HoraireOuverture = 7,
        HoraireRDV = 40,
        HorairDistibutionTicket = 42,
        HoraireAffichagePlayer = 45,
        HoraireInterfacePub = 75,
        HoraireExchangePlanned = 77,
        HoraireExchangetransition = 85,
        HoraireModelePlayer = 106,
    }
}
