/*
 * Period steps for logs, numbered 0 to 2: Daily, WeekLy, Monthly.
 */
namespace LorsaRo.Enums.Log
{
    public enum LogStep
    {
        Daily = 0,
        WeekLy = 1,
        Monthly = 2
    }
}
