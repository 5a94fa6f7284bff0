/*
 * A WPF control that edits and watches one alarm block taken from its DataContext. On load it
 * binds its option panels to that block, starts a one-second timer and adds a blue line graph to
 * the plotter. Each tick clamps the block's on/off values to the ranges of its current Function,
 * refreshes the block and the selector control, then plots IsSet as 1 or 0 against the current
 * time. UpdateLabels sets which fields and captions are shown for the Function. On unload the
 * timer stops and, if the block reports configuration edits, the user is asked whether to write
 * them to the block.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using umsr_port;

using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.ViewportRestrictions;
using System.Windows.Controls.Primitives;
using braroVio.iopropertycontrol.ctrl;

namespace braroVio.iopropertycontrol
{
    /// <summary>
    /// Interaction logic for AlarmConfigControl.xaml
    /// </summary>
    public partial class AlarmConfigControl : UserControl
    {
        /// <summary>
        /// Drives the sampling loop; a DispatcherTimer raises Tick on the UI thread, so the handler
        /// can touch controls and the plot collection directly.
        /// </summary>
        DispatcherTimer dispatcherTimer = new DispatcherTimer();

        /// <summary>
        /// Interval in milliseconds with a floor of 10: setting 5 gives 10, and 250 stays 250.
        /// Loaded resets the interval to 1000 whenever it finds a block, replacing any value set
        /// before loading.
        /// </summary>
        public double TimerInterval
        {
            get { return dispatcherTimer.Interval.TotalMilliseconds; }
            set { if (value > 10) dispatcherTimer.Interval = TimeSpan.FromMilliseconds(value); else dispatcherTimer.Interval = TimeSpan.FromMilliseconds(10); }
        }

        /// <summary>
        /// Plot points, with X as the date axis value of the sample time and Y as 1 or 0 for IsSet.
        /// </summary>
        public ObservableDataSource<Point> source_values = new ObservableDataSource<Point>();
        /// <summary>
        /// Kept so a later Loaded can remove the previous graph before adding a new one.
        /// </summary>
        public LineGraph Line;

        /// <summary>
        /// Replaced in Loaded by an `as` cast of the DataContext, which yields null for any other
        /// type, so every method checks for null first.
        /// </summary>
        pmBlock_Alarm currentblock = new pmBlock_Alarm();


        public AlarmConfigControl()
        {
            InitializeComponent();
        }

        double readval = 0;

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The designer has no real block or device, so setup stops here.
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            


            // With a null block the panels get a null DataContext, no timer or graph is set up,
            // and UpdateLabels returns at once.
            currentblock = this.DataContext as pmBlock_Alarm;
            OptionsBorder.DataContext = currentblock;
            DataSp.DataContext = currentblock;
            if (null != currentblock)
            {
                dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
                // Loaded can fire more than once for the same control, and each time adds another
                // Tick handler; Unloaded removes only one handler.
                dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                dispatcherTimer.Start();
                

                // Removing the old graph keeps repeated loads from stacking lines on the plotter.
                if (Line != null)
                    CurrentPlotter.Children.Remove(Line);

                // Points already hold plot coordinates, so the mapping passes them through
                // unchanged.
                source_values.SetXYMapping(p => p);
                Line = new LineGraph(source_values);
                Line.Stroke = new SolidColorBrush(Colors.Blue);
                Line.StrokeThickness = 1;
                Line.LinePen.DashCap = System.Windows.Media.PenLineCap.Flat;
                CurrentPlotter.Children.Add(Line);
                // This panel binds to the control itself rather than to the block.
                DiagramSettingsSP.DataContext = this;
                
                // Called with null arguments because the handler ignores them; this sets the
                // captions for the block's current Function.
                FunctionCb_SelectionChanged(null, null);
                
                // Fixes the vertical range at -0.1 to 1.1 so the 0/1 trace stays fully visible
                // with a small margin.
                ViewportAxesRangeRestriction vaRestriction = new ViewportAxesRangeRestriction() ;
                vaRestriction.YRange = new DisplayRange(-0.1, 1.1);
                    CurrentPlotter.Viewport.Restrictions.Add(vaRestriction);

            }

            UpdateLabels();
        }

        void dispatcherTimer_Tick(object sender, EventArgs e)
        {
           // Clamping runs before UpdateValues so the block is refreshed from values already
           // inside their ranges.
           if (null == currentblock) return;
            try
            {
                checkValues();
                currentblock.UpdateValues();
                Ch1SelCtrl.UpdateState();

                // One sample per tick, so the default 1000 ms interval gives one point per second.
                source_values.Collection.Add(new Point(dateAxis2.ConvertToDouble(DateTime.Now), currentblock.IsSet?1:0));
                
                // Removing from index 0 drops the oldest points; 5000 points at one per second
                // cover about 83 minutes.
                while (source_values.Collection.Count > 5000)
                {
                    source_values.Collection.RemoveAt(0);
                }
            }
            catch (Exception)
            {
            }
        }
               
        private void ClearDiagramBtn_Click(object sender, RoutedEventArgs e)
        {
            // Only the plot data is cleared; the next tick starts a new trace.
            source_values.Collection.Clear();
        }

        private void Ch1Cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Stopping before the prompt keeps ticks from running while the message box is open.
            // Removing a new delegate works because delegates with the same target and method
            // compare equal.
            dispatcherTimer.Stop();
            dispatcherTimer.Tick -= new EventHandler(dispatcherTimer_Tick);
            if (null == currentblock) return;
            


            // The prompt appears only while the block reports configuration edits; on Yes the
            // parameters are written, and on No nothing is written.
            if (currentblock.IsConfEdit)
                if (MessageBox.Show((string)this.FindResource("Text_170413_133833"), (string)this.FindResource("Text_170413_133842"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    currentblock.WriteParameter();
                }

        }


        private void FunctionCb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateLabels();
            
        }

        /// <summary>
        /// Shows or hides the input fields and sets the row captions for the selected period. Every
        /// call first restores a default layout, with day and month selectors hidden and rows 1, 3
        /// and 4 visible, so switching period never keeps fields from the previous one.
        /// </summary>
        private void UpdateLabels()
        {
            if (null == currentblock) return;

            WeekDaySelectCBOff.Visibility = System.Windows.Visibility.Collapsed;
            WeekDaySelectCBOn.Visibility = System.Windows.Visibility.Collapsed;
            MonSelectCBOn.Visibility = System.Windows.Visibility.Collapsed;
            MonSelectCBOff.Visibility = System.Windows.Visibility.Collapsed;
            Val_1_On_TB.Visibility = System.Windows.Visibility.Visible;
            Val_1_Off_TB.Visibility = System.Windows.Visibility.Visible;
            Val_3_On_TB.Visibility = System.Windows.Visibility.Visible;
            Val_3_Off_TB.Visibility = System.Windows.Visibility.Visible;
            Val_4_On_TB.Visibility = System.Windows.Visibility.Visible;
            Val_4_Off_TB.Visibility = System.Windows.Visibility.Visible;

            // A Function value matching no case keeps the default layout and leaves all captions
            // unchanged.
            switch (currentblock.Function)
            {
                // Rows 3 and 4 are hidden; rows 1 and 2 take minutes and seconds, matching the
                // clamp at 59 in checkValues. UnitTB is not set here, so it keeps its previous
                // text.
                case (byte)pmBlock_Alarm.SubFuction.Stundenschaltuhr:
                    Val_3_On_TB.Visibility = System.Windows.Visibility.Collapsed;
                    Val_3_Off_TB.Visibility = System.Windows.Visibility.Collapsed;
                    Val_4_On_TB.Visibility = System.Windows.Visibility.Collapsed;
                    Val_4_Off_TB.Visibility = System.Windows.Visibility.Collapsed;
                    Value1TextBlock.Text = "min 0..59";
                    Value2TextBlock.Text = "sec 0..59";
                    Value3TextBlock.Text = "";
                    Value4TextBlock.Text = "s";
                    break;
                // Only row 4 is hidden; rows 1 to 3 take hours, minutes and seconds, matching the
                // clamps 23, 59 and 59.
                case (byte)pmBlock_Alarm.SubFuction.Tagesschaltuhr:
                    Val_4_On_TB.Visibility = System.Windows.Visibility.Collapsed;
                    Val_4_Off_TB.Visibility = System.Windows.Visibility.Collapsed;
                    Value1TextBlock.Text = "h 0..23";
                    Value2TextBlock.Text = "min 0..59";
                    Value3TextBlock.Text = "s 0..59";
                    Value4TextBlock.Text = "s";
                    break;
                // The weekday selectors replace the row 1 text boxes; checkValues limits val1 to
                // 0..6 for this case.
                case (byte)pmBlock_Alarm.SubFuction.Wochenschaltuhr:
                    Val_4_On_TB.Visibility = System.Windows.Visibility.Collapsed;
                    Val_4_Off_TB.Visibility = System.Windows.Visibility.Collapsed;
                    Val_1_On_TB.Visibility = System.Windows.Visibility.Collapsed;
                    Val_1_Off_TB.Visibility = System.Windows.Visibility.Collapsed;
                    WeekDaySelectCBOff.Visibility = System.Windows.Visibility.Visible;
                    WeekDaySelectCBOn.Visibility = System.Windows.Visibility.Visible;
                    

                    Value1TextBlock.Text = (string)this.FindResource("Text_170413_133903");
                    Value2TextBlock.Text = "h 0..23";
                    Value3TextBlock.Text = "min";
                    Value4TextBlock.Text = "s";
                    UnitTB.Text = "min";
                    break;
                // Row 1 holds a day of the month, clamped to 1..31 by checkValues, and row 4 is
                // hidden.
                case (byte)pmBlock_Alarm.SubFuction.Monatsschaltuhr:
                    Val_4_On_TB.Visibility = System.Windows.Visibility.Collapsed;
                    Val_4_Off_TB.Visibility = System.Windows.Visibility.Collapsed;

                    Value1TextBlock.Text = (string)this.FindResource("Text_170413_133914");
                    Value2TextBlock.Text = "h 0..23";
                    Value3TextBlock.Text = "min 0..59";
                    Value4TextBlock.Text = "";
                    UnitTB.Text = "min";
                    break;
                // The month selectors replace row 1 (val1 clamped to 1..12), and row 2 holds a day
                // from 1 to 31.
                case (byte)pmBlock_Alarm.SubFuction.Jahresschaltuhr:
                    Val_1_On_TB.Visibility = System.Windows.Visibility.Collapsed;
                    Val_1_Off_TB.Visibility = System.Windows.Visibility.Collapsed;
                    MonSelectCBOn.Visibility = System.Windows.Visibility.Visible;
                    MonSelectCBOff.Visibility = System.Windows.Visibility.Visible;


                    Value1TextBlock.Text = (string)this.FindResource("Text_170413_133924");
                    Value2TextBlock.Text = (string)this.FindResource("Text_170413_133932");
                    Value3TextBlock.Text = "h 0..23";
                    Value4TextBlock.Text = "min 0..59";
                    UnitTB.Text = (string)this.FindResource("Text_170413_133943");
                    break;
                // All captions are cleared, but the default layout from the top of the method
                // stays visible.
                case (byte)pmBlock_Alarm.SubFuction.keine:
                    Value1TextBlock.Text = "";
                    Value2TextBlock.Text = "";
                    Value3TextBlock.Text = "";
                    Value4TextBlock.Text = "";
                    UnitTB.Text = "";
                    break;
            }
        }


        /// <summary>
        /// Forces the block's on and off values into the ranges of its Function, writing back only
        /// fields that are out of range. For example, with Tagesschaltuhr a val1_on of 30 becomes
        /// 23 and a val2_off of 75 becomes 59. Fields other than day and month get only an upper
        /// bound, and a Function matching no case leaves every value as it is.
        /// </summary>
        void checkValues()
        {
            if (null == currentblock) return;

            switch (currentblock.Function)
            {
                case (byte)pmBlock_Alarm.SubFuction.Stundenschaltuhr:
                    if (currentblock.val1_on > 59) currentblock.val1_on = 59;
                    if (currentblock.val2_on > 59) currentblock.val2_on = 59;

                    if (currentblock.val1_off > 59) currentblock.val1_off = 59;
                    if (currentblock.val2_off > 59) currentblock.val2_off = 59;
                    break;
                case (byte)pmBlock_Alarm.SubFuction.Tagesschaltuhr:
                    if (currentblock.val1_on > 23) currentblock.val1_on = 23;
                    if (currentblock.val1_off > 23) currentblock.val1_off = 23;

                    if (currentblock.val2_on > 59) currentblock.val2_on = 59;
                    if (currentblock.val2_off > 59) currentblock.val2_off = 59;

                    if (currentblock.val3_on > 59) currentblock.val3_on = 59;
                    if (currentblock.val3_off > 59) currentblock.val3_off = 59;
                    break;
                case (byte)pmBlock_Alarm.SubFuction.Wochenschaltuhr:
                    // Weekday index, limited to 0..6.
                    if (currentblock.val1_on > 6) currentblock.val1_on = 6;
                    if (currentblock.val1_off > 6) currentblock.val1_off = 6;

                    if (currentblock.val2_on > 23) currentblock.val2_on = 23;
                    if (currentblock.val2_off > 23) currentblock.val2_off = 23;

                    if (currentblock.val3_on > 59) currentblock.val3_on = 59;
                    if (currentblock.val3_off > 59) currentblock.val3_off = 59;

                    if (currentblock.val4_on > 59) currentblock.val4_on = 59;
                    if (currentblock.val4_off > 59) currentblock.val4_off = 59;
                    break;
                case (byte)pmBlock_Alarm.SubFuction.Monatsschaltuhr:
                    if (currentblock.val1_on > 31) currentblock.val1_on = 31;
                    if (currentblock.val1_off > 31) currentblock.val1_off = 31;

                    // The lower bound is checked after the upper one, so a day of 0 becomes 1 and
                    // a day of 40 becomes 31.
                    if (currentblock.val1_on < 1) currentblock.val1_on = 1;
                    if (currentblock.val1_off < 1) currentblock.val1_off = 1;

                    if (currentblock.val2_on > 23) currentblock.val2_on = 23;
                    if (currentblock.val2_off > 23) currentblock.val2_off = 23;

                    if (currentblock.val3_on > 59) currentblock.val3_on = 59;
                    if (currentblock.val3_off > 59) currentblock.val3_off = 59;
                    

                    // Row 4 is hidden for this Function, but its values are still clamped to 59.
                    if (currentblock.val4_on > 59) currentblock.val4_on = 59;
                    if (currentblock.val4_off > 59) currentblock.val4_off = 59;
                    break;
                case (byte)pmBlock_Alarm.SubFuction.Jahresschaltuhr:
                    // Month limited to 1..12, then day to 1..31 below; the day bound does not
                    // depend on the chosen month.
                    if (currentblock.val1_on > 12) currentblock.val1_on = 12;
                    if (currentblock.val1_off > 12) currentblock.val1_off = 12;

                    if (currentblock.val1_on < 1) currentblock.val1_on = 1;
                    if (currentblock.val1_off < 1) currentblock.val1_off = 1;

                    if (currentblock.val2_on > 31) currentblock.val2_on = 31;
                    if (currentblock.val2_off > 31) currentblock.val2_off = 31;

                    if (currentblock.val2_on < 1) currentblock.val2_on = 1;
                    if (currentblock.val2_off < 1) currentblock.val2_off = 1;

                    if (currentblock.val3_on > 23) currentblock.val3_on = 23;
                    if (currentblock.val3_off > 23) currentblock.val3_off = 23;

                    if (currentblock.val4_on > 59) currentblock.val4_on = 59;
                    if (currentblock.val4_off > 59) currentblock.val4_off = 59;
                    break;
            }

        }
    }
}
