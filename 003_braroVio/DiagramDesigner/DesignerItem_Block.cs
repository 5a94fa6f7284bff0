using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using umsr_port;

namespace DiagramDesigner
{
    /// <summary>
    /// A block of the device program on the designer canvas. It is moved by the canvas, frames
    /// itself while selected and shows the block's label above it while showlabel is set.
    /// </summary>
    public class DesignerItem_Block : ContentControl, ISelectable
    {
        private bool _isSelected;
        private bool _showlabel;

        public pmBlock block { get; set; }

        /// <summary>
        /// The layout slot of this item (DesignerSettings).
        /// </summary>
        public desB pos { get; set; }

        public bool showlabel
        {
            get { return _showlabel; }
            set { _showlabel = value; InvalidateVisual(); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; InvalidateVisual(); }
        }

        /// <summary>
        /// The text a connection shows for this item when drawn as a label.
        /// </summary>
        public virtual string LabelText
        {
            get { return block != null ? block.NameIdText : ""; }
        }

        protected override void OnRender(DrawingContext dc)
        {
            // The transparent face makes the whole item hit-testable, also where its content is not.
            dc.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            if (IsSelected)
                dc.DrawRectangle(null, new Pen(Brushes.OrangeRed, 2) { DashStyle = DashStyles.Dash },
                    new Rect(-3, -3, RenderSize.Width + 6, RenderSize.Height + 6));
            if (showlabel && block != null && !string.IsNullOrEmpty(block.Label))
            {
                FormattedText ft = new FormattedText(block.Label, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    new Typeface("Segoe UI"), 11, Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip);
                dc.DrawText(ft, new Point(0, -ft.Height - 2));
            }
        }
    }
}
