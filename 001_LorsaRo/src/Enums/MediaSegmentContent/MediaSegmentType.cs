/*
 * Segment content kinds, codes 59 to 62, plus 87 and 89.
 */
namespace LorsaRo.Enums.MediaSegmentContent
{
    public enum MediaSegmentType
    {
        Image = 59,
        Video = 60,
        Web = 61,
        Document = 62,
        ImageHorsMedia = 87,
        Chart = 89
    }
}
