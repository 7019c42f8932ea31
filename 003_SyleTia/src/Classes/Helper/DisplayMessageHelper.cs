using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using SyleTia.Classes.Platform.Overlay;

namespace SyleTia.Classes.Helper
{
    /// <summary>
    /// Affiche les notifications du player : une petite fenêtre sans bordure, au premier plan et
    /// sans prendre le focus, centrée en bas de la fenêtre principale (hôte desktop), ou l'overlay
    /// de la vue principale (hôte à vue unique). Un message remplace celui affiché sous le même
    /// <see cref="RealNameMsgClose"/> et se ferme seul après sa durée.
    /// </summary>
    public static class DisplayMessageHelper
    {
        private static readonly Dictionary<RealNameMsgClose, Window> _windows = new Dictionary<RealNameMsgClose, Window>();

        public static void DisplayMessage(DisplayMessagePopUp message, RealNameMsgClose name)
        {
            // Nothing is shown only when both title and text are blank; a title alone is enough to
            // display.
            if (message == null || (string.IsNullOrWhiteSpace(message.Message) && string.IsNullOrWhiteSpace(message.Title)))
                return;

            // Windows and _windows are used only on the UI thread. Calls from other threads are
            // posted back here, which is why the dictionary has no lock.
            if (!Dispatcher.UIThread.CheckAccess())
            {
                Dispatcher.UIThread.Post(() => DisplayMessage(message, name));
                return;
            }

            try
            {
                // The previous window with this name is closed before the new one is registered,
                // so at most one window per name is on screen.
                Close(name);
                Control content = BuildContent(message);
                // Zero or negative durations are raised to one second, e.g. DisplaySeconds = 0
                // shows the message for 1 s.
                TimeSpan duration = TimeSpan.FromSeconds(Math.Max(1, message.DisplaySeconds));

                if (Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop && desktop.MainWindow != null)
                {
                    ShowWindow(desktop.MainWindow, content, name, duration);
                }
                else
                {
                    // The overlay path does not use name, so here a new message is not tied to the
                    // previous one by name.
                    ShowOnOverlay(content, duration);
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("DisplayMessageHelper.DisplayMessage", ex);
            }
        }

        private static Control BuildContent(DisplayMessagePopUp message)
        {
            var panel = new StackPanel { Spacing = 6 };
            if (!string.IsNullOrWhiteSpace(message.Title))
            {
                panel.Children.Add(new TextBlock
                {
                    Text = message.Title,
                    FontSize = 22,
                    FontWeight = FontWeight.Bold,
                    Foreground = Brushes.White,
                    TextWrapping = TextWrapping.Wrap,
                    HorizontalAlignment = HorizontalAlignment.Center,
                });
            }
            if (!string.IsNullOrWhiteSpace(message.Message))
            {
                panel.Children.Add(new TextBlock
                {
                    Text = message.Message,
                    FontSize = 18,
                    Foreground = Brushes.White,
                    TextWrapping = TextWrapping.Wrap,
                    TextAlignment = TextAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center,
                });
            }
            return new Border
            {
                Background = new SolidColorBrush(Color.FromArgb(0xE6, 0x20, 0x20, 0x20)),
                CornerRadius = new CornerRadius(8),
                Padding = new Thickness(24, 16),
                MaxWidth = 600,
                Child = panel,
            };
        }

        private static void ShowWindow(Window owner, Control content, RealNameMsgClose name, TimeSpan duration)
        {
            var window = new Window
            {
                Name = name.ToString(),
                WindowDecorations = WindowDecorations.None,
                ShowInTaskbar = false,
                CanResize = false,
                Topmost = true,
                ShowActivated = false,
                Background = Brushes.Transparent,
                TransparencyLevelHint = new[] { WindowTransparencyLevel.Transparent },
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.Manual,
                Content = content,
            };
            // Placed once its size is known: centred horizontally near the bottom of the player.
            window.Opened += (_, _) =>
            {
                // A zero or negative RenderScaling is treated as 1 so the position stays finite.
                double scale = owner.RenderScaling <= 0 ? 1 : owner.RenderScaling;
                double left = Math.Max(0, (owner.Bounds.Width - window.Bounds.Width) / 2);
                // Bounds are in DIP and Position is in pixels, so both offsets are multiplied by
                // scale. E.g. owner 1000 high, popup 100 high: top = 1000 - 100 - 80 = 820 DIP,
                // which is 1230 px at scale 1.5. Both offsets are clamped at 0 when the popup is
                // larger than the owner.
                double top = Math.Max(0, owner.Bounds.Height - window.Bounds.Height - owner.Bounds.Height * 0.08);
                window.Position = new PixelPoint(owner.Position.X + (int)Math.Round(left * scale), owner.Position.Y + (int)Math.Round(top * scale));
            };
            window.Closed += (_, _) =>
            {
                // The entry is removed only if it still points to this window, so a replacement
                // already registered under the same name is kept.
                if (_windows.TryGetValue(name, out Window current) && ReferenceEquals(current, window))
                    _windows.Remove(name);
            };
            _windows[name] = window;
            window.Show(owner);
            DispatcherTimer.RunOnce(() => window.Close(), duration);
        }

        private static void ShowOnOverlay(Control content, TimeSpan duration)
        {
            var overlay = WindowHelper.GetMainView()?.BelvarioOverlay;
            if (overlay == null)
            {
                PlayerErrorHelper.WriteLogInfo("DisplayMessageHelper — ni fenêtre principale ni overlay : message non affiché");
                return;
            }
            overlay.Show(content, new BelvarioOverlayOptions { PrendLeFocus = false, FermerAuClicExterieur = true });
            DispatcherTimer.RunOnce(() =>
            {
                // Another overlay may have replaced the message in the meantime: only ours is hidden.
                if (overlay.EstAffiche(content))
                    overlay.Hide();
            }, duration);
        }

        private static void Close(RealNameMsgClose name)
        {
            if (_windows.TryGetValue(name, out Window previous))
            {
                // The entry is removed before Close, so the Closed handler of the old window finds
                // no matching entry and leaves the map alone.
                _windows.Remove(name);
                previous.Close();
            }
        }
    }
}
