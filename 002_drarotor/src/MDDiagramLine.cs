/*
 * Holds one data series of a DynamicDataDisplay chart plotter, together with its labels, unit,
 * format, current value and hint, and raises PropertyChanged for most of its settable properties
 * so that WPF bindings can follow them. InitDiagramLine connects the series to a plotter. It
 * computes the Y range, creates the LineGraph on the first call and only replaces its data source
 * on later calls. FitToLine relies on that first call, because Diagram and the range are set
 * there. Show and IsSelected work directly on the graphs once they exist.
 */
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace drarotor
{
    /// <summary>
    /// MDDiagramLine stellt alle Elemente der Diagramme bereit
    /// </summary>
    public class MDDiagramLine : System.ComponentModel.INotifyPropertyChanged
    {
        #region MDDiagramLine INotifyPropertyChanged members // -----------------------------------------------------------------------------------------------------------------

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is invoked only when at least one subscriber is attached, so raising an
        /// event with no subscribers does nothing.
        /// </summary>
        protected void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }


        #endregion MDDiagramLine INotifyPropertyChanged members // ----------------------------------------------------------------------------------------------------------

        #region MDDiagramLine Properties // ---------------------------------------------------------------------------------------------------------------------------------

        // Label for Spur
        private string _kategorie;

        public int Id { get; set; }
        public string Label { get; set; }
        public string Label2 { get; set; }

        public string Kategorie
        { 
            get
            {
                return _kategorie;
            }
            set
            {
                _kategorie = value;

                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Kategorie"));
            }
        }
        /// <summary>
        /// The two labels are joined with CR LF so bindings show them on two lines, and a null
        /// label becomes an empty part through string concatenation.
        /// </summary>
        public string FullLabel { get { return Label + "\r\n" + Label2; } }

        public string Label2WithUnit
        {   get
            {
                // An empty unit returns Label2 unchanged; for example, Label2 "Speed" with Unit
                // "rpm" gives "Speed [rpm]".
                if (Unit.Length == 0)
                    return Label2;
                else
                    return string.Format("{0} [{1}]", Label2, Unit);
            }
        }

        // Value Format String
        private string _format;
        public string Format
        {
            get
            {
                return _format;
            }
            set
            {
                _format = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Format"));
            }
        }

        // the current Value. This is updated by the Resultset
        private string _val = "";
        /// <summary>
        /// The backing field starts as an empty string, so bindings show empty text rather than
        /// null before the first update.
        /// </summary>
        public string Value
        { 
            get { return _val; }
            set 
            { 
                _val = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Value"));
            }
        }

        // Hint, wird oben links eingeblendet wenn ein Wert unplausibel ist
        private string _hinweis;
        public string Hinweis
        {
            get
            {
                return _hinweis;
            }
            set
            {
                _hinweis = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Hinweis"));
            }
        }

        // IsVisible stellt fest ob das Tupel/Ereignis in dem Zeitbereich anzeigt oder ausgeblendet werden soll
        private Visibility _isVisible;
        public Visibility IsVisible
        { 
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IsVisible"));
            }
        }

        private string _unit = "";
        public string Unit
        {
            get
            {
                return _unit;
            }
            set
            {
                _unit = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Unit"));
            }
        }

        private bool _show;
        public bool Show
        {
            get
            {
                return _show;
            }
            set
            {
                // Assigning the same value again returns early, so no event is raised and no graph
                // is touched.
                if (_show == value)
                    return;

                _show = value;

                // Only graphs that already exist are switched. A Line created later reads Show in
                // InitDiagramLine, so the state still takes effect.
                if (_show == true)
                {
                    if (Line != null)                           // wurde das Tupel schon in das Diagramm hinzugefügt ?
                        Line.Visibility = Visibility.Visible;

                    if (MPLine != null)                         // wurde das Tupel schon in das Diagramm hinzugefügt ?
                    {
                        // The line part and the marker part of MPLine are always switched
                        // together.
                        MPLine.LineGraph.Visibility = Visibility.Visible;
                        MPLine.MarkerGraph.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    if (Line != null)                           // wurde das Tupel schon in das Diagramm hinzugefügt ?
                        Line.Visibility = Visibility.Collapsed;

                    if (MPLine != null)                         // wurde das Tupel schon in das Diagramm hinzugefügt ?
                    {
                        MPLine.LineGraph.Visibility = Visibility.Collapsed;
                        MPLine.MarkerGraph.Visibility = Visibility.Collapsed;
                    }
                }
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Show"));
            }
        }

        public bool IsFloat { get; set; }

        public bool IsBinaer { get; set; }

        public bool IsError { get; set; }

        public System.Windows.Media.Color color { get; set; }

        /// <summary>
        /// Each read builds a new brush from color, so a brush obtained earlier keeps the old color
        /// after color changes.
        /// </summary>
        public System.Windows.Media.SolidColorBrush brush
        { 
            get
            {
                return new System.Windows.Media.SolidColorBrush(color);
            }
        }

        /// <summary>
        /// miny and maxy hold the range of the series' values, computed in InitDiagramLine and used
        /// by FitToLine.
        /// </summary>
        public double miny { get; set; }

        public double maxy { get; set; }

        /// <summary>
        /// Maps each MData element to its value at index Id, which is set up in InitDiagramLine.
        /// </summary>
        EnumerableDataSource<MData> yDataSource { get; set; }

        public LineGraph Line { get; set; }

        public LineAndMarker<MarkerPointsGraph> MPLine { get; set; }

        /// <summary>
        /// Diagram is assigned only when InitDiagramLine creates Line, and FitToLine needs it.
        /// </summary>
        public ChartPlotter Diagram;

        /// <summary>
        /// anpassung des Anzeigedbereich auf das Tupel
        /// </summary>
        public void FitToLine()
        {
            // The current X start and width are kept, and only the vertical range is replaced.
            DataRect r = Diagram.Viewport.Visible;

            // With miny 10 and maxy 30 the margin is 1, so the visible Y range runs from 9 with a
            // height of 22. A flat series gets the minimum margin of 0.001, so the height is never
            // zero.
            double dminy = (maxy - miny) * 0.05; // 5% Rand oben und unten
            if (dminy < 0.001)
                dminy = 0.001;

            Diagram.Viewport.Visible = new DataRect(r.XMin, miny - dminy, r.Width, maxy - miny + 2 * dminy);
        }

        public bool IsSelected
        {
            get
            {
                // Selection is stored as stroke thickness: any thickness above 1 counts as
                // selected, and without a Line the getter returns false.
                if (Line == null)
                    return false;
                else
                    return Line.StrokeThickness > 1;
            }
            set
            {
                // Without a Line the event is still raised, but the getter keeps returning false.
                if (Line != null)
                {
                    if (value == true)
                        Line.StrokeThickness = 3;
                    else
                        Line.StrokeThickness = 1;
                }

                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IsSelected"));
            }
        }

        #endregion MDDiagramLine Properties // ------------------------------------------------------------------------------------------------------------------------------

        #region MDDiagramLine Methods

        public MDDiagramLine()
        {

        }

        public void InitDiagramLine(ChartPlotter plotter, EnumerableDataSource<MData> xDataSource, List<MData> data)
        {
            // A new Y source is built on every call. With empty data the method returns before
            // Line is touched, so an existing Line keeps its previous source, and miny and maxy
            // keep their old values.
            yDataSource = new EnumerableDataSource<MData>(data);

            yDataSource.SetYMapping(b => b[Id]);

            if (data.Count == 0)
                return;

            // The range is taken over the value at index Id of each element. Min and Max each
            // enumerate the list once.
            miny = data.Min(b => b[Id]);
            maxy = data.Max(b => b[Id]);

            // The first call creates the graph and adds it to the plotter. Later calls only swap
            // its source, so the plotter never receives a second graph for this series, and the
            // plotter argument is ignored from then on.
            if (Line == null)
            {
                this.Diagram = plotter;

                // The shared X source is paired with this series' Y values.
                Line = new LineGraph(new CompositeDataSource(xDataSource, yDataSource));
                // The stroke copies color at creation, so later changes to color do not recolor
                // this Line.
                Line.Stroke = new SolidColorBrush(color);
                Line.StrokeThickness = 1;
                Line.LinePen.DashCap = PenLineCap.Flat;
                Line.Visibility = this.Show ? Visibility.Visible : Visibility.Collapsed;
                // The pen description reads as label and unit, e.g. "Speed (rpm)".
                Line.Description = new PenDescription(Label + " (" + Unit + ")");

                plotter.Children.Add(Line);
            }
            else
            {
                Line.DataSource = new CompositeDataSource(xDataSource, yDataSource);
            }
        }

        public void ClearDataSource()
        {
            // Only the data is detached; the graph stays in the plotter, so a later
            // InitDiagramLine reuses it.
            if (Line != null)
                Line.DataSource = null;
        }

        #endregion MDDiagramLine Methods
    }
}
