/*
 * A WPF control for a remote I/O block (pmBlock_Remote) that plots its value once per second in
 * blue. It switches input widgets by the block's Function. A dialog lets the user pick the remote
 * source address and channel. currentblock is captured on Loaded and read by every other handler,
 * each of which returns early when it is null. For input functions, the tick adds an extra point
 * at the previous time whenever the value changes, so the line is drawn as steps. On unload the
 * timer is stopped and detached, and if the configuration was edited the user is asked whether to
 * write it to the block.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using umsr_port;
using Microsoft.Research.DynamicDataDisplay;
using System.ComponentModel;

namespace braroVio.iopropertycontrol
{
    /// <summary>
    /// Interaction logic for RemoteIOConfigControl.xaml
    /// </summary>
    public partial class RemoteIOConfigControl : UserControl
    {
        /// <summary>
        /// Polls the block and feeds the plot. It is started only in Loaded when a remote block is
        /// present.
        /// </summary>
        DispatcherTimer dispatcherTimer = new DispatcherTimer();

        public Microsoft.Research.DynamicDataDisplay.LineGraph Line;

        public Microsoft.Research.DynamicDataDisplay.DataSources.
   ObservableDataSource<System.Windows.Point> source_values = new Microsoft.Research.DynamicDataDisplay.DataSources.ObservableDataSource<System.Windows.Point>();
        
        /// <summary>
        /// Tick period in milliseconds, clamped to at least 10 ms: 3 becomes 10 and 500 stays 500.
        /// </summary>
        public double TimerInterval
        {
            get
            {
                return dispatcherTimer.Interval.TotalMilliseconds;
            }
            set
            {
                if (value > 10)
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(value);
                else
                {
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(10);
                }
            }
        }
        public RemoteIOConfigControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when the DataContext is not a pmBlock_Remote. Every handler checks for this before
        /// using it.
        /// </summary>
        pmBlock_Remote currentblock;

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            currentblock = DataContext as pmBlock_Remote;
            // This is assigned before the null check, so a DataContext of another type leaves both
            // panels bound to null.
            OptionsBorder.DataContext = currentblock;
            this.DataSp.DataContext = currentblock;
            if (currentblock != null)
            {
                dispatcherTimer.Interval = System.TimeSpan.FromMilliseconds(1000);
                dispatcherTimer.Tick += dispatcherTimer_Tick;
                dispatcherTimer.Start();


                // Loaded can run again; removing the old graph keeps only one line on the plotter.
                if (Line != null)
                    CurrentPlotter.Children.Remove(Line);

                source_values.SetXYMapping(point => point);
                // Create graph and add it to Plotter:
                Line = new Microsoft.Research.DynamicDataDisplay.LineGraph(source_values);
                Line.Stroke = new SolidColorBrush(Colors.Blue);
                Line.StrokeThickness = 1;
                Line.LinePen.DashCap = System.Windows.Media.PenLineCap.Flat;

                CurrentPlotter.Children.Add(Line);

                this.DiagramSettingsSP.DataContext = this;

                // Applies the initial widget visibility for the current Function. The handler
                // ignores its arguments, so null is passed for both.
                this.FunctionCb_SelectionChanged(null, null);
            }
        }

        void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            if (currentblock == null)
                return;

            try
            {
                // The digital selector is polled only while shown, which happens only for
                // Digital_Out.
                if (Ch1SelCtrlDig.Visibility == System.Windows.Visibility.Visible)
                    this.Ch1SelCtrlDig.UpdateState();

                currentblock.UpdateValues();

                double val = currentblock.Wert;

                // Step drawing for inputs: with a last point of (t1, 3) and a new value of 5, the
                // series gains (t1, 5) and then (now, 5), giving a vertical edge. On an empty
                // series LastOrDefault returns (0, 0), and the X > 0 test skips the extra point.
                if (currentblock.Function == (int)pmBlock_Remote.SubFuction.Analog_In
                    || currentblock.Function == (int)pmBlock_Remote.SubFuction.Digital_In
                    )
                {
                    Point p = source_values.Collection.LastOrDefault();
                   if (p.Y != val)
                   {
                     if(p.X > 0)
                       source_values.Collection.Add(new Point(p.X,val));
                     
                   }
                }
                    
                // A value change on an input adds two points in one tick, hence the while loop
                // below. For example, 5000 plus 2 is trimmed back to 5000.
                this.source_values.Collection.Add(new System.Windows.Point(dateAxis2.ConvertToDouble(DateTime.Now), (double)this.currentblock.Wert));


                while (this.source_values.Collection.Count > 5000)
                    this.source_values.Collection.RemoveAt(0);

            }
            catch (Exception ex) { }
        }

        private void ClearDiagramBtn_Click(object sender, RoutedEventArgs e)
        {
            this.source_values.Collection.Clear();
        }

        private void Ch1Cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            dispatcherTimer.Stop();
            dispatcherTimer.Tick -= dispatcherTimer_Tick;

            if (currentblock == null)
                return;
            // Both message strings come from resources. Only a Yes answer writes the parameters;
            // any other answer leaves them unwritten.
            if (currentblock.IsConfEdit)
            {
                if (System.Windows.MessageBox.Show(this.FindResource("Text_170413_135555") as String, this.FindResource("Text_170413_135605") as String, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    currentblock.WriteParameter();
            }
        }

        private void FunctionCb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(currentblock == null)
                return;

            // Everything is collapsed first, then the switch shows only what the Function needs.
            // Digital_In and any unlisted function leave all four hidden.
            this.DestChTextBox.Visibility = System.Windows.Visibility.Collapsed;
            this.DestChLabel.Visibility = System.Windows.Visibility.Collapsed;
            this.Ch1SelCtrlDig.Visibility = System.Windows.Visibility.Collapsed;
            this.Ch1SelCtrlNum.Visibility = System.Windows.Visibility.Collapsed;

            switch ((pmBlock_Remote.SubFuction)currentblock.Function)
            {
                case pmBlock_Remote.SubFuction.Analog_In:
                    {
                        DestChTextBox.Visibility = System.Windows.Visibility.Visible;
                        this.DestChLabel.Visibility = System.Windows.Visibility.Visible;
                        break;
                    }

                case pmBlock_Remote.SubFuction.Analog_Out:
                    {
                        this.Ch1SelCtrlNum.Visibility = System.Windows.Visibility.Visible;
                        
                        DestChTextBox.Visibility = System.Windows.Visibility.Visible;
                        this.DestChLabel.Visibility = System.Windows.Visibility.Visible;
                        break;
                    }

                case pmBlock_Remote.SubFuction.Digital_Out:
                    {
                        this.Ch1SelCtrlDig.Visibility = System.Windows.Visibility.Visible;
                        break;
                    }
            }
        }

        private void SettingsSelectBtn_Click(object sender, RoutedEventArgs e)
        {
            if (currentblock == null)
                return;
            // The dialog opens preset to the block's Function. The block changes only when the
            // dialog returns true, so cancel or close leaves it as it was.
            umsr_port.pm.controls.RemoteValueSelect w = new umsr_port.pm.controls.RemoteValueSelect();
            w.function = (pmBlock_Remote.SubFuction)currentblock.Function ;
            w.ShowDialog();
            if (w.DialogResult.HasValue)
            {
                if(w.DialogResult.Value)
                {
                    currentblock.port = w.port;
                    currentblock.ip = w.IpAdresse;
                    currentblock.ch = w.selblockid;
                    currentblock.ch_valsel = w.valueselect;
                    // ip is set directly, so these events make the four address-part bindings
                    // re-read the new address.
                    currentblock.OnPropertyChanged(new PropertyChangedEventArgs("Ip_part1"));
                    currentblock.OnPropertyChanged(new PropertyChangedEventArgs("Ip_part2"));
                    currentblock.OnPropertyChanged(new PropertyChangedEventArgs("Ip_part3"));
                    currentblock.OnPropertyChanged(new PropertyChangedEventArgs("Ip_part4"));
                }
            }
        }
    }
}
