using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace braroVio.iopropertycontrol.Regler
{
    /// <summary>
    /// Interaktionslogik für ReglerConfigControl.xaml
    /// </summary>
    public partial class ReglerConfigControl : UserControl
    {
        /// <summary>
        /// The graphs stay null until the first load with a PID model, which is how
        /// UserControl_Loaded tells whether earlier graphs must be removed first.
        /// </summary>
        public LineGraph Line;
        public LineGraph Line2;
        public LineGraph Line3;
        public LineGraph LineP;
        public LineGraph LineI;
        public LineGraph LineD;
        /// <summary>
        /// One buffer per plotted value, created once per control instance and kept across
        /// Unloaded/Loaded cycles, so the plot history survives a reload; each point holds x as the
        /// date axis coordinate and y as the raw value.
        /// </summary>
        public ObservableDataSource<Point> source_values = new ObservableDataSource<Point>();
        public ObservableDataSource<Point> pv_values = new ObservableDataSource<Point>();
        public ObservableDataSource<Point> soll_values = new ObservableDataSource<Point>();

        public ObservableDataSource<Point> p_source_values = new ObservableDataSource<Point>();
        public ObservableDataSource<Point> i_source_values = new ObservableDataSource<Point>();
        public ObservableDataSource<Point> d_source_values = new ObservableDataSource<Point>();

        /// <summary>
        /// Ticks run on the UI thread, so the handler can touch the data sources and the model
        /// directly.
        /// </summary>
        System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();

        private double readval = 0;

        /// <summary>
        /// Poll period in milliseconds with a floor of 100 ms: setting 50 stores 100 and setting
        /// 250 stores 250. UserControl_Loaded overwrites any earlier value with 1000.
        /// </summary>
        public double TimerInterval
        {
            get { return dispatcherTimer.Interval.TotalMilliseconds; }
            set
            {
                if (value > 100)
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(value);
                else
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(100);
            }
        }

        public ReglerConfigControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this)) return;
            // Everything below needs a PID controller model; with any other DataContext no plots
            // are built and no timer starts.
            umsr_port.pmBlock_PID_Regler vModel = (this.DataContext as umsr_port.pmBlock_PID_Regler);

            if (vModel != null)
            {
                this.DataSp.DataContext = vModel;
                this.OptionsBorder.DataContext = vModel;

                dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
                // Each load subscribes Tick once and UserControl_Unloaded unsubscribes it, so
                // repeated load/unload cycles do not stack handlers.
                dispatcherTimer.Tick += dispatcherTimer_Tick;
                dispatcherTimer.Start();

                // Loaded can fire more than once for one instance; removing the previous graphs
                // before building new ones keeps each series drawn once.
                if (Line != null)
                {
                    CurrentPlotter.Children.Remove(Line);
                    CurrentPlotter.Children.Remove(Line3);
                    PIDCurrentPlotter.Children.Remove(Line2);
                    PIDCurrentPlotter.Children.Remove(LineP);
                    PIDCurrentPlotter.Children.Remove(LineI);
                    PIDCurrentPlotter.Children.Remove(LineD);
                }

                // Identity mapping, because the points already carry plot coordinates.
                source_values.SetXYMapping(p => { return p; });
                Line = new LineGraph(source_values);
                Line.Stroke = new SolidColorBrush(Colors.DarkRed);
                Line.StrokeThickness = 1;
                Line.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter.Children.Add(Line);

                soll_values.SetXYMapping(p => { return p; });
                Line3 = new LineGraph(soll_values);
                Line3.Stroke = new SolidColorBrush(Colors.DarkBlue);
                Line3.StrokeThickness = 1;
                Line3.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter.Children.Add(Line3);

                pv_values.SetXYMapping(p => { return p; });
                Line2 = new LineGraph(pv_values);
                Line2.Stroke = new SolidColorBrush(Colors.DarkGreen);
                Line2.StrokeThickness = 1;
                Line2.LinePen.DashCap = PenLineCap.Flat;
                PIDCurrentPlotter.Children.Add(Line2);

                p_source_values.SetXYMapping(p => { return p; });
                LineP = new LineGraph(p_source_values);
                LineP.Stroke = new SolidColorBrush(Colors.Black);
                LineP.StrokeThickness = 1;
                LineP.LinePen.DashCap = PenLineCap.Flat;
                PIDCurrentPlotter.Children.Add(LineP);

                i_source_values.SetXYMapping(p => { return p; });
                LineI = new LineGraph(i_source_values);
                LineI.Stroke = new SolidColorBrush(Colors.DarkRed);
                LineI.StrokeThickness = 1;
                LineI.LinePen.DashCap = PenLineCap.Flat;
                PIDCurrentPlotter.Children.Add(LineI);

                d_source_values.SetXYMapping(p => { return p; });
                LineD = new LineGraph(d_source_values);
                LineD.Stroke = new SolidColorBrush(Colors.DarkBlue);
                LineD.StrokeThickness = 1;
                LineD.LinePen.DashCap = PenLineCap.Flat;
                PIDCurrentPlotter.Children.Add(LineD);

                // Points the settings panel's bindings at this control instead of the model.
                DiagramSettingsSP.DataContext = this;
            }
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Stopping here and restarting at the end measures the interval from the end of each
            // sample rather than from the previous tick.
            this.dispatcherTimer.Stop();
            var vModel = (this.DataContext as umsr_port.pmBlock_PID_Regler);
            if (vModel == null) return;
            try
            {
                // Both refreshes run before any value is read, so the six points of one tick come
                // from the same refresh.
                vModel.UpdateValues();
                vModel.UpdateExtValues();

                this.readval = vModel.Istwert;

                // x is DateTime.Now converted to the date axis coordinate, taken anew for each
                // point.
                source_values.Collection.Add(new Point(this.dateAxis2.ConvertToDouble(DateTime.Now), (double)vModel.Istwert));
                pv_values.Collection.Add(new Point(this.dateAxis2.ConvertToDouble(DateTime.Now), (double)vModel.Stellwert));
                soll_values.Collection.Add(new Point(this.dateAxis2.ConvertToDouble(DateTime.Now), (double)vModel.Prozess_Soll_Wert));

                p_source_values.Collection.Add(new Point(this.dateAxis2.ConvertToDouble(DateTime.Now), (double)vModel.P_Anteil));
                i_source_values.Collection.Add(new Point(this.dateAxis2.ConvertToDouble(DateTime.Now), (double)vModel.I_Anteil));
                d_source_values.Collection.Add(new Point(this.dateAxis2.ConvertToDouble(DateTime.Now), (double)vModel.D_Anteil));

                // Only source_values is counted; when it exceeds 2000, the oldest point of every
                // series is dropped once per tick, which holds the window at 2000 while all six
                // grow together.
                if (this.source_values.Collection.Count > 2000)
                {
                    p_source_values.Collection.RemoveAt(0);
                    i_source_values.Collection.RemoveAt(0);
                    d_source_values.Collection.RemoveAt(0);

                    source_values.Collection.RemoveAt(0);
                    this.soll_values.Collection.RemoveAt(0);
                    this.pv_values.Collection.RemoveAt(0);
                }
            }
            catch (Exception)
            {
            }
            // Also reached after a swallowed exception, so polling goes on after a failed sample.
            this.dispatcherTimer.Start();
        }

        private void ClearDiagramBtn_Click(object sender, RoutedEventArgs e)
        {
            // Clears all six series together, keeping them equal in length for the shared trim in
            // the Tick handler.
            source_values.Collection.Clear();
            soll_values.Collection.Clear();
            pv_values.Collection.Clear();

            p_source_values.Collection.Clear();
            i_source_values.Collection.Clear();
            d_source_values.Collection.Clear();
        }

        private void SetSollwertBtn_Click_1(object sender, RoutedEventArgs e)
        {
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Polling stops before the modal prompt below, so no tick runs while the dialog is
            // open.
            dispatcherTimer.Stop();
            dispatcherTimer.Tick -= dispatcherTimer_Tick;

            var vModel = (this.DataContext as umsr_port.pmBlock_PID_Regler);
            if (vModel == null) return;

            // When the model reports IsConfEdit, the user is asked with localized resource texts,
            // and WriteParameter runs only on Yes.
            if (vModel.IsConfEdit)
            {
                if (MessageBox.Show((string)FindResource("Text_170413_133833"), (string)FindResource("Text_170413_133842"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    vModel.WriteParameter();
                }
            }
        }
    }
}
