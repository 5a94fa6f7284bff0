/*
 * Shows a live step plot of a state block's current state and lets the user configure that block,
 * showing only the option panels that fit its selected function. Loading takes the block from the
 * DataContext, binds the panels to it, starts a polling timer and attaches a fresh line graph to
 * the plotter. On each tick the timer handler refreshes the block and appends points to a shared
 * data source. Unloading stops the timer and, if the configuration was edited, asks whether to
 * write the parameters.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

using System.Windows.Shapes;
using System.Windows.Threading;
using umsr_port;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.ViewportRestrictions;

namespace braroVio.iopropertycontrol
{
    /// <summary>
    /// Interaktionslogik für StateBlockConfigControl.xaml
    /// </summary>
    public partial class StateBlockConfigControl : UserControl
    {
        /// <summary>
        /// Polls the block for new values; it is started in UserControl_Loaded and stopped in
        /// UserControl_Unloaded.
        /// </summary>
        DispatcherTimer dispatcherTimer = new DispatcherTimer();
        public LineGraph Line;
        /// <summary>
        /// Holds the plotted points for the whole life of the control, so points from before an
        /// unload are still there after a reload.
        /// </summary>
        public ObservableDataSource<Point> source_values = new ObservableDataSource<Point>();
        public StateBlockConfigControl()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Values at or below 10 ms are raised to 10 ms, so 5 gives 10 and 250 stays 250.
        /// </summary>
        public double TimerInterval
        {
            set
            {
                if (value > 10)
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(value);
                else
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(10);
            }
            get
            {
                return dispatcherTimer.Interval.TotalMilliseconds;
            }
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                return;

            // Stays null when the DataContext is not a pmBlock_State, and then the tick and
            // selection handlers do nothing.
            currentblock = this.DataContext as pmBlock_State;
            OptionsBorder.DataContext = currentblock;
            this.DataSp.DataContext = currentblock;
            if (currentblock != null)
            {
                // The 1000 ms start value is set before DiagramSettingsSP gets this control as its
                // DataContext, so the panel's bindings can change it afterwards.
                dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
                // Subscribed on every load and removed again in UserControl_Unloaded, so a reload
                // does not add a second handler.
                dispatcherTimer.Tick += dispatcherTimer_Tick;
                dispatcherTimer.Start();
                // Takes out the graph from an earlier load so the plotter does not end up with two
                // lines on the same data.
                if (Line != null)
                    this.CurrentPlotter.Children.Remove(Line);
                source_values.SetXYMapping(p => p);
                Line = new LineGraph(source_values);
                Line.Stroke = new SolidColorBrush(Colors.Blue);
                Line.StrokeThickness = 1;
                Line.LinePen.DashCap = PenLineCap.Flat;
                this.CurrentPlotter.Children.Add(Line);
                DiagramSettingsSP.DataContext = this;

                // The handler ignores its arguments, so it is called with nulls to set the panel
                // visibility for the block's current function.
                FunctionCb_SelectionChanged(null, null);

                // State value lists can leave the state range, so only the other
                // functions pin the Y axis to -0.1..15.1, a small margin around 0..15.
                if(currentblock.Function != (byte)pmBlock_State.SubFuction.State_Value_List_Ext && currentblock.Function != (byte)pmBlock_State.SubFuction.State_Value_List)
                {
                    ViewportAxesRangeRestriction restriction = new ViewportAxesRangeRestriction();
                    restriction.YRange = new DisplayRange(-0.1, 15.1);
                    CurrentPlotter.Viewport.Restrictions.Add(restriction);
                }
            }
        }
        /// <summary>
        /// Draws the state as steps: a change of value gets a vertical edge at the previous time
        /// before the new point is added.
        /// </summary>
        void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            if (currentblock == null)
                return;
            try
            { 
                // The digital channel selector is only refreshed while it is shown.
                if (Ch1SelCtrlDig.Visibility == Visibility.Visible)
                    Ch1SelCtrlDig.UpdateState();
                currentblock.UpdateValues();
                double val = currentblock.currentstate;
                Point lastElement = source_values.Collection.LastOrDefault();
                // Because LastOrDefault gives (0,0) on an empty collection, the X > 0 test skips
                // the edge for the very first point. For example, with last point (100, 2) and a
                // new value of 5, it adds (100, 5) and then (now, 5).
                if (lastElement.Y != val && lastElement.X > 0)
                    source_values.Collection.Add(new Point(lastElement.X, val));
                source_values.Collection.Add(new Point(this.dateAxis2.ConvertToDouble(DateTime.Now), val));
                // Drops the oldest points so the plot never holds more than 5000 of them.
                while (source_values.Collection.Count > 5000)
                    source_values.Collection.RemoveAt(0);
                
            }
            catch (Exception)
            {
                // Any exception ends only this tick, and the next tick tries again.
                return;
            }
        }
        #region signals graph
        private void ClearDiagramBtn_Click(object sender, RoutedEventArgs e)
        {
            source_values.Collection.Clear();

        }
        #endregion

        private void Ch1Cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // The timer is stopped before the null check so it stops even when no block was bound.
            dispatcherTimer.Stop();
            dispatcherTimer.Tick -= dispatcherTimer_Tick;
            if (currentblock == null)
            {
                return;
            }
            if (currentblock.IsConfEdit)
            {
                // Both texts come from resources. Only Yes writes the parameters, and any other
                // answer leaves the edits unwritten.
                MessageBoxResult result = MessageBox.Show((string)FindResource("Text_170413_135932"), (string)FindResource("Text_170413_135939"), MessageBoxButton.YesNo, MessageBoxImage.Question);
                switch (result)
                {
                    case MessageBoxResult.Yes:
                        currentblock.WriteParameter();
                        break;
                }
            }
        }
        pmBlock_State currentblock;
        #region DataGrid Binding
        /// <summary>
        /// Every option panel is collapsed first, so the switch only has to make visible the panels
        /// for the selected function. Functions not listed, including the default branch, leave all
        /// panels collapsed.
        /// </summary>
        private void FunctionCb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (currentblock == null)
                return;
            this.BindSp.Visibility = Visibility.Collapsed;
            this.ZielSP.Visibility = Visibility.Collapsed;
            this.MinMaxSP.Visibility = Visibility.Collapsed;
            this.HoldByLimitCB.Visibility = Visibility.Collapsed;
            this.StateCompareSP.Visibility = Visibility.Collapsed;
            this.StateBitCompareSP.Visibility = Visibility.Collapsed;
            this.WerteListe.Visibility = Visibility.Collapsed;
            // Function is stored as a byte and is cast to the SubFuction enum to choose the
            // panels.
            switch ((pmBlock_State.SubFuction)currentblock.Function)
            {
                case pmBlock_State.SubFuction.Set_State:
                case pmBlock_State.SubFuction.Set_State_By_Flank:
                    this.StateBitCompareSP.Visibility = Visibility.Visible;
                    this.BindSp.Visibility = Visibility.Visible;
                    this.ZielSP.Visibility = Visibility.Visible;

                    break;
                case pmBlock_State.SubFuction.State_Up_By_Flank:
                case pmBlock_State.SubFuction.State_Down_By_Flank:
                    this.StateBitCompareSP.Visibility = Visibility.Visible;
                    this.BindSp.Visibility = Visibility.Visible;
                    this.MinMaxSP.Visibility = Visibility.Visible;
                    this.HoldByLimitCB.Visibility = Visibility.Visible;
                    break;
                case pmBlock_State.SubFuction.Is_State:
                    this.StateCompareSP.Visibility = Visibility.Visible;
                    break;
                case pmBlock_State.SubFuction.Is_State_By_Pattern:
                    this.StateBitCompareSP.Visibility = Visibility.Visible;
                    break;
                case pmBlock_State.SubFuction.Is_State_And:
                    this.BindSp.Visibility = Visibility.Visible;
                    this.StateCompareSP.Visibility = Visibility.Visible;
                    break;
                case pmBlock_State.SubFuction.Is_State_By_Pattern_And:
                    this.BindSp.Visibility = Visibility.Visible;
                    this.StateBitCompareSP.Visibility = Visibility.Visible;
                    break;
                case pmBlock_State.SubFuction.State_Value_List:
                    this.WerteListe.Visibility = Visibility.Visible;
                    // The value lists show a numeric value rather than a state, so the
                    // label is changed; other functions keep the label they already have.
                    this.WertLabelTB.Text = "Wert";
                    break;
                // The extended value list shows none of the panels and only changes the label.
                case pmBlock_State.SubFuction.State_Value_List_Ext:
                    this.WertLabelTB.Text = "Wert";
                    break;
                default:
                    break;
            }
        }


        #endregion
    }

}
