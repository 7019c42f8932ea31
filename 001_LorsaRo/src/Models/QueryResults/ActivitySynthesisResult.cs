/*
 * Holds an activity synthesis split into two sides, A and B. ActivitySynthesisKpi gives the
 * headline figures for each side, and the guichet and service rows put both sides on one line.
 * Time buckets are kept as two separate lists, and tache redirections come as two lists of
 * source-to-target pairs. On every row the A counts are plain ints, while the B counts and all
 * averages are nullable. The B side can therefore be absent, and an average can be missing even
 * when A is filled. ActivitySynthesisResult only groups these parts and computes nothing itself.
 */
namespace LorsaRo.Models.QueryResults
{
    public class ActivitySynthesisKpi
    {
        public int NbAppels { get; set; }
        public int NbServis { get; set; }
        public int NbAbandon { get; set; }
        public decimal TauxAbandonPct { get; set; }
        /// <summary>
        /// Nullable, unlike the counts above, so an average can be missing on a side that still has
        /// counts; handle null before formatting or comparing.
        /// </summary>
        public decimal? AttenteMoySec { get; set; }
        public decimal? EntretienMoySec { get; set; }
    }

    public class ActivitySynthesisGuichetRow
    {
        public int IDFGuichet { get; set; }
        public string CodeGuichet { get; set; }
        public string LibGuichet { get; set; }
        public int NbAppelsA { get; set; }
        public int NbAbandonA { get; set; }
        public decimal? AttenteMoySecA { get; set; }
        public decimal? EntretienMoySecA { get; set; }
        /// <summary>
        /// These B fields are nullable while the A fields above are not, so a guichet can carry A
        /// figures with no B counterpart.
        /// </summary>
        public int? NbAppelsB { get; set; }
        public int? NbAbandonB { get; set; }
        public decimal? AttenteMoySecB { get; set; }
        public decimal? EntretienMoySecB { get; set; }
    }

    public class ActivitySynthesisServiceRow
    {
        public int IDFTache { get; set; }
        public string CodeTache { get; set; }
        public string LibTache { get; set; }
        public int NbAppelsA { get; set; }
        public int NbAbandonA { get; set; }
        public decimal? AttenteMoySecA { get; set; }
        public decimal? EntretienMoySecA { get; set; }
        public int? NbAppelsB { get; set; }
        public int? NbAbandonB { get; set; }
        public decimal? AttenteMoySecB { get; set; }
        public decimal? EntretienMoySecB { get; set; }
    }

    public class ActivitySynthesisBucketRow
    {
        public System.DateTime BucketDate { get; set; }
        public string BucketLabel { get; set; }
        public int NbAppels { get; set; }
        public decimal? AttenteMoySec { get; set; }
    }

    public class ActivitySynthesisRedirectionRow
    {
        public int IDFTacheSource { get; set; }
        public string CodeTacheSource { get; set; }
        public string LibTacheSource { get; set; }
        public int IDFTacheCible { get; set; }
        public string CodeTacheCible { get; set; }
        public string LibTacheCible { get; set; }
        /// <summary>
        /// NbA is a plain int, while NbB is nullable, which matches the A/B split of the other row
        /// types.
        /// </summary>
        public int NbA { get; set; }
        public int? NbB { get; set; }
    }

    public class ActivitySynthesisResult
    {
        public ActivitySynthesisKpi KpiA { get; set; }
        public ActivitySynthesisKpi KpiB { get; set; }
        public System.Collections.Generic.IList<ActivitySynthesisGuichetRow> Guichets { get; set; }
        public System.Collections.Generic.IList<ActivitySynthesisServiceRow> Services { get; set; }
        public System.Collections.Generic.IList<ActivitySynthesisBucketRow> BucketsA { get; set; }
        public System.Collections.Generic.IList<ActivitySynthesisBucketRow> BucketsB { get; set; }
        public System.Collections.Generic.IList<ActivitySynthesisRedirectionRow> RedirectionsErreur { get; set; }
        public System.Collections.Generic.IList<ActivitySynthesisRedirectionRow> RedirectionsParcours { get; set; }
    }
}
