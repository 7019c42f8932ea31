/*
 * Bundles the inputs of one registration insert: where it goes, who is registering and from which
 * device, plus free-form extra data.
 */
namespace LorsaRo.DTO.APIQuery
{
    public class CallInsertInscriptionParam
    {
        public int idTache { get; set; }

        public int idSite { get; set; }

        public string device { get; set; }

        public string ip { get; set; }

        public string UserLNG { get; set; }

        public string addprop { get; set; }

        public string Nom { get; set; }
        public string Prenom { get; set; }
        public string RefExterne { get; set; }

        public string DataToParseIfNeeded { get; set; }
    }
}
