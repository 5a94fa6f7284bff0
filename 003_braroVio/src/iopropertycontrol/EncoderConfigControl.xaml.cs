/*
 * Plots the live value of an encoder block over time and offers a reset button. On load it takes
 * the block from the DataContext. For an odd block id it only shows a message; otherwise it builds
 * one line graph and starts a DispatcherTimer at 1000 ms. Each tick polls the block and appends a
 * (time, Wert) point, dropping the oldest point beyond 5000. Unloading stops the timer and
 * detaches its handler.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;
using Microsoft.Research.DynamicDataDisplay.Charts;
using System.Windows.Media;

namespace braroVio.iopropertycontrol
{
    /// <summary>
    /// Interaction logic for EncoderConfigControl.xaml
    /// </summary>
    public partial class EncoderConfigControl : UserControl
    {
        private System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();

        public LineGraph Line;
        public ObservableDataSource<Point> source_values = new ObservableDataSource<Point>();


        private double readval = 0;

        public EncoderConfigControl()
        {
            InitializeComponent();
        }

        public double TimerInterval
        {
            get
            {
                return dispatcherTimer.Interval.TotalMilliseconds;
            }
            set
            {
                // Values of 10 ms or less become 10 ms. Loaded later sets 1000 ms directly.
                if (value > 10)
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(value);
                else
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(10);
            }
        }

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            umsr_port.pmBlock enc = this.DataContext as umsr_port.pmBlock;

            // Returns before the timer starts, so an odd id gets no polling or plotting. A null
            // DataContext passes this check.
            if (enc != null && enc.Id % 2 != 0)
            {
                MessageSP.Visibility = Visibility.Visible;
                OptionGrid.Visibility = Visibility.Hidden;
                return;// only even ids are encoders - odd id is second channel of each encoder block
            }


            OptionsBorder.DataContext = enc;
            DataSp.DataContext = enc;

            if (enc != null)
            {
                dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
                dispatcherTimer.Tick += dispatcherTimer_Tick;
                dispatcherTimer.Start();

                // Loaded can run again on the same instance; removing the previous line avoids
                // drawing it twice.
                if (Line != null)
                    CurrentPlotter.Children.Remove(Line);

                source_values.SetXYMapping(p => p);
                Line = new LineGraph(source_values);
                Line.Stroke = new SolidColorBrush(Colors.Blue);
                Line.StrokeThickness = 1;
                Line.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter.Children.Add(Line);

                DiagramSettingsSP.DataContext = this;
            }
        }
        /// <summary>
        /// Reads the block again on each tick and skips the tick when there is none.
        /// </summary>
        void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            umsr_port.pmBlock enc = this.DataContext as umsr_port.pmBlock;
            if (enc == null)
                return;
            try
            {
                enc.UpdateValues();
                // Any pmBlock that is not a pmBlock_Encoder makes this cast null. The resulting
                // exception is caught, so no point is added.
                readval = (enc as umsr_port.pmBlock_Encoder).Wert;
                // Points go straight in with no step points, so the line slopes between readings.
                Point punkt = new Point(dateAxis2.ConvertToDouble(DateTime.Now), readval);
                source_values.Collection.Add(punkt);
                // Keeps at most 5000 points, about 83 minutes at the default 1000 ms.
                if (source_values.Collection.Count > 5000)
                {
                    source_values.Collection.RemoveAt(0);
                }
            }
            catch (Exception)
            {
            }
        }

        private void ClearDiagramBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            source_values.Collection.Clear();
        }

        private void Ch1Cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Any exception from stopping the timer or detaching the handler is rethrown
            // unchanged.
            try
            {
                dispatcherTimer.Stop();
                dispatcherTimer.Tick -= dispatcherTimer_Tick;
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void ResetBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Does nothing when the DataContext holds no pmBlock.
            umsr_port.pmBlock b = this.DataContext as umsr_port.pmBlock;
            if (b == null)
                return;
            b.BlockReset();
        }
    }
}
