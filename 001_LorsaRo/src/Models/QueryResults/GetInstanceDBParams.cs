/*
 * Carries one parameter entry: its id, name, group and value, plus descriptive and audit fields.
 * Valeur is a string whatever TypeParam says, and this class converts nothing.
 */
namespace LorsaRo.Models.QueryResults
{
    public class GetInstanceDBParams
    {
        public int IDAppParams { get; set; }
        public string? Nom { get; set; }
        public int ParamGroup { get; set; }
        public string? Valeur { get; set; }
        public string? Valeurs_Possibles { get; set; }
        public string? TypeParam { get; set; }
        public string? Commentaires { get; set; }
        /// <summary>
        /// Defaults to false, so an entry built without setting it reads as not public.
        /// </summary>
        public bool IsPublic { get; set; }
        /// <summary>
        /// Nullable, unlike ParamGroup and StatutParam, so an entry can exist with no IDFCompte.
        /// </summary>
        public int? IDFCompte { get; set; }
        public string? Properties { get; set; }
        public string? PrivateComments { get; set; }
        public int StatutParam { get; set; }
        public string? Auteur { get; set; }
        public DateTime? LastUpdate { get; set; }
    }
}
