/*
 * Holds one table column's width, set when built and changeable later.
 */
namespace SyleTia.htmlparser;

internal class TableColumnInfo
{
    public TableColumnInfo(double dWidth)
    {
        Width = dWidth;
    }

    public double Width { get; set; } = 0.0;
}
