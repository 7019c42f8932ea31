/*
 * Builds Avalonia controls from a small HTML layout with XMLHtmlReader.Read_Interface and checks
 * which control a widget type becomes and how a zone's box shadow is applied. Read flattens each
 * resulting control with its logical descendants, so nested widgets are found at any depth. The
 * last test feeds NewsReader an RSS feed from a local server and checks how it reads an item's
 * date.
 */
using System.Globalization;
using Avalonia.Controls;
using Avalonia.LogicalTree;
using LorsaRo.DTO.DigitalSignage;
using SyleTia.Controls;
using LorveRia.Widget;
using SyleTia.UIReader;

namespace SyleTia.Tests;

public class LayoutReadingTests
{
    /// <summary>
    /// Wraps one widget in one absolutely placed 200x200 zone on a 1280x720 page; zoneStyle is
    /// appended to the zone's inline style.
    /// </summary>
    private static Task<List<Control>> Read(string widgetType, string zoneStyle = "")
    {
        TestSetup.UseSettings("http://127.0.0.1:1/");
        var content = new ContentToDisplay
        {
            Properties = "InterfaceName=test&LNG=fr",
            Content = "<html><body style=\"width:1280px;height:720px;background-color:#ffffff;\"><div id=\"mainpubliccontent\">"
                + $"<div id=\"zone1\" style=\"position:absolute;left:10px;top:10px;width:200px;height:200px;{zoneStyle}\">"
                + $"<uc:widget id=\"c1\" type=\"{widgetType}\" isanalog=\"true\" textfontsize=\"20\">Horoscope du jour</uc:widget></div>"
                + "</div></body></html>",
        };
        return TestSetup.OnUiAsync(async () =>
        {
            var holder = await new XMLHtmlReader().Read_Interface(content);
            return holder.Controls.SelectMany(c => c.GetSelfAndLogicalDescendants().OfType<Control>()).ToList();
        });
    }

    [Fact]
    public async Task ClockWidgetInTheLayout_BecomesABelvarioClock()
    {
        var controls = await Read("clock");

        // The message lists every built type name, so a failure shows what the clock widget
        // became.
        Assert.True(controls.Any(c => c is BelvarioClock), string.Join(",", controls.Select(c => c.GetType().Name)));
    }

    [Fact]
    public async Task UnknownWidgetInTheLayout_BecomesAnHtmlElement()
    {
        var controls = await Read("horoscope");

        Assert.Contains(controls, c => c is BelvarioHtmlElement);
        Assert.DoesNotContain(controls, c => c is BelvarioClock);
    }

    [Fact]
    public async Task ZoneWithAutoZIndexAndAShadowOfThreeLengths_IsBuiltWithItsShadow()
    {
        // With three lengths the third is the blur, so a 4-pixel BlurRadius is expected; z-index
        // auto must not stop the zone being built.
        var controls = await Read("clock", "z-index:auto;box-shadow:2px 3px 4px #000000;");

        var clock = Assert.Single(controls.OfType<BelvarioClock>());
        // The effect is read on the UI thread; if it is another effect type the cast yields null
        // and the equality fails.
        double? blur = await TestSetup.OnUi(() => (clock.ScrollableElement_MBBorder.Effect as Avalonia.Media.DropShadowDirectionEffect)?.BlurRadius);
        Assert.Equal(4, blur);
    }

    [Fact]
    public async Task NewsTicker_ShowsTheDateOfAnItemDatedInTheFrenchSiteFormat()
    {
        // Every request gets this feed; its pubDate is a French day-and-time form, not the RFC 822
        // form RSS normally uses.
        using var server = new LoopbackServer((_, _) => (200, "<rss version=\"2.0\"><channel><title>Site</title><link>http://example.org/</link><description>d</description>"
            + "<item><title>Travaux</title><description>rue des Lilas</description><pubDate>dim 19/11/2017 - 12:00</pubDate></item></channel></rss>"));
        TestSetup.UseSettings(server.Root);
        // As the text scroller asks it for its newssource.
        var reader = new NewsReader { NewsSource = server.Root + "feed.rss", ScrollingDirection = "horizontal", FormatedNews = "{1} {4}", MaxNewsLoaded = 10 };

        // The expected text puts the item's title before its date in day/month/year form under the
        // fr-FR culture.
        string text = await reader.LoadNewsTextAsync(server.Root, new CultureInfo("fr-FR"));

        Assert.Contains("RSS Source", text);
        // The item's own day (the site's local noon, read back in UTC), not today's date.
        Assert.Matches(@"Travaux (18|19|20)/11/2017", text);
    }
}
