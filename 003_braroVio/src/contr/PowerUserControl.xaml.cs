/*
 * Shows the power state of umsr_data.MainPMSystem: the latest current and temperature, a rolling
 * plot of current over time and on/off indicators, with buttons to switch power, write fuse and
 * monitoring parameters and clear error bits. On Loaded it subscribes to
 * systemstatus.OnValueUpdata and adds a blue LineGraph over source_values to CurrentPlotter. Each
 * status update appends a (time, current) point and refreshes the labels and indicators. Unloaded
 * removes the handlers and the graph again. DisplayRange and ViewportAxesRangeRestriction pin a
 * plotter viewport's visible X and Y spans to fixed ranges.
 */
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.ViewportRestrictions;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using umsr_port;

namespace braroVio.contr
{
    /// <summary>
    /// Interaktionslogik für PowerUserControl.xaml
    /// </summary>
    public partial class PowerUserControl : UserControl
    {
        /// <summary>
        /// Null until the first Loaded; a new graph is created on each Loaded and removed from
        /// CurrentPlotter on Unloaded.
        /// </summary>
        public LineGraph Line;
        /// <summary>
        /// Points outlive unload and reload, because only the graph is replaced; the buffer is
        /// emptied by ClearDiagramBtn and trimmed to 2000 points in the update handler.
        /// </summary>
        public ObservableDataSource<Point> source_values = new ObservableDataSource<Point>();
        DateTime startzeit = DateTime.Now;
        public PowerUserControl()
        {
            InitializeComponent();
            // Subscribed once per instance in the constructor, whereas the Loaded subscriptions
            // are repeated on every Loaded.
            Unloaded += PowerUserControl_Unloaded;
        }

        private void PowerUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing a delegate that was never added is a no-op in .NET, so this is harmless
            // when Loaded returned before subscribing.
            if (umsr_data.MainPMSystem != null)
                umsr_data.MainPMSystem.systemstatus.OnValueUpdata -= new System.Action(PowerUserControl_OnValueUpdata);
            umsr_data.getInstance().AccessLevelChangeEvent -= PowerUserControl_AccessLevelChangeEvent;
            if (Line != null)
                this.CurrentPlotter.Children.Remove(Line);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // In the designer there is no running system, so nothing is subscribed or plotted.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            if (umsr_data.MainPMSystem == null)
                return;
            
            // Loaded can fire again when the control is re-attached to the tree; the handlers and
            // the LineGraph from the previous run are removed on Unloaded.
            umsr_data.MainPMSystem.systemstatus.OnValueUpdata += new System.Action(PowerUserControl_OnValueUpdata);


            // The identity mapping plots each Point as stored: X is converted time, Y is current
            // in amperes.
            source_values.SetXYMapping(p => p);
            //Dataset erstellen für das Diagram
            

            Line = new LineGraph(source_values);
            Line.Stroke = new SolidColorBrush(Colors.Blue);
            Line.StrokeThickness = 1;
            Line.LinePen.DashCap = PenLineCap.Flat;

            this.CurrentPlotter.Children.Add(Line);
            // Sets the on/off indicators right away instead of waiting for the first status
            // update.
            UpdateView();
            // Run once so the current access level is applied before any change event arrives.
            PowerUserControl_AccessLevelChangeEvent();

            umsr_data.getInstance().AccessLevelChangeEvent += PowerUserControl_AccessLevelChangeEvent;

            // The four reset buttons get the system object as DataContext, so their XAML bindings
            // resolve against it.
            OverCurrentWarnResetBtn.DataContext = umsr_data.MainPMSystem;
            OverCurrentResetBtn.DataContext = umsr_data.MainPMSystem;
            OverTempResetBtn.DataContext = umsr_data.MainPMSystem;
            FuseResetBtn.DataContext = umsr_data.MainPMSystem;
        }

        private void PowerUserControl_OnValueUpdata()
        {
            
                //Summary

                LastCurrentTB.Text = string.Format("{0:0.00} A",umsr_data.MainPMSystem.systemstatus.Current);
                // F1 gives one decimal in the current culture, e.g. 23.456 shows as 23.5.
                TempTextBox.Text = (umsr_data.MainPMSystem.systemstatus.Temperatur).ToString("F1");

                // X is DateTime.Now converted by dateAxis2, so the points line up with that date
                // axis.
                source_values.Collection.Add(new Point(dateAxis2.ConvertToDouble(DateTime.Now), umsr_data.MainPMSystem.systemstatus.Current));
                // Calling UpdateView on every update keeps the indicators in step with IsPowerOn,
                // even when power changes outside this control.
                UpdateView();
                // The trim runs after the add: at 2000 points a new one makes 2001, then the
                // oldest is dropped, which holds the buffer at 2000 between updates.
                if (source_values.Collection.Count > 2000)
                    source_values.Collection.RemoveAt(0);
            
            
        }

        private void PowerUserControl_AccessLevelChangeEvent()
        {

        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            // Tests the Visibility property, not e.NewValue; when it holds, MainGrid binds to the
            // Parameter object MainPMSystem holds at that moment.
            if (this.Visibility == Visibility.Visible && umsr_data.MainPMSystem != null)
            {                
                MainGrid.DataContext = umsr_data.MainPMSystem.Parameter;
            }
        }

        private void StartBtn_Click(object sender, RoutedEventArgs e)
        {
            umsr_data.MainPMSystem.command.PowerLastOn();
            // Reflects IsPowerOn as it stands directly after the command; later status updates
            // refresh the indicators again.
            UpdateView();
        }

        private void StoppBtn_Click(object sender, RoutedEventArgs e)
        {
            umsr_data.MainPMSystem.command.PowerLastOff();
            UpdateView();
        }

        /// <summary>
        /// Needs a non-null MainPMSystem, which Loaded checks before calling it.
        /// </summary>
        public void UpdateView()
        {
            if (umsr_data.MainPMSystem.IsPowerOn)
            {
                power_on.Visibility = Visibility.Visible;
                power_off.Visibility = Visibility.Collapsed;
            }
            else
            {
                power_on.Visibility = Visibility.Collapsed;
                power_off.Visibility = Visibility.Visible;
            }
        }

        private void WriteConfigBtn_Click(object sender, RoutedEventArgs e)
        {
            // Each parameter is written to the board separately, and PowerUpdateFuse is issued
            // last, after all the writes.
            umsr_data.MainPMSystem.Parameter.fuse_current.WriteToBoard();
            umsr_data.MainPMSystem.Parameter.fuse_time.WriteToBoard();
            umsr_data.MainPMSystem.Parameter.current_monitoring.WriteToBoard();
            umsr_data.MainPMSystem.Parameter.current_monitoring_time.WriteToBoard();
            umsr_data.MainPMSystem.Parameter.current_monitoring_warn.WriteToBoard();
            umsr_data.MainPMSystem.Parameter.current_monitoring_warn_time.WriteToBoard();
            umsr_data.MainPMSystem.Parameter.TemperaturWarn.WriteToBoard();

            umsr_data.MainPMSystem.Parameter.PowerOffStates.WriteToBoard();
            umsr_data.MainPMSystem.Parameter.PowerOnStates.WriteToBoard();
            umsr_data.MainPMSystem.Parameter.PowerOnChannel.WriteToBoard();
            umsr_data.MainPMSystem.Parameter.PowerOffChannel.WriteToBoard();
            umsr_data.MainPMSystem.Parameter.PowerStateChannel.WriteToBoard();

            umsr_data.MainPMSystem.command.PowerUpdateFuse();
        }

        private void OverTempResetBtn_Click(object sender, RoutedEventArgs e)
        {
            // The ERROR_BITS value is cast to int and sent as decimal text, the same pattern the
            // other reset handlers use for their own bit.
            umsr_data.MainPMSystem.command.ErrorClearSystemErrorBit(((int)ERROR_BITS.TEMPERATURE_ERROR).ToString());
        }

        private void OverCurrentResetBtn_Click(object sender, RoutedEventArgs e)
        {
            umsr_data.MainPMSystem.command.ErrorClearSystemErrorBit(((int)ERROR_BITS.POWER_EXTREME_CURRENT_ERROR).ToString());
        }

        private void FuseResetBtn_Click(object sender, RoutedEventArgs e)
        {
            umsr_data.MainPMSystem.command.ErrorClearSystemErrorBit(((int)ERROR_BITS.POWER_FUSE_FALL).ToString());
        }

        private void OverCurrentWarnResetBtn_Click(object sender, RoutedEventArgs e)
        {
            umsr_data.MainPMSystem.command.ErrorClearSystemErrorBit(((int)ERROR_BITS.POWER_CURRENT_WARGNING).ToString());
        }

        private void ClearDiagramBtn_Click(object sender, RoutedEventArgs e)
        {
            // Removes only the points; the graph stays attached and later updates keep appending.
            source_values.Collection.Clear();
        }

        private void TempKalBtn_Click(object sender, RoutedEventArgs e)
        {
            var wind = new tools.TemperaturKalWindow();
            // ShowDialog blocks this handler until the calibration window is closed.
            wind.ShowDialog();
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                TabItem i = e.AddedItems[0] as TabItem;
                if (i != null)
                {
                    if (i.Header.ToString() == "Einstellungen")
                    {

                    }
                }
            }
        }
    }

    #region Anzeige Berreich Restriction
    /// <summary>
    /// Holds the two ends of one axis range; the restriction uses End − Start as the span, e.g. 0
    /// to 50 gives 50.
    /// </summary>
    public class DisplayRange
    {
        public double Start { get; set; }
        public double End { get; set; }

        public DisplayRange(double start, double end)
        {
            Start = start; End = end;
        }
    }

    public class ViewportAxesRangeRestriction : ViewportRestriction
    {
        public DisplayRange XRange;
        public DisplayRange YRange;

        /// <summary>
        /// Replaces the proposed rectangle on each axis that has a range, whatever the user panned
        /// or zoomed to: with XRange 10 to 70, XMin becomes 10 and Width 60. An axis whose range is
        /// null keeps its proposed extent.
        /// </summary>
        public override DataRect Apply(DataRect previousDataRect, DataRect newVisible, Viewport2D viewport)
        {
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
    #endregion
}
