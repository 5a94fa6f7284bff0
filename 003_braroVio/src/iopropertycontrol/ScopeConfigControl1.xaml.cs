/*
 * Samples a pmBlock held as DataContext on a DispatcherTimer and plots its state over time as 0 or
 * 1. On load it starts the timer, builds a blue line graph over an observable point source, limits
 * the Y view, binds the settings panel to the control itself and takes a first sample at once.
 * Each tick adds one point and trims the series. Unloading stops the timer and detaches its
 * handler.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using System.Windows.Threading;

using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.ViewportRestrictions;

namespace braroVio.iopropertycontrol
{
    /// <summary>
    /// Interaktionslogik für ScopeConfigControl1.xaml
    /// </summary>
    public partial class ScopeConfigControl1 : UserControl
    {
        DispatcherTimer dispatcherTimer = new DispatcherTimer();

        /// <summary>
        /// Interval in milliseconds, floored at 10: setting 5 gives 10, setting 250 gives 250.
        /// </summary>
        public double TimerInterval
        {
            set
            {
                if (value > 10.0)
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(value);
                else
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(10);
            }
            get
            {
                return dispatcherTimer.Interval.TotalMilliseconds;
            }
        }
         

        public LineGraph Line;
        public ObservableDataSource<Point> source_values = new ObservableDataSource<Point>();
        
        private double readval;


        public ScopeConfigControl1()
        {
            InitializeComponent();
        }

       
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // In the designer no timer or graph is set up.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            if (this.DataContext is umsr_port.pmBlock)
            {
                // Loading resets the interval to 1000 ms, replacing any TimerInterval value set
                // before load.
                dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
                // Unloaded removes this handler, so a load, unload, load cycle leaves one
                // subscription.
                dispatcherTimer.Tick += dispatcherTimer_Tick;
                dispatcherTimer.Start();

                // Removing the earlier graph keeps repeated Loaded events from stacking lines on
                // the plotter.
                if (Line != null)
                    CurrentPlotter.Children.Remove(Line);

                // Each point is plotted as it stands: X is the converted time, Y the 0 or 1
                // reading.
                source_values.SetXYMapping(p => p);
                

                Line = new LineGraph(source_values);
                Line.Stroke = new SolidColorBrush( Colors.Blue);
                Line.StrokeThickness = 1.0f;
                Line.LinePen.DashCap = PenLineCap.Flat;

                CurrentPlotter.Children.Add(Line);

                ViewportAxesRangeRestriction rectrans = new ViewportAxesRangeRestriction();
                // The 0.1 margin keeps both the 0 and 1 levels in view.
                rectrans.YRange = new DisplayRange(-0.1, 1.1);
                CurrentPlotter.Viewport.Restrictions.Add(rectrans);
              
                DiagramSettingsSP.DataContext = this;

                // Samples once now, so the plot need not wait for the first tick.
                dispatcherTimer_Tick(null, null);
            }
        }


        /// <summary>
        /// Reads the block once per interval and plots its state as 0 or 1 against the time axis,
        /// keeping at most 5000 points.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            umsr_port.pmBlock b = this.DataContext as umsr_port.pmBlock;
            if (b == null) return;
            try
            {
                b.UpdateValues();
                readval = b.IsSet ? 1 : 0;
                // X comes from the date axis conversion so points line up with its time labels.
                source_values.Collection.Add(new Point(dateAxis2.ConvertToDouble(DateTime.Now), readval));
                // At 5001 points the oldest one is dropped, leaving 5000.
                while (source_values.Collection.Count > 5000)
                    source_values.Collection.RemoveAt(0);
            }
            catch (Exception)
            {
            }
        }

        private void ClearDiagramBtn_Click(object sender, RoutedEventArgs e)
        {
            source_values.Collection.Clear();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            dispatcherTimer.Stop();
            dispatcherTimer.Tick -= dispatcherTimer_Tick;
        }

        private void ShowScopeData_Click(object sender, RoutedEventArgs e)
        {
            umsr_port.umsr_data.getInstance().ShowScopeWindow();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            umsr_port.pmBlock itm = this.DataContext as umsr_port.pmBlock;

            if (itm != null)
            {
                //recheck possible values
                itm.OnPropertyChanged(new PropertyChangedEventArgs("MessDauer"));
            }
        }
    }
}
