/*
 * Assigning designsettings builds the whole content: a TextBox bound to the desT's text, inside a
 * Border. IsSelected only recolours that border, and it stores the flag when no border exists yet,
 * so selection can be set before or after designsettings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace DiagramDesigner
{
    /// <summary>
    /// A title on the designer canvas: the editable text of its desT at the desT's font size, in
    /// a frame by which it is dragged.
    /// </summary>
    public class DesignerItem_TITEL : ContentControl, ISelectable
    {
        private desT _designsettings;
        private bool _isSelected;
        private Border frame;

        public desT designsettings
        {
            get { return _designsettings; }
            // Each assignment replaces the content; the font size is read only here, so later
            // changes to desT.Size are not shown.
            set
            {
                _designsettings = value;
                TextBox tb = new TextBox()
                {
                    FontSize = value.Size,
                    AcceptsReturn = true,
                    BorderThickness = new Thickness(0),
                    Background = Brushes.Transparent
                };
                // Every keystroke writes straight to desT.Text, so the stored layout has the text
                // without leaving the box.
                tb.SetBinding(TextBox.TextProperty, new Binding("Text") { Source = value, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                // The transparent background makes the padding hit-testable, so clicks there reach
                // the canvas to select and drag the title.
                frame = new Border()
                {
                    BorderBrush = Brushes.Gray,
                    BorderThickness = new Thickness(1),
                    Padding = new Thickness(6),
                    Background = Brushes.Transparent,
                    Child = tb
                };
                Content = frame;
                // Applies a selection made before the frame existed.
                IsSelected = _isSelected;
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                if (frame != null)
                    frame.BorderBrush = value ? Brushes.OrangeRed : Brushes.Gray;
            }
        }
    }
}
