using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using SyleTia.VirtualKeyboard.LogicalKeys;

namespace SyleTia.VirtualKeyboard.Controls;

/// <summary>
/// One key of an on-screen keyboard. It shows the <see cref="ILogicalKey.DisplayName"/> of its
/// <see cref="Key"/> and presses that key when touched. <see cref="GridRow"/>,
/// <see cref="GridColumn"/> and <see cref="GridWidth"/> tell the
/// <see cref="OnScreenKeyboardSection"/> where to place it.
/// </summary>
public class OnScreenKey : Border
{
    public static readonly StyledProperty<ILogicalKey> KeyProperty =
        AvaloniaProperty.Register<OnScreenKey, ILogicalKey>(nameof(Key));

    public static readonly StyledProperty<int> GridRowProperty =
        AvaloniaProperty.Register<OnScreenKey, int>(nameof(GridRow));

    public static readonly StyledProperty<int> GridColumnProperty =
        AvaloniaProperty.Register<OnScreenKey, int>(nameof(GridColumn));

    /// <summary>
    /// A key is one star wide unless the layout gives it another width.
    /// </summary>
    public static readonly StyledProperty<GridLength> GridWidthProperty =
        AvaloniaProperty.Register<OnScreenKey, GridLength>(nameof(GridWidth), new GridLength(1, GridUnitType.Star));

    public static readonly StyledProperty<bool> AreAnimationsEnabledProperty =
        AvaloniaProperty.Register<OnScreenKey, bool>(nameof(AreAnimationsEnabled), true);

    private static readonly IBrush NormalBrush = new SolidColorBrush(Color.FromRgb(0x3C, 0x3C, 0x3C));
    private static readonly IBrush PressedBrush = new SolidColorBrush(Color.FromRgb(0x78, 0x78, 0x78));
    // Same accent as the active mode button of the floating keyboard.
    private static readonly IBrush InEffectBrush = new SolidColorBrush(Color.FromRgb(0x1E, 0x90, 0xFF));

    private readonly TextBlock _label;
    private bool _isPressed;

    /// <summary>
    /// Raised each time the logical key is pressed, after it has done its work, whether the press
    /// came from this key's face or from code (a keyboard releasing Shift presses the Shift key).
    /// </summary>
    public event OnScreenKeyPressEventHandler OnScreenKeyPress;

    public ILogicalKey Key
    {
        get => GetValue(KeyProperty);
        set => SetValue(KeyProperty, value);
    }

    public int GridRow
    {
        get => GetValue(GridRowProperty);
        set => SetValue(GridRowProperty, value);
    }

    public int GridColumn
    {
        get => GetValue(GridColumnProperty);
        set => SetValue(GridColumnProperty, value);
    }

    public GridLength GridWidth
    {
        get => GetValue(GridWidthProperty);
        set => SetValue(GridWidthProperty, value);
    }

    /// <summary>
    /// When true the key's colour fades between its states instead of switching at once.
    /// </summary>
    public bool AreAnimationsEnabled
    {
        get => GetValue(AreAnimationsEnabledProperty);
        set => SetValue(AreAnimationsEnabledProperty, value);
    }

    public OnScreenKey()
    {
        // A key never takes the focus, so the text box being typed into keeps it.
        Focusable = false;
        Margin = new Thickness(3);
        CornerRadius = new CornerRadius(6);
        Cursor = new Cursor(StandardCursorType.Hand);
        Background = NormalBrush;

        _label = new TextBlock
        {
            Foreground = Brushes.White,
            FontSize = 22,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
        };
        // Long labels ("https://", "Tout sél.") shrink to fit the key; short ones keep their size.
        Child = new Viewbox
        {
            Stretch = Stretch.Uniform,
            StretchDirection = StretchDirection.DownOnly,
            Margin = new Thickness(4, 2),
            Child = _label,
        };

        UpdateTransitions();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        if (change.Property == KeyProperty)
        {
            if (change.OldValue is ILogicalKey oldKey)
            {
                oldKey.LogicalKeyPressed -= LogicalKey_Pressed;
                if (oldKey is INotifyPropertyChanged oldNotifier)
                    oldNotifier.PropertyChanged -= LogicalKey_PropertyChanged;
            }
            if (change.NewValue is ILogicalKey newKey)
            {
                newKey.LogicalKeyPressed += LogicalKey_Pressed;
                if (newKey is INotifyPropertyChanged newNotifier)
                    newNotifier.PropertyChanged += LogicalKey_PropertyChanged;
            }
            _label.Text = Key?.DisplayName;
            UpdateBackground();
        }
        else if (change.Property == AreAnimationsEnabledProperty)
        {
            UpdateTransitions();
        }
    }

    protected override void OnPointerPressed(PointerPressedEventArgs e)
    {
        base.OnPointerPressed(e);
        if (Key == null || !e.GetCurrentPoint(this).Properties.IsLeftButtonPressed) return;

        // Captured so that the release comes back here and the key face is restored.
        e.Pointer.Capture(this);
        e.Handled = true;
        SetPressed(true);
        // The logical key types into the keyboard target, then raises LogicalKeyPressed, which
        // this key passes on as OnScreenKeyPress.
        Key.Press();
    }

    protected override void OnPointerReleased(PointerReleasedEventArgs e)
    {
        base.OnPointerReleased(e);
        if (!_isPressed) return;
        e.Pointer.Capture(null);
        e.Handled = true;
        SetPressed(false);
    }

    protected override void OnPointerCaptureLost(PointerCaptureLostEventArgs e)
    {
        base.OnPointerCaptureLost(e);
        SetPressed(false);
    }

    private void LogicalKey_Pressed(object sender, LogicalKeyEventArgs e)
    {
        OnScreenKeyPress?.Invoke(this, new OnScreenKeyEventArgs(this));
    }

    private void LogicalKey_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            // Multi-character keys change their DisplayName when Shift or Caps Lock changes.
            case "DisplayName":
                _label.Text = Key?.DisplayName;
                break;
            // A modifier key is lit while it is in effect.
            case "IsInEffect":
                UpdateBackground();
                break;
        }
    }

    private void SetPressed(bool pressed)
    {
        if (_isPressed == pressed) return;
        _isPressed = pressed;
        UpdateBackground();
    }

    private void UpdateBackground()
    {
        if (_isPressed)
            Background = PressedBrush;
        else if (Key is ModifierKeyBase { IsInEffect: true })
            Background = InEffectBrush;
        else
            Background = NormalBrush;
    }

    private void UpdateTransitions()
    {
        Transitions = AreAnimationsEnabled
            ? new Transitions
            {
                new BrushTransition { Property = BackgroundProperty, Duration = TimeSpan.FromMilliseconds(120) },
            }
            : null;
    }
}
