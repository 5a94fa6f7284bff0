// Stand-in for the ZoomControl of the WPFExtensions library (WPFExtensions.Controls), which no
// package registry serves: a content control that zooms its content with the mouse wheel, pans it
// by dragging with the middle or right mouse button, and brings a rectangle of the content into
// view (ZoomTo2) or to the centre (MoveTo). Own code; only the members the designer calls.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WPFExtensions.Controls
{
    public class ZoomControl : ContentControl
    {
        private readonly ScaleTransform scale = new ScaleTransform(1, 1);
        private readonly TranslateTransform translate = new TranslateTransform();
        private Point? panStart;

        public ZoomControl()
        {
            ClipToBounds = true;
            Background = Brushes.Transparent;
            Template = new ControlTemplate(typeof(ZoomControl)) { VisualTree = new FrameworkElementFactory(typeof(ContentPresenter)) };
        }

        private double Zoom
        {
            get { return scale.ScaleX; }
        }

        /// <summary>
        /// Zoom and pan transform the control's own presenter, so the content itself stays untransformed.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            TransformGroup group = new TransformGroup();
            group.Children.Add(scale);
            group.Children.Add(translate);
            ((UIElement)GetVisualChild(0)).RenderTransform = group;
        }

        /// <summary>
        /// The content is measured without limit and arranged at least at its own size, so zooming
        /// out shows all of it.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            Size desired = base.MeasureOverride(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return new Size(double.IsInfinity(constraint.Width) ? desired.Width : constraint.Width,
                double.IsInfinity(constraint.Height) ? desired.Height : constraint.Height);
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            if (VisualChildrenCount > 0)
            {
                UIElement child = GetVisualChild(0) as UIElement;
                if (child != null)
                    child.Arrange(new Rect(new Size(Math.Max(child.DesiredSize.Width, arrangeBounds.Width),
                        Math.Max(child.DesiredSize.Height, arrangeBounds.Height))));
            }
            return arrangeBounds;
        }

        private void SetView(double zoom, double x, double y)
        {
            scale.ScaleX = zoom;
            scale.ScaleY = zoom;
            translate.X = x;
            translate.Y = y;
        }

        /// <summary>
        /// Zooms so that the rectangle (in content coordinates) fills the view, centred.
        /// </summary>
        public void ZoomTo2(Rect rect)
        {
            double zoom = Zoom;
            if (rect.Width > 0 && rect.Height > 0 && ActualWidth > 0 && ActualHeight > 0)
                zoom = Math.Min(ActualWidth / rect.Width, ActualHeight / rect.Height);
            CenterOn(rect, zoom);
        }

        /// <summary>
        /// Moves the view, at the current zoom, so that the rectangle's centre is in its centre.
        /// </summary>
        public void MoveTo(Rect rect)
        {
            CenterOn(rect, Zoom);
        }

        private void CenterOn(Rect rect, double zoom)
        {
            Point c = new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
            SetView(zoom, ActualWidth / 2 - zoom * c.X, ActualHeight / 2 - zoom * c.Y);
        }

        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            base.OnPreviewMouseWheel(e);
            Point p = e.GetPosition(this);
            double zoom = Zoom;
            double newZoom = Math.Max(0.05, Math.Min(20, zoom * (e.Delta > 0 ? 1.1 : 1 / 1.1)));
            // The content point under the mouse stays under it.
            double cx = (p.X - translate.X) / zoom;
            double cy = (p.Y - translate.Y) / zoom;
            SetView(newZoom, p.X - newZoom * cx, p.Y - newZoom * cy);
            e.Handled = true;
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            if (e.ChangedButton == MouseButton.Middle || e.ChangedButton == MouseButton.Right)
                panStart = e.GetPosition(this);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (!panStart.HasValue)
                return;
            if (e.MiddleButton != MouseButtonState.Pressed && e.RightButton != MouseButtonState.Pressed)
            {
                panStart = null;
                return;
            }
            Point p = e.GetPosition(this);
            Vector delta = p - panStart.Value;
            SetView(Zoom, translate.X + delta.X, translate.Y + delta.Y);
            panStart = p;
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);
            if (e.ChangedButton == MouseButton.Middle || e.ChangedButton == MouseButton.Right)
                panStart = null;
        }
    }
}
