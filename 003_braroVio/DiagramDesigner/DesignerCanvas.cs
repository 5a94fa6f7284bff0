/*
 * Each mouse-down picks one of two gestures and stores its start point: dragStart for moving the
 * selected items, rubberStart for a selection frame. Mouse-move acts on whichever is set, and
 * mouse-up ends both and releases the capture taken on mouse-down. SelectedItems and each item's
 * own IsSelected flag are kept in step by every method that changes the selection. Moving an item
 * invalidates the measure, so MeasureOverride sizes the canvas again from its children's
 * positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DiagramDesigner
{
    /// <summary>
    /// The canvas of the block diagram. A click selects an item (Ctrl or Shift adds it to the
    /// selection or takes it out), dragging a selected block or title moves all selected ones,
    /// and dragging on the empty canvas selects the items the frame touches. Its size follows its
    /// items, so they can be reached by zooming and panning.
    /// </summary>
    public class DesignerCanvas : Canvas
    {
        /// <summary>
        /// Holds the same items whose IsSelected is true; the click, frame and clear paths change
        /// both together.
        /// </summary>
        public List<ISelectable> SelectedItems { get; private set; } = new List<ISelectable>();

        /// <summary>
        /// Reset to the pointer on every move, so each move applies only the distance since the
        /// last event.
        /// </summary>
        private Point? dragStart;
        private Point? rubberStart;
        /// <summary>
        /// Created on the first move, not on mouse-down, so a plain click on the empty canvas draws
        /// no frame and selects nothing on release.
        /// </summary>
        private Rectangle rubberband;

        public DesignerCanvas()
        {
            // A transparent background, unlike a null one, lets clicks on empty areas reach this
            // canvas.
            Background = Brushes.Transparent;
            Focusable = true;
        }

        /// <summary>
        /// The child of this canvas that the element belongs to, or null.
        /// </summary>
        private UIElement ItemOf(DependencyObject element)
        {
            // Walks up the visual tree; for example, a click on the TextBox inside a title returns
            // the title itself. The canvas itself or an element outside it gives null.
            while (element != null)
            {
                DependencyObject parent = VisualTreeHelper.GetParent(element);
                if (parent == this)
                    return element as UIElement;
                element = parent;
            }
            return null;
        }

        private void ClearSelection()
        {
            foreach (ISelectable item in SelectedItems)
                item.IsSelected = false;
            SelectedItems.Clear();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Focus();
            bool add = (Keyboard.Modifiers & (ModifierKeys.Shift | ModifierKeys.Control)) != ModifierKeys.None;
            ISelectable item = ItemOf(e.OriginalSource as DependencyObject) as ISelectable;

            // The empty canvas, or a child that is not ISelectable, starts a selection frame.
            if (item == null)
            {
                // With Shift or Ctrl the frame adds to the current selection instead of replacing
                // it.
                if (!add)
                    ClearSelection();
                rubberStart = e.GetPosition(this);
                CaptureMouse();
                e.Handled = true;
                return;
            }

            if (add)
            {
                item.IsSelected = !item.IsSelected;
                if (item.IsSelected)
                    SelectedItems.Add(item);
                else
                    SelectedItems.Remove(item);
            }
            else if (!item.IsSelected)
            {
                // Only an unselected item replaces the selection; clicking one that is already
                // selected keeps the others, so they can all be dragged together.
                ClearSelection();
                item.IsSelected = true;
                SelectedItems.Add(item);
            }

            // Connections are never dragged; they follow their items. A double click starts no
            // drag.
            if (item.IsSelected && !(item is Connection) && e.ClickCount == 1)
            {
                dragStart = e.GetPosition(this);
                CaptureMouse();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Point p = e.GetPosition(this);
            if (dragStart.HasValue)
            {
                Vector delta = p - dragStart.Value;
                // Distinct keeps an item listed twice from moving twice; Parent == this skips
                // anything not placed directly on this canvas.
                foreach (FrameworkElement item in SelectedItems.Distinct().OfType<FrameworkElement>().Where(i => !(i is Connection) && i.Parent == this))
                {
                    double left = Canvas.GetLeft(item);
                    double top = Canvas.GetTop(item);
                    // Clamped at 0: an item at left 5 dragged by -12 stops at 0. An unset position
                    // counts as 0.
                    Canvas.SetLeft(item, Math.Max(0, (double.IsNaN(left) ? 0 : left) + delta.X));
                    Canvas.SetTop(item, Math.Max(0, (double.IsNaN(top) ? 0 : top) + delta.Y));
                }
                dragStart = p;
                // Lets MeasureOverride grow the canvas as items are pushed outward.
                InvalidateMeasure();
            }
            else if (rubberStart.HasValue)
            {
                if (rubberband == null)
                {
                    rubberband = new Rectangle() { Stroke = Brushes.SteelBlue, StrokeDashArray = new DoubleCollection(new double[] { 2, 2 }), IsHitTestVisible = false };
                    Children.Add(rubberband);
                }
                // Rect orders the corners, so dragging up or left works: a start at (100,100) with
                // the pointer at (40,60) gives left 40, top 60, width 60 and height 40.
                Rect r = new Rect(rubberStart.Value, p);
                Canvas.SetLeft(rubberband, r.Left);
                Canvas.SetTop(rubberband, r.Top);
                rubberband.Width = r.Width;
                rubberband.Height = r.Height;
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // Without a rubberband the mouse never moved, so nothing is selected.
            if (rubberStart.HasValue && rubberband != null)
            {
                Rect r = new Rect(rubberStart.Value, e.GetPosition(this));
                Children.Remove(rubberband);
                foreach (UIElement child in Children.OfType<UIElement>().ToList())
                {
                    ISelectable item = child as ISelectable;
                    // Skipping selected items keeps them from being added to SelectedItems twice.
                    if (item == null || item.IsSelected)
                        continue;
                    // The bounds are moved into canvas coordinates; touching the frame is enough,
                    // the item need not lie fully inside.
                    Rect bounds = VisualTreeHelper.GetDescendantBounds(child);
                    bounds.Offset(VisualTreeHelper.GetOffset(child));
                    if (r.IntersectsWith(bounds))
                    {
                        item.IsSelected = true;
                        SelectedItems.Add(item);
                    }
                }
            }
            // Every button-up ends both gestures, whichever one was running.
            rubberband = null;
            rubberStart = null;
            dragStart = null;
            if (IsMouseCaptured)
                ReleaseMouseCapture();
        }

        /// <summary>
        /// The canvas asks for the room its items take, so its border grows with the diagram.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            Size size = new Size();
            foreach (UIElement child in InternalChildren)
            {
                // Infinite room lets each child report its natural size.
                child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                double left = Canvas.GetLeft(child);
                double top = Canvas.GetTop(child);
                left = double.IsNaN(left) ? 0 : left;
                top = double.IsNaN(top) ? 0 : top;
                // A child at left 200 with width 80 needs 280; the 10 added below gives 290.
                size.Width = Math.Max(size.Width, left + child.DesiredSize.Width);
                size.Height = Math.Max(size.Height, top + child.DesiredSize.Height);
            }
            size.Width += 10;
            size.Height += 10;
            return size;
        }
    }
}
