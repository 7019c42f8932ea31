/*
 * Holds one process-wide connection string that only WebAppSettings itself can assign.
 */
namespace LorsaRo
{
    public class WebAppSettings
    {
        public static string ConnectionString { get; private set; }
    }
}
