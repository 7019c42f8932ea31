using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.VisualTree;
using SyleTia.VirtualKeyboard.Controls;

namespace SyleTia.Tests;

public class TouchKeyboardTests
{
    /// <summary>The touch keyboard last opened (it is a popup of its own, with no parent on the screen).</summary>
    private static FloatingTouchScreenKeyboard _opened;

    static TouchKeyboardTests() => Popup.IsOpenProperty.Changed.AddClassHandler<FloatingTouchScreenKeyboard>((kb, e) =>
    {
        if (e.NewValue is true)
            _opened = kb;
    });

    [Fact]
    public async Task CommentKeyboard_OpensOnScreenNearTheLowerBox_AndItsKeysTypeIntoTheBox()
    {
        // A satisfaction widget with its comment box: in the lower part of the 1280×720 screen.
        await using var screen = await PlayerScreen.ShowAsync("<uc:widget id=\"satisfaction1\" type=\"satisfaction\" showcomment=\"true\"></uc:widget>",
            "LNG=FR", (_, _) => (404, null));
        var box = await screen.WaitForAsync(w => PlayerScreen.Find<TextBox>(w).FirstOrDefault(b => b.IsEffectivelyVisible));
        _opened = null;

        // The box gets focus, as when touched. (Not by a touch here: a headless window, a popup too, takes the focus
        // when shown, unlike the desktop's popups, so the keyboard would take the box's focus and close at once.)
        await TestSetup.OnUi(() => { box.RaiseEvent(new FocusChangedEventArgs(InputElement.GotFocusEvent)); return true; });
        var keyboard = await screen.WaitForAsync(_ => _opened is { IsOpen: true } kb ? TopLevel.GetTopLevel(kb.Child) : null);
        var (rect, boxTop) = await TestSetup.OnUi(() =>
        {
            keyboard.UpdateLayout();
            var topLeft = keyboard.PointToScreen(new Point(0, 0));
            return (new Rect(topLeft.X, topLeft.Y, keyboard.Bounds.Width, keyboard.Bounds.Height), box.PointToScreen(new Point(0, 0)).Y);
        });
        await screen.TouchAsync(await TestSetup.OnUi(() => keyboard.GetVisualDescendants().OfType<OnScreenKey>().First(k => k.Key?.DisplayName == "b")));
        string typed = await TestSetup.OnUi(() => box.Text);
        await TestSetup.OnUi(() => { _opened.IsOpen = false; return true; });

        Assert.Equal("b", typed);
        Assert.True(boxTop > 360, $"comment box at y = {boxTop}");
        Assert.True(new Rect(0, 0, 1280, 720).Contains(rect), $"keyboard at {rect}");
    }
}
