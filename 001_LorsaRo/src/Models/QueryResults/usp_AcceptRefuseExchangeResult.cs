/*
 * Holds two strings, result and IDS, and nothing else.
 */
namespace LorsaRo.Models.QueryResults
{
    public class usp_AcceptRefuseExchangeResult
    {
        public string result { get; set; }
        public string IDS { get; set; }
        
    }

}
