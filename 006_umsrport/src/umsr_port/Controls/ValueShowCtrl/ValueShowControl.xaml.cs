/*
 * Shows one panel from the ValueVisualPannels singleton at a time: analog values plotted on up to
 * two charts, a state caption refreshed on a timer, and buttons for commands, switches, clearing
 * and moving to the next panel. On load the cursor texts are set up and ReloadView assigns the
 * first panel as DataContext. Each DataContext change rebuilds the chart lines and sets the timer
 * interval. Becoming visible builds the state label list and starts the timer, and each tick
 * refreshes the values and the state caption. Becoming hidden stops the timer and detaches its
 * handler, so the tick handler is attached at most once.
 */
using Microsoft.Research.DynamicDataDisplay.Charts.Navigation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using umsr_port.Controls.Diagram;
using System.Windows.Threading;
using System.Linq;
using System.Windows.Media;
using umsr_port.system;

using static umsr_port.pmBlockFactory;

namespace umsr_port.Controls.ValueShowCtrl
{
    public partial class ValueShowControl : UserControl
    {
        // state labels (captions look-up table)
        private List<string> statelabellist;

        /// <summary>
        /// Shared by several handlers: DataContextChanged sets its interval, and IsVisibleChanged
        /// starts and stops it and attaches or detaches the tick handler.
        /// </summary>
        readonly DispatcherTimer timer = new DispatcherTimer();

        /// <summary>
        /// Lines drawn on MainPlotter1 and MainPlotter2; UpdateDiagramLines replaces both lists on
        /// every rebuild.
        /// </summary>
        DiagramLineList dlines1 = new DiagramLineList();
        DiagramLineList dlines2 = new DiagramLineList();

        public DiagramLineList DiagrammLines1 { get { return dlines1; } set { dlines1 = value; } }
        public DiagramLineList DiagrammLines2 { get { return dlines2; } set { dlines2 = value; } }


        /// <summary>
        /// Rebuilds both charts from the current panel. Both rows are first reset to equal star
        /// height and made visible, then any chart that gets no line is collapsed. Example: three
        /// values with ShowAs Diagramm1 and none with Diagramm2 give Row2 a height of 0 and a
        /// hidden MainPlotter2, so MainPlotter1 fills the area.
        /// </summary>
        private void UpdateDiagramLines()
        {
            Row1.Height = new GridLength(1, GridUnitType.Star);
            Row2.Height = new GridLength(1, GridUnitType.Star);
            MainPlotter1.Visibility = Visibility.Visible;
            MainPlotter2.Visibility = Visibility.Visible;

            // Remove lines from chart
            foreach (DiagramLine item in DiagrammLines1)
            {
                // Old lines must come off the plotters before the lists are replaced; once the
                // list is dropped there is no other reference here for removing them.
                item.RemoveDiagramLine();
            }
            foreach (DiagramLine item in DiagrammLines2)
            {
                item.RemoveDiagramLine();
            }


            DiagrammLines1 = new DiagramLineList();
            DiagrammLines2 = new DiagramLineList();


            // Tick strokes are set again on every rebuild, not only once at startup.
            dateAxis1.AxisControl.TicksPath.Stroke = System.Windows.Media.Brushes.White;
            VerticalNumAxis1.AxisControl.TicksPath.Stroke = System.Windows.Media.Brushes.White;
            dateAxis2.AxisControl.TicksPath.Stroke = System.Windows.Media.Brushes.White;
            VerticalNumAxis2.AxisControl.TicksPath.Stroke = System.Windows.Media.Brushes.White;

            ValueVisualPannelPropertys master = DataContext as ValueVisualPannelPropertys;
            if (master == null)
            {
                // Without a panel both rows stay visible but the charts have no lines.
                return;
            }
            foreach (AnalogValueProperty avg in master.AnalogList)
            {
                if (avg.ShowAs == ShowAsEnums.Diagramm1)
                {
                    DiagramLine newDL = new DiagramLine();
                    // The value keeps a reference to its new line. Values whose ShowAs is neither
                    // diagram are skipped and keep whatever dl they already had.
                    avg.dl = newDL;

                    newDL.Label = avg.Label;
                    newDL.color = avg.Background;
                    newDL.Linesize = avg.Linesize;

                    DiagrammLines1.Add(newDL);
                }
                else if (avg.ShowAs == ShowAsEnums.Diagramm2)
                {
                    DiagramLine newDL = new DiagramLine();
                    avg.dl = newDL;

                    newDL.Label = avg.Label;
                    newDL.color = avg.Background;
                    newDL.Linesize = avg.Linesize;

                    DiagrammLines2.Add(newDL);
                }
            }


            foreach (DiagramLine item in DiagrammLines1)
            {
                // Lines are attached only after both lists are complete, and each is bound to its
                // own plotter and that plotter's date axis.
                item.InitDiagramLine(MainPlotter1, dateAxis1);
            }
            foreach (DiagramLine item in DiagrammLines2)
            {
                item.InitDiagramLine(MainPlotter2, dateAxis2);
            }

            if (DiagrammLines1.Count == 0)
            {
                Row1.Height = new GridLength(0);
                MainPlotter1.Visibility = Visibility.Hidden;
            }

            if (DiagrammLines2.Count == 0)
            {
                Row2.Height = new GridLength(0);
                MainPlotter2.Visibility = Visibility.Hidden;
            }

            // Pins both legends to the top-left corner; NaN leaves the right and bottom offsets
            // unset.
            MainPlotter1.Legend.LegendTop = 10;
            MainPlotter1.Legend.LegendLeft = 10;
            MainPlotter1.Legend.LegendRight = double.NaN;
            MainPlotter1.Legend.LegendBottom = double.NaN;

            MainPlotter2.Legend.LegendTop = 10;
            MainPlotter2.Legend.LegendLeft = 10;
            MainPlotter2.Legend.LegendRight = double.NaN;
            MainPlotter2.Legend.LegendBottom = double.NaN;
        }



        public ValueShowControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The designer has no live panels or device, so setup is skipped there.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            // cursor x coordinate text mapping
            CursorA1.XTextMapping = (value) => { return double.IsNaN(value) ? "" : dateAxis2.ConvertFromDouble(value).ToString("HH:mm:ss d.MMM"); };
            // Both cursors convert their x value through dateAxis2 and show it as time followed by
            // day and short month; a NaN position shows an empty string.
            CursorA2.XTextMapping = (value) => { return double.IsNaN(value) ? "" : dateAxis2.ConvertFromDouble(value).ToString("HH:mm:ss d.MMM"); };

            // (re)load first view
            ReloadView();
        }

        // (re)load first view
        public void ReloadView()
        {
            // The plotters stay hidden until a panel arrives, and remain hidden if the panel list
            // is empty and FirstOrDefault returns null.
            MainPlotter1.Visibility = Visibility.Hidden;
            MainPlotter2.Visibility = Visibility.Hidden;
            // Clearing first forces DataContextChanged to fire even when the first panel is the
            // same object as before, so the charts are rebuilt.
            DataContext = null; // remove previous values
            DataContext = ValueVisualPannels.getInstance(true).FirstOrDefault();
        }

        /// <summary>
        /// Cycles to the next panel, wrapping around. Example with 3 panels: index 0 moves to index
        /// 1, index 2 wraps to the first, and a panel no longer in the list (index -1) also goes
        /// back to the first.
        /// </summary>
        private void NextViewBtn_Click(object sender, RoutedEventArgs e)
        {
            ValueVisualPannelPropertys master = DataContext as ValueVisualPannelPropertys;

            if (master == null)
            {
                DataContext = ValueVisualPannels.getInstance(true).FirstOrDefault();
                return;
            }

            int idx = ValueVisualPannels.getInstance(true).IndexOf(master);

            if (idx == -1 || idx == ValueVisualPannels.getInstance(true).Count - 1)
            {
                DataContext = ValueVisualPannels.getInstance(true).FirstOrDefault();
            }
            else
            {
                DataContext = ValueVisualPannels.getInstance(true)[idx + 1];
            }
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
            

            ValueVisualPannelPropertys master = DataContext as ValueVisualPannelPropertys;
            if (master == null)
                return;


            UpdateDiagramLines();
            // ViewUpdateTime_s is taken in seconds; setting Interval also applies to a timer that
            // is already running.
            timer.Interval = TimeSpan.FromSeconds(master.ViewUpdateTime_s);
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            // Hiding stops and detaches; showing attaches again further down. Keeping this pairing
            // prevents duplicate tick handlers.
            if (!(bool)e.NewValue)
            {
                timer.Stop();
                timer.Tick -= dispatcherTimer_Tick;
                return;
            }

            // The next-panel button only makes sense with more than one panel.
            if (ValueVisualPannels.getInstance(true).Count > 1)
                NextViewBtn.Visibility = Visibility.Visible;
            else
                NextViewBtn.Visibility = Visibility.Hidden;

            // Labels are rebuilt on every show. State names come from MainPMSystem if it exists,
            // otherwise they are read from the device; with neither source the list stays empty
            // and the tick shows "-".
            statelabellist = new List<string>();
            if (umsr_data.MainPMSystem != null)
            {
                foreach (system.StateConfig sc in umsr_data.MainPMSystem.StateList)
                {
                    statelabellist.Add(sc.Name);
                }
            }
            else if (ValueVisualPannels.getInstance(true).uMSR_Command != null)
            {
                UInt32 offset = STATE_META_PARAMETER_Addr;

                System.Threading.Thread.Sleep(10);
                // Reads 16 fixed-length slots in one block starting at STATE_META_PARAMETER_Addr.
                // Each slot is decoded as UTF-8 and cut at the first NUL, so a slot holding "Run"
                // followed by zero bytes becomes "Run".
                byte[] bytes = ValueVisualPannels.getInstance(true).uMSR_Command.SystemBinReadConfig("5", offset.ToString(), (16 * META_PARAMETER_PART_LEN).ToString());
                for (int i = 0; i < 16; i++)
                {
                    string label = System.Text.Encoding.UTF8.GetString(bytes, (i * META_PARAMETER_PART_LEN), META_PARAMETER_PART_LEN);
                    int idx = label.IndexOf('\0');
                    if (idx >= 0)
                        label = label.Substring(0, idx);
                    statelabellist.Add(label);
                }
            }

            // Attached only after the label list exists, because the tick handler indexes into it.
            timer.Tick += dispatcherTimer_Tick;
            timer.Start();
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                ValueVisualPannelPropertys master = DataContext as ValueVisualPannelPropertys;
                if (master == null)
                    return;

                // Any exception inside this try block, whether from reading values or getting the
                // state, shows FehlerTB; a tick that completes hides it again.
                master.UpdateValues();
                // values read, hide error message
                FehlerTB.Visibility = Visibility.Hidden;

                // Do i have to change the state label?
                if (ValueVisualPannels.getInstance(true).ShowStateInfo)
                {
                    StateBorder.Visibility = Visibility.Visible;
                    int idx = 0;
                    if (ValueVisualPannels.getInstance(true).uMSR_Command != null)
                    {
                        // The device returns the state as text; a value that does not parse falls
                        // back to state 0.
                        if (!int.TryParse(ValueVisualPannels.getInstance(true).uMSR_Command.StateGet(), out idx))
                            idx = 0;
                    }
                    else
                        idx = umsr_data.MainPMSystem.State;

                    // Example: state 3 with 16 labels shows "Z3 - " followed by label 3; a state
                    // beyond the list shows "-".
                    if (idx < statelabellist.Count)
                        ZustandsTB.Text = string.Format("Z{0} - {1}", idx, statelabellist[idx]);
                    else
                        ZustandsTB.Text = "-";
                }
                else
                {
                    ZustandsTB.Text = "";
                    StateBorder.Visibility = Visibility.Hidden;
                }

            }
            catch
            {
                // tell user if there is no serial port onnection
                FehlerTB.Visibility = Visibility.Visible;
            }

        }

        private void ExecCommandBtn_Click(object sender, RoutedEventArgs e)
        {
            // Each command button carries its CommandProperty as DataContext; clicks from anything
            // else are ignored.
            Button SourceButton = sender as Button;
            if (SourceButton == null)
                return;
            CommandProperty cmd = SourceButton.DataContext as CommandProperty;
            if (cmd == null)
                return;

            cmd.ExecCommand();
        }

        /// <summary>
        /// Clicking a value's border asks for confirmation, with the value's label inserted into
        /// the resource text, and on OK resets that value's statistics.
        /// </summary>
        private void ValueBorder_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Border SourceBorder = sender as Border;
            if (SourceBorder == null)
                return;
            AnalogValueProperty avp = SourceBorder.DataContext as AnalogValueProperty;
            if (avp == null)
                return;

            // Bestätigungsdialog
            if (MessageBox.Show(string.Format(this.FindResource("Text_170413_140352").ToString(), avp.Label), (string)this.FindResource("Text_170413_140402"), MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                avp.StatData.Reset();
            }
        }

        private void ClearViewBtn_Click(object sender, RoutedEventArgs e)
        {
            ValueVisualPannelPropertys master = DataContext as ValueVisualPannelPropertys;
            if (master == null)
                return;
            // Bestätigungsdialog
            if (MessageBox.Show((string)this.FindResource("Text_170413_140419"), (string)this.FindResource("Text_170413_140402"), MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                // Clears the panel's analog values, then resets the statistics of every value in
                // AnalogListShow.
                master.ClearAnalogValues();
                foreach (AnalogValueProperty avp in master.AnalogListShow)
                    avp.StatData.Reset();
            }
        }
        private void SwitchBtn_Click(object sender, RoutedEventArgs e)
        {
            Button SourceButton = sender as Button;
            if (SourceButton == null)
                return;
            // Like the command buttons, each switch button carries its SwitchSignal as
            // DataContext, and the click toggles that signal.
            SwitchSignal switchsignal = SourceButton.DataContext as SwitchSignal;
            if (switchsignal == null)
                return;

            switchsignal.ToggleSwitch();
        }
    }
}
