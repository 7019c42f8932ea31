/*
 * Lets the user move a popup by dragging its content with the left mouse button: a press records
 * the pointer position and captures the pointer, each move shifts the popup offsets, and a
 * left-button release ends the drag and frees the capture.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Controls.Primitives;

namespace SyleTia.Controls.UI
{
    public class DraggablePopup : Popup
    {
        private Point _initialMousePosition;
        private bool _isDragging;

        protected override void OnInitialized()
        {
            base.OnInitialized();

            // Drag handlers are attached only if the content already exists at initialization.
            if (Child != null)
            {
                // Gestion du drag via pointer events
                Child.PointerPressed += Child_PointerPressed;
                Child.PointerReleased += Child_PointerReleased;
                Child.PointerMoved += Child_PointerMoved;
            }
        }

        private void Child_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            var properties = e.GetCurrentPoint(null).Properties;
            if (!properties.IsLeftButtonPressed)
                return;

            var child = sender as Control;
            _initialMousePosition = e.GetPosition(null);

            // Capture le pointer
            e.Pointer.Capture(child);

            _isDragging = true;
            e.Handled = true;
        }

        private void Child_PointerMoved(object? sender, PointerEventArgs e)
        {
            if (_isDragging)
            {
                var currentPos = e.GetPosition(null);
                // Each move adds the pointer's distance from the press position, not from the
                // previous move.
                HorizontalOffset += currentPos.X - _initialMousePosition.X;
                VerticalOffset += currentPos.Y - _initialMousePosition.Y;
            }
        }

        private void Child_PointerReleased(object? sender, PointerReleasedEventArgs e)
        {
            // Checking the released button keeps a right or middle release from ending a
            // left-button drag.
            if (_isDragging && e.InitialPressMouseButton == MouseButton.Left)
            {
                e.Pointer.Capture(null);
                _isDragging = false;
                e.Handled = true;
            }
        }
    }
}
