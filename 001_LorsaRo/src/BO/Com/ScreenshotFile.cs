/*
 * Describes one screenshot file: an Immat value, its relative path, file name and capture date and
 * time.
 */
namespace LorsaRo.BO.Com
{
    public class ScreenshotFile
    {
        public ScreenshotFile()
        {
        }
        public string Immat { get; set; }
        public string RelPath { get; set; }
        public string FileName { get; set; }
        public DateTime DateTimeScreenShot { get; set; }
    }
}
