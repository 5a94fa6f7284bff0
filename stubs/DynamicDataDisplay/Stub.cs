// Stand-in for the DynamicDataDisplay chart library (a renderer that no package registry serves).
// It holds only the members the project calls: data sources keep the points they are given, the axis
// conversions are exact inverses, the viewport keeps its rectangle. Line graphs draw their points within
// the visible rectangle; axes are not drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.ViewportRestrictions;

[assembly: XmlnsDefinition("http://research.microsoft.com/DynamicDataDisplay/1.0", "Microsoft.Research.DynamicDataDisplay")]
[assembly: XmlnsDefinition("http://research.microsoft.com/DynamicDataDisplay/1.0", "Microsoft.Research.DynamicDataDisplay.Charts")]
[assembly: XmlnsDefinition("http://research.microsoft.com/DynamicDataDisplay/1.0", "Microsoft.Research.DynamicDataDisplay.Charts.Navigation")]

namespace Microsoft.Research.DynamicDataDisplay
{
    public struct DataRect
    {
        public DataRect(double xMin, double yMin, double width, double height)
        {
            XMin = xMin; YMin = yMin; Width = width; Height = height;
        }
        public double XMin { get; set; }
        public double YMin { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    /// <summary>Maps the plotter's area (y downwards) onto the visible data rectangle (y upwards).</summary>
    public class CoordinateTransform
    {
        internal DataRect Visible;
        internal Size Screen;
    }

    public static class PointExtensions
    {
        public static Point ScreenToData(this Point p, CoordinateTransform transform)
        {
            DataRect v = transform.Visible;
            return new Point(v.XMin + p.X / transform.Screen.Width * v.Width,
                v.YMin + (transform.Screen.Height - p.Y) / transform.Screen.Height * v.Height);
        }

        public static Point DataToScreen(this Point p, CoordinateTransform transform)
        {
            DataRect v = transform.Visible;
            return new Point((p.X - v.XMin) / v.Width * transform.Screen.Width,
                transform.Screen.Height - (p.Y - v.YMin) / v.Height * transform.Screen.Height);
        }
    }

    public class Viewport2D
    {
        private readonly ChartPlotter owner;
        private DataRect visible = new DataRect(0, 0, 1, 1);
        internal Viewport2D(ChartPlotter owner) { this.owner = owner; }
        public ObservableCollection<ViewportRestriction> Restrictions { get; } = new ObservableCollection<ViewportRestriction>();
        public CoordinateTransform Transform
        {
            get { return new CoordinateTransform() { Visible = visible, Screen = new Size(owner.ActualWidth, owner.ActualHeight) }; }
        }
        public DataRect Visible
        {
            get { return visible; }
            set
            {
                DataRect r = value;
                foreach (ViewportRestriction res in Restrictions)
                    r = res.Apply(visible, r, this);
                visible = r;
                foreach (UIElement child in owner.Children)
                    child.InvalidateVisual();
            }
        }
    }

    public class Legend
    {
        public double LegendTop { get; set; }
        public double LegendLeft { get; set; }
        public double LegendRight { get; set; }
        public double LegendBottom { get; set; }
    }

    public class PenDescription
    {
        public PenDescription(string description) { Description = description; }
        public string Description { get; }
    }

    /// <summary>
    /// The children are logical and visual children, each filling the plotter's area, so their bindings
    /// find names of the window and the mouse position on a cursor is its position on the plotter.
    /// </summary>
    public class ChartPlotter : Grid
    {
        public ChartPlotter()
        {
            Viewport = new Viewport2D(this);
            Background = Brushes.Transparent;
            ClipToBounds = true;
        }

        public Viewport2D Viewport { get; }
        public Legend Legend { get; } = new Legend();
        public Visibility LegendVisibility { get; set; }
        public object VerticalAxis { get; set; }
        public object HorizontalAxis { get; set; }
        public object MainVerticalAxis { get; set; }
        public object MainHorizontalAxis { get; set; }

        /// <summary>Sets the visible rectangle to the bounds of every line's points.</summary>
        public void FitToView()
        {
            List<Point> pts = Children.OfType<LineGraph>().Where(g => g.DataSource != null).SelectMany(g => g.DataSource.GetPoints()).ToList();
            if (pts.Count == 0) return;
            double xmin = pts.Min(p => p.X), ymin = pts.Min(p => p.Y);
            Viewport.Visible = new DataRect(xmin, ymin, pts.Max(p => p.X) - xmin, pts.Max(p => p.Y) - ymin);
        }
    }

    public class LineGraph : FrameworkElement
    {
        public LineGraph() { }
        public LineGraph(IPointDataSource dataSource) { DataSource = dataSource; }
        private IPointDataSource dataSource;
        public IPointDataSource DataSource
        {
            get { return dataSource; }
            set
            {
                if (dataSource is INotifyCollectionChanged old) old.CollectionChanged -= DataChanged;
                dataSource = value;
                if (value is INotifyCollectionChanged now) now.CollectionChanged += DataChanged;
                InvalidateVisual();
            }
        }
        private void DataChanged(object sender, NotifyCollectionChangedEventArgs e) { InvalidateVisual(); }
        public Brush Stroke { get { return LinePen.Brush; } set { LinePen.Brush = value; } }
        public double StrokeThickness { get { return LinePen.Thickness; } set { LinePen.Thickness = value; } }
        public Pen LinePen { get; set; } = new Pen();
        public PenDescription Description { get; set; }

        /// <summary>Draws the points, mapped from the plotter's visible rectangle onto this area, as one polyline.</summary>
        protected override void OnRender(DrawingContext dc)
        {
            ChartPlotter plotter = Parent as ChartPlotter;
            if (plotter == null || dataSource == null)
                return;
            CoordinateTransform transform = plotter.Viewport.Transform;
            StreamGeometry geometry = new StreamGeometry();
            using (StreamGeometryContext ctx = geometry.Open())
            {
                bool first = true;
                foreach (Point p in dataSource.GetPoints())
                {
                    Point s = p.DataToScreen(transform);
                    if (first)
                        ctx.BeginFigure(s, false, false);
                    else
                        ctx.LineTo(s, true, false);
                    first = false;
                }
            }
            dc.DrawGeometry(null, LinePen, geometry);
        }
    }

    /// <summary>
    /// Draws nothing in this stub, while the library's MarkerPointsGraph draws a marker at each
    /// point of its data source.
    /// </summary>
    public class MarkerPointsGraph : FrameworkElement { }

    /// <summary>A line with its point markers.</summary>
    public class LineAndMarker<T>
    {
        public LineGraph LineGraph { get; set; }
        public T MarkerGraph { get; set; }
    }
}

namespace Microsoft.Research.DynamicDataDisplay.DataSources
{
    public interface IPointDataSource
    {
        IEnumerable<Point> GetPoints();
    }

    public class ObservableDataSource<T> : IPointDataSource, INotifyCollectionChanged
    {
        private Func<T, double> xMapping;
        private Func<T, double> yMapping;
        private Func<T, Point> xyMapping;

        public ObservableDataSource() { }
        public ObservableDataSource(IEnumerable<T> data) { foreach (T d in data) Collection.Add(d); }
        public ObservableCollection<T> Collection { get; } = new ObservableCollection<T>();
        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add { Collection.CollectionChanged += value; }
            remove { Collection.CollectionChanged -= value; }
        }

        public void SetXMapping(Func<T, double> mapping) { xMapping = mapping; }
        public void SetYMapping(Func<T, double> mapping) { yMapping = mapping; }
        public void SetXYMapping(Func<T, Point> mapping) { xyMapping = mapping; }

        public IEnumerable<Point> GetPoints()
        {
            foreach (T d in Collection)
            {
                if (xyMapping != null)
                    yield return xyMapping(d);
                else if (d is Point p && xMapping == null && yMapping == null)
                    yield return p;
                else
                    yield return new Point(xMapping != null ? xMapping(d) : 0, yMapping != null ? yMapping(d) : 0);
            }
        }
    }

    public class EnumerableDataSource<T> : IPointDataSource
    {
        private readonly IEnumerable<T> data;
        private Func<T, double> xMapping;
        private Func<T, double> yMapping;

        public EnumerableDataSource(IEnumerable<T> data) { this.data = data; }
        public void SetXMapping(Func<T, double> mapping) { xMapping = mapping; }
        public void SetYMapping(Func<T, double> mapping) { yMapping = mapping; }

        /// <summary>The x values when only an x mapping is set, the y values when only a y mapping is.</summary>
        public IEnumerable<Point> GetPoints()
        {
            foreach (T d in data)
                yield return new Point(xMapping != null ? xMapping(d) : 0, yMapping != null ? yMapping(d) : 0);
        }
    }

    /// <summary>Joins a source of x values with a source of y values, point by point.</summary>
    public class CompositeDataSource : IPointDataSource
    {
        private readonly IPointDataSource xSource;
        private readonly IPointDataSource ySource;

        public CompositeDataSource(IPointDataSource xSource, IPointDataSource ySource)
        {
            this.xSource = xSource;
            this.ySource = ySource;
        }

        public IEnumerable<Point> GetPoints()
        {
            return xSource.GetPoints().Zip(ySource.GetPoints(), (x, y) => new Point(x.X, y.Y));
        }
    }
}

namespace Microsoft.Research.DynamicDataDisplay.ViewportRestrictions
{
    public abstract class ViewportRestriction
    {
        public abstract DataRect Apply(DataRect oldVisible, DataRect newVisible, Viewport2D viewport);
    }
}

namespace Microsoft.Research.DynamicDataDisplay.Charts
{
    public class AxisControl
    {
        public Path TicksPath { get; } = new Path();
    }

    public class AxisBase : FrameworkElement
    {
        public AxisControl AxisControl { get; } = new AxisControl();
    }

    public class VerticalAxis : AxisBase { }
    public class HorizontalAxis : AxisBase { }
    public class NumericAxis : AxisBase { }

    /// <summary>
    /// Time axis: a DateTime is its tick count since 1 Jan 2020 as a double. A double holds every
    /// tick count up to 2^53 exactly, so from 1991 to 2048 the two conversions are exact inverses.
    /// </summary>
    public class HorizontalDateTimeAxis : AxisBase
    {
        private static readonly long origin = new DateTime(2020, 1, 1).Ticks;
        public double ConvertToDouble(DateTime dt) { return dt.Ticks - origin; }
        public DateTime ConvertFromDouble(double d) { return new DateTime((long)Math.Round(d) + origin); }
    }
}

namespace Microsoft.Research.DynamicDataDisplay.Charts.Navigation
{
    /// <summary>
    /// This stub draws no cursor lines or coordinate text and never calls XTextMapping. The
    /// library's graph follows the mouse and labels its position.
    /// </summary>
    public class CursorCoordinateGraph : FrameworkElement
    {
        public Func<double, string> XTextMapping { get; set; }
    }

    /// <summary>
    /// Draws nothing here. The library's AxisCursorGraph marks the mouse position on the axes.
    /// </summary>
    public class AxisCursorGraph : FrameworkElement { }
}

// Namespaces the callers import without using a type of them: an internal type makes each exist.
namespace Microsoft.Research.DynamicDataDisplay.Charts.LineChart { internal static class NamespaceMarker { } }
namespace Microsoft.Research.DynamicDataDisplay.PointMarkers { internal static class NamespaceMarker { } }
namespace Microsoft.Research.DynamicDataDisplay.Common { internal static class NamespaceMarker { } }
namespace Microsoft.Research.DynamicDataDisplay.Filters { internal static class NamespaceMarker { } }
