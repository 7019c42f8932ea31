/*
 * Segment content status codes with explicit values: Active 74, Inactive 75.
 */
namespace LorsaRo.Enums.MediaSegmentContent
{
    public enum SegmentContentStatus
    {
        Active = 74,
        Inactive = 75
    }
}
