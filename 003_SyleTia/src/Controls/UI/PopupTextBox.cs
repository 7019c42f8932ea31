/*
 * Builds a single-line text box whose visible chrome comes from a wrapping Border rather than from
 * the TextBox itself. Create makes a transparent TextBox, gives it a template made of a single
 * TextPresenter bound to its text, caret, selection, brush and font properties, places it inside a
 * Border sized to the requested width and height, and records that Border on the TextBox through
 * the Container attached property. SetError and ClearError read that property back to recolor the
 * Border, and paint the TextBox itself when no Border was recorded.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;

namespace SyleTia.Controls.UI
{
    public static class PopupTextBox
    {
        // Use Border as the container instead of Panel for decorative chrome.
        public static readonly AttachedProperty<Border> ContainerProperty =
            AvaloniaProperty.RegisterAttached<TextBox, Border>(
                "Container",
                typeof(PopupTextBox));

        /// <summary>
        /// Returns null for a TextBox that was never passed to SetContainer, since the attached
        /// property is registered without a default value.
        /// </summary>
        public static Border GetContainer(TextBox tb) => tb.GetValue(ContainerProperty);
        public static void SetContainer(TextBox tb, Border b) => tb.SetValue(ContainerProperty, b);


        /// <summary>
        /// width and height size the Border; height also becomes the TextBox's MinHeight, while its
        /// NaN Width and Height let it stretch to fill the Border. The caller adds the returned
        /// Border to the layout, because the TextBox is already the Border's child.
        /// </summary>
        public static (Border container, TextBox tb) Create(double width, double height, double fontSize, FontFamily fontFamily = null, string name = null,
                                                            string toolTip = null)
        {
            // Create the real TextBox control first (with template installed).
            var tb = new TextBox
            {
                Text = string.Empty,
                Name = name,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,

                // invisible chrome on the inner control
                Background = Brushes.Transparent,
                BorderBrush = Brushes.Transparent,
                BorderThickness = new Thickness(0),

                // Keep the caret and selection visible
                Foreground = new SolidColorBrush(Colors.Black),
                CaretBrush = new SolidColorBrush(Colors.Black),
                SelectionBrush = new SolidColorBrush(Color.FromArgb(128, 51, 153, 255)), // light blue
                SelectionForegroundBrush = new SolidColorBrush(Colors.White),

                Padding = new Thickness(4, 0, 4, 0),
                // Let our wrapper provide geometry; keep caller's FontSize if provided.
                VerticalContentAlignment = VerticalAlignment.Center,
                HorizontalContentAlignment = HorizontalAlignment.Left,
                IsHitTestVisible = true,
                Focusable = true,
                IsTabStop = true,
                IsReadOnly = false,
                FontSize = fontSize,
                MinHeight = height,
                Width = double.NaN,
                Height = double.NaN,
            };
            // Set only when given, so a null argument leaves the TextBox with its default or
            // inherited font.
            if (fontFamily != null)
                tb.FontFamily = fontFamily;

            // A null or empty tip leaves the TextBox without a tooltip.
            if (!string.IsNullOrEmpty(toolTip))
            {
                ToolTip.SetTip(tb, toolTip);
            }

            // Provide a control template that includes a TextPresenter named PART_TextPresenter
            // so the TextBox can render text (TextBox expects this part).
            tb.Template = new FuncControlTemplate<TextBox>((host, scope) =>
            {
                // The presenter is the entire template, with no scroll viewer and no watermark,
                // and NoWrap keeps the text on one line.
                var presenter = new TextPresenter
                {
                    Name = "PART_TextPresenter",
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    TextWrapping = TextWrapping.NoWrap
                };

                // Bind presenter properties to the host TextBox so it can read text, caret, selection and inherit brushes/styles
                presenter.Bind(TextPresenter.TextProperty, new TemplateBinding(TextBox.TextProperty) { Mode = BindingMode.TwoWay });
                // Caret and selection are TwoWay like Text, so values the presenter changes are
                // written back to the TextBox and the two stay in step.
                presenter.Bind(TextPresenter.CaretIndexProperty, new TemplateBinding(TextBox.CaretIndexProperty) { Mode = BindingMode.TwoWay });
                presenter.Bind(TextPresenter.SelectionStartProperty, new TemplateBinding(TextBox.SelectionStartProperty) { Mode = BindingMode.TwoWay });
                presenter.Bind(TextPresenter.SelectionEndProperty, new TemplateBinding(TextBox.SelectionEndProperty) { Mode = BindingMode.TwoWay });
                // Password settings flow one way only, from the TextBox to the presenter.
                presenter.Bind(TextPresenter.PasswordCharProperty, new TemplateBinding(TextBox.PasswordCharProperty));
                presenter.Bind(TextPresenter.RevealPasswordProperty, new TemplateBinding(TextBox.RevealPasswordProperty));
                presenter.Bind(TextPresenter.CaretBrushProperty, new TemplateBinding(TextBox.CaretBrushProperty));
                presenter.Bind(TextPresenter.SelectionBrushProperty, new TemplateBinding(TextBox.SelectionBrushProperty));
                presenter.Bind(TextPresenter.SelectionForegroundBrushProperty, new TemplateBinding(TextBox.SelectionForegroundBrushProperty));

                // Foreground and font values are taken from the TextBox, so changing FontSize or
                // Foreground on the TextBox later also changes the drawn text.
                presenter.Bind(TextBlock.ForegroundProperty, new TemplateBinding(TemplatedControl.ForegroundProperty));
                presenter.Bind(TextBlock.FontFamilyProperty, new TemplateBinding(TemplatedControl.FontFamilyProperty));
                presenter.Bind(TextBlock.FontSizeProperty, new TemplateBinding(TemplatedControl.FontSizeProperty));
                presenter.Bind(TextBlock.FontWeightProperty, new TemplateBinding(TemplatedControl.FontWeightProperty));

                // Registering the presenter in the template's name scope is what lets the TextBox
                // find it by name when the template is applied.
                scope.Register("PART_TextPresenter", presenter);
                return presenter;
            });

            // Visual container drawn around the TextBox.
            var container = new Border
            {
                Width = width,
                Height = height,
                Background = DefaultBackground,
                BorderBrush = new SolidColorBrush(Color.FromRgb(128, 128, 128), 1d),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(2),
                VerticalAlignment = VerticalAlignment.Center,
                Child = tb
            };

            // make clicks on the chrome give focus to inner TextBox
            container.PointerPressed += (_, _) => tb.Focus();

            // expose container to the TextBox for Set/GetError and other helpers
            SetContainer(tb, container);

            return (container, tb);
        }


        /// <summary>
        /// Does nothing when either the TextBox or the brush is null.
        /// </summary>
        public static void SetError(TextBox tb, IBrush errorBackground)
        {
            if (tb == null || errorBackground == null) return;

            var container = GetContainer(tb);

            // The inner TextBox is transparent, so painting the Border shows the error color
            // behind the text; a TextBox with no recorded Border is painted directly.
            if (container != null)
                container.Background = errorBackground;
            else
                tb.Background = errorBackground;
        }


        public static void ClearError(TextBox tb)
        {
            if (tb == null) return;

            var container = GetContainer(tb);

            // This restores DefaultBackground rather than any earlier background, so a TextBox not
            // built by Create becomes white after ClearError.
            if (container != null)
                container.Background = DefaultBackground;
            else
                tb.Background = DefaultBackground;
        }

        /// <summary>
        /// This single brush instance is shared by every Border made by Create and by every call to
        /// ClearError.
        /// </summary>
        public static readonly IBrush DefaultBackground = new SolidColorBrush(Colors.White, 1d);

    }
}
