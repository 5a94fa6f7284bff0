/*
 * Shows a digital basic-function block and up to four of its input channels as live step traces.
 * UserControl_Loaded binds the block to the option and data panels, builds one graph for the block
 * output in CurrentPlotter and four input graphs in InPlotter, and starts a dispatcher timer. Each
 * tick refreshes the block, samples the output and every channel the block reports through HasCh1
 * to HasCh4, and appends points so that state changes appear as vertical edges. UpdateLabels
 * decides whether InPlotter is shown, and on unload the user may be asked to write edited
 * parameters back to the block.
 */
using System;
using System.Linq;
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
    /// Interaction logic for DigitaleGrundfunktionenControl.xaml
    /// </summary>
    public partial class DigitaleGrundfunktionenControl : UserControl
    {
        /// <summary>
        /// Samples on the UI thread; its interval is set to 1000 ms on load and can be changed
        /// through TimerInterval.
        /// </summary>
        DispatcherTimer dispatcherTimer = new DispatcherTimer();
        /// <summary>
        /// Bound from the diagram settings panel; intervals at or below 10 ms become 10 ms, e.g. 3
        /// gives 10 and 500 stays 500.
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
        public LineGraph Line_In1;
        public LineGraph Line_In2;
        public LineGraph Line_In3;
        public LineGraph Line_In4;
        /// <summary>
        /// Output samples with Y of 0 or 1; the four channel sources below are drawn at 0/1 raised
        /// by 0, 0.01, 0.02 and 0.03.
        /// </summary>
        public ObservableDataSource<Point> source_values = new ObservableDataSource<Point>();
        public ObservableDataSource<Point> in1_source_values = new ObservableDataSource<Point>();
        public ObservableDataSource<Point> in2_source_values = new ObservableDataSource<Point>();
        public ObservableDataSource<Point> in3_source_values = new ObservableDataSource<Point>();
        public ObservableDataSource<Point> in4_source_values = new ObservableDataSource<Point>();


        double readval = 0;
        /// <summary>
        /// Set in UserControl_Loaded; null when the DataContext is not a digital basic-function
        /// block, in which case UpdateLabels does nothing.
        /// </summary>
        pmBlock_digitale_Grundfunktion currentblock = null;
        public DigitaleGrundfunktionenControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // In the XAML designer there is no block, so all setup is skipped.
            if (DesignerProperties.GetIsInDesignMode(this)) return;
            pmBlock b = this.DataContext as pmBlock;
            OptionsBorder.DataContext = b;
            DataSp.DataContext = b;
            if (b != null)
            {
                currentblock = b as pmBlock_digitale_Grundfunktion;

                dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
                dispatcherTimer.Tick += dispatcherTimer_Tick;
                // Loaded does not call the tick itself, so the first sample arrives only after the
                // first interval.
                dispatcherTimer.Start();
                // Line is non-null only after an earlier load; the old five graphs are removed so
                // a reload does not stack duplicate traces.
                if (Line != null)
                {
                    CurrentPlotter.Children.Remove(Line);
                    InPlotter.Children.Remove(Line_In1);
                    InPlotter.Children.Remove(Line_In2);
                    InPlotter.Children.Remove(Line_In3);
                    InPlotter.Children.Remove(Line_In4);
                }
                source_values.SetXYMapping(p => p);
                Line = new LineGraph(source_values);
                Line.Stroke = new SolidColorBrush(Colors.Blue);
                Line.StrokeThickness = 1;
                Line.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter.Children.Add(Line);

                // Each channel gets its own colour so the traces sharing InPlotter can be told
                // apart.
                in1_source_values.SetXYMapping(p => p);
                Line_In1 = new LineGraph(in1_source_values);
                Line_In1.Stroke = new SolidColorBrush(Colors.DarkRed);
                Line_In1.StrokeThickness = 1;
                Line_In1.LinePen.DashCap = PenLineCap.Flat;
                InPlotter.Children.Add(Line_In1);

                in2_source_values.SetXYMapping(p => p);
                Line_In2 = new LineGraph(in2_source_values);
                Line_In2.Stroke = new SolidColorBrush(Colors.DarkGreen);
                Line_In2.StrokeThickness = 1;
                Line_In2.LinePen.DashCap = PenLineCap.Flat;
                InPlotter.Children.Add(Line_In2);

                in3_source_values.SetXYMapping(p => p);
                Line_In3 = new LineGraph(in3_source_values);
                Line_In3.Stroke = new SolidColorBrush(Colors.DarkBlue);
                Line_In3.StrokeThickness = 1;
                Line_In3.LinePen.DashCap = PenLineCap.Flat;
                InPlotter.Children.Add(Line_In3);

                in4_source_values.SetXYMapping(p => p);
                Line_In4 = new LineGraph(in4_source_values);
                Line_In4.Stroke = new SolidColorBrush(Colors.Black);
                Line_In4.StrokeThickness = 1;
                Line_In4.LinePen.DashCap = PenLineCap.Flat;
                InPlotter.Children.Add(Line_In4);

                // One restriction object is shared by both plotters, so both show Y from -0.1 to
                // 1.1, leaving room for the highest channel level of 1.03.
                ViewportAxesRangeRestriction r = new ViewportAxesRangeRestriction();
                r.YRange = new DisplayRange(-0.1, 1.1);
                CurrentPlotter.Viewport.Restrictions.Add(r);
                InPlotter.Viewport.Restrictions.Add(r);
                // Lets the settings panel bind to TimerInterval.
                DiagramSettingsSP.DataContext = this;

            }
            // Runs even without a block; UpdateLabels returns early when currentblock is null.
            UpdateLabels();
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            pmBlock b = this.DataContext as pmBlock;
            if (b == null) return;
            // Any exception ends the tick early; points already added in this tick stay, and the
            // next tick tries again.
            try
            {
                b.UpdateValues();
                
                // For other block types readval keeps its previous value.
                if (b is pmBlock_digitale_Grundfunktion)
                {
                    readval = (b as pmBlock_digitale_Grundfunktion).IsSet ? 1 : 0;
                }
                // LastOrDefault yields (0,0) on an empty collection, and the X > 0 test keeps that
                // default from counting as a real sample. When the value changed, a point at the
                // old X with the new Y is added first to draw a vertical edge: last (200, 0) and a
                // new reading of 1 at X 201 adds (200, 1), then (201, 1).
                Point p = source_values.Collection.LastOrDefault();
                if (p.Y != readval && p.X > 0)
                {
                    source_values.Collection.Add(new Point(p.X, readval));
                }
                source_values.Collection.Add(new Point(dateAxis2.ConvertToDouble(DateTime.Now), readval));
                // Once the count passes 5000, the oldest point is dropped.
                if (source_values.Collection.Count > 5000)
                {
                    source_values.Collection.RemoveAt(0);
                }
                // Only channels the block reports are sampled; the traces of other channels keep
                // their old points.
                if (currentblock.HasCh1)
                {
                    // The selector is refreshed before its IsSet is read, so the sample matches
                    // the current channel state.
                    Ch1SelCtrl.UpdateState();
                    double v = Ch1SelCtrl.IsSet ? 1 : 0;
                    p = in1_source_values.Collection.LastOrDefault();
                    if (p.Y != v && p.X > 0)
                    {
                        in1_source_values.Collection.Add(new Point(p.X, v));
                    }
                    in1_source_values.Collection.Add(new Point(dateAxis2.ConvertToDouble(DateTime.Now), v));
                    // Channel traces are capped at 3000 points, lower than the 5000 of the output
                    // trace.
                    if (in1_source_values.Collection.Count > 3000)
                    {
                        in1_source_values.Collection.RemoveAt(0);
                    }
                }
                if (currentblock.HasCh2)
                {
                    Ch2SelCtrl.UpdateState();
                    // The offset lifts this trace 0.01 above channel 1, so channels in the same
                    // state are not drawn on top of each other; channels 3 and 4 use 0.02 and
                    // 0.03.
                    double v = Ch2SelCtrl.IsSet ? 1.01 : 0.01;
                    p = in2_source_values.Collection.LastOrDefault();
                    if (p.Y != v && p.X > 0)
                    {
                        in2_source_values.Collection.Add(new Point(p.X, v));
                    }
                    in2_source_values.Collection.Add(new Point(dateAxis2.ConvertToDouble(DateTime.Now), v));
                    if (in2_source_values.Collection.Count > 3000)
                    {
                        in2_source_values.Collection.RemoveAt(0);
                    }
                }
                if (currentblock.HasCh3)
                {
                    Ch3SelCtrl.UpdateState();
                    double v = Ch3SelCtrl.IsSet ? 1.02 : 0.02;
                    p = in3_source_values.Collection.LastOrDefault();
                    if (p.Y != v && p.X > 0)
                    {
                        in3_source_values.Collection.Add(new Point(p.X, v));
                    }
                    in3_source_values.Collection.Add(new Point(dateAxis2.ConvertToDouble(DateTime.Now), v));
                    if (in3_source_values.Collection.Count > 3000)
                    {
                        in3_source_values.Collection.RemoveAt(0);
                    }
                }
                if (currentblock.HasCh4)
                {
                    Ch4SelCtrl.UpdateState();
                    double v = Ch4SelCtrl.IsSet ? 1.03 : 0.03;
                    p = in4_source_values.Collection.LastOrDefault();
                    if (p.Y != v && p.X > 0)
                    {
                        in4_source_values.Collection.Add(new Point(p.X, v));
                    }
                    in4_source_values.Collection.Add(new Point(dateAxis2.ConvertToDouble(DateTime.Now), v));
                    if (in4_source_values.Collection.Count > 3000)
                    {
                        in4_source_values.Collection.RemoveAt(0);
                    }
                }

            }
            catch (Exception ex)
            {

            }

        }

        private void ClearDiagramBtn_Click(object sender, RoutedEventArgs e)
        {
            // Clears all five traces; afterwards the first sample of each trace finds an empty
            // collection, so no edge point is added for it.
            source_values.Collection.Clear();
            in1_source_values.Collection.Clear();
            in2_source_values.Collection.Clear();
            in3_source_values.Collection.Clear();
            in4_source_values.Collection.Clear();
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
            if (currentblock == null) return;
            // The dialog appears only when IsConfEdit is true; its text and title come from
            // application resources, and only a Yes answer calls WriteParameter.
            if (currentblock.IsConfEdit &&
                    MessageBox.Show(
                    (string)FindResource("Text_170413_134318"),
                    (string)FindResource("Text_170413_134326"),
                    MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {

                currentblock.WriteParameter();
            }
        }

        /// <summary>
        /// The function choice can change which channels the block has, so labels and InPlotter
        /// visibility are recomputed.
        /// </summary>
        private void FunctionCb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateLabels();
        }
        private void UpdateLabels()
        {
            if (currentblock == null) return;
            // Refreshes the block's label texts, then shows InPlotter only when at least one of
            // the four channels is present.
            currentblock.UpdateLabelText();
            if (currentblock.HasCh1 || currentblock.HasCh2 || currentblock.HasCh3 || currentblock.HasCh4)
            {
                InPlotter.Visibility = Visibility.Visible;
            }
            else
            {
                InPlotter.Visibility = Visibility.Hidden;
            }
        }
    }
}
