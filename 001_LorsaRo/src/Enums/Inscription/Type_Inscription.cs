/*
 * Inscription kinds RDV 1, Borne 2, VTicket 4, each a power of two.
 */
namespace LorsaRo.Enums.Inscription
{
    public enum Type_Inscription
    {
        RDV = 1,
        Borne = 2,
        VTicket = 4,
    }
}
