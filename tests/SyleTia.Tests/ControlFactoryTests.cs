using Avalonia.Controls;
using SyleTia.Controls;

namespace SyleTia.Tests;

public class ControlFactoryTests
{
    private static async Task<Control> Build(string type)
    {
        TestSetup.UseSettings("http://127.0.0.1:1/");
        var style = new Dictionary<string, string> { ["width"] = "400px", ["height"] = "200px", ["left"] = "0px", ["top"] = "0px" };
        var attributes = new Dictionary<string, string> { ["type"] = type, ["id"] = "w1", ["textfontsize"] = "20" };
        return await TestSetup.OnUi(() => new BelvarioControlFactory().BuildControl(style, attributes, is_usercontrol: true, ignoreZonecolor: false, id: "w1"));
    }

    [Theory]
    [InlineData("clock", typeof(BelvarioClock))]
    [InlineData("TextScroller", typeof(BelvarioTextScroller))]
    [InlineData("gridmatrix", typeof(BelvarioGrid))]
    [InlineData("mediaplayer", typeof(BelvarioMediaPlayer))]
    public async Task WidgetType_BuildsItsControl(string type, Type expected)
    {
        Control control = await Build(type);

        Assert.IsType(expected, FindWidget(control, expected));
    }

    [Fact]
    public async Task UnknownWidgetType_BecomesAnHtmlElement()
    {
        Control control = await Build("horoscope");

        Assert.IsType<BelvarioHtmlElement>(FindWidget(control, typeof(BelvarioHtmlElement)));
    }

    /// <summary>The factory may wrap the widget in a border: the widget is the control or its child.</summary>
    private static Control FindWidget(Control control, Type expected)
    {
        return expected.IsInstanceOfType(control) ? control : (control as Decorator)?.Child ?? control;
    }
}
