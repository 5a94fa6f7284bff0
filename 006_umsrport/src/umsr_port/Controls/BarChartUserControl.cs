/*
 * Shows one bar per item in a one-row UniformGrid and rebuilds every bar whenever ItemsSource is
 * assigned or the control changes size. Each redraw reads every item's Value by reflection, turns
 * it into a double, and scales all bars against the largest value so that the tallest one fills
 * ActualHeight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;

namespace umsr_port.Controls
{
    /// <summary>
    /// A plain bar chart: one bar per item of ItemsSource, its height the item's Value property
    /// relative to the largest value (negative, NaN and infinite values draw no bar).
    /// </summary>
    public class BarChartUserControl : UserControl
    {
        private readonly UniformGrid bars = new UniformGrid() { Rows = 1 };
        private IEnumerable itemsSource;

        public BarChartUserControl()
        {
            Content = bars;
            // Bar heights are fixed pixel sizes taken from ActualHeight, so a resize has to
            // rebuild them.
            SizeChanged += (s, e) => Draw();
        }

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set { itemsSource = value; Draw(); }
        }

        private void Draw()
        {
            bars.Children.Clear();
            if (itemsSource == null) return;
            List<double> values = new List<double>();
            foreach (object item in itemsSource)
            {
                PropertyInfo p = item == null ? null : item.GetType().GetProperty("Value");
                // A null item, or an item without a Value property, counts as 0 and still gets a
                // zero-height bar.
                double v = p == null ? 0 : Convert.ToDouble(p.GetValue(item));
                values.Add(double.IsNaN(v) || double.IsInfinity(v) || v < 0 ? 0 : v);
            }
            double max = 0;
            foreach (double v in values) max = Math.Max(max, v);
            // With values 2 and 4 and a height of 100, max is 4, so the bars are 50 and 100 high.
            // When all values are 0, or when the height is still 0 before layout, every bar is 0
            // high.
            double h = ActualHeight;
            foreach (double v in values)
            {
                bars.Children.Add(new Rectangle()
                {
                    Fill = Brushes.SteelBlue,
                    Margin = new Thickness(1, 0, 1, 0),
                    VerticalAlignment = VerticalAlignment.Bottom,
                    Height = max > 0 && h > 0 ? v / max * h : 0,
                    ToolTip = v.ToString()
                });
            }
        }
    }
}
