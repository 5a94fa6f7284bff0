/*
 * Shows the live value of an analog or PWM output block taken from the DataContext and lets the
 * user set and calibrate it. Loading starts a one-second timer that polls the block, appends its
 * value with the current time to a red trend line and raises ValueText changed; unloading stops
 * the timer. The slider and calibration button call the method that matches the bound block type,
 * and the calibrate button opens AnalogOutCalWindow for analog outputs only.
 */
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using braroVio.iopropertycontrol.ctrl;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using umsr_port;

namespace braroVio.iopropertycontrol
{
    /// <summary>
    /// Interaction logic for AnalogOutConfigControl.xaml
    /// </summary>
    public partial class AnalogOutConfigControl : UserControl
    {
        public LineGraph Line;
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();
        /// <summary>
        /// Last polled value; only the timer writes it.
        /// </summary>
        private double readval;
        public ObservableDataSource<Point> source_values = new ObservableDataSource<Point>();
        public AnalogOutConfigControl()
        {
            InitializeComponent();
          


        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaching Tick matters because Loaded adds the handler again each time the control
            // loads.
            if (dispatcherTimer != null)
            {
                dispatcherTimer.Stop();
                dispatcherTimer.Tick -= dispatcherTimer_Tick;
            }
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // In the designer there is no block, so no timer or graph is set up.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // Any other DataContext leaves the timer stopped and no graph created.
            pmBlock po = DataContext as pmBlock;
            if (po != null)
            {


                OptionsBorder.DataContext = po;
                ConnectedListCtrl.DataContext = po;

                dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
                dispatcherTimer.Tick += dispatcherTimer_Tick;
                dispatcherTimer.Start();

                // On a repeated load the old graph is removed so only one line shows, while
                // source_values keeps its earlier points.
                if (Line != null)
                    CurrentPlotter.Children.Remove(Line);

                source_values.SetXYMapping(p => p);
                this.Line = new LineGraph(source_values);
                Line.Stroke = new SolidColorBrush(Colors.Red);
                Line.StrokeThickness = 1;
                Line.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter.Children.Add(Line);
                // Both are hidden first and one is then shown by type: analog outputs get the
                // calibration window button, PWM outputs the calibration expander with the
                // function text.
                CalBtn.Visibility = Visibility.Hidden;
                KalibrierenExpander.Visibility = Visibility.Hidden;
                if (po is pmBlock_Analog_Out)
                {
                    CalBtn.Visibility = Visibility.Visible;
                    return;
                }
                if (po is pmBlock_PWM_Out)
                {
                    KalibrierenExpander.Visibility = Visibility.Visible;
                    AusgangsTypeTB.Text = po.FunctText;
                    return;
                }
            }
        }
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                var aio = DataContext as pmBlock_Analog_Out;
                if (aio != null)
                {
                    aio.UpdateValues();
                    readval = aio.Wert;
                    // X is the current time converted by the date axis, so the trend is plotted
                    // against clock time.
                    source_values.Collection.Add(new Point(dateAxis2.ConvertToDouble(DateTime.Now), aio.Wert));
                }
                var pwm = DataContext as pmBlock_PWM_Out;
                if (pwm != null)
                {
                    pwm.UpdateValues();
                    readval = pwm.Wert;
                    source_values.Collection.Add(new Point(dateAxis2.ConvertToDouble(DateTime.Now), pwm.Wert));
                }
                (DataContext as pmBlock).OnPropertyChanged(new PropertyChangedEventArgs("ValueText"));
                // One point is added per tick and at most one removed, so at the 1000 ms interval
                // the trend holds about the last 3000 seconds, or 50 minutes.
                if (source_values.Collection.Count > 3000)
                {
                    source_values.Collection.RemoveAt(0);
                }
            }
            catch (Exception)
            {


            }


        }
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Analog outputs are checked first; the return keeps the PWM branch from running for
            // the same block.
            var aio = DataContext as pmBlock_Analog_Out;
            if (aio != null)
            {
                aio.WriteWert();
                return;

            }
            var pwm = DataContext as pmBlock_PWM_Out;
            if (pwm != null)
            {
                pwm.WriteWert();
                return;
            }

        }


        private void KalBtn_Click(object sender, RoutedEventArgs e)
        {
            // Same type dispatch as the slider, asking the block to update its calibration values.
            var aio = DataContext as pmBlock_Analog_Out;
            if (aio != null)
            {
                aio.UpdateKalibrierwerte();
                return;
            }
            var pwm = DataContext as pmBlock_PWM_Out;
            if (pwm != null)
            {
                pwm.UpdateKalibrierwerte();
                return;
            }
        }

        private void ClearDiagramBtn_Click(object sender, RoutedEventArgs e)
        {
            // Clears only the trend points; the timer keeps adding new ones.
            source_values.Collection.Clear();
        }

        private void CalBtn_Click(object sender, RoutedEventArgs e)
        {
            // The window is created for any block but shown, modally, only for analog outputs,
            // with the block passed in so the window can save and override its settings.
            AnalogOutCalWindow analogOutCalWindow = new AnalogOutCalWindow();
            var aio = DataContext as pmBlock_Analog_Out;
            if (aio != null)
            {
                analogOutCalWindow.analogoutblock = aio;
                analogOutCalWindow.ShowDialog();
                return;

            }

        }
    }
}
