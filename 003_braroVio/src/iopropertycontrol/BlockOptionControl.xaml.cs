/*
 * Plots a block's on/off state live and forwards commands to it. On load, if the DataContext is a
 * pmBlock, the control starts a DispatcherTimer and places a blue LineGraph on CurrentPlotter.
 * Each tick reads the block and appends a (time, 0 or 1) point to source_values, the collection
 * the graph draws from. Unloaded stops the timer and detaches the tick handler. The Set, Clear and
 * Reset buttons call the block directly, and choosing a block in the first combo box fills the
 * second with that block's options.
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
    /// Interaction logic for BlockOptionControl.xaml
    /// </summary>
    public partial class BlockOptionControl : UserControl
    {
        DispatcherTimer dispatcherTimer = new DispatcherTimer();

        public ObservableDataSource<Point> source_values = new ObservableDataSource<Point>();

        public LineGraph Line;

        double readval;

        public BlockOptionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Polling interval in milliseconds. Values of 10 or less become 10, so 5 and 10 both give
        /// 10 ms and 250 gives 250 ms. Loaded sets 1000 ms, replacing any value set before it.
        /// </summary>
        public double TimerInterval
        {
            get
            {
                return dispatcherTimer.Interval.TotalMilliseconds;
            }
            set
            {
                if (value>10)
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
            // In the designer there is no live block, so the timer and plotting are skipped.
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            umsr_port.pmBlock block = this.DataContext as umsr_port.pmBlock;
            // This is assigned even when block is null, which leaves the options area bound to
            // nothing.
            OptionsBorder.DataContext = block;
            if (block != null)
            {
                // Loaded can run more than once if the control is re-attached; each run adds
                // another Tick handler.
                dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
                dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                dispatcherTimer.Start();

                // Removes the graph from an earlier load so the plotter does not get a second
                // line. source_values is kept, so earlier points appear in the new graph.
                if (Line != null)
                    CurrentPlotter.Children.Remove(Line);

                // Points are already stored as plot coordinates (x from dateAxis2, y as 0 or 1),
                // so the mapping passes each point through unchanged.
                source_values.SetXYMapping((p) => p);

                Line = new LineGraph(source_values);
                Line.Stroke = new SolidColorBrush(Colors.Blue);
                Line.StrokeThickness = 1;
                Line.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter.Children.Add(Line);

                var restrictionY = new ViewportAxesRangeRestriction();
                // Fixes the visible Y range at -0.1 to 1.1 so the 0 and 1 levels sit just inside
                // the plot edges.
                restrictionY.YRange = new DisplayRange(-0.1, 1.1);
                CurrentPlotter.Viewport.Restrictions.Add(restrictionY);

                DiagramSettingsSP.DataContext = this;

                // Takes one sample at once so the first point appears without waiting the 1000 ms
                // interval.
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
            // Any exception from reading the block is swallowed, so a failed read only skips that
            // sample and the timer keeps running.
            try
            {
                b.UpdateValues();
                readval = b.IsSet ? 1 : 0;
                // X is the current time converted through dateAxis2, so each point lines up with
                // the date axis.
                source_values.Collection.Add(new Point(dateAxis2.ConvertToDouble(DateTime.Now), readval));
                // Drops the oldest points first. Each tick adds one point, so this normally
                // removes at most one.
                while (source_values.Collection.Count > 5000)
                    source_values.Collection.RemoveAt(0);
            }
            catch (Exception)
            {
            }
        }

        private void ClearDiagramBtn_Click(object sender, RoutedEventArgs e)
        {
            // Clears only the plotted history; the timer keeps adding new points afterwards.
            source_values.Collection.Clear();
        }

        private void Ch1Cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            dispatcherTimer.Stop();
            // A new delegate for the same method and instance compares equal to the stored one, so
            // this removes one earlier subscription.
            dispatcherTimer.Tick -= new EventHandler(dispatcherTimer_Tick);
        }

        private void ResetBtn_Click(object sender, RoutedEventArgs e)
        {
            // The Reset, Set and Clear buttons each act on the block in DataContext and do nothing
            // when there is none.
            umsr_port.pmBlock block = this.DataContext as umsr_port.pmBlock;
            if (block == null) return;
            block.BlockReset();
        }

        private void SetBtn_Click(object sender, RoutedEventArgs e)
        {
            umsr_port.pmBlock block = this.DataContext as umsr_port.pmBlock;
            if (block == null) return;
            block.BlockSet();
        }

        private void ClrBtn_Click(object sender, RoutedEventArgs e)
        {
            umsr_port.pmBlock block = this.DataContext as umsr_port.pmBlock;
            if (block == null) return;
            block.BlockClear();
        }

        private void Ch1Cb_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // A selection that is not a pmBlock leaves the second combo box unchanged.
            umsr_port.pmBlock block = Ch1Cb.SelectedItem as umsr_port.pmBlock;
            if (block == null) return;
            Ch2Cb.ItemsSource = block.GetParamOptionList();
        }
    }
}
