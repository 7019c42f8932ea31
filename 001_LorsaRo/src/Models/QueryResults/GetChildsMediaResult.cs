namespace LorsaRo.Models.QueryResults
{
    /// <summary>
    /// Résultat de la requête rqt_GetChildsForParentMedia (CTE récursive média).
    /// </summary>
    public class GetChildsMediaResult
    {
        /// <summary>
        /// Node of the recursive walk; hierarchy_level is its depth and path_elem its path.
        /// </summary>
        public int IDSegmentContent { get; set; }
        public string TitleSegmentContent { get; set; }
        public int? IDFParentSegmentContent { get; set; }
        public int hierarchy_level { get; set; }
        public string path_elem { get; set; }
        public string LNG { get; set; }
        public string Libelle { get; set; }
    }
}
