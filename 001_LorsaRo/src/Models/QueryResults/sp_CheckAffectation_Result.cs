/*
 * Holds two integer ids, IDAgent and IDAffectation, and a SessionID string.
 */
namespace LorsaRo.Models.QueryResults
{
    public class sp_CheckAffectation_Result
    {
        public int IDAgent { get; set; }
        public int IDAffectation { get; set; }
        public string SessionID { get; set; }
        
    }

}
