/*
 * Exchange status codes 90 to 93, plus Ended at 98.
 */
namespace LorsaRo.Enums.Exchange
{
    public enum ExchangeStatus
    {
        Accepted =90,
        Refused =91,
        Stopped =92,
        Pending =93,
        Ended=98
    }
}
