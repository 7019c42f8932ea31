/*
 * Log status codes with explicit values: Active 66, Inactive 67.
 */
namespace LorsaRo.Enums.Log
{
    public enum LogStatus
    {
        Active = 66,
        Inactive = 67,
    }
}
