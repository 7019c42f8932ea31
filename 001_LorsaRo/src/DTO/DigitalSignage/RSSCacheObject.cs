using System.Net;

namespace LorsaRo.DTO.DigitalSignage;

/// <summary>Represents a cached RSS feed entry containing the deserialized feed data and response headers.</summary>
public class RSSCacheObject
{
    /// <summary>Gets or sets the deserialized RSS feed data.</summary>
    public object RSSdata { get; set; }

    /// <summary>Gets or sets the HTTP response headers from the feed fetch.</summary>
    public WebHeaderCollection RSSWebHeaderCollection { get; set; }

    /// <summary>Initializes a new instance of the <see cref="RSSCacheObject"/> class.</summary>
    public RSSCacheObject(object pRSSdata, WebHeaderCollection pRSSWebHeaderCollection)
    {
        // The header collection is kept as given and is not checked for null.
        RSSdata = pRSSdata;
        RSSWebHeaderCollection = pRSSWebHeaderCollection;
    }

    /// <summary>Initializes an empty instance of the <see cref="RSSCacheObject"/> class.</summary>
    public RSSCacheObject() { }
}
