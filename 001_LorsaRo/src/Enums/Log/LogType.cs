/*
 * Log kind codes; Printer uses -1, apart from the positive others.
 */
namespace LorsaRo.Enums.Log
{
    public enum LogType
    {
        Connexions = 49,
        LectureMedia = 50,
        Ecran = 83,
        Printer = -1,
    }
}
