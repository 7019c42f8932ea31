/*
 * Builds markup and paths for embedding Flash content. GetflashHTML wraps a single object element
 * in a complete HTML page with no margins, sized to its container. MakeRelative turns an absolute
 * path into one relative to a reference location. The two methods share no state.
 */
using LorveRia.Tools;
using System;
using System.Globalization;

namespace LorveRia.Widget;

public static class IflashHTML
{
    #region Methods

    public static String GetflashHTML(double containerWidth, double containerHeight, string fullpathfile)
    {
        var mine = UseFullItems.MimeTypeSwf;
        var header = "<html><head><title>" + fullpathfile + "</title><meta charset=\"utf-8\"/><meta http-equiv=\"X-UA-Compatible\" content=\"IE=edge\"/></head><body style=\"margin:0;padding:0;overflow-x:hidden;overflow-y:hidden;\">";
        var objtag = (String.Format("<object type=\"{3}\" data=\"{0}\" height =\"{2}\" width=\"{1}\" ><param name=\"src\" value=\"{0}\"><param name=\"loop\" value=\"true\"><param name=\"menu\" value=\"false\" />FLASH NOT SUPORTED</object>",
                                fullpathfile,
                                containerWidth.ToString(CultureInfo.InvariantCulture),
                                containerHeight.ToString(CultureInfo.InvariantCulture),
                                mine));

        return header + objtag + "</body></html>";
    }

    public static string MakeRelative(string filePath, string referencePath)
    {
        // Both paths must be absolute, or the Uri constructor throws. For example,
        // C:\site\media\a.swf against C:\site\index.html yields media/a.swf.
        var fileUri = new Uri(filePath);
        var referenceUri = new Uri(referencePath);

        return referenceUri.MakeRelativeUri(fileUri).ToString();
    }

    #endregion Methods
}
