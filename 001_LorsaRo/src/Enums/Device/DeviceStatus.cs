/*
 * Device status codes with explicit numbers: Active 62, Inactive 63.
 */
namespace LorsaRo.Enums.Device
{
    public enum DeviceStatus
    {
        Active = 62,
        Inactive = 63,
    }
}
