using System.Reflection;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using SyleTia.Controls;
using SyleTia.VirtualKeyboard.Controls;
using SyleTia.VirtualKeyboard.LogicalKeys;

namespace SyleTia.Tests;

public class TouchKeyboardTests
{
    [Fact]
    public async Task CommentKeyboard_OpensOnScreenNearTheLowerBox_AndItsKeysTypeIntoTheBox()
    {
        TestSetup.UseSettings("http://127.0.0.1:1/");

        var (typed, keyboardRect) = await TestSetup.OnUi(() =>
        {
            // A comment box low on a 1280×720 screen: too little room below for the 400-high keyboard.
            var box = new TextBox { Width = 680, Height = 60 };
            Canvas.SetLeft(box, 250);
            Canvas.SetTop(box, 370);
            var window = new Window { Width = 1280, Height = 720, Content = new Canvas { Children = { box } } };
            window.Show();
            window.UpdateLayout();

            // As the satisfaction widget does when its comment box gets focus.
            var keyboard = new FloatingTouchScreenKeyboard { PlacementTarget = box };
            KeyboardManager.SetTarget(box);
            typeof(BelvarioSatisfaction).GetMethod("PlaceTouchKeyboard", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { keyboard, box });
            keyboard.IsOpen = true;
            Dispatcher.UIThread.RunJobs();

            var popupRoot = TopLevel.GetTopLevel(keyboard.Child);
            popupRoot.UpdateLayout();
            var topLeft = popupRoot.PointToScreen(new Point(0, 0));
            var rect = new Rect(topLeft.X, topLeft.Y, popupRoot.Bounds.Width, popupRoot.Bounds.Height);

            var key = popupRoot.GetVisualDescendants().OfType<OnScreenKey>().First(k => k.Key?.DisplayName == "b");
            var centre = key.TranslatePoint(new Point(key.Bounds.Width / 2, key.Bounds.Height / 2), popupRoot).Value;
            popupRoot.MouseDown(centre, MouseButton.Left);
            popupRoot.MouseUp(centre, MouseButton.Left);
            Dispatcher.UIThread.RunJobs();
            string text = box.Text;
            keyboard.IsOpen = false;
            window.Close();
            return (text, rect);
        });

        Assert.Equal("b", typed);
        Assert.True(new Rect(0, 0, 1280, 720).Contains(keyboardRect), $"keyboard at {keyboardRect}");
    }
}
