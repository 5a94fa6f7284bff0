/*
 * Shows the settings of an S0 input block and plots its Wert value over time in a red line graph.
 * Loading builds the graph and starts a timer, which defaults to one second and can be set to no
 * less than 100 ms. On each tick, the timer refreshes the block, appends a point and raises change
 * notifications for the block's text properties. Buttons clear the plot, reset the block or reset
 * its main counter, and unloading stops the timer and detaches its handler.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using umsr_port;

namespace braroVio.iopropertycontrol
{
    /// <summary>
    /// Interaction logic for S0InConfigControl.xaml
    /// </summary>
    public partial class S0InConfigControl : UserControl
    {
        System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
        public Microsoft.Research.DynamicDataDisplay.LineGraph Line;
        public Microsoft.Research.DynamicDataDisplay.DataSources.ObservableDataSource<Point> source_values =
            new Microsoft.Research.DynamicDataDisplay.DataSources.ObservableDataSource<Point>();
        private double readval = 0;

        public double TimerInterval
        {
            get
            {
                return dispatcherTimer.Interval.TotalMilliseconds;
            }
            set
            {
                // Sets a floor of 100 ms, so for example 50 becomes 100 ms.
                if (value > 100)
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(value);
                else
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(100);
            }
        }

        /// <summary>
        /// Exposed to DiagramSettingsSP so the plot can be paused; setting it to true starts the
        /// timer.
        /// </summary>
        public bool TimerRun
        {
            get
            {
                return dispatcherTimer.IsEnabled;
            }
            set
            {
                dispatcherTimer.IsEnabled = value;
            }
        }

        public S0InConfigControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                return;



            pmBlock b = (DataContext as pmBlock);
            if (b != null)
            {

                OptionsBorder.DataContext = b;
            }

            // The timer is set up even without a block; the ticks then return early until a
            // pmBlock is present.
            dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
            dispatcherTimer.Tick += dispatcherTimer_Tick;
            if (Line != null)
                CurrentPlotter.Children.Remove(Line);
            source_values.SetXYMapping(p => p);
            Line = new Microsoft.Research.DynamicDataDisplay.LineGraph(source_values);
            Line.Stroke = new SolidColorBrush(Colors.Red);
            Line.StrokeThickness = 1;
            Line.LinePen.DashCap = PenLineCap.Flat;
            CurrentPlotter.Children.Add(Line);

            TimerRun = true;
            DiagramSettingsSP.DataContext = this;

        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            pmBlock b = (DataContext as pmBlock);
            if (b == null) return;
            try
            {
                b.UpdateValues();
                // If the block is not a pmBlock_S0_In, the cast yields null and the exception is
                // swallowed below, so no point is added.
                readval = ((DataContext as pmBlock_S0_In)).Wert;

                source_values.Collection.Add(new Point(dateAxis2.ConvertToDouble(DateTime.Now), readval));
                // Removes one point per tick, so with one point added per tick the history stays
                // at 5000 points.
                if (source_values.Collection.Count > 5000)
                {
                    source_values.Collection.RemoveAt(0);
                }
            }
            catch (Exception) { }
            // Raised after the try block, so bound texts refresh even when the update or the plot
            // failed.
            b.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("consumText"));
            b.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("WertText"));
            b.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("tempconsumText"));
        }

        private void ClearDiagramBtn_Click(object sender, RoutedEventArgs e)
        {
            source_values.Collection.Clear();
        }

        private void ResetCounterBtn_Click(object sender, RoutedEventArgs e)
        {
            // Resets any pmBlock through BlockReset, while the main-counter button below acts only
            // on a pmBlock_S0_In.
            pmBlock b = (DataContext as pmBlock);
            if (b == null) return;
            b.BlockReset();
        }

        private void ResetMainCounterBtn_Click(object sender, RoutedEventArgs e)
        {
            pmBlock_S0_In b = (DataContext as pmBlock_S0_In);
            if (b != null)
            {
                b.ResetMainCounter();
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            dispatcherTimer.Stop();
            dispatcherTimer.Tick -= dispatcherTimer_Tick;
        }
    }
}
