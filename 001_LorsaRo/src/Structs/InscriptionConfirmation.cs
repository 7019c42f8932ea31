/*
 * Provides three distinct uppercase option strings, each equal to its constant's name.
 */
namespace LorsaRo.Structs
{
    public struct InscriptionConfirmation
    {
        public const string IFNECESSARY = "IFNECESSARY";
        public const string ALWAYS = "ALWAYS";
        public const string NEVER = "NEVER";
    }
}
