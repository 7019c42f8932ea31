/*
 * Links a task to an optional affectation and an optional inscription, with type, status, a data
 * string and an optional parent inscription id.
 */
namespace LorsaRo.Models.TableModels
{
    public class T_LienTacheDataModel
    {
        public int IDLienTache { get; set; }
        public int IDFTache { get; set; }
        public int? IDFAffectation { get; set; }
        public long? IDFInscription { get; set; }
        public int? TypeLienTache { get; set; }
        public int? StatutLienTache { get; set; }
        public string LienTacheData { get; set; }
        public long? IDFInscriptionParent { get; set; }
    }
}
