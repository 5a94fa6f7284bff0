/*
 * Plots the current value of a numeric function block live and passes the block to the option
 * panels. When the control loads with a pmBlock as data context, it starts a one-second
 * DispatcherTimer and adds a blue LineGraph that reads from source_values. Each tick refreshes the
 * block, raises "WertText" and appends a (time, Wert) point, dropping the oldest point past 5000.
 * Unloading stops the timer and detaches the tick handler. The next load attaches the handler
 * again and swaps in a new graph over the same point collection, so the plotted history survives a
 * reload.
 */
using System;
using System.Windows;
using System.Windows.Controls;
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
    /// Interaction logic for NumericFunctionControl.xaml
    /// </summary>
    public partial class NumericFunctionControl : UserControl
    {
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();
        public LineGraph Line;
        private double readval = new double();
        public ObservableDataSource<Point> source_values = new ObservableDataSource<Point>();

        /// <summary>
        /// Polling interval in milliseconds, held at 10 or more: setting 4 stores 10, and setting
        /// 250 stores 250. UserControl_Loaded overwrites it with 1000 on every load.
        /// </summary>
        public double TimerInterval
        {
            get
            {
                return dispatcherTimer.Interval.TotalMilliseconds;
            }
            set
            {
                if (value > 10)
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(value);
                else
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(10);
            }
        }

        public NumericFunctionControl()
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

                // Without this, a second load would leave the previous graph in the plotter beside
                // the new one.
                if (Line != null)
                    CurrentPlotter.Children.Remove(Line);

                // Points are already stored as (x, y), so the mapping passes them through
                // unchanged.
                source_values.SetXYMapping((p) =>
                {
                    return p;
                });

                Line = new LineGraph(source_values);
                Line.Stroke = new SolidColorBrush(Colors.Blue);
                Line.StrokeThickness = 1;
                Line.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter.Children.Add(Line);
                // Bound after setup so the diagram settings read TimerInterval from this control.
                DiagramSettingsSP.DataContext = this;
            }
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            var data = DataContext as pmBlock;
            if (data == null)
                return;

            // Any exception in a tick is swallowed so the timer keeps running. This includes the
            // null reference thrown when the data context is a different kind of pmBlock.
            try
            {
                data.UpdateValues();
                Ch1SelCtrl.UpdateState();
                data.OnPropertyChanged(new PropertyChangedEventArgs("WertText"));
                readval = (data as pmBlock_numerische_Funktion).Wert;

                // The x value is the current time converted by the date axis, so points line up
                // with its time scale.
                source_values.Collection.Add(new Point(dateAxis2.ConvertToDouble(DateTime.Now), readval));

                // Keeps the newest 5000 points, which is about 83 minutes of history at the
                // default 1000 ms.
                if (source_values.Collection.Count > 5000)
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
            // Removing the handler stops the next load, which subscribes again, from running it
            // twice per tick.
            dispatcherTimer.Tick -= dispatcherTimer_Tick;
        }

        private void ResetBtn_Click(object sender, RoutedEventArgs e)
        {
            var data = DataContext as pmBlock;
            if (data == null)
                return;

            data.BlockReset();
        }

        private void FunctionCb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var data = DataContext as pmBlock;
            if (data == null)
                return;

            // Raised so that bindings on Has2Values and HasReset re-read them after the function
            // selection changes.
            data.OnPropertyChanged(new PropertyChangedEventArgs("Has2Values"));
            data.OnPropertyChanged(new PropertyChangedEventArgs("HasReset"));
        }
        #endregion
    }
}
