/*
 * Builds a floating popup keyboard with a title bar (drag handle, mode buttons, close button) over
 * a content area whose keyboard is swapped by mode. The constructor builds the visual tree first
 * and then shows the "Reg" keyboard. The drag handlers share the pressed pointer position, the
 * starting offsets and a reference visual, and move the popup by the pointer's delta while the
 * pointer is captured. Mode buttons go through ManageKeyboardChange to DisplayKBbyMode, which
 * replaces the content, shows or hides the layout button, records _currentMode and repaints the
 * button highlights. "LNG" flips the current keyboard between FR and EN without changing the mode.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using System;

namespace SyleTia.VirtualKeyboard.Controls;

public partial class FloatingTouchScreenKeyboard : Popup
{
    // ── Controls with x:Name ──────────────────────────────────────────────────
    private ContentControl _kbContent = null!;
    /// <summary>
    /// The mode buttons are Borders built by MakeModeBtn in BuildTitleBar, so they stay null until
    /// the constructor has run BuildLayout.
    /// </summary>
    private Border _btnReg = null!;
    private Border _btnWeb = null!;
    private Border _btnNum = null!;
    private Border _btnPhone = null!;
    /// <summary>
    /// Starts hidden, and DisplayKBbyMode shows it only for the Reg and Web modes; its label is
    /// rewritten through _kbName.
    /// </summary>
    private Border _btnLNG = null!;
    private TextBlock? _kbName;    // Child of _btnLNG

    // ── State ─────────────────────────────────────────────────────────────────
    private string _currentMode = string.Empty;

    // ── Drag ──────────────────────────────────────────────────────────────────
    private Point _initialPointerPosition;
    /// <summary>
    /// These are the popup offsets captured at press time; each move adds the total pointer delta
    /// to them, so rounding errors do not build up across moves.
    /// </summary>
    private double _initialHOffset, _initialVOffset;
    /// <summary>
    /// The top level of PlacementTarget; pointer positions are measured against it so the moving
    /// popup does not shift the coordinates it is dragged by.
    /// </summary>
    private Visual? _dragRefVisual;
    private bool _isDragging;

    // =========================================================================

    public FloatingTouchScreenKeyboard()
    {
        // With light dismiss off, clicks outside leave the popup open, so within this class only
        // the close button sets IsOpen to false.
        Focusable = false;
        IsLightDismissEnabled = false;
        Width = 1000;
        Height = 400;

        // With no constraint adjustment, the positioner does not flip or slide the popup, so the
        // dragged offsets are applied as set.
        PlacementConstraintAdjustment = Avalonia.Controls.Primitives.PopupPositioning.PopupPositionerConstraintAdjustment.None;

        // BuildLayout must come first because DisplayKBbyMode writes to _kbContent and the button
        // fields that it creates.
        BuildLayout();
        DisplayKBbyMode("Reg");  // start with Reg by default
    }

    private void BuildLayout()
    {
        // ── Keyboard content area ─────────────────────────────────────────────
        _kbContent = new ContentControl
        {
            HorizontalContentAlignment = HorizontalAlignment.Stretch,
            VerticalContentAlignment = VerticalAlignment.Stretch,
            Focusable = false,
        };

        // ── Outer grid: row 0 = title bar, row 1 = keyboard ──────────────────
        var titleBar = BuildTitleBar();
        // Row 0 is a 56 px title bar and row 1 takes the rest; alpha 0xCC is 204/255, so the
        // background is about 80% opaque.
        var outerGrid = new Grid
        {
            RowDefinitions = new RowDefinitions("56,*"),
            Background = new SolidColorBrush(Color.FromArgb(0xCC, 0x1E, 0x1E, 0x1E)),
        };
        Grid.SetRow(titleBar, 0);
        Grid.SetRow(_kbContent, 1);
        outerGrid.Children.Add(titleBar);
        outerGrid.Children.Add(_kbContent);

        // ── Border for shadow / rounding ──────────────────────────────────────
        var border = new Border
        {
            Padding = new Thickness(4),
            CornerRadius = new CornerRadius(6),
            Child = outerGrid,
        };

        Child = border;
    }
    private Grid BuildTitleBar()
    {
        // The drag handle takes the remaining width, the mode row sizes to its content, and a
        // fixed 52 px column centers the 44 px close button.
        var titleBar = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto,52"),
        };

        // Drag-handle (left, takes remaining width)
        var dragHandle = new Border
        {
            Background = Brushes.Transparent,
            Cursor = new Cursor(StandardCursorType.SizeAll),
            Focusable = false,
            Child = new TextBlock
            {
                Text = "⠿ " + SyleTia.Resources.Resources.Clavier,
                Foreground = new SolidColorBrush(Color.FromRgb(180, 180, 180)),
                FontSize = 18,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Avalonia.Thickness(14, 0),
            },
        };
        // Press, move, release and capture-lost together form one drag cycle that shares the
        // _isDragging flag.
        dragHandle.PointerPressed += DragHandle_PointerPressed;
        dragHandle.PointerMoved += DragHandle_PointerMoved;
        dragHandle.PointerReleased += DragHandle_PointerReleased;
        dragHandle.PointerCaptureLost += DragHandle_PointerCaptureLost;
        Grid.SetColumn(dragHandle, 0);

        // Mode buttons (center)
        var modeRow = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 2,
            VerticalAlignment = VerticalAlignment.Center,
        };

        _btnReg = MakeModeBtn("ABC");
        _btnWeb = MakeModeBtn("Web");
        _btnNum = MakeModeBtn("123");
        _btnPhone = MakeModeBtn("☎");
        _btnLNG = MakeModeBtn("AZERTY");
        // MakeModeBtn always puts a TextBlock in Child, so this cast yields the label that the LNG
        // case later sets to AZERTY or QWERTY.
        _kbName = _btnLNG.Child as TextBlock;
        _btnLNG.IsVisible = false;

        // The buttons react on press, not on release.
        _btnReg.PointerPressed += (_, _) => ManageKeyboardChange("Reg");
        _btnWeb.PointerPressed += (_, _) => ManageKeyboardChange("Web");
        _btnNum.PointerPressed += (_, _) => ManageKeyboardChange("Num");
        _btnPhone.PointerPressed += (_, _) => ManageKeyboardChange("Phone");
        _btnLNG.PointerPressed += (_, _) => ManageKeyboardChange("LNG");

        // Display order is the layout button, a 35 px empty spacer, then the four mode buttons.
        modeRow.Children.Add(_btnLNG);
        modeRow.Children.Add(new TextBlock { Text = "", MinWidth = 35 });  // separator
        modeRow.Children.Add(_btnReg);
        modeRow.Children.Add(_btnWeb);
        modeRow.Children.Add(_btnNum);
        modeRow.Children.Add(_btnPhone);
        Grid.SetColumn(modeRow, 1);

        // Close button (right)
        var closeBtn = new Border
        {
            Width = 44,
            Height = 44,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Background = Brushes.Transparent,
            CornerRadius = new CornerRadius(6),
            Cursor = new Cursor(StandardCursorType.Hand),
            Focusable = false,
            Child = new TextBlock
            {
                Text = "✕",
                Foreground = new SolidColorBrush(Color.FromRgb(220, 220, 220)),
                FontSize = 22,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            },
        };
        // Closing only clears IsOpen; the current keyboard and mode stay in place for the next
        // opening.
        closeBtn.PointerPressed += (_, _) => IsOpen = false;
        Grid.SetColumn(closeBtn, 2);

        titleBar.Children.Add(dragHandle);
        titleBar.Children.Add(modeRow);
        titleBar.Children.Add(closeBtn);
        return titleBar;
    }

    /// <summary>
    /// Each call returns a new transparent, non-focusable Border with padding, wrapping a TextBlock
    /// label; HighlightModeButton later recolors both.
    /// </summary>
    private static Border MakeModeBtn(string label)
    {
        var tb = new TextBlock
        {
            Text = label,
            Foreground = new SolidColorBrush(Color.FromRgb(210, 210, 210)),
            FontSize = 16,
            VerticalAlignment = VerticalAlignment.Center,
        };
        return new Border
        {
            Background = Brushes.Transparent,
            CornerRadius = new CornerRadius(6),
            Padding = new Thickness(14, 8),
            Margin = new Thickness(2, 0),
            Cursor = new Cursor(StandardCursorType.Hand),
            Focusable = false,
            Child = tb,
        };
    }
    private void DragHandle_PointerPressed(object? sender, PointerPressedEventArgs e)
    {
        // Only a left-button press starts a drag; other presses are not marked handled.
        if (!e.GetCurrentPoint(null).Properties.IsLeftButtonPressed) return;
        _dragRefVisual = TopLevel.GetTopLevel(PlacementTarget);
        // With no PlacementTarget, or one that is not in a visual tree, there is no reference
        // visual and the press is ignored.
        if (_dragRefVisual == null) return;
        _initialPointerPosition = e.GetPosition(_dragRefVisual);
        _initialHOffset = HorizontalOffset;
        _initialVOffset = VerticalOffset;
        // Capturing the pointer keeps move and release events arriving at the handle even when the
        // pointer leaves it.
        e.Pointer.Capture(sender as IInputElement);
        _isDragging = true;
        e.Handled = true;
    }

    private void DragHandle_PointerMoved(object? sender, PointerEventArgs e)
    {
        if (!_isDragging || _dragRefVisual == null) return;
        var pos = e.GetPosition(_dragRefVisual);
        // Example: start offset 100, pressed at x = 300, now at x = 342.5 gives 142.5, which
        // AwayFromZero rounds to 143.
        HorizontalOffset = Math.Round(_initialHOffset + (pos.X - _initialPointerPosition.X), MidpointRounding.AwayFromZero);
        VerticalOffset = Math.Round(_initialVOffset + (pos.Y - _initialPointerPosition.Y), MidpointRounding.AwayFromZero);
    }

    private void DragHandle_PointerReleased(object? sender, PointerReleasedEventArgs e)
    {
        // A release of any button other than the one that started the drag leaves the drag
        // running.
        if (!_isDragging || e.InitialPressMouseButton != MouseButton.Left) return;
        e.Pointer.Capture(null);
        _isDragging = false;
        _dragRefVisual = null;
        e.Handled = true;
    }

    /// <summary>
    /// This ends the drag when capture is taken away without a left release; the _isDragging guard
    /// makes a second reset do nothing.
    /// </summary>
    private void DragHandle_PointerCaptureLost(object? sender, PointerCaptureLostEventArgs e)
    {
        if (!_isDragging) return;
        _isDragging = false;
        _dragRefVisual = null;
    }
    // ──private void ManageKeyboardChange(string mode)──────────────────────────────────────────────────────────

    private void ManageKeyboardChange(string mode)
    {
        // Skip only if the same regular mode is already active;
        // LNG must still be handled so it can toggle the layout within the current mode.
        if (mode != "LNG" && mode == _currentMode) return;
        // "LNG" is never stored in _currentMode, so it always passes this check.
        DisplayKBbyMode(mode);
    }

    // ──private void DisplayKBbyMode(string KBMode)──────────────────────────────────────────────────────────

    private void DisplayKBbyMode(string mode)
    {
        // Each mode case creates a new keyboard instance, so switching away and back drops the
        // previous keyboard's FR or EN choice. An unknown mode matches no case: the content stays
        // as it is and only the highlight is repainted.
        switch (mode)
        {
            case "Reg":
                var regKb = new OnScreenKeyboard { Focusable = false, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
                regKb.ConfigureKB();
                _kbContent.Content = regKb;
                SetLNGVisible(true);
                _currentMode = mode;
                break;

            case "Web":
                var webKb = new OnScreenWebKeyboard { Focusable = false, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
                webKb.ConfigureKB();
                _kbContent.Content = webKb;
                SetLNGVisible(true);
                _currentMode = mode;
                break;

            case "Num":
                _kbContent.Content = new OnScreenKeypad { Focusable = false, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
                SetLNGVisible(false);
                _currentMode = mode;
                break;

            case "Phone":
                _kbContent.Content = new OnScreenPhoneKeypad { Focusable = false, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
                SetLNGVisible(false);
                _currentMode = mode;
                break;

            // This flips the current keyboard between FR and EN: "EN" becomes "FR" and any other
            // value becomes "EN". It returns before the highlight step and leaves _currentMode
            // unchanged. With a Num or Phone keypad shown, neither branch matches and nothing
            // happens.
            case "LNG":
                // Toggle between FR and EN layout of the current keyboard mode
                if (_kbContent.Content is OnScreenKeyboard kb)
                {
                    kb.KBCountry = kb.KBCountry == "EN" ? "FR" : "EN";
                    kb.ConfigureKB();
                    if (_kbName != null) _kbName.Text = kb.KBCountry == "FR" ? "AZERTY" : "QWERTY";
                }
                else if (_kbContent.Content is OnScreenWebKeyboard wkb)
                {
                    wkb.KBCountry = wkb.KBCountry == "EN" ? "FR" : "EN";
                    wkb.ConfigureKB();
                    if (_kbName != null) _kbName.Text = wkb.KBCountry == "FR" ? "AZERTY" : "QWERTY";
                }
                return;
        }

        HighlightModeButton(_currentMode);

    }
    /// <summary>
    /// Unlike the buttons, SetMode skips the same-mode check, so passing the current mode rebuilds
    /// that keyboard.
    /// </summary>
    public void SetMode(string mode) => DisplayKBbyMode(mode);

    // ── Helpers ───────────────────────────────────────────────────────────────
    private void SetLNGVisible(bool visible)
    {
        if (_btnLNG != null) _btnLNG.IsVisible = visible;
    }

    private void HighlightModeButton(string active)
    {
        // The brushes are created on each call; only the button whose tag equals the active mode
        // gets the blue accent and white text.
        var accent = new SolidColorBrush(Color.FromRgb(0x1E, 0x90, 0xFF));
        var normal = Brushes.Transparent;
        void Set(Border? btn, string tag)
        {
            if (btn == null) return;
            btn.Background = tag == active ? accent : normal;
            if (btn.Child is TextBlock tb)
                tb.Foreground = tag == active
                    ? Brushes.White
                    : new SolidColorBrush(Color.FromRgb(200, 200, 200));
        }
        // The layout button is not passed here, so it keeps its transparent default look.
        Set(_btnReg, "Reg");
        Set(_btnWeb, "Web");
        Set(_btnNum, "Num");
        Set(_btnPhone, "Phone");
    }
}
