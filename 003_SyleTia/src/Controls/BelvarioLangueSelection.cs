/*
 * Holds the state of a language picker that shows one flag button per language. The language list
 * is fetched once and cached, but only while the cached value is still empty. The button panel and
 * the retry timer are built lazily on first access. Display options come from the element's
 * attribute dictionary, with fallbacks when an attribute is absent. The retry timer's Tick is
 * wired to RefreshContent, so every tick attempts the full content load again.
 */
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using LorveRia;
using SyleTia.Classes;
using SyleTia.Classes.Helper;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyleTia.Controls;
internal partial class BelvarioLangueSelection : BelvarioScrollableElement, IDisposable
{
    public BelvarioLangueSelection(Dictionary<string, string> canvas_style, Dictionary<string, string> attributes, string id)
        : base(canvas_style, attributes, id)
    {
    }

    /// <summary>
    /// An empty result from the fetch leaves the cache empty, so the next call queries the
    /// parameter again instead of reusing the empty value.
    /// </summary>
    private async Task<string> GetMyOtherLNGAsync()
    {
        if (string.IsNullOrEmpty(_myotherLNG))
            _myotherLNG = await PlayerApiHelper.GetAppParamValueAsync("OTHERLNGPUBLIC", AppContextParams.Lng, "");
        return _myotherLNG;
    }

    public bool DisplayLngText
    {
        get
        {
            // A missing or empty attribute defaults to showing text; any value other than a
            // boolean string makes Convert.ToBoolean throw a FormatException.
            if (!WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "displaylngtext"))
                return true;

            return Convert.ToBoolean(ScrollableElement_attributes["displaylngtext"]);
        }
        set { ScrollableElement_attributes["displaylngtext"] = value.ToString(); }
    }

    #region Fields
    private StackPanel? _spListLng;
    private DispatcherTimer? _timerRetryLoadLNG;
    private string _myotherLNG = string.Empty;
    private string _direction = string.Empty;
    #endregion

    #region Properties
    public StackPanel SpListLng
    {
        get
        {
            // Built on first access and then reused, so every rebuild fills the same panel
            // instance; its name is derived from this element's Name.
            return _spListLng ??= new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Name = TreeHelper.BuildElementName(Name, "SpListLng_", "")
            };
        }
        set
        {
            _spListLng = value;
        }
    }

    public string Direction
    {
        get
        {
            // Read from the attributes only once and then cached, so later attribute changes are
            // not seen; "horizontal" is the default when the attribute is absent.
            if (string.IsNullOrEmpty(_direction))
                _direction = WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "direction")
                    ? ScrollableElement_attributes["direction"]
                    : "horizontal";

            return _direction;
        }
        set { _direction = value; }
    }


    public DispatcherTimer TimerRetryLoadLNG
    {
        get
        {
            if (_timerRetryLoadLNG == null)
            {
                // Created disabled with a 60-second interval; it only starts when a content load
                // fails.
                _timerRetryLoadLNG = new DispatcherTimer(DispatcherPriority.Normal)
                {
                    Interval = TimeSpan.FromSeconds(60),
                    IsEnabled = false,
                };
                _timerRetryLoadLNG.Tick += RefreshContent;
            }
            return _timerRetryLoadLNG;
        }
        set
        {
            _timerRetryLoadLNG = value;
        }
    }

    #endregion
}
