/*
 * Plots the value of a numeric marker block live and lets the user write a new value to it. When
 * the control loads with a pmBlock as data context, it starts a one-second DispatcherTimer and
 * adds a blue LineGraph that reads from source_values. Each tick refreshes the block, raises
 * "WertText" and appends a (time, Wert) point, keeping at most 3000. A value is written back
 * through WriteParameter, either from the set button or from Return in a text box, which first
 * pushes the typed text into its binding. Unloading stops the timer and detaches the tick handler,
 * and the next load attaches both again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using umsr_port;
using System.ComponentModel;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.ComponentModel.Design;
using braroVio;
using System.Windows.Threading;
using Microsoft.Research.DynamicDataDisplay.Filters;
using braroVio.iopropertycontrol.ctrl;
using Microsoft.Research.DynamicDataDisplay.Charts;

namespace braroVio.iopropertycontrol
{
    /// <summary>
    /// Interaction logic for NumericMerkerControl.xaml
    /// </summary>
    public partial class NumericMerkerControl : UserControl
    {
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();
        public LineGraph Line;
        private double readval = new double();
        public ObservableDataSource<Point> source_values = new ObservableDataSource<Point>();

        /// <summary>
        /// Polling interval in milliseconds, held at 1 or more: setting 0 stores 1, and setting 500
        /// stores 500. UserControl_Loaded resets it to 1000 on every load.
        /// </summary>
        public double TimerInterval
        {
            get
            {
                return dispatcherTimer.Interval.TotalMilliseconds;
            }
            set
            {
                if (value > 1)
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(value);
                else
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1);
            }
        }
        public NumericMerkerControl()
        {
            InitializeComponent();
        }

        #region event handler
        /// <summary>
        /// init the control when loaded
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // In the designer there is no block to poll, so no timer or graph is created.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
            var data = DataContext as pmBlock;
            OptionsBorder.DataContext = data;
            DataSp.DataContext = data;

            if (data != null)
            {
                dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
                dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                dispatcherTimer.Start();

                // Without this, a reload would stack a second graph over the same data in the
                // plotter.
                if (Line != null)
                    CurrentPlotter.Children.Remove(Line);

                source_values.SetXYMapping((p) =>
                {
                    return p;
                });

                // The new graph shares source_values, so points gathered before an unload are
                // still shown.
                Line = new LineGraph(source_values);
                Line.Stroke = new SolidColorBrush(Colors.Blue);
                Line.StrokeThickness = 1;
                Line.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter.Children.Add(Line);
                DiagramSettingsSP.DataContext = this;
            }
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            var data = DataContext as pmBlock;
            if (data == null)
                return;

            // Exceptions are swallowed so one failed read does not stop the timer. This includes
            // the null reference thrown when the data context is not a pmBlock_num_Merker.
            try
            {
                data.UpdateValues();

                data.OnPropertyChanged(new PropertyChangedEventArgs("WertText"));
                readval = (data as pmBlock_num_Merker).Wert;

                // X is the current time converted by the date axis, and Y is the marker value just
                // read.
                source_values.Collection.Add(new Point(dateAxis2.ConvertToDouble(DateTime.Now), readval));

                // Keeps the newest 3000 points, which is 50 minutes of history at the default 1000
                // ms.
                if (source_values.Collection.Count > 3000)
                    source_values.Collection.RemoveAt(0);
            }
            catch (Exception)
            { }
        }

        private void ClearDiagramBtn_Click(object sender, RoutedEventArgs e)
        {
            source_values.Collection.Clear();
        }

        private void Ch1Cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            dispatcherTimer.Stop();
            // Detaching here means the next load's subscription does not double the ticks.
            dispatcherTimer.Tick -= dispatcherTimer_Tick;
        }

        private void SetNumValueBtn_Click(object sender, RoutedEventArgs e)
        {
            // Only a marker block is written; any other data context leaves the button with no
            // effect.
            var data = DataContext as pmBlock_num_Merker;
            if (data == null)
                return;

            data.WriteParameter();
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox tb = (TextBox)sender;
                DependencyProperty prop = TextBox.TextProperty;
                // Forces the text box's binding to write its text into the source now. Without
                // this, WriteParameter could send the old value while the binding still waits for
                // focus loss.
                BindingExpression binding = BindingOperations.GetBindingExpression(tb, prop);
                if (binding != null) { binding.UpdateSource(); }
                // Uses the text box's own data context, which only has to be some pmBlock rather
                // than a marker block.
                var data = (sender as TextBox).DataContext as pmBlock;
                if (data == null)
                    return;

                data.WriteParameter();
            }
        
        }
        #endregion
    }
}
