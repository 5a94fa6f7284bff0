/*
 * Shows live values of a numeric special-function block. A DispatcherTimer polls the block held in
 * DataContext, adds its value and its set-state as time-stamped points to two chart series, and
 * trims each series to at most 5000 points. Loaded builds the two line graphs and starts the
 * timer, and Unloaded stops it and detaches the tick handler, so polling runs between these two
 * events. UpdateLabels adjusts input captions, settings fields and diagram visibility to the
 * selected function; it runs once on load and again on every function selection. The buttons clear
 * both series or reset the block.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Shapes;

using braroVio.iopropertycontrol.ctrl;
using umsr_port;
using System.Windows.Threading;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;

namespace braroVio.iopropertycontrol
{
    /// <summary>
    /// Interaktionslogik für NumericSpecialFunctionControl.xaml
    /// </summary>
    public partial class NumericSpecialFunctionControl : UserControl
    {
        /// <summary>
        /// Drives the polling in dispatcherTimer_Tick. Because it is a DispatcherTimer, ticks run
        /// on the UI thread, so the chart collections and the block are touched from that thread
        /// only.
        /// </summary>
        DispatcherTimer dispatcherTimer = new DispatcherTimer();

        /// <summary>
        /// Graph for the block value. It is rebuilt on every Loaded and kept in this field so the
        /// next Loaded can remove the old instance from CurrentPlotter first.
        /// </summary>
        public LineGraph Line;

        /// <summary>
        /// Graph for the block's set-state, drawn in StatePlotter and replaced together with Line.
        /// </summary>
        public LineGraph state_Line;

        public NumericSpecialFunctionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Tick period in milliseconds. The getter reads it back from the timer itself.
        /// </summary>
        public double TimerInterval
        {
            get
            {
                return this.dispatcherTimer.Interval.TotalMilliseconds;
            }
            set
            {
                // Values are clamped to a floor of 10 ms. For example, 5 and 10 both give 10, and
                // 250 gives 250. UserControl_Loaded sets 1000 ms directly, which overrides any
                // value assigned before the control was loaded.
                if (value > 10)
                {
                    this.dispatcherTimer.Interval = TimeSpan.FromMilliseconds(value);
                }
                else
                {
                    this.dispatcherTimer.Interval = TimeSpan.FromMilliseconds(10);
                }
            }
        }

        /// <summary>
        /// Points for the value chart, with X as converted time and Y as the value. Written by the
        /// tick handler and emptied by the clear button.
        /// </summary>
        public ObservableDataSource<Point> source_values = new ObservableDataSource<Point>();
        /// <summary>
        /// Points for the state chart, with Y as 1 when IsSet is true and 0 otherwise.
        /// </summary>
        public ObservableDataSource<Point> state_source_values = new ObservableDataSource<Point>();


        /// <summary>
        /// Wires the control to its block and the charts. The steps must run in this order:
        /// contexts, then timer, then graphs, then labels.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return; //bei Kontrollanzeige im Designer diese Routine nicht ausführen
            // OptionsBorder and DataSp get the result even when it is null. A DataContext that is
            // not a pmBlock therefore clears their bindings before the method returns.
            var blk = DataContext as pmBlock;
            OptionsBorder.DataContext = blk;
            DataSp.DataContext = blk;

            if (blk == null) return;

            // Resets the period to 1000 ms on every load and attaches the tick handler. Unloaded
            // detaches it again.
            this.dispatcherTimer.Interval = TimeSpan.FromMilliseconds((Double)1000);
            this.dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            this.dispatcherTimer.Start();

            // Loaded can fire again after the control is re-inserted into the tree. Removing the
            // graphs of an earlier load keeps a second copy of each line out of the plotters. Both
            // graphs were created together, so checking Line alone is enough.
            if (this.Line != null)
            {
                this.CurrentPlotter.Children.Remove(this.Line);
                this.StatePlotter.Children.Remove(this.state_Line);
            }

            // Identity mapping: each Point's X and Y are used as the plot coordinates.
            this.source_values.SetXYMapping(
                p => p
                );

            this.Line = new LineGraph(source_values);
            this.Line.Stroke = new SolidColorBrush(Colors.Blue);
            this.Line.StrokeThickness = 1;
            this.Line.LinePen.DashCap = PenLineCap.Flat;
            this.CurrentPlotter.Children.Add(this.Line);

            this.state_source_values.SetXYMapping(
                p => p
                );

            this.state_Line = new LineGraph(state_source_values);
            this.state_Line.Stroke = new SolidColorBrush(Colors.DarkRed);
            this.state_Line.StrokeThickness = 1;
            this.state_Line.LinePen.DashCap = PenLineCap.Flat;
            this.StatePlotter.Children.Add(this.state_Line);

            // Gives the diagram settings panel this control as its DataContext, so its bindings
            // resolve against public members such as TimerInterval rather than the block.
            this.DiagramSettingsSP.DataContext = this;

            // Sets captions for the function the block already has, without waiting for a
            // selection change.
            UpdateLabels();
        }

        /// <summary>
        /// Last sampled number. It is reused in each tick, first for the value and then for the 0/1
        /// state.
        /// </summary>
        double readval;

        /// <summary>
        /// Takes one sample per tick. It refreshes the channel-1 selector and the block, then
        /// appends a point to each chart.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            var block = DataContext as pmBlock;
            if (block == null) return;

            try
            {
                Ch1SelCtrl.UpdateState();

                block.UpdateValues();
                // Raises WertText on the block so bindings showing the value text re-read it after
                // UpdateValues.
                block.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("WertText"));
                // Casts to pmBlock_numerische_Sonderfunktionen to read Wert. If the block is
                // another pmBlock type, the cast yields null and the access throws. The catch
                // below then ends the tick without adding a point.
                readval = (block as pmBlock_numerische_Sonderfunktionen).Wert;
                // X comes from dateAxis2.ConvertToDouble, so both series use the same time scale
                // for the same moment.
                source_values.Collection.Add(new Point(this.dateAxis2.ConvertToDouble(DateTime.Now), readval));
                // One point is added per tick and the oldest is removed once the count exceeds
                // 5000, so the series stays at 5000 points. At the default 1000 ms this holds
                // about 83 minutes of history; at the 10 ms floor it holds 50 seconds.
                if (source_values.Collection.Count > 5000)
                    source_values.Collection.RemoveAt(0);

                // Function 15 records no state points; its state diagram is hidden by
                // UpdateLabels. The trim below still runs, so points left over from an earlier
                // function stay capped.
                if (block.Function != 15)
                {
                    readval = (block as pmBlock_numerische_Sonderfunktionen).IsSet ? 1 : 0;
                    state_source_values.Collection.Add(new Point(this.dateAxis2.ConvertToDouble(DateTime.Now), readval));
                }
                if (state_source_values.Collection.Count > 5000)
                    state_source_values.Collection.RemoveAt(0);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Empties both series at once. New points keep arriving with the next tick.
        /// </summary>
        private void ClearDiagramBtn_Click(object sender, RoutedEventArgs e)
        {
            this.source_values.Collection.Clear();
            this.state_source_values.Collection.Clear();
        }

        private void Ch1Cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Stops polling while the control is out of the visual tree. The -= with a new delegate
        /// still removes the handler, because delegates for the same method and target compare
        /// equal.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            this.dispatcherTimer.Stop();
            this.dispatcherTimer.Tick -= new EventHandler(dispatcherTimer_Tick);
        }

        /// <summary>
        /// Asks the bound block to reset itself. Without a pmBlock in DataContext the click does
        /// nothing.
        /// </summary>
        private void ResetBtn_Click(object sender, RoutedEventArgs e)
        {
            var block = DataContext as pmBlock;
            if (block == null) return;

            block.BlockReset();
        }

        /// <summary>
        /// Keeps captions in step with the chosen function. It calls UpdateLabels, which reads
        /// block.Function, so the block's Function is expected to be updated already when this
        /// event fires.
        /// </summary>
        private void FunctionCb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateLabels();
        }

        /// <summary>
        /// Adjusts captions and visibility to the selected function. The second input and the
        /// state diagram are shown first; beyond that each case sets only the elements it names,
        /// so anything else keeps its state from the previous selection. A function number without
        /// a case changes no captions.
        /// </summary>
        private void UpdateLabels()
        {
            // Without a block there is nothing to read Function from, and all captions stay as
            // they are.
            var block = DataContext as pmBlock;
            if (block == null) return;

            // Raises Has2Values and HasReset so bindings on those block properties re-read them
            // for the new function.
            block.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Has2Values"));
            block.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("HasReset"));

            // The second input and the state diagram are shown by default; cases that do not use
            // them collapse them again below.
            Ch2SelCtrlNum.Visibility = System.Windows.Visibility.Visible;
            this.StatePlotter.Visibility = System.Windows.Visibility.Visible;
            this.StateTitelBorder.Visibility = System.Windows.Visibility.Visible;
            this.Diagram2TitelSP.Visibility = System.Windows.Visibility.Visible;
            this.Diagram2Border.Visibility = System.Windows.Visibility.Visible;
            // Star height is the default; only function 15 switches this row to Auto.
            this.DiagramGridRow.Height = new GridLength(1, GridUnitType.Star);

            switch (block.Function)
            {
                case 1:     //MIN
                    // FindResource throws if a key is missing. Every resource key used below must
                    // therefore exist in the control's resource lookup path.
                    Ch1SelCtrlNum.Desc = (String)FindResource("Text_170413_134555");
                    Ch2SelCtrlNum.Desc = (String)FindResource("Text_170413_134605");
                    Ch1SelCtrl.Bezeichnung = (String)FindResource("Text_170413_134612");
                    SettingsLabel.Visibility = System.Windows.Visibility.Collapsed;
                    SettingsTB.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case 2:     //MAX
                    Ch1SelCtrlNum.Desc = (String)FindResource("Text_170413_134625");
                    Ch2SelCtrlNum.Desc = (String)FindResource("Text_170413_134634");
                    Ch1SelCtrl.Bezeichnung = (String)FindResource("Text_170413_134641");
                    SettingsLabel.Visibility = System.Windows.Visibility.Collapsed;
                    SettingsTB.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case 3:     //MW1
                    // Of the first seven functions, 3 through 7 show the settings field; 1, 2 and
                    // 7 collapse it.
                    Ch1SelCtrlNum.Desc = (String)FindResource("Text_170413_134649");
                    Ch2SelCtrlNum.Desc = (String)FindResource("Text_170413_134658");
                    Ch1SelCtrl.Bezeichnung = (String)FindResource("Text_170413_134706");
                    SettingsLabel.Visibility = System.Windows.Visibility.Visible;
                    SettingsTB.Visibility = System.Windows.Visibility.Visible;
                    break;
                // Cases 4 and 5 leave Ch1SelCtrl.Bezeichnung unchanged, so it keeps the text from
                // the last function that set it.
                case 4:     //MH1
                    Ch1SelCtrlNum.Desc = (String)FindResource("Text_170413_134716");
                    Ch2SelCtrlNum.Desc = (String)FindResource("Text_170413_134725");
                    SettingsLabel.Visibility = System.Windows.Visibility.Visible;
                    SettingsTB.Visibility = System.Windows.Visibility.Visible;
                    break;
                case 5:     //MH2
                    Ch1SelCtrlNum.Desc = (String)FindResource("Text_170413_134733");
                    Ch2SelCtrlNum.Desc = (String)FindResource("Text_170413_134742");
                    SettingsLabel.Text = "Hysterese +/-";
                    SettingsLabel.Visibility = System.Windows.Visibility.Visible;
                    SettingsTB.Visibility = System.Windows.Visibility.Visible;
                    break;
                case 6:     //MH3
                    Ch1SelCtrlNum.Desc = (String)FindResource("Text_170413_134750");
                    // Function 6 clears the second caption but leaves the second input visible.
                    Ch2SelCtrlNum.Desc = "";
                    Ch1SelCtrl.Bezeichnung = (String)FindResource("Text_170413_134759");
                    SettingsLabel.Text = (String)FindResource("Text_170413_134814");
                    SettingsLabel.Visibility = System.Windows.Visibility.Visible;
                    SettingsTB.Visibility = System.Windows.Visibility.Visible;
                    break;
                case 7:     //MZ
                    Ch1SelCtrlNum.Desc = (String)FindResource("Text_170413_134823");
                    Ch2SelCtrlNum.Desc = (String)FindResource("Text_170413_134830");
                    Ch1SelCtrl.Bezeichnung = (String)FindResource("Text_170413_134838");
                    SettingsLabel.Visibility = System.Windows.Visibility.Collapsed;
                    SettingsTB.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case 8:     //PT1
                    // Functions 8, 12 and 14 set neither the second input's caption nor the
                    // settings visibility, so these keep whatever the previous function left.
                    Ch1SelCtrlNum.Desc = "Eingangswert";
                    SettingsLabel.Text = "Filterfaktor (1 .. 200)";
                    this.StatePlotter.Visibility = System.Windows.Visibility.Collapsed;
                    this.StateTitelBorder.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case 14:     //Tiefpass
                    Ch1SelCtrlNum.Desc = "Eingangswert";
                    SettingsLabel.Text = "Intervall in ms";
                    this.StatePlotter.Visibility = System.Windows.Visibility.Collapsed;
                    this.StateTitelBorder.Visibility = System.Windows.Visibility.Collapsed;
                    // The Filterweite fields are made visible here and in case 15. No case
                    // collapses them, so they remain visible after switching to another function.
                    this.FilterweiteLabel.Visibility = System.Windows.Visibility.Visible;
                    this.FilterweiteTB.Visibility = System.Windows.Visibility.Visible;
                    break;
                case 9:     //RLB
                    Ch1SelCtrlNum.Desc = (String)FindResource("Text_170413_134848");
                    Ch2SelCtrlNum.Visibility = System.Windows.Visibility.Collapsed;
                    Ch1SelCtrl.Bezeichnung = (String)FindResource("Text_170413_134856");
                    SettingsLabel.Visibility = System.Windows.Visibility.Collapsed;
                    SettingsTB.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case 10:     //DEL
                    Ch1SelCtrlNum.Desc = (String)FindResource("Text_170413_134905");
                    Ch2SelCtrlNum.Visibility = System.Windows.Visibility.Collapsed;
                    Ch1SelCtrl.Bezeichnung = (String)FindResource("Text_170413_134913");
                    SettingsLabel.Text = (String)FindResource("Text_170413_134922");
                    SettingsLabel.Visibility = System.Windows.Visibility.Visible;
                    SettingsTB.Visibility = System.Windows.Visibility.Visible;
                    break;
                case 11:     //FV2
                    Ch1SelCtrlNum.Desc = (String)FindResource("Text_170413_134931");
                    Ch2SelCtrlNum.Visibility = System.Windows.Visibility.Collapsed;
                    Ch1SelCtrl.Bezeichnung = (String)FindResource("Text_170413_134940");
                    SettingsLabel.Visibility = System.Windows.Visibility.Collapsed;
                    SettingsTB.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case 12:     //^
                    Ch1SelCtrlNum.Desc = "Eingangswert";
                    SettingsLabel.Text = "Exponenten";
                    // Only the state plotter is collapsed here. Its title border stays visible,
                    // unlike in cases 8 and 14.
                    this.StatePlotter.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case 13:     //Skalieren
                    Ch1SelCtrlNum.Desc = "Eingangswert";
                    Ch2SelCtrlNum.Visibility = System.Windows.Visibility.Collapsed;
                    Ch1SelCtrl.Bezeichnung = "Skalieren einschalten";
                    SettingsLabel.Text = "Skalierungsfaktor";
                    SettingsLabel.Visibility = System.Windows.Visibility.Visible;
                    SettingsTB.Visibility = System.Windows.Visibility.Visible;
                    break;
                case 15:  //Start/Stop-Zähler
                    Ch1SelCtrlNum.Desc = "Messwert";
                    // Function 15 hides the second input, the settings field and the second
                    // diagram, and gives its grid row Auto height. This matches the tick handler,
                    // which records no state points for this function.
                    Ch2SelCtrlNum.Visibility = System.Windows.Visibility.Collapsed;
                    Ch1SelCtrl.Bezeichnung = "Start-Flanke";
                    SettingsLabel.Visibility = System.Windows.Visibility.Collapsed;
                    SettingsTB.Visibility = System.Windows.Visibility.Collapsed;
                    this.FilterweiteLabel.Visibility = System.Windows.Visibility.Visible;
                    this.FilterweiteTB.Visibility = System.Windows.Visibility.Visible;
                    this.Diagram2TitelSP.Visibility = System.Windows.Visibility.Collapsed;
                    this.Diagram2Border.Visibility = System.Windows.Visibility.Collapsed;
                    this.DiagramGridRow.Height = GridLength.Auto;
                    break;
            }
        }
    }
}
