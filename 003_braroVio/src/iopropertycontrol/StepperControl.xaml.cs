/*
 * Shows a stepper block's live value as a time plot and a simulated ramp as a second plot, and
 * passes slider changes to the block. Loading binds the option, ramp and connection views to the
 * block in the DataContext, starts a polling timer and attaches a red line graph to the live
 * plotter. Each tick refreshes the channel selectors and the block, appends one point and raises
 * change notifications for displayed values. The simulation plot is rebuilt on demand from the
 * block's simulation data. Unloading stops the timer and removes its handler.
 */
using System;
using System.ComponentModel;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

using System.Windows.Shapes;
using System.Windows.Threading;
using umsr_port;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.ViewportRestrictions;


namespace braroVio.iopropertycontrol
{
    /// <summary>
    /// Interaktionslogik für StepperControl.xaml
    /// </summary>
    public partial class StepperControl : UserControl
    {
        DispatcherTimer dispatcherTimer = new DispatcherTimer();
        public LineGraph Line;
        public ObservableDataSource<Point> source_values = new ObservableDataSource<Point>();
        public StepperControl()
        {
            this.InitializeComponent();

        }
        /// <summary>
        /// Values at or below 10 ms are raised to 10 ms, so 5 gives 10 and 250 stays 250.
        /// </summary>
        public double TimerInterval
        {
            set
            {
                if (value > 10)
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(value);
                else
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(10);
            }
            get
            {
                return dispatcherTimer.Interval.TotalMilliseconds;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                return;


            // Loading accepts any pmBlock, but the tick, slider, simulation and tab handlers only
            // act on a pmBlock_Stepper.
            pmBlock block = this.DataContext as pmBlock;
            if (block != null)
            {
                this.OptionsBorder.DataContext = block;
                this.RampBorder.DataContext = block;
                this.ConnectedListCtrl.DataContext = block;
                
                dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
                dispatcherTimer.Tick += dispatcherTimer_Tick;
                dispatcherTimer.Start();
                // Removes the graph from an earlier load so the plotter does not show two lines
                // for the same source.
                if (Line != null)
                    this.CurrentPlotter.Children.Remove(Line);
                source_values.SetXYMapping(p => p);
                Line = new LineGraph(source_values);
                Line.Stroke = new SolidColorBrush(Colors.Red);
                Line.StrokeThickness = 1;
                Line.LinePen.DashCap = PenLineCap.Flat;
                this.CurrentPlotter.Children.Add(Line);

                DiagramSettingsSP.DataContext = this;

            }

        }
        /// <summary>
        /// Holds the value plotted by the last tick.
        /// </summary>
        double readval;
        void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                pmBlock_Stepper block = this.DataContext as pmBlock_Stepper;
                if (block != null)
                {
                    Ch1SelCtrl.UpdateState();
                    Ch2SelCtrl.UpdateState();
                    block.UpdateValues();
                    readval = block.Wert;

                    // A block that is not set is drawn at 0 instead of its value.
                    if (!block.IsSet)
                        readval = 0;
                    source_values.Collection.Add(new Point(this.dateAxis2.ConvertToDouble(DateTime.Now), readval));
                }

                pmBlock b2 = this.DataContext as pmBlock;
                // These notifications make bound text re-read ValueText and cca_Val on each tick.
                b2.OnPropertyChanged(new PropertyChangedEventArgs("ValueText"));
                b2.OnPropertyChanged(new PropertyChangedEventArgs("cca_Val"));
                // Each tick adds at most one point and removes at most one, so the plot stays at
                // about 2000 points.
                if (source_values.Collection.Count > 2000)
                    source_values.Collection.RemoveAt(0);
            }
            catch (Exception)
            {
                // Any exception ends only this tick, and the next tick tries again.
                return;
            }
        }
        /// <summary>
        /// The block's value is written on every change of the slider.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            pmBlock_Stepper block = this.DataContext as pmBlock_Stepper;
            if (block != null)
            {
                block.WriteWert();
            }

        }

        #region signals graph
        private void ClearDiagramBtn_Click(object sender, RoutedEventArgs e)
        {
            source_values.Collection.Clear();

        }
        #endregion
        #region simulation graph
       
        LineGraph SimLine;
        LineGraph SimLineFreq;
        EnumerableDataSource<StepperSimData> xDataSource;
        EnumerableDataSource<StepperSimData> yDataSource;
        EnumerableDataSource<StepperSimData> fDataSource;
        /// <summary>
        /// The two simulation lines are created once, and each click reruns StepperSim and replaces
        /// their data sources.
        /// </summary>
        private void ShowDiagram_Click(object sender, RoutedEventArgs e)
        {
                   

            pmBlock_Stepper block = this.DataContext as pmBlock_Stepper;
            if (block != null)
            {

                if (SimLine == null)
                {
                    SimLine = new LineGraph();
                    SimLine.Stroke = new SolidColorBrush(Colors.Blue);
                    SimLine.StrokeThickness = 1;
                    SimLine.LinePen.DashCap = PenLineCap.Flat;
                    SimPlotter.Children.Add(SimLine);

                    SimLineFreq = new LineGraph();
                    SimLineFreq.Stroke = new SolidColorBrush(Colors.Red);
                    SimLineFreq.StrokeThickness = 1;
                    SimLineFreq.LinePen.DashCap = PenLineCap.Flat;
                    SimPlotter.Children.Add(SimLineFreq);
                }
                var tmp = block.StepperSim();
                // Three sources wrap the same result. The X source is shared, and the two Y
                // sources take the step delay and the frequency, so both lines use time in seconds
                // as their X axis.
                xDataSource= new EnumerableDataSource<StepperSimData>(tmp);
                yDataSource = new EnumerableDataSource<StepperSimData>(tmp);
                fDataSource = new EnumerableDataSource<StepperSimData>(tmp);
                
                xDataSource.SetXMapping(b => b.time_in_s);
                yDataSource.SetYMapping(b => b.new_step_delay);
                fDataSource.SetYMapping(b => b.freq);
               
                SimLine.DataSource = new CompositeDataSource(xDataSource, yDataSource);
                SimLineFreq.DataSource = new CompositeDataSource(xDataSource, fDataSource);
            }
        }
        #endregion

        /// <summary>
        /// Raising the TrueCounts change makes bindings on the newly selected tab read the current
        /// value.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            pmBlock_Stepper block = this.DataContext as pmBlock_Stepper;
            if (block != null)
            {
                block.OnPropertyChanged(new PropertyChangedEventArgs("TrueCounts"));
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // The handler is removed as well as the timer being stopped, because
            // UserControl_Loaded subscribes again on every load.
            dispatcherTimer.Stop();
            dispatcherTimer.Tick -= dispatcherTimer_Tick;
        }
    }

}
