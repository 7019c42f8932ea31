/*
 * Holds one pivoted row: a Libelle followed by twenty-four nullable integer columns named _00 to
 * _23. C# identifiers cannot begin with a digit, so each property carries a leading underscore. A
 * System.ComponentModel DescriptionAttribute keeps the bare two-digit label. Code that builds
 * headers or matches columns by name can read that attribute instead of trimming the underscore.
 */
using System;
using System.ComponentModel;

namespace LorsaRo.Models.QueryResults
{
    public class StatUsagerHeureCreusesPleinesParSite_PivotResult
    {
        /// <summary>
        /// The Description equals the property name here, so code driven by the attribute handles
        /// this column the same way as the numbered ones.
        /// </summary>
        [Description("Libelle")]
        public string Libelle { get; set; }
        /// <summary>
        /// Every numbered column may be null, and a consumer must keep that apart from a real 0.
        /// </summary>
        [Description("00")]
        public Nullable<int> _00 { get; set; }
        [Description("01")]
        public Nullable<int> _01 { get; set; }
        [Description("02")]
        public Nullable<int> _02 { get; set; }
        [Description("03")]
        public Nullable<int> _03 { get; set; }
        [Description("04")]
        public Nullable<int> _04 { get; set; }
        [Description("05")]
        public Nullable<int> _05 { get; set; }
        [Description("06")]
        public Nullable<int> _06 { get; set; }
        [Description("07")]
        public Nullable<int> _07 { get; set; }
        [Description("08")]
        public Nullable<int> _08 { get; set; }
        [Description("09")]
        public Nullable<int> _09 { get; set; }
        [Description("10")]
        public Nullable<int> _10 { get; set; }
        [Description("11")]
        public Nullable<int> _11 { get; set; }
        [Description("12")]
        public Nullable<int> _12 { get; set; }
        [Description("13")]
        public Nullable<int> _13 { get; set; }
        [Description("14")]
        public Nullable<int> _14 { get; set; }
        [Description("15")]
        public Nullable<int> _15 { get; set; }
        [Description("16")]
        public Nullable<int> _16 { get; set; }
        [Description("17")]
        public Nullable<int> _17 { get; set; }
        [Description("18")]
        public Nullable<int> _18 { get; set; }
        [Description("19")]
        public Nullable<int> _19 { get; set; }
        [Description("20")]
        public Nullable<int> _20 { get; set; }
        [Description("21")]
        public Nullable<int> _21 { get; set; }
        [Description("22")]
        public Nullable<int> _22 { get; set; }
        [Description("23")]
        public Nullable<int> _23 { get; set; }
        
    }

}
