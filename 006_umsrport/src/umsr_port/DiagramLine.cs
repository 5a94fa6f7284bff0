/*
 * Wraps one series on a DynamicDataDisplay ChartPlotter, used in one of two modes. The static
 * InitDiagramLine plots element Id of each DataRow's datavalue against a shared x source and
 * records its range in miny and maxy. The live InitDiagramLine plots points that AddPoint appends,
 * stamped with the current time. Either overload must run before Show is changed, because Show
 * writes to Line. color, Label and Linesize are read only at init time.
 */
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using umsr_port.system;

namespace umsr_port
{
    public class DiagramLine : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        public PORTFUNCTION pc { get; set; }

        private int _id;
        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }
        public string Label { get; set; }
        public string Format { get; set; }
        public string Unit { get; set; }

        private bool _show;
        public bool Show
        {
            get
            {
                return _show;
            }
            set
            {
                // The early return skips redundant visibility writes and change events; it also
                // makes the constructor's Show = false a no-op, so Line is not touched before it
                // exists.
                if (_show == value)
                    return;
                _show = value;
                if (_show)
                    Line.Visibility = Visibility.Visible;
                else
                    Line.Visibility = Visibility.Collapsed;

                OnPropertyChanged(new PropertyChangedEventArgs("Show"));
            }
        }
        public bool IsFloat { get; set; }
        public bool IsBinaer { get; set; }
        public bool IsError { get; set; }

        public Color color { get; set; }
        /// <summary>
        /// A new brush is built from color on every read, so later changes to color appear here but
        /// not in an existing Line's Stroke.
        /// </summary>
        public SolidColorBrush brush { get { return new SolidColorBrush(color); } }
        public double miny { get; set; }
        public double maxy { get; set; }

        private ChartPlotter Diagram;
        private EnumerableDataSource<DataRow> yDataSource { get; set; }

        public LineGraph Line { get; set; }

        private double Scale = 1;

        public DiagramLine()
        {
            IsBinaer = IsFloat = IsError = false;
            Show = false;
        }

        public void InitDiagramLine(ChartPlotter plotter, EnumerableDataSource<DataRow> xDataSource, ObservableCollection<DataRow> data)
        {
            yDataSource = new EnumerableDataSource<DataRow>(data);
            // Id selects the column, so it must be a valid index into every row's datavalue.
            yDataSource.SetYMapping(b => { return b.datavalue[Id]; });
            // LINQ Min and Max throw on an empty sequence of numbers, so data must hold at least
            // one row when this runs.
            miny = data.Min(b => { return b.datavalue[Id]; });
            maxy = data.Max(b => { return b.datavalue[Id]; });
            Diagram = plotter;
            Line = new LineGraph(new CompositeDataSource(xDataSource, yDataSource));

            Line.Stroke = new SolidColorBrush(color);
            Line.StrokeThickness = 1;
            Line.LinePen.DashCap = PenLineCap.Flat;
            // The static line starts hidden and appears only when Show becomes true.
            Line.Visibility = Visibility.Collapsed;
            plotter.Children.Add(Line);
        }

        public double Linesize { get; set; } = 1;
        private HorizontalDateTimeAxis timeAxis;
        private ObservableDataSource<Point> liveSource;

        /// <summary>
        /// The live variant: a visible line on plotter that grows by AddPoint, its x being the
        /// time of each point on dateAxis.
        /// </summary>
        public void InitDiagramLine(ChartPlotter plotter, HorizontalDateTimeAxis dateAxis)
        {
            Diagram = plotter;
            timeAxis = dateAxis;
            liveSource = new ObservableDataSource<Point>();
            Line = new LineGraph(liveSource);
            Line.Stroke = new SolidColorBrush(color);
            Line.StrokeThickness = Linesize;
            // The label becomes the legend entry for the live line.
            Line.Description = new PenDescription(Label);
            plotter.Children.Add(Line);
        }

        public void RemoveDiagramLine()
        {
            // Only detaches the graph; Line and the data sources stay assigned.
            if (Diagram != null && Line != null)
                Diagram.Children.Remove(Line);
        }

        public void AddPoint(double v)
        {
            // Does nothing unless the live overload ran; x is the moment of the call, converted by
            // the date axis into its numeric scale.
            if (liveSource != null)
                liveSource.Collection.Add(new Point(timeAxis.ConvertToDouble(DateTime.Now), v));
        }

        public void ClearPoints()
        {
            // Empties the live series but leaves the line on the plotter, so later AddPoint calls
            // draw into it again.
            if (liveSource != null)
                liveSource.Collection.Clear();
        }
    }
}
