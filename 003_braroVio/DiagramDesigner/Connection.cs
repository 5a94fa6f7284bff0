using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DiagramDesigner
{
    /// <summary>
    /// The line from an output (FromPos) of one item to an input (ToPos) of another. It follows
    /// both items when they move, shows CurrentValue at its centre while ShowCenterLabel is set,
    /// and is drawn as two short labels naming the other end while ShowAsLabel is set.
    /// </summary>
    public class Connection : FrameworkElement, ISelectable
    {
        private bool _isSelected;
        private bool _showAsLabel;
        private bool _showCenterLabel;
        private bool _isAnalogConnection;
        private bool _isfullBlockSelect;
        private string _currentValue = "";
        private Point lastStart;
        private Point lastEnd;

        public DesignerItem_Block From { get; private set; }
        public DesignerItem_Block To { get; private set; }
        public int FromPos { get; private set; }
        public int ToPos { get; private set; }

        /// <summary>
        /// The same for the same source, output, target and input, so it identifies the connection
        /// when the diagram is built again (the stored label list keeps these numbers).
        /// </summary>
        public int ConnectionID { get; private set; }

        public Connection(DesignerItem_Block from, int fromPos, DesignerItem_Block to, int toPos)
        {
            From = from;
            To = to;
            FromPos = fromPos;
            ToPos = toPos;
            int fromId = (from != null && from.block != null) ? from.block.Id : 0;
            int toKey = 0;
            if (to is DesignerItem_Error && (to as DesignerItem_Error).errconf != null)
                toKey = 256 + (to as DesignerItem_Error).errconf.Id;
            else if (to != null && to.block != null)
                toKey = to.block.Id;
            ConnectionID = unchecked((((fromId & 0xFF) << 24) | ((fromPos & 0xFF) << 16) | ((toKey & 0x3FF) << 6) | (toPos & 0x3F)));
            // Only while on the canvas: a removed connection stops following its items.
            Loaded += (s, e) => LayoutUpdated += Connection_LayoutUpdated;
            Unloaded += (s, e) => LayoutUpdated -= Connection_LayoutUpdated;
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; InvalidateVisual(); }
        }
        public bool ShowAsLabel
        {
            get { return _showAsLabel; }
            set { _showAsLabel = value; InvalidateVisual(); }
        }
        public bool ShowCenterLabel
        {
            get { return _showCenterLabel; }
            set { _showCenterLabel = value; InvalidateVisual(); }
        }
        public bool IsAnalogConnection
        {
            get { return _isAnalogConnection; }
            set { _isAnalogConnection = value; InvalidateVisual(); }
        }
        public bool IsfullBlockSelect
        {
            get { return _isfullBlockSelect; }
            set { _isfullBlockSelect = value; InvalidateVisual(); }
        }
        public string CurrentValue
        {
            get { return _currentValue; }
            set { _currentValue = value ?? ""; InvalidateVisual(); }
        }

        private static Rect Bounds(FrameworkElement item)
        {
            double left = Canvas.GetLeft(item);
            double top = Canvas.GetTop(item);
            return new Rect(double.IsNaN(left) ? 0 : left, double.IsNaN(top) ? 0 : top, item.ActualWidth, item.ActualHeight);
        }

        /// <summary>
        /// From the middle of the source's right edge to the middle of the target's left edge.
        /// </summary>
        private void GetEnds(out Point start, out Point end)
        {
            Rect f = Bounds(From);
            Rect t = Bounds(To);
            start = new Point(f.Right, f.Top + f.Height / 2);
            end = new Point(t.Left, t.Top + t.Height / 2);
        }

        private void Connection_LayoutUpdated(object sender, EventArgs e)
        {
            if (From == null || To == null)
                return;
            Point start, end;
            GetEnds(out start, out end);
            // Redrawn only when an end moved, so the redraw starts no endless layout passes.
            if (start != lastStart || end != lastEnd)
            {
                lastStart = start;
                lastEnd = end;
                InvalidateVisual();
            }
        }

        private FormattedText Text(string text, Brush brush)
        {
            return new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 10, brush, VisualTreeHelper.GetDpi(this).PixelsPerDip);
        }

        protected override void OnRender(DrawingContext dc)
        {
            if (From == null || To == null)
                return;
            Point start, end;
            GetEnds(out start, out end);
            lastStart = start;
            lastEnd = end;

            Brush brush = IsSelected ? Brushes.OrangeRed : (IsAnalogConnection ? Brushes.Blue : Brushes.DarkGreen);
            Pen pen = new Pen(brush, IsSelected ? 2 : 1);
            if (IsfullBlockSelect)
                pen.DashStyle = DashStyles.Dash;
            // A wide transparent pen under the line makes it easy to click.
            Pen hitPen = new Pen(Brushes.Transparent, 6);

            if (ShowAsLabel)
            {
                Point stubEnd = new Point(start.X + 15, start.Y);
                Point stubStart = new Point(end.X - 15, end.Y);
                dc.DrawLine(hitPen, start, stubEnd);
                dc.DrawLine(pen, start, stubEnd);
                dc.DrawLine(hitPen, stubStart, end);
                dc.DrawLine(pen, stubStart, end);
                FormattedText toText = Text("→ " + To.LabelText, brush);
                dc.DrawText(toText, new Point(stubEnd.X + 2, stubEnd.Y - toText.Height / 2));
                FormattedText fromText = Text(From.LabelText + " →", brush);
                dc.DrawText(fromText, new Point(stubStart.X - fromText.Width - 2, stubStart.Y - fromText.Height / 2));
            }
            else
            {
                double midX = (start.X + end.X) / 2;
                StreamGeometry geo = new StreamGeometry();
                using (StreamGeometryContext ctx = geo.Open())
                {
                    ctx.BeginFigure(start, false, false);
                    ctx.LineTo(new Point(midX, start.Y), true, false);
                    ctx.LineTo(new Point(midX, end.Y), true, false);
                    ctx.LineTo(end, true, false);
                }
                geo.Freeze();
                dc.DrawGeometry(null, hitPen, geo);
                dc.DrawGeometry(null, pen, geo);
            }

            if (ShowCenterLabel && CurrentValue.Length > 0)
            {
                FormattedText value = Text(CurrentValue, Brushes.Black);
                Point mid = new Point((start.X + end.X) / 2, (start.Y + end.Y) / 2);
                Rect back = new Rect(mid.X - value.Width / 2 - 2, mid.Y - value.Height / 2, value.Width + 4, value.Height);
                dc.DrawRectangle(Brushes.LightYellow, new Pen(Brushes.Gray, 0.5), back);
                dc.DrawText(value, new Point(back.X + 2, back.Y));
            }
        }
    }
}
