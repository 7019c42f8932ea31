// Stand-in for the standard box of the MsBox.Avalonia package (not served here): the box that
// MessageBoxManager.GetMessageBoxStandard returns, with only the members SyleTia calls
// (ShowAsync, ShowAsPopupAsync, Close), written from those calls. It is a plain Avalonia view:
// an icon marker, the message and the buttons asked for; the task of a Show call yields the button
// pressed, or None when the box is closed otherwise.
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using MsBox.Avalonia.Base;
using MsBox.Avalonia.Dto;
using MsBox.Avalonia.Enums;

namespace MsBox.Avalonia
{
    internal sealed class MsBoxStandard : IMsBox<ButtonResult>, IClose
    {
        private readonly MessageBoxStandardParams _params;
        private TaskCompletionSource<ButtonResult> _result;
        // Takes the view away from whichever host shows it (window, owner content, overlay).
        private Action _closeHost;

        public MsBoxStandard(MessageBoxStandardParams @params)
        {
            _params = @params ?? new MessageBoxStandardParams();
        }

        // Controls may only be built and shown on the UI thread; callers may come from any thread.
        public Task<ButtonResult> ShowAsync() => Dispatcher.UIThread.InvokeAsync(ShowOnUiThread);

        public Task<ButtonResult> ShowAsPopupAsync(ContentControl owner) =>
            Dispatcher.UIThread.InvokeAsync(() => owner is Window window ? ShowInWindow(window) : ShowInHost(owner));

        public void Close() => Dispatcher.UIThread.Post(() => Finish(ButtonResult.None));

        private Task<ButtonResult> ShowOnUiThread()
        {
            switch (Application.Current?.ApplicationLifetime)
            {
                case IClassicDesktopStyleApplicationLifetime desktop:
                    // Over the main window while it is on screen, on its own otherwise.
                    return ShowInWindow(desktop.MainWindow is { IsVisible: true } main ? main : null);
                case ISingleViewApplicationLifetime single when single.MainView != null:
                    // A single view has no windows: the box goes on the view's overlay layer.
                    return ShowInOverlay(single.MainView);
                default:
                    return ShowInWindow(null);
            }
        }

        private Task<ButtonResult> ShowInWindow(Window owner)
        {
            WindowStartupLocation location = _params.WindowStartupLocation;
            if (owner == null && location == WindowStartupLocation.CenterOwner)
            {
                location = WindowStartupLocation.CenterScreen;
            }
            Window window = new Window
            {
                Title = _params.ContentTitle ?? string.Empty,
                Content = BuildView(false),
                SizeToContent = SizeToContent.WidthAndHeight,
                CanResize = false,
                WindowStartupLocation = location,
                Background = Brushes.White
            };
            Task<ButtonResult> task = Begin(window.Close);
            // Closing the window by its frame counts as no button.
            window.Closed += (_, _) => Finish(ButtonResult.None);
            if (owner != null)
            {
                _ = window.ShowDialog(owner);
            }
            else
            {
                window.Show();
            }
            return task;
        }

        private Task<ButtonResult> ShowInHost(ContentControl host)
        {
            // The host's own content comes back when the box closes.
            object previous = host.Content;
            host.Content = BuildBackdrop(BuildView(true));
            return Begin(() => host.Content = previous);
        }

        private Task<ButtonResult> ShowInOverlay(Control view)
        {
            OverlayLayer layer = OverlayLayer.GetOverlayLayer(view)
                ?? throw new InvalidOperationException("The main view has no overlay layer to show the message box in.");
            Panel backdrop = BuildBackdrop(BuildView(true));
            backdrop.Width = layer.Bounds.Width;
            backdrop.Height = layer.Bounds.Height;
            layer.Children.Add(backdrop);
            return Begin(() => layer.Children.Remove(backdrop));
        }

        private Task<ButtonResult> Begin(Action closeHost)
        {
            _result = new TaskCompletionSource<ButtonResult>();
            _closeHost = closeHost;
            return _result.Task;
        }

        // The result is set before the host goes away, so the Closed event of a window that
        // follows cannot replace the button pressed by None.
        private void Finish(ButtonResult result)
        {
            Action closeHost = _closeHost;
            if (closeHost == null)
            {
                return;
            }
            _closeHost = null;
            _result.TrySetResult(result);
            closeHost();
        }

        private static Panel BuildBackdrop(Control box)
        {
            // The dimmed backdrop takes the pointer, so the view behind cannot be used meanwhile.
            return new Panel
            {
                Background = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0)),
                Children = { box }
            };
        }

        private Control BuildView(bool showTitle)
        {
            StackPanel root = new StackPanel();
            if (showTitle && !string.IsNullOrEmpty(_params.ContentTitle))
            {
                root.Children.Add(new TextBlock
                {
                    Text = _params.ContentTitle,
                    FontWeight = FontWeight.Bold,
                    FontSize = 16,
                    Foreground = Brushes.Black,
                    Margin = new Thickness(0, 0, 0, 12)
                });
            }

            DockPanel body = new DockPanel();
            Control marker = BuildIconMarker(_params.Icon);
            if (marker != null)
            {
                DockPanel.SetDock(marker, Dock.Left);
                body.Children.Add(marker);
            }
            body.Children.Add(new SelectableTextBlock
            {
                Text = _params.ContentMessage ?? string.Empty,
                TextWrapping = TextWrapping.Wrap,
                MaxWidth = 560,
                Foreground = Brushes.Black,
                VerticalAlignment = VerticalAlignment.Center
            });
            root.Children.Add(body);

            StackPanel buttons = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                Spacing = 8,
                Margin = new Thickness(0, 16, 0, 0)
            };
            foreach ((string label, ButtonResult result) in ButtonsOf(_params.ButtonDefinitions))
            {
                Button button = new Button
                {
                    Content = label,
                    MinWidth = 80,
                    HorizontalContentAlignment = HorizontalAlignment.Center
                };
                button.Click += (_, _) => Finish(result);
                buttons.Children.Add(button);
            }
            root.Children.Add(buttons);

            return new Border
            {
                Background = Brushes.White,
                BorderBrush = Brushes.Gray,
                BorderThickness = new Thickness(showTitle ? 1 : 0),
                CornerRadius = new CornerRadius(showTitle ? 6 : 0),
                Padding = new Thickness(20),
                MinWidth = 280,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Child = root
            };
        }

        private static IEnumerable<(string Label, ButtonResult Result)> ButtonsOf(ButtonEnum buttons)
        {
            switch (buttons)
            {
                case ButtonEnum.YesNo:
                    yield return ("Yes", ButtonResult.Yes);
                    yield return ("No", ButtonResult.No);
                    break;
                default:
                    yield return ("OK", ButtonResult.Ok);
                    break;
            }
        }

        /// <summary>A round coloured badge with a sign for the icon asked for; none for Icon.None.</summary>
        private static Control BuildIconMarker(Icon icon)
        {
            (string sign, Color color) = icon switch
            {
                Icon.Error => ("×", Color.FromRgb(0xC6, 0x28, 0x28)),
                Icon.Info => ("i", Color.FromRgb(0x15, 0x65, 0xC0)),
                Icon.Question => ("?", Color.FromRgb(0x15, 0x65, 0xC0)),
                Icon.Warning => ("!", Color.FromRgb(0xEF, 0x8F, 0x00)),
                _ => (null, default)
            };
            if (sign == null)
            {
                return null;
            }
            return new Border
            {
                Width = 36,
                Height = 36,
                CornerRadius = new CornerRadius(18),
                Background = new SolidColorBrush(color),
                Margin = new Thickness(0, 0, 16, 0),
                VerticalAlignment = VerticalAlignment.Top,
                Child = new TextBlock
                {
                    Text = sign,
                    FontSize = 22,
                    FontWeight = FontWeight.Bold,
                    Foreground = Brushes.White,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                }
            };
        }
    }
}
