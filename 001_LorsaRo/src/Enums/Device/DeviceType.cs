/*
 * Device kind codes with explicit values: Screen 47, Kiosk 11, Izybuttons 12.
 */
namespace LorsaRo.Enums.Device
{
    public enum DeviceType
    {
        Screen = 47,
        Kiosk = 11,
        Izybuttons = 12,
    }
}
