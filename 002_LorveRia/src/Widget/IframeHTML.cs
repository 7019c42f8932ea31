using LorveRia.Tools;
using System;
using System.Globalization;

namespace LorveRia.Widget;

public static class IframeHTML
{
    #region Fields

    /// <summary>
    /// Both constants are stripped back out by exact string Replace in IFrameCodeBuilder, so any
    /// edit here must keep them identical to what GetIframeHTML emits.
    /// </summary>
    public const string Starterifr = "<html><head><meta charset=\"utf-8\" /><meta http-equiv=\"X-UA-Compatible\" content=\"IE=edge\"/></head><body style=\"overflow-x:hidden;overflow-y:hidden;margin:0;padding:0;\" >";
    public const string Enderifr = "</body></html>";

    #endregion Fields

    #region Methods

    /// <summary>
    /// Get Iframe HTML
    /// </summary>
	/// <param name="containerWidth">container Width</param>
	/// <param name="containerHeight">container Height</param>
	/// <param name="OffsetY">container Offset Y</param>
	/// <param name="OffsetX">container Offset X</param>
	/// <param name="url">URI to web site to print in container</param>
	/// <param name="useOffSet">True if use offset</param>
	/// <returns>HTML String of offset layer</returns> 
	public static string GetIframeHTML(double containerWidth, double containerHeight, double OffsetY, double OffsetX, string url, bool useOffSet, string scrolling = "no")
    {
        var intf = Starterifr;

        // With offset, a fixed 1280x1280 iframe sits absolutely inside a clipping div of the
        // container size, so only the window starting at (top, left) shows.
        if (useOffSet)
        {
            intf += String.Format("<div style=\"overflow:hidden;margin:0;padding:0;position:relative;width:{0}px;height:{1}px;\">", containerWidth.ToString(CultureInfo.InvariantCulture), containerHeight.ToString(CultureInfo.InvariantCulture));
            // Numbers go through InvariantCulture so a comma decimal separator never ends up in
            // the CSS; url and scrolling are inserted unencoded.
            intf += String.Format("<iframe name=\"iframe_name\" frameborder=\"0\" scrolling=\"{3}\" src=\"{0}\" style=\"top:{1}px;left:{2}px;width:1280px;height:1280px;position:absolute;overflow:hidden;\">", url, OffsetY.ToString(CultureInfo.InvariantCulture), OffsetX.ToString(CultureInfo.InvariantCulture), scrolling);
            intf += "</iframe></div>";
        }
        else
        {
            intf += String.Format("<iframe name=\"iframe_name\" frameborder=\"0\" scrolling=\"{3}\" src=\"{0}\" style=\"width:{1}px;height:{2}px;overflow:hidden;\">", url, containerWidth.ToString(CultureInfo.InvariantCulture), containerHeight.ToString(CultureInfo.InvariantCulture), scrolling);
            intf += "</iframe>";
        }

        intf += Enderifr;

        return intf;
    }


    /// <summary>
    /// iframe code to document
    /// </summary>
    /// <param name="OffsetX">Offset X</param>
    /// <param name="OffsetY">Offset Y</param>
    /// <param name="Src">Web uri</param>
    /// <returns>content text</returns>
    public static string IFrameCodeBuilder(Int32 OffsetX, Int32 OffsetY, int Width, int Height, String Src, String Scrolling)
    {
        // attention if OffsetX=-999 and OffsetY=-999 no offset

        if (OffsetX==-999 && OffsetY == -999 )
        {
            // -999 for both offsets is the sentinel for "no offset"; a single -999 still takes the
            // offset path.
            return GetIframeHTML(Width, Height, OffsetY, OffsetX, Src, false,Scrolling).Replace(Starterifr, String.Empty).Replace(Enderifr, String.Empty);
        }

        // make a copy 
        double Y = OffsetY * -1;
        // Offsets are negated because CSS top/left move the page the other way: OffsetX=200 gives
        // left:-200px, showing the page from x=200 onward.
        double X = OffsetX * -1;

        //attention les valeurs ont besoin d'etres invertis pour que le sense soit juste
        return GetIframeHTML(Width, Height, Y, X, Src, true, Scrolling).Replace(Starterifr, String.Empty).Replace(Enderifr, String.Empty);
    }

    #endregion Methods
}
