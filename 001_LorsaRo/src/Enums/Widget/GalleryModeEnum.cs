/*
 * Gallery mode: None 0, Yes 1, YesAllDoc 2, set explicitly.
 */
namespace LorsaRo.Enums.Widget
{
    public enum GalleryModeEnum
    {
        None = 0,
        Yes = 1,
        YesAllDoc = 2
    }
}
