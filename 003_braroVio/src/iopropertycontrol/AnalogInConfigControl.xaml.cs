/*
 * Shows live values of an analog-input block and opens its calibration window. When loaded with a
 * pmBlock as DataContext, it binds the option and data panels, but only for analog-in blocks. It
 * then starts a timer that polls the block once a second and appends each reading, with a
 * time-based X, to a red line in CurrentPlotter. Unloading stops the timer and detaches its
 * handler. The calibration button hands the block to AnalogInCalWindow.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using umsr_port;

namespace braroVio.iopropertycontrol
{
    /// <summary>
    /// Interaktionslogik für AnalogInConfigControl.xaml
    /// </summary>
    public partial class AnalogInConfigControl : UserControl
    {
        System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();

        public ObservableDataSource<System.Windows.Point> source_values = new ObservableDataSource<Point>();

        public LineGraph Line;

        double readval;

        /// <summary>
        /// Setter clamps to at least 10 ms: 250 gives 250 ms, while 5 or 10 give 10 ms. Loading
        /// resets the interval to 1000 ms.
        /// </summary>
        public double TimerInterval {get{return dispatcherTimer.Interval.TotalMilliseconds;}
            set
            {
                if(value>10)
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(value);
                else
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(10);
            }
        }
        public AnalogInConfigControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            var par = DataContext as pmBlock;
            if (par != null)
            {
                if (par.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_ANALOG_IN)
                {
                    OptionsBorder.DataContext = par;
                    DataSp.DataContext = par;
                }

               
                dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
                // Paired with the removal in UserControl_Unloaded, so each load/unload cycle
                // leaves a single subscription.
                dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                dispatcherTimer.Start();

                // Loaded can fire more than once; removing the previous graph keeps repeated loads
                // from stacking lines over the same data source.
                if (Line != null)
                    CurrentPlotter.Children.Remove(Line);

                source_values.SetXYMapping(p => p);
                Line = new LineGraph(source_values);

                Line.Stroke = new SolidColorBrush(Colors.Red);
                Line.StrokeThickness = 1;
                Line.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter.Children.Add(Line);
                DiagramSettingsSP.DataContext = this;




            }
        }

        void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            var par = DataContext as pmBlock;

            if (par == null)
                return;
  
                // Any exception from polling or plotting is swallowed, so a failed read only skips
                // that sample and the timer keeps running.
                try
                {
                    if (par.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_ANALOG_IN)
                    {
                        par.UpdateValues();
                        readval = (par as pmBlock_Analog_In).Wert;
                        // X is the current time converted through dateAxis2, so the horizontal
                        // axis reads as time.
                        this.source_values.Collection.Add(new Point(dateAxis2.ConvertToDouble(DateTime.Now), readval));
                    }

                        // Keeps at most 5000 points by dropping the oldest; at the default 1 s
                        // interval that is about 83 minutes of history.
                        if (source_values.Collection.Count > 5000)
                        source_values.Collection.RemoveAt(0);

                }
                catch (Exception)
                {
                    
                }
        }


        /// <summary>
        /// The modal window opens only when the DataContext is a pmBlock_Analog_In, because every
        /// write in it goes through par.
        /// </summary>
        private void CalBtn_Click(object sender, RoutedEventArgs e)
        {
            AnalogInCalWindow win = new AnalogInCalWindow();
            var par = DataContext as pmBlock_Analog_In;
            if(par != null)
            {
                win.par = par;
                win.ShowDialog();
            }
        }

        private void ClearDiagramBtn_Click(object sender, RoutedEventArgs e)
        {
            source_values.Collection.Clear();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            dispatcherTimer.Stop();
            // A new delegate for the same method and target compares equal, so this detaches the
            // handler added in UserControl_Loaded.
            dispatcherTimer.Tick -= new EventHandler(dispatcherTimer_Tick);

        }
    }
}
