/*
 * Guichet state: Closed, Busy or Available, numbered 0 to 2.
 */
namespace LorsaRo.Enums.Guichet
{
    public enum GuichetState
    {
        Closed,
        Busy,
        Available
    }
}
