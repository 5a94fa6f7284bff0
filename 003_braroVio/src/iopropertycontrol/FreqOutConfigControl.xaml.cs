/*
 * A WPF control that shows and edits a frequency output block supplied as DataContext, and plots
 * the block's value against time. On load, if the DataContext is a pmBlock, it binds the option
 * panels and starts a one-second DispatcherTimer. It then puts a red line over source_values on
 * the plotter and hides panels to suit the block's Function. Each tick refreshes the channel
 * selectors and the block, appends one (time, value) point, raises change notifications, and trims
 * the series to 2000 points. Unload stops the timer and detaches its handler, so the next load
 * attaches it once again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using umsr_port;
using Microsoft.Research.DynamicDataDisplay;
using System.ComponentModel;

namespace braroVio.iopropertycontrol
{
    /// <summary>
    /// Interaction logic for FreqOutConfigControl.xaml
    /// </summary>
    public partial class FreqOutConfigControl : UserControl
    {
        DispatcherTimer dispatcherTimer = new DispatcherTimer();

        /// <summary>
        /// Tick period in milliseconds, with a floor of 10 ms: setting 5 gives 10, and 250 stays
        /// 250. Loaded resets it to 1000.
        /// </summary>
        public double TimerInterval
        {
            get
            {
                return dispatcherTimer.Interval.TotalMilliseconds;
            }
            set
            {
                if(value > 10)
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(value);
                else
                {
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(10);
                }
            }
        }

        public Microsoft.Research.DynamicDataDisplay.LineGraph Line;

        /// <summary>
        /// Series shared by the tick, the clear button and Line. X is the time converted by
        /// dateAxis2 and Y is the value read.
        /// </summary>
        public Microsoft.Research.DynamicDataDisplay.DataSources.
   ObservableDataSource<System.Windows.Point> source_values = new Microsoft.Research.DynamicDataDisplay.DataSources.ObservableDataSource<System.Windows.Point>();

        public FreqOutConfigControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            var b  = DataContext as pmBlock;
            if (b != null)
            {
                this.OptionsBorder.DataContext = b;
                this.ConnectedListCtrl.DataContext = b;
                dispatcherTimer.Interval = System.TimeSpan.FromMilliseconds(1000);
                dispatcherTimer.Tick += dispatcherTimer_Tick;
                dispatcherTimer.Start();


                // Loaded can run more than once. Removing the earlier graph first keeps a single
                // line on the plotter.
                if (Line != null)
                    CurrentPlotter.Children.Remove(Line);

                // Identity mapping, so each stored Point's X and Y are plotted as they are.
                source_values.SetXYMapping(point => point);
            // Create graph and add it to Plotter:
            Line = new Microsoft.Research.DynamicDataDisplay.LineGraph(source_values);
                Line.Stroke = new SolidColorBrush(Colors.Red);
                Line.StrokeThickness = 1;
                Line.LinePen.DashCap = System.Windows.Media.PenLineCap.Flat;
                CurrentPlotter.Children.Add(Line);

                // Bindings inside the diagram settings panel resolve against this control, not the
                // block.
                this.DiagramSettingsSP.DataContext = this;

                // Frequenz hides both the second channel selector and the counter stop options.
                // Frequenz_mit_Counter hides only the stop options. Frequenz_mit_Counter_Stopp
                // keeps everything visible.
                switch (((pmBlock_Frequenz_Out)b).Function)
                {
                    case (int)pmBlock_Frequenz_Out.SubFuction.Frequenz:
                        {
                            Ch2SelCtrl.Visibility = System.Windows.Visibility.Collapsed;
                            CounterStopOptionsSP.Visibility = System.Windows.Visibility.Collapsed;
                            break;
                        }

                    case (int)pmBlock_Frequenz_Out.SubFuction.Frequenz_mit_Counter_Stopp:
                        {
                            break;
                        }
                    case (int)pmBlock_Frequenz_Out.SubFuction.Frequenz_mit_Counter:
                        {
                            CounterStopOptionsSP.Visibility = System.Windows.Visibility.Collapsed;
                            break;
                        }
                }
            }
        }

        void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                pmBlock_Frequenz_Out p = DataContext as pmBlock_Frequenz_Out;
                if (p != null)
                {
                    this.Ch1SelCtrl.UpdateState();
                    this.Ch2SelCtrl.UpdateState();
                    // UpdateValues runs before Wert and IsSet are read, so the plotted point
                    // reflects this tick's values.
                    p.UpdateValues();
                    readval = p.Wert;
                    // A block that is not set is plotted as 0 rather than its last Wert.
                    if (!p.IsSet)
                        readval = 0;

                    this.source_values.Collection.Add(new System.Windows.Point(dateAxis2.ConvertToDouble(DateTime.Now), readval));
                }
                pmBlock dummy =  DataContext as pmBlock;

                // Change events for ValueText and cca_Val make their bindings re-read after the
                // update.
                dummy.OnPropertyChanged(new PropertyChangedEventArgs("ValueText"));
                dummy.OnPropertyChanged(new PropertyChangedEventArgs("cca_Val"));

                // Each tick adds one point and removes at most one. For example, 2000 points plus
                // 1 gives 2001, and dropping the oldest leaves 2000.
                if (this.source_values.Collection.Count > 2000)
                    this.source_values.Collection.RemoveAt(0);

            }
            catch (Exception ex)
            {

            }
        }

        double readval = 0;

        /// <summary>
        /// WriteWert runs on every slider change, so a drag produces one write per value step.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            pmBlock_Frequenz_Out p = DataContext as pmBlock_Frequenz_Out;
            if (p != null)
            {
                p.WriteWert();
            }
        }

        private void ClearDiagramBtn_Click(object sender, RoutedEventArgs e)
        {
            this.source_values.Collection.Clear();
        }

        /// <summary>
        /// Without detaching, a later Loaded would add a second Tick handler to the same timer.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            dispatcherTimer.Stop();
            dispatcherTimer.Tick -= dispatcherTimer_Tick;
        }
    }
}
