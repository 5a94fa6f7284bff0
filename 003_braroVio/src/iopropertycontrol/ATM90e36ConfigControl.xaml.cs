/*
 * A WPF control that shows and edits one ATM90 input block taken from its DataContext, polls the
 * block's measurements on a DispatcherTimer and plots active power over time. On load it passes
 * the block to the energy grid, the register tab and the sensor combo box, fills the combo box
 * from the shared calibration list and attaches a red line graph to the plotter. Timer ticks and
 * the refresh button both call UpdateValues, which reads the block, appends a plot point and
 * raises change notifications for the counter properties. Visibility changes and tab switches
 * start and stop the polling.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using umsr_port;
using umsr_port.Controls;
using umsr_port.system;
using Y = Microsoft.Research.DynamicDataDisplay;
using dd = Microsoft.Research.DynamicDataDisplay.DataSources;

namespace braroVio.iopropertycontrol
{
    /// <summary>
    /// Interaktionslogik für ATM90e36ConfigControl.xaml
    /// </summary>
    public partial class ATM90e36ConfigControl : UserControl, INotifyPropertyChanged
    {

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null) PropertyChanged(this, e);
        }
        #endregion
        /// <summary>
        /// Holds (time, active power in W) points for the graph, with X converted by dateAxis2.
        /// UpdateValues trims it to 5000 points. It is kept across reloads, so earlier points stay
        /// on the graph.
        /// </summary>
        public dd.ObservableDataSource<Point> source_values = new dd.ObservableDataSource<Point>();
        public Y.LineGraph Line;
        /// <summary>
        /// Its Tick handler is attached only while the control is visible.
        /// </summary>
        DispatcherTimer dispatcherTimer = new DispatcherTimer();
        public ATM90e36ConfigControl()
        {
            InitializeComponent();
        }
        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
            pmBlock_ATM90_In par = this.DataContext as pmBlock_ATM90_In;
            if (par != null)
            {
                EnergyGrid.DataContext = par;
                RegisterTabCtrl.DataContext = par;
            }
            TimerInterval = 1000;
            this.SelectSensorCB.ItemsSource = ATMCalibrationDataList.getInstance().dadalist;
            this.SelectSensorCB.DataContext = par;

            // Loaded can fire again after the control is re-shown, so the previous graph is
            // removed first to avoid drawing the same line twice.
            if (Line != null)
                this.CurrentPlotter.Children.Remove(Line);

            // Identity mapping: each Point's X and Y are used directly as the plot coordinates.
            source_values.SetXYMapping(p => p);
            Line = new Y.LineGraph(source_values);
            Line.Stroke = new SolidColorBrush(Colors.Red);
            Line.StrokeThickness = 1;
            Line.LinePen.DashCap = PenLineCap.Flat;
            this.CurrentPlotter.Children.Add(Line);
        }
        
        private void EditRegListBtn_Click(object sender, RoutedEventArgs e)
        {
        }
        private void manCalBtn_Click(object sender, RoutedEventArgs e)
        {
            pmBlock_ATM90_In par = this.DataContext as pmBlock_ATM90_In;
            if (par != null)
            {
                ATM90CalibrationWindow w = new ATM90CalibrationWindow() ;
                w.par = par;
                // The dialog takes its channel number from the block's Id.
                w.Kanalnummer = par.Id;
                w.ShowDialog();
            }
        }
        private void SetDefaultCalibBtn_Click(object sender, RoutedEventArgs e)
        {
            pmBlock_ATM90_In par = this.DataContext as pmBlock_ATM90_In;
            if (par != null)
            {
                // If no sensor is selected, a freshly constructed ATMCalibrationDS supplies the
                // calibration values.
                ATMCalibrationDS temp = SelectSensorCB.SelectedItem as ATMCalibrationDS;
                if (temp == null)
                {
                    temp = new ATMCalibrationDS();
                }

                par.calcfactor = (byte)temp.CurrentFactor;
                // The config offset is the block Id times 100, so block 3 writes at "300".
                int block = par.Id * 100;
                byte[] kalibdaten = temp.GetBytes();

                // The calibration is sent only when it is exactly 60 bytes, matching the length
                // passed as "60". The parameter write and config update below run in either case.
                if (kalibdaten.Length == 60)
                {
                    par.pmSys.command.SystemWriteConfig("6", block.ToString(), "60", kalibdaten);
                }
                par.WriteParameter();
                par.UpdateConfig();
            }
        }
        private void CalibrationListBtn_Click(object sender, RoutedEventArgs e)
        {
            ATM90e36CalibrationValueWindow w = new ATM90e36CalibrationValueWindow();
            w.ShowDialog();
        }
        //Erneuter Aufruf der Energiewerte aus dem Netzmodul durch den Button "Energiewerte Neu Lesen"
        private void ResetEnergyBtn_Click(object sender, RoutedEventArgs e)
        {
            pmBlock_ATM90_In par = this.DataContext as pmBlock_ATM90_In;
            if (par != null)
            {
                // Exceptions from the reset or the refresh are caught and ignored, so the display
                // simply keeps its previous values.
                try
                {
                    par.BlockReset();
                    UpdateValues();
                }
                catch (Exception)
                {
                }
            }
        }
        private void UpdateValueBtn_Click(object sender, RoutedEventArgs e)
        {
            UpdateValues();
        }
        /// <summary>
        /// Called once per timer tick and by the buttons. It polls the device through the block
        /// before reading Wirkleistung_in_W for the plot.
        /// </summary>
        private void UpdateValues()
        {
            pmBlock_ATM90_In par = this.DataContext as pmBlock_ATM90_In;
            if (par != null)
            {
                try
                {
                    par.ReadParameter();
                    par.UpdateValues();

                    // X is the current time converted by the date axis, so points line up with
                    // that axis's scale.
                    source_values.Collection.Add(new Point(dateAxis2.ConvertToDouble(DateTime.Now), par.Wirkleistung_in_W));
                    // The oldest points are dropped first. At the 1000 ms interval set on load,
                    // 5000 points cover about 83 minutes.
                    while (source_values.Collection.Count > 5000)
                    {
                        source_values.Collection.RemoveAt(0);
                    }
                    // These notifications are raised here so that bound fields re-read the
                    // counters after every poll.
                    par.OnPropertyChanged(new PropertyChangedEventArgs("Wirkenergiezaehler"));
                    par.OnPropertyChanged(new PropertyChangedEventArgs("Blindenergiezaehler"));
                    par.OnPropertyChanged(new PropertyChangedEventArgs("temp_Wirkenergie_zaehler"));
                    par.OnPropertyChanged(new PropertyChangedEventArgs("temp_Blindenergie_zaehler"));
                    par.OnPropertyChanged(new PropertyChangedEventArgs("temp_Startzeitpunkt"));
                    par.OnPropertyChanged(new PropertyChangedEventArgs("MittlereLeistungInKW"));
                    par.OnPropertyChanged(new PropertyChangedEventArgs("AutomaticReset"));

                }
                catch (Exception)
                {
                }
            }
        }

        #region Timer
        /// <summary>
        /// Directly mirrors the timer's IsEnabled state and notifies bindings when it is set.
        /// </summary>
        public bool TimerRun
        {
            get
            {
                return dispatcherTimer.IsEnabled;
            }
            set
            {
                dispatcherTimer.IsEnabled = value;
                OnPropertyChanged(new PropertyChangedEventArgs("TimerRun"));
            }
        }
        public double TimerInterval
        {
            get
            {
                return dispatcherTimer.Interval.TotalMilliseconds;
            }
            set
            {
                // The interval has a 50 ms floor: 20 becomes 50, and 1000 stays 1000.
                if (value > 50)
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(value);
                else
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(50);
                OnPropertyChanged(new PropertyChangedEventArgs("TimerInterval"));
                OnPropertyChanged(new PropertyChangedEventArgs("MeasureTimeSpan"));
            }
        }
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // When hidden, the timer is stopped before the handler is detached. When shown, the
            // handler is attached before the timer starts, so the first tick already has a
            // handler.
            if ((bool)e.NewValue == false)
            {
                TimerRun = false;
                dispatcherTimer.Tick -= dispatcherTimer_Tick;
            }
            else
            {
                dispatcherTimer.Tick += dispatcherTimer_Tick;
                TimerRun = true;
            }
        }
        void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            UpdateValues();
        }
        #endregion

        private void ResetMainCounterBtn_Click(object sender, RoutedEventArgs e)
        {
            pmBlock_ATM90_In par = this.DataContext as pmBlock_ATM90_In;
            if (par != null)
            {
                par.ResetMainEnergy();
            }
        }
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl t = sender as TabControl;
            // Only the first tab keeps polling. Any other tab, or a sender that is not a
            // TabControl, stops it. IsEnabled is set directly, so no TimerRun notification is
            // raised.
            if (t != null && t.SelectedIndex == 0)
            {
                dispatcherTimer.IsEnabled = true;
            }
            else
            {
                dispatcherTimer.IsEnabled = false;
            }
        }
        private void ATM90_Netz_UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
