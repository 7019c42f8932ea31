/*
 * Exchange kinds with explicit codes: FreeBerry 79, MoneyBerry 81.
 */
namespace LorsaRo.Enums.Exchange
{
    public enum ExchangeType
    {
        FreeBerry = 79,
        MoneyBerry = 81,
    }
}
