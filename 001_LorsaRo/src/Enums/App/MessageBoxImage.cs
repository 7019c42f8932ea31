/*
 * Message box icon kinds, numbered 0 to 4 by declaration order.
 */
namespace LorsaRo.Enums.App
{
    public enum MessageBoxImage
    {
        Warning,
        Question,
        Information,
        Error,
        None
    } 
}
