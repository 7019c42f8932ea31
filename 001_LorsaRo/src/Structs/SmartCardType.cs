/*
 * Gives three lowercase card-type strings, including none as an explicit value.
 */
namespace LorsaRo.Structs
{
    public struct SmartCardType
    {
        public const string CardTypeVitale = "vitale";
        public const string CardTypeEid = "eid";
        public const string CardTypeNone = "none";
    }
}
