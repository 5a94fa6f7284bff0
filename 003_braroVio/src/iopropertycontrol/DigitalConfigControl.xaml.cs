/*
 * Shows the live state of a bool block (Merker, digital input or digital output) taken from the
 * DataContext, and lets the user set, reset or clear it. On load the control adapts its visible
 * parts to the block type. It then starts a dispatcher timer whose ticks refresh the block and
 * append a 0/1 sample to a data source drawn as a line in CurrentPlotter. Unload stops the timer
 * and detaches the handler, so each later Loaded attaches it again, while the plotted points stay
 * in source_values between loads.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using umsr_port;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;
using Microsoft.Research.DynamicDataDisplay.Charts.LineChart;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.Common;
using System.Windows.Threading;


namespace braroVio.iopropertycontrol
{
    /// <summary>
    /// Interaction logic for DigitalConfigControl.xaml
    /// </summary>
    public partial class DigitalConfigControl : UserControl
    {
        /// <summary>
        /// Drives the periodic sampling; a DispatcherTimer ticks on the UI thread, so its handler
        /// can touch the controls directly.
        /// </summary>
        DispatcherTimer dispatcherTimer = new DispatcherTimer();
        /// <summary>
        /// Bound from the diagram settings panel through DiagramSettingsSP.DataContext; values at
        /// or below 10 ms become 10 ms, e.g. 5 gives 10 and 250 stays 250.
        /// </summary>
        public double TimerInterval
        {
            get { return dispatcherTimer.Interval.TotalMilliseconds; }
            set
            {
                if (value > 10) dispatcherTimer.Interval = TimeSpan.FromMilliseconds(value);
                else dispatcherTimer.Interval = TimeSpan.FromMilliseconds(10);

            }
        }
        public LineGraph Line;
        /// <summary>
        /// Holds the plotted samples, with X taken from the date axis and Y either 0 or 1; it
        /// outlives reloads of the control.
        /// </summary>
        public ObservableDataSource<Point> source_values = new ObservableDataSource<Point>();

        double readval = 0;

        public DigitalConfigControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // In the XAML designer there is no block, so lookup, timer and graph setup are
            // skipped.
            if (DesignerProperties.GetIsInDesignMode(this)) return;
            pmBlock b = this.DataContext as pmBlock;
            OptionsBorder.DataContext = b;
            DataSp.DataContext = b;
            // Each block type hides the parts of the layout that do not apply to it; a null block
            // or any other type keeps the full layout.
            if (b is pmBlock_bool_Merker)
            {
                InvertCB.Visibility = Visibility.Hidden;
                LabelTB.Text = "Merker";
            }
            else if (b is pmBlock_Digital_In)
            {
                Ch1SelCtrl.Visibility = Visibility.Hidden;
                SymbolLine1.Visibility = Visibility.Hidden;
                LabelTB.Text = "DIn";
                SaveStateSP.Visibility = Visibility.Hidden;
            }
            else if (b is pmBlock_Digital_Out)
            {
                SaveStateSP.Visibility = Visibility.Hidden;
                LabelTB.Text = "DOut";
            }
            // Without a block there is nothing to sample, so no timer or graph is set up.
            if (b != null)
            {
                dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
                dispatcherTimer.Tick += dispatcherTimer_Tick;
                dispatcherTimer.Start();
                // Loaded can run again after Unloaded; removing the previous graph keeps a single
                // trace in the plotter.
                if (Line != null)
                    CurrentPlotter.Children.Remove(Line);
                source_values.SetXYMapping(p => p);
                Line = new LineGraph(source_values);
                Line.Stroke = new SolidColorBrush(Colors.Blue);
                Line.StrokeThickness = 1;
                Line.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter.Children.Add(Line);
                ViewportAxesRangeRestriction r = new ViewportAxesRangeRestriction();
                // Y is limited to slightly beyond 0 and 1 so the flat lines at those values are
                // not drawn on the plot edge.
                r.YRange = new DisplayRange(-0.1, 1.1);
                CurrentPlotter.Viewport.Restrictions.Add(r);
                DiagramSettingsSP.DataContext = this;
                // Takes a first sample at once instead of waiting one full interval.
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
            // Any exception while reading or plotting ends this tick without a sample; the next
            // tick tries again.
            try
            {
                // The block is refreshed before IsSet is read, so the sample reflects its latest
                // state.
                b.UpdateValues();
                if (Ch1SelCtrl.Visibility == Visibility.Visible)
                    Ch1SelCtrl.UpdateState();
                readval = b.IsSet ? 1 : 0;
                source_values.Collection.Add(new Point(dateAxis2.ConvertToDouble(DateTime.Now), readval));
                // At 5001 points the oldest one is dropped, keeping the window at 5000.
                while (source_values.Collection.Count > 5000)
                    source_values.Collection.RemoveAt(0);
            }
            catch (Exception)
            {
            }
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
            // Paired with the subscription in UserControl_Loaded, so a reload does not leave two
            // handlers attached.
            dispatcherTimer.Stop();
            dispatcherTimer.Tick -= dispatcherTimer_Tick;

        }

        private void ResetBtn_Click(object sender, RoutedEventArgs e)
        {
            // The buttons do nothing when the DataContext holds no block.
            pmBlock b = this.DataContext as pmBlock;
            if (b == null) return;
            b.BlockReset();
        }

        private void SetBtn_Click(object sender, RoutedEventArgs e)
        {
            pmBlock b = this.DataContext as pmBlock;
            if (b == null) return;
            b.BlockSet();
        }

        private void ClrBtn_Click(object sender, RoutedEventArgs e)
        {
            pmBlock b = this.DataContext as pmBlock;
            if (b == null) return;
            b.BlockClear();
        }
    }
}
