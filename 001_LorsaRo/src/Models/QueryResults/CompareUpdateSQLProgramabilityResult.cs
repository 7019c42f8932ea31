/*
 * Carries one row of rqt_CompareUpdateSQLProgramability: an object's name, type, type_desc and
 * Definition text, all as strings.
 */
namespace LorsaRo.Models.QueryResults
{
    /// <summary>
    /// Résultat de rqt_CompareUpdateSQLProgramability.
    /// </summary>
    public class CompareUpdateSQLProgramabilityResult
    {
        public string name { get; set; }
        public string type { get; set; }
        public string type_desc { get; set; }
        public string Definition { get; set; }
    }
}
