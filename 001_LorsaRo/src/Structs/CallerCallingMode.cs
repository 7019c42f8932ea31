/*
 * Holds two lowercase mode strings, blink and popup.
 */
namespace LorsaRo.Structs
{
    public struct CallerCallingMode
    {
        public const string Blink = "blink";
        public const string PopUp = "popup";
    }
}
