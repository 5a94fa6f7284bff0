/*
 * Shows a live plot of a digital special-function block's output and of up to two input channels,
 * with buttons that set, clear and reset the block. On load it takes the block from the
 * DataContext, builds three line graphs over the three ObservableDataSource fields, pins the Y
 * axis and starts a DispatcherTimer. Each tick polls the block and appends step-shaped points to
 * each trace, with time on X. Each trace is capped at 3000 points. Unloading stops the timer and,
 * if the block's configuration was edited, offers to write its parameters back.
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
using System.Linq;
using umsr_port;

namespace braroVio.iopropertycontrol
{
    /// <summary>
    /// Interaction logic for DigitaleSonderfunktionenControl.xaml
    /// </summary>
    public partial class DigitaleSonderfunktionenControl : UserControl
    {
        /// <summary>
        /// Loaded attaches the Tick handler and Unloaded detaches it; these must stay paired or a
        /// reload would poll twice per interval.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();

        public LineGraph Line;
        /// <summary>
        /// The sources live as long as the control, so collected points survive an unload and
        /// reload; only ClearDiagramBtn_Click empties them.
        /// </summary>
        public ObservableDataSource<Point> source_values = new ObservableDataSource<Point>();
        public LineGraph Line_In1;
        public ObservableDataSource<Point> in1_source_values = new ObservableDataSource<Point>();
        public LineGraph Line_In2;
        public ObservableDataSource<Point> in2_source_values = new ObservableDataSource<Point>();

        /// <summary>
        /// Stays null until a load sees a pmBlock_digitale_Sonderfunktionen; while null,
        /// UpdateLabels and the unload prompt do nothing.
        /// </summary>
        private umsr_port.pmBlock_digitale_Sonderfunktionen currentblock = null;

        /// <summary>
        /// Last output level read from the block, either 0 or 1.
        /// </summary>
        private double readval = 0;

        public DigitaleSonderfunktionenControl()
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
                // Values of 10 ms or less are raised to 10 ms, so setting 5 gives 10.
                // UserControl_Loaded sets 1000 ms directly, which overwrites any value assigned
                // before loading.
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

             // The option and data panels get the block even when it is not the special-function
             // subtype.
             umsr_port.pmBlock b = this.DataContext as umsr_port.pmBlock;

             OptionsBorder.DataContext = b;
             DataSp.DataContext = b;

            if (b != null)
            {
                currentblock = b as pmBlock_digitale_Sonderfunktionen;

                dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
                dispatcherTimer.Tick += dispatcherTimer_Tick;
                dispatcherTimer.Start(); 

                 // Loaded can run again on the same instance; removing the previous graphs first
                 // keeps the plotter from collecting duplicate lines.
                 if (Line != null)
                 {
                     CurrentPlotter.Children.Remove(Line);
                     CurrentPlotter.Children.Remove(Line_In1);
                     CurrentPlotter.Children.Remove(Line_In2);
                 }

                 // Identity mapping: each Point's X is the converted time and its Y the level.
                 source_values.SetXYMapping(p => p);
                 Line = new LineGraph(source_values);
                 Line.Stroke = new SolidColorBrush(Colors.Blue);
                 Line.StrokeThickness = 1;
                 Line.LinePen.DashCap = PenLineCap.Flat;
                 CurrentPlotter.Children.Add(Line);

                 in1_source_values.SetXYMapping(p => p);
                 Line_In1 = new LineGraph(in1_source_values);
                 Line_In1.Stroke = new SolidColorBrush(Colors.DarkRed);
                 Line_In1.StrokeThickness = 1;
                 Line_In1.LinePen.DashCap = PenLineCap.Flat;
                 CurrentPlotter.Children.Add(Line_In1);

                 in2_source_values.SetXYMapping(p => p);
                 Line_In2 = new LineGraph(in2_source_values);
                 Line_In2.Stroke = new SolidColorBrush(Colors.DarkGreen);
                 Line_In2.StrokeThickness = 1;
                 Line_In2.LinePen.DashCap = PenLineCap.Flat;
                 CurrentPlotter.Children.Add(Line_In2);
                 
                 // The Y axis stays at -0.1..1.1 so the 0/1 levels and their offsets remain
                 // visible.
                     ViewportAxesRangeRestriction rectangle = new ViewportAxesRangeRestriction();
                     rectangle.YRange = new DisplayRange(-0.1, 1.1);
                     CurrentPlotter.Viewport.Restrictions.Add(rectangle);
                 dispatcherTimer_Tick(null, null); // beim Laden anzeigen

                 // Gives the diagram settings panel this control as its DataContext, not the
                 // block.
                 DiagramSettingsSP.DataContext = this;
            }
            // Runs even without a block, because UpdateLabels checks currentblock itself.
            UpdateLabels();
        }

        

        void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Reads the DataContext on each tick instead of using currentblock, so a changed
            // DataContext takes effect on the next tick; without a matching block the tick does
            // nothing.
            pmBlock_digitale_Sonderfunktionen b = this.DataContext as pmBlock_digitale_Sonderfunktionen;
            if (b == null)
                return;
            // Any exception is swallowed, so a failed read skips the rest of that tick and the
            // timer keeps running.
            try
            {
                b.UpdateValues();
                Ch2SelCtrl.UpdateState();
                Ch1SelCtrl.UpdateState();

                    readval = (b.IsSet ? 1 : 0);
                    // LastOrDefault yields (0,0) on an empty collection, which the X > 0 test
                    // excludes. When the level changes, an extra point at the previous time with
                    // the new level draws a vertical edge: last point (t0, 0) and new level 1 give
                    // (t0, 1), then (now, 1).
                    Point p1 = source_values.Collection.LastOrDefault();
                    if (p1.Y != readval && p1.X > 0)
                    {
                        source_values.Collection.Add(new Point(p1.X, readval));
                    }

                    source_values.Collection.Add(new Point(dateAxis2.ConvertToDouble(DateTime.Now), readval));
                    // Drops the oldest point once the count passes 3000. A tick adds one or two
                    // points, so at 1000 ms this is roughly 25 to 50 minutes of history.
                    if (source_values.Collection.Count > 3000)
                    {
                        source_values.Collection.RemoveAt(0);
                    }

                    //for visible separation added small offset
                    double in1val = 0;
                    // The input trace is only extended while the channel number differs from 255;
                    // otherwise it keeps its old points.
                    if (b.ch_in != 255)
                    {
                        // 1.01 and 0.01 still fall inside the fixed -0.1..1.1 Y range.
                        in1val =  Ch1SelCtrl.IsSet ? 1.01 : 0.01;
                        Point p2 = in1_source_values.Collection.LastOrDefault();
                        if (p2.Y != readval && p2.X > 0)
                        {
                            in1_source_values.Collection.Add(new Point(p2.X, in1val));
                        }

                        in1_source_values.Collection.Add(new Point(dateAxis2.ConvertToDouble(DateTime.Now), in1val));
                        // Trims to 3000 even if more points had built up.
                        while (in1_source_values.Collection.Count > 3000)
                        {
                            in1_source_values.Collection.RemoveAt(0);
                        }
                    }

                    double in2val = 0;
                    if (b.ch_in2 != 255)
                    {
                        in2val = Ch2SelCtrl.IsSet ? 1.02 : 0.02; 
                        Point p3 = in2_source_values.Collection.LastOrDefault();
                        if (p3.Y != readval && p3.X > 0)
                        {
                            in2_source_values.Collection.Add(new Point(p3.X, in2val));
                        }

                        in2_source_values.Collection.Add(new Point(dateAxis2.ConvertToDouble(DateTime.Now), in2val));
                        while (in2_source_values.Collection.Count > 3000)
                        {
                            in2_source_values.Collection.RemoveAt(0);
                        }
                    }

            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Clears history only; on the next tick each trace restarts without a step point, because
        /// its collection is empty.
        /// </summary>
        private void ClearDiagramBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            source_values.Collection.Clear();
            in1_source_values.Collection.Clear();
            in2_source_values.Collection.Clear();
        }

        private void Ch1Cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
          
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // The timer is stopped before the prompt, so no tick runs while the dialog is open.
            dispatcherTimer.Stop();
            dispatcherTimer.Tick -= dispatcherTimer_Tick;

             if (currentblock == null)
                return;

             // The prompt appears on every unload while IsConfEdit is true. Its text and title are
             // resource strings, and only Yes calls WriteParameter.
             if (currentblock.IsConfEdit == true)
             {
                 if (MessageBox.Show((string)FindResource("Text_170413_134422"), (string)FindResource("Text_170413_134431"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                 {
                     currentblock.WriteParameter();
                 }
             }
        }

        /// <summary>
        /// Reset, set and clear act on any pmBlock in the DataContext and do nothing without one.
        /// </summary>
        private void ResetBtn_Click(object sender, RoutedEventArgs e)
        {
            umsr_port.pmBlock b = this.DataContext as umsr_port.pmBlock;
            if (b == null)
                return;
            b.BlockReset();
        }

        private void SetBtn_Click(object sender, RoutedEventArgs e)
        {
            umsr_port.pmBlock b = this.DataContext as umsr_port.pmBlock;
            if (b == null)
                return;
            b.BlockSet();
        }

        private void ClrBtn_Click(object sender, RoutedEventArgs e)
        {
            umsr_port.pmBlock b = this.DataContext as umsr_port.pmBlock;
            if (b == null)
                return;
            b.BlockClear();
        }

        private void FunctionCb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateLabels();
        }

        /// <summary>
        /// Refreshes the block's label text. The first input trace is shown only when Has2Ch is
        /// true; hiding it keeps its points.
        /// </summary>
        private void UpdateLabels()
        {
            if (currentblock != null)
            {
                currentblock.UpdateLabelText();
                if (currentblock.Has2Ch == true)
                {
                    Line_In1.Visibility = Visibility.Visible;
                }
                else
                {
                    Line_In1.Visibility = Visibility.Hidden;
                }
            }
        }
    }

    /// <summary>
    /// Start and End of one axis range; Apply uses End - Start as the size, so End should lie above
    /// Start.
    /// </summary>
    public class DisplayRange
    {
        public double Start { get; set; }
        public double End { get; set; }

        public DisplayRange(double start, double end)
        {
            this.Start = start;
            this.End = end;
        }
    }

    /// <summary>
    /// Overrides the requested visible rectangle on each axis whose range is set, so zooming and
    /// panning cannot move that axis. With YRange -0.1..1.1, YMin becomes -0.1 and Height becomes
    /// 1.1 - (-0.1) = 1.2. A null range leaves that axis as requested.
    /// </summary>
    public class ViewportAxesRangeRestriction : Microsoft.Research.DynamicDataDisplay.ViewportRestrictions.ViewportRestriction
    {
        public DisplayRange XRange = null;
        public DisplayRange YRange = null;

        public override DataRect Apply(DataRect oldVisible, DataRect newVisible, Viewport2D viewport)
        {
            //Apply Range
            if (XRange != null)
            {
                newVisible.XMin = XRange.Start;
                newVisible.Width = XRange.End - XRange.Start;
            }
            if (YRange != null)
            {
                newVisible.YMin = YRange.Start;
                newVisible.Height = YRange.End - YRange.Start;
            }
            return newVisible;
        }

        public event EventHandler Changed;
    }
}
