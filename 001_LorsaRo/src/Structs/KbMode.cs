/*
 * Names four mode strings, each identical to its constant's name and case.
 */
namespace LorsaRo.Structs
{
    public struct KbMode
    {
        public const string Web = "Web";
        public const string Num = "Num";
        public const string Phone = "Phone";
        public const string Reg = "Reg";
    }
}
