/*
 * Plots a counter block's value over time. On load, if the DataContext is a pmBlock, the control
 * starts a DispatcherTimer and adds a blue LineGraph fed by source_values. Each tick updates the
 * block and appends a (time, Wert) point, keeping at most 5000 points. Unloaded stops the timer
 * and removes the handler, and the reset button calls BlockReset on the block.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using System.Windows.Threading;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;
using Microsoft.Research.DynamicDataDisplay.Charts.Navigation;
using System.ComponentModel;
using Microsoft.Research.DynamicDataDisplay.Common;
using Microsoft.Research.DynamicDataDisplay.ViewportRestrictions;

namespace braroVio.iopropertycontrol
{
    /// <summary>
    /// Interaction logic for CounterInControl.xaml
    /// </summary>
    public partial class CounterInControl : UserControl
    {
        DispatcherTimer dispatcherTimer = new DispatcherTimer();

        public ObservableDataSource<Point> source_values = new ObservableDataSource<Point>();

        public LineGraph Line;

        double readval;

        public CounterInControl()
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
                // Values of 10 ms or less become 10 ms, e.g. 3 gives 10 and 500 gives 500. Loaded
                // later replaces the value with 1000 ms.
                if (value > 10)
                {
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(value);
                }
                else
                {
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(10);
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            umsr_port.pmBlock block = this.DataContext as umsr_port.pmBlock;
            OptionsBorder.DataContext = block;
            // DataSp is bound to the same block as the options area, and both bindings are set
            // even when the block is null.
            DataSp.DataContext = block;
            if (block!=null)
            {
                // No sample is taken at load, so the first point appears only after one 1000 ms
                // interval.
                dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
                dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                dispatcherTimer.Start();

                // Removes a graph left from an earlier load; the collected points stay and are
                // drawn by the new graph.
                if (Line != null)
                    CurrentPlotter.Children.Remove(Line);

                // Points are stored in plot coordinates already, so the mapping returns each one
                // unchanged.
                source_values.SetXYMapping((p) => p);

                Line = new LineGraph(source_values);
                Line.Stroke = new SolidColorBrush(Colors.Blue);
                Line.StrokeThickness = 1;
                Line.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter.Children.Add(Line);
                // No viewport restriction is added here, so the Y range is left to the plotter.
                DiagramSettingsSP.DataContext = this;
            }
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            umsr_port.pmBlock block = this.DataContext as umsr_port.pmBlock;
            if (block == null) return;

            try
            {
                block.UpdateValues();

                // For a block that is not a pmBlock_Counter_In, the as-cast yields null and
                // reading Wert throws. The catch below then drops that sample.
                readval = (block as umsr_port.pmBlock_Counter_In).Wert;

                source_values.Collection.Add(new Point(dateAxis2.ConvertToDouble(DateTime.Now), readval));

                // Removes only the oldest point. One point is added per tick, so this holds the
                // count at 5000.
                if (source_values.Collection.Count > 5000)
                {
                    source_values.Collection.RemoveAt(0);
                }
            }
            catch (Exception) { }
        }

        private void ClearDiagramBtn_Click(object sender, RoutedEventArgs e)
        {
            // Clears the plotted history only; sampling continues on the next tick.
            source_values.Collection.Clear();
        }

        private void Ch1Cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            dispatcherTimer.Stop();
            // The new delegate compares equal to the one added in Loaded, so one subscription is
            // removed.
            dispatcherTimer.Tick -= new EventHandler(dispatcherTimer_Tick);
        }

        private void ResetBtn_Click(object sender, RoutedEventArgs e)
        {
            // With no block in DataContext the button does nothing.
            umsr_port.pmBlock Block = DataContext as umsr_port.pmBlock;
            if (Block == null) return;
            Block.BlockReset();
        }
    }
}
