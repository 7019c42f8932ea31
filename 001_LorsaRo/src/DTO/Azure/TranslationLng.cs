/*
 * One translation language entry, with its code, names and text direction.
 */
namespace LorsaRo.DTO.Azure
{
    public class TranslationLng
    {
        /// <summary>
        /// The constructor sets every property, and its third argument fills nativeName.
        /// </summary>
        public TranslationLng(string code, string name, string natinename, string dir)
        {
            this.code = code;
            this.name = name;
            this.nativeName = natinename;
            this.dir = dir;
        }

        public string code { get; set; }

        public string name { get; set; }

        public string nativeName { get; set; }

        public string dir { get; set; }
    }
}
