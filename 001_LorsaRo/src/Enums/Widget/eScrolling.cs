/*
 * Scrolling setting: Auto 0, Yes 1, No 2, set explicitly.
 */
namespace LorsaRo.Enums.Widget
{
    public enum eScrolling
    {
        Auto = 0,
        Yes = 1,
        No = 2,
    }
}
