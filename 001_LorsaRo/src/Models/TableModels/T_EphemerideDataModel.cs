/*
 * Calendar entry giving a Saint per day and language, with day and month as text and as nullable
 * shorts, plus an optional parent id.
 */
namespace LorsaRo.Models.TableModels
{
    public class T_EphemerideDataModel
    {
        public int IDEphemeride { get; set; }
        public int? IDEphemerideParent { get; set; }
        public string Saint { get; set; }
        public string Jour { get; set; }
        public string Mois { get; set; }
        public string LNG { get; set; }
        public short? NumMois { get; set; }
        public short? NumJour { get; set; }
    }
}
