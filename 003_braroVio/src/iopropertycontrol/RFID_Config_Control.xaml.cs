/*
 * Shows the settings and a live 0/1 trace for an RFID block that arrives as the DataContext. On
 * load, the control binds its panels to the block and builds a blue line graph. It also starts a
 * one-second timer, which refreshes the block and appends a point for its IsSet state. The layout
 * shows only the setting rows that fit the block's sub-function. Unload stops the timer and
 * detaches its handler, so a later load can attach it again without doubling the ticks.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using umsr_port;

namespace braroVio.iopropertycontrol
{
    /// <summary>
    /// Interaction logic for RFID_Config_Control.xaml
    /// </summary>
    public partial class RFID_Config_Control : UserControl
    {
        /// <summary>
        /// Drives the polling in dispatcherTimer_Tick; it is created once per control and started
        /// or stopped in Loaded and Unloaded.
        /// </summary>
        System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
        public Microsoft.Research.DynamicDataDisplay.LineGraph Line;
        /// <summary>
        /// Holds the plotted points as (time converted by dateAxis2, 0 or 1).
        /// </summary>
        public Microsoft.Research.DynamicDataDisplay.DataSources.ObservableDataSource<Point> source_values =
            new Microsoft.Research.DynamicDataDisplay.DataSources.ObservableDataSource<Point>();
        /// <summary>
        /// Keeps the last plotted level; a tick leaves it unchanged when the block is not a
        /// pmBlock_RFID.
        /// </summary>
        private double readval = 0;

        public double TimerInterval
        {
            get
            {
                return dispatcherTimer.Interval.TotalMilliseconds;
            }
            set
            {
                // Sets a floor of 10 ms, so for example 5 becomes 10 ms.
                if (value > 10)
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(value);
                else
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(10);
            }
        }

        public RFID_Config_Control()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                return;

            // The cast yields null when the DataContext is not a pmBlock; the bindings below still
            // run with null, but the timer and graph set-up are skipped.
            pmBlock b = (DataContext as pmBlock);
            OptionsBorder.DataContext = b;
            DataSp.DataContext = b;
            CurrentRFIDCode.DataContext = umsr_data.MainPMSystem.systemstatus;
            if (b is pmBlock_RFID)
                LabelTB.Text = "RFID";

            if (b != null)
            {
                dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
                dispatcherTimer.Tick += dispatcherTimer_Tick;
                dispatcherTimer.Start();

                // Loaded can fire again after Unloaded, so the earlier graph is removed before a
                // new one is added.
                if (Line != null)
                    CurrentPlotter.Children.Remove(Line);

                source_values.SetXYMapping(p => p);
                Line = new Microsoft.Research.DynamicDataDisplay.LineGraph(source_values);
                Line.Stroke = new SolidColorBrush(Colors.Blue);
                Line.StrokeThickness = 1;
                Line.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter.Children.Add(Line);

                ViewportAxesRangeRestriction r = new ViewportAxesRangeRestriction();
                // Shows the 0/1 levels with a small margin above and below.
                r.YRange = new DisplayRange(-0.1, 1.1);
                CurrentPlotter.Viewport.Restrictions.Add(r);

                DiagramSettingsSP.DataContext = this;
                // Plots the first point at once instead of waiting one interval.
                dispatcherTimer_Tick(null, null);
            }

            UpdateBlockLayout();
        }

        public void UpdateBlockLayout()
        {
            // Resets every optional row to hidden, so switching sub-function leaves no row from
            // the previous layout visible.
            Label1.Visibility = Visibility.Collapsed;
            Label2.Visibility = Visibility.Collapsed;
            Settings1.Visibility = Visibility.Collapsed;
            Settings2.Visibility = Visibility.Collapsed;
            Ch1SelCtrl.Visibility = Visibility.Collapsed;
            pmBlock_RFID b = (DataContext as pmBlock_RFID);
            if (b == null) return;
            // Block.Function is cast to the SubFuction enum; values not listed leave all optional
            // rows hidden.
            switch ((pmBlock_RFID.SubFuction)b.Function)
            {
                case pmBlock_RFID.SubFuction.Karte_vorhanden:
                case pmBlock_RFID.SubFuction.RFID_Code:
                    Label1.Visibility = Visibility.Visible;
                    Settings1.Visibility = Visibility.Visible;
                    break;
                case pmBlock_RFID.SubFuction.RFID_And:
                case pmBlock_RFID.SubFuction.RFID_Or:
                    Label1.Visibility = Visibility.Visible;
                    Settings1.Visibility = Visibility.Visible;
                    Ch1SelCtrl.Visibility = Visibility.Visible;
                    break;
                case pmBlock_RFID.SubFuction.RFID_RS_FlipFlop:
                    Label1.Text = (string)this.FindResource("Text_170413_135655");
                    Label2.Text = (string)this.FindResource("Text_170413_135704");
                    Label1.Visibility = Visibility.Visible;
                    Settings1.Visibility = Visibility.Visible;
                    Label2.Visibility = Visibility.Visible;
                    Settings2.Visibility = Visibility.Visible;
                    Ch1SelCtrl.Visibility = Visibility.Visible;
                    Countertext.Visibility = Visibility.Collapsed;
                    break;
                case pmBlock_RFID.SubFuction.RFID_Code_List:
                    Countertext.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            pmBlock b = (DataContext as pmBlock);
            if (b == null) return;
            try
            {
                b.UpdateValues();
                Ch1SelCtrl.UpdateState();
                if (b is pmBlock_RFID)
                    readval = ((b as pmBlock_RFID).IsSet) ? 1 : 0;

                // On an empty collection LastOrDefault returns (0,0), and the X > 0 test then
                // skips the extra point.
                Point value_old = source_values.Collection.LastOrDefault();
                // When the level changes, a point is added at the old time with the new level, so
                // the line draws a vertical step: previous (t1,0) and a new 1 give (t1,1) and then
                // (t2,1).
                if (value_old.Y != readval && value_old.X > 0)
                {
                    source_values.Collection.Add(new Point(value_old.X, readval));
                }
                source_values.Collection.Add(new Point(dateAxis2.ConvertToDouble(DateTime.Now), readval));
                // Caps the history at 5000 points by dropping the oldest ones.
                while (source_values.Collection.Count > 5000)
                {
                    source_values.Collection.RemoveAt(0);
                }
                Ch1SelCtrl.UpdateState();
            }
            catch (Exception) { }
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
            dispatcherTimer.Tick -= dispatcherTimer_Tick;
        }

        /// <summary>
        /// Copies the RFID code currently reported by the system status into the block's code.
        /// </summary>
        private void SetCurrentRFID1_Click(object sender, RoutedEventArgs e)
        {
            pmBlock_RFID b = (DataContext as pmBlock_RFID);
            if (b == null) return;
            b.code = umsr_data.MainPMSystem.systemstatus.CurrentRFIDCode;
        }
        /// <summary>
        /// Copies the same current RFID code into the block's time field.
        /// </summary>
        private void SetCurrentRFID2_Click(object sender, RoutedEventArgs e)
        {
            pmBlock_RFID b = (DataContext as pmBlock_RFID);
            if (b == null) return;
            b.time = umsr_data.MainPMSystem.systemstatus.CurrentRFIDCode;
        }
    }
}
