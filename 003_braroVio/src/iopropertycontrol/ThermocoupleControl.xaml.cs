/*
 * Plots a thermocouple block's temperature over time and supplies a converter that scales raw
 * Int16 temperatures by 0.25 and back. The option panels get the model only for thermocouple
 * blocks, yet the one-second timer and red line are set up for any pmBlock. Ticks add points only
 * when the block is a thermocouple. The series is trimmed to 5000 points, and the calibration
 * button opens AnalogInCalWindow for an analog-input model.
 */
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace braroVio.iopropertycontrol
{
    /// <summary>
    /// Interaktionslogik für ThermocoupleControl.xaml
    /// </summary>
    public partial class ThermocoupleControl : UserControl
    {
        public LineGraph Line;
        public ObservableDataSource<Point> source_values = new ObservableDataSource<Point>();

        System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();

        private double readval = 0;

        /// <summary>
        /// Poll period in milliseconds with a floor of 10 ms; UserControl_Loaded resets it to 1000.
        /// </summary>
        public double TimerInterval
        {
            get { return dispatcherTimer.Interval.TotalMilliseconds; }
            set
            {
                if (value > 10)
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(value);
                else
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(10);
            }
        }
        public ThermocoupleControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this)) return;
            umsr_port.pmBlock vModel = (this.DataContext as umsr_port.pmBlock);

            if (vModel != null)
            {
                // The option panels are assigned the model only for thermocouple blocks.
                if (vModel.BlockFunction == umsr_port.BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE)
                {
                    this.OptionsBorder.DataContext = vModel;
                    this.DataSp.DataContext = vModel;
                }

                dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
                dispatcherTimer.Tick += dispatcherTimer_Tick;
                dispatcherTimer.Start();

                // Drops the graph from a previous load to avoid a duplicate line, while the points
                // in source_values are kept.
                if (Line != null)
                    CurrentPlotter.Children.Remove(Line);

                source_values.SetXYMapping(p => { return p; });
                Line = new LineGraph(source_values);
                Line.Stroke = new SolidColorBrush(Colors.Red);
                Line.StrokeThickness = 1;
                Line.LinePen.DashCap = PenLineCap.Flat;

                CurrentPlotter.Children.Add(Line);

                DiagramSettingsSP.DataContext = this;
            }
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            var vModel = (this.DataContext as umsr_port.pmBlock);
            if (vModel == null) return;
            try
            {
                // Temperatur is read only from thermocouple blocks; for others no point is added
                // and the tick only reaches the trim check.
                if (vModel.BlockFunction == umsr_port.BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE)
                {
                    vModel.UpdateValues();
                    readval = ((vModel as umsr_port.pmBlock_Thermocouple).Temperatur);

                    source_values.Collection.Add(new Point(dateAxis2.ConvertToDouble(DateTime.Now), (double)readval));
                }
                // An if, not a loop: one point is removed per tick, which holds the series at 5000
                // because at most one point is added per tick.
                if (this.source_values.Collection.Count > 5000)
                    this.source_values.Collection.RemoveAt(0);
            }
            catch (Exception)
            {
            }
        }

        private void CalBtn_Click(object sender, RoutedEventArgs e)
        {
            AnalogInCalWindow vWindow = new AnalogInCalWindow();

            // The window opens only when the DataContext is a pmBlock_Analog_In; otherwise the
            // click does nothing and the created window is never shown.
            var vModel = (this.DataContext as umsr_port.pmBlock_Analog_In);

            if (vModel != null)
            {
                vWindow.par = vModel;
                vWindow.ShowDialog();
            }
        }

        private void ClearDiagramBtn_Click(object sender, RoutedEventArgs e)
        {
            source_values.Collection.Clear();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Pairs with the subscription in UserControl_Loaded; the points are kept for a later
            // load.
            dispatcherTimer.Stop();
            dispatcherTimer.Tick -= dispatcherTimer_Tick;
        }
    }
    /// <summary>
    /// Maps a raw short to a display value in steps of 0.25 and back: raw 100 shows as 25, and
    /// ConvertBack of "21,5" yields 21.5 * 4 = 86.
    /// </summary>
    public class TemperaturInt16Converter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // value must be a boxed short, since this is an unboxing cast, so any other type or
            // null throws.
            return ((short)value) * 0.25;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Commas become dots and the text is parsed with en-GB number format, so "21,5"
                // and "21.5" both read as 21.5 whatever the UI culture; the result is multiplied
                // by 4 and cast to short.
                System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo("en-GB");
                return (short)(double.Parse((value as string).Replace(',', '.'), System.Globalization.NumberStyles.Float, cultureInfo.NumberFormat) * 4);
            }
            catch (Exception ex)
            {
                // On a parse failure or non-string input the message is shown, and
                // Binding.DoNothing leaves the source value unchanged.
                MessageBox.Show(ex.Message, "Fehlerhafte Eingabe");
                return Binding.DoNothing;
            }
        }
    }
}
