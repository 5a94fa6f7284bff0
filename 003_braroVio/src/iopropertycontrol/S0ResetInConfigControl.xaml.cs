/*
 * A WPF user control that charts four channel readings of a pmBlock_S0_Reset_In over time. The
 * readings come from whatever object is the control's DataContext. On Loaded it builds four
 * LineGraph series on CurrentPlotter, binds its settings and checkbox elements to itself, and
 * starts a DispatcherTimer. Each tick, or the manual update button, calls UpdateValues, which
 * refreshes the block and appends one time-stamped point per series. Unloaded stops the timer and
 * detaches the tick handler, so polling only happens while the control is in the visual tree.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using umsr_port;

namespace braroVio.iopropertycontrol
{
    /// <summary>
    /// Interaktionslogik für S0ResetInConfigControl.xaml
    /// </summary>
    public partial class S0ResetInConfigControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised by the ShowLineN setters only, so the bound checkboxes follow changes;
        /// TimerInterval and TimerRun changes raise nothing.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }


        #region Create Properties

        /// <summary>
        /// Polling period in milliseconds. Loaded resets it to 1000, so a value set before loading
        /// is overwritten.
        /// </summary>
        public double TimerInterval
        {
            get
            {
                return dispatcherTimer.Interval.TotalMilliseconds;
            }
            set
            {
                // Values of 100 or less become 100; for example 50 gives 100 ms and 250 stays 250
                // ms.
                if (value > 100.0)
                    dispatcherTimer.Interval = System.TimeSpan.FromMilliseconds(value);
                else
                    dispatcherTimer.Interval = System.TimeSpan.FromMilliseconds(100);
            }
        }

        /// <summary>
        /// Starts or stops polling. Loaded sets it true.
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
            }
        }

        /// <summary>
        /// Reads and writes Line1, which stays null until Loaded has run, so these four properties
        /// need the control to be loaded first.
        /// </summary>
        public bool ShowLine1
        {
            get
            {
                return Line1.Visibility == Visibility.Visible;
            }
            set
            {
                if (value == false)
                    Line1.Visibility = Visibility.Collapsed;
                else
                    Line1.Visibility = Visibility.Visible;
                OnPropertyChanged(new PropertyChangedEventArgs("ShowLine1"));
            }
        }

        public bool ShowLine2
        {
            get
            {
                return Line2.Visibility == Visibility.Visible;
            }
            set
            {
                if (value == false)
                    Line2.Visibility = Visibility.Collapsed;
                else
                    Line2.Visibility = Visibility.Visible;
                OnPropertyChanged(new PropertyChangedEventArgs("ShowLine2"));
            }
        }

        public bool ShowLine3
        {
            get
            {
                return Line3.Visibility == Visibility.Visible;
            }
            set
            {
                if (value == false)
                    Line3.Visibility = Visibility.Collapsed;
                else
                    Line3.Visibility = Visibility.Visible;
                OnPropertyChanged(new PropertyChangedEventArgs("ShowLine3"));
            }
        }

        public bool ShowLine4
        {
            get
            {
                return Line4.Visibility == Visibility.Visible;
            }
            set
            {
                if (value == false)
                    Line4.Visibility = Visibility.Collapsed;
                else
                    Line4.Visibility = Visibility.Visible;
                OnPropertyChanged(new PropertyChangedEventArgs("ShowLine4"));
            }
        }

        #endregion

        /// <summary>
        /// Shared by Loaded, the tick handler and Unloaded; its interval and enabled state are
        /// exposed through TimerInterval and TimerRun.
        /// </summary>
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();

        /// <summary>
        /// Each source pairs with the LineGraph below it, and all four are appended, trimmed and
        /// cleared together so their counts stay equal.
        /// </summary>
        public ObservableDataSource<Point> source_values1 = new ObservableDataSource<Point>();
        public LineGraph Line1;
        public ObservableDataSource<Point> source_values2 = new ObservableDataSource<Point>();
        public LineGraph Line2;
        public ObservableDataSource<Point> source_values3 = new ObservableDataSource<Point>();
        public LineGraph Line3;
        public ObservableDataSource<Point> source_values4 = new ObservableDataSource<Point>();
        public LineGraph Line4;

        public S0ResetInConfigControl()
        {
            InitializeComponent();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            dispatcherTimer.Interval = System.TimeSpan.FromMilliseconds(1000);
            dispatcherTimer.Tick += new System.EventHandler(dispatcherTimer_Tick);

            // Loaded can fire again after an Unloaded; graphs from an earlier load are removed so
            // the plotter never holds duplicate series.
            if (Line1 != null)
            {
                CurrentPlotter.Children.Remove(Line1);
                CurrentPlotter.Children.Remove(Line2);
                CurrentPlotter.Children.Remove(Line3);
                CurrentPlotter.Children.Remove(Line4);
            }

            // Points are stored already as (x, y), so the mapping passes them through unchanged.
            source_values1.SetXYMapping(p => p);
            Line1 = new LineGraph(source_values1);
            Line1.Stroke = new SolidColorBrush(Colors.DarkRed);
            Line1.StrokeThickness = 1;
            Line1.LinePen.DashCap = PenLineCap.Flat;

            source_values2.SetXYMapping(p => p);
            Line2 = new LineGraph(source_values2);
            Line2.Stroke = new SolidColorBrush(Colors.DarkGreen);
            Line2.StrokeThickness = 1;
            Line2.LinePen.DashCap = PenLineCap.Flat;

            source_values3.SetXYMapping(p => p);
            Line3 = new LineGraph(source_values3);
            Line3.Stroke = new SolidColorBrush(Colors.DarkMagenta);
            Line3.StrokeThickness = 1;
            Line3.LinePen.DashCap = PenLineCap.Flat;

            source_values4.SetXYMapping(p => p);
            Line4 = new LineGraph(source_values4);
            Line4.Stroke = new SolidColorBrush(Colors.DarkBlue);
            Line4.StrokeThickness = 1;
            Line4.LinePen.DashCap = PenLineCap.Flat;

            CurrentPlotter.Children.Add(Line1);
            CurrentPlotter.Children.Add(Line2);
            CurrentPlotter.Children.Add(Line3);
            CurrentPlotter.Children.Add(Line4);

            // Lets the settings panel and the checkboxes bind to TimerInterval, TimerRun and
            // ShowLineN on this control rather than on the block.
            DiagramSettingsSP.DataContext = this;
            ShowLine1CB.DataContext = this;
            ShowLine2CB.DataContext = this;
            ShowLine3CB.DataContext = this;
            ShowLine4CB.DataContext = this;

            // Only the options border gets the block itself as its DataContext.
            if (this.DataContext is pmBlock_S0_Reset_In myPxIn)
            {
                OptionsBorder.DataContext = myPxIn;

                // A channel value of 255 hides its line; any other value shows it.
                ShowLine1 = !(myPxIn.s0ch1 == 255);
                ShowLine2 = !(myPxIn.s0ch2 == 255);
                ShowLine3 = !(myPxIn.s0ch3 == 255);
                ShowLine4 = !(myPxIn.s0ch4 == 255);
            }

            TimerRun = true;
        }
        /// <summary>
        /// Stopping before the update and restarting after it measures the interval from the end of
        /// each update, so a slow read never makes ticks pile up.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, System.EventArgs e)
        {
            dispatcherTimer.Stop();
            UpdateValues();
            dispatcherTimer.Start();
        }
        private void UpdateValueBtn_Click(object sender, RoutedEventArgs e)
        {
            UpdateValues();
        }
        private void UpdateValues()
        {
            // Without a pmBlock_S0_Reset_In as DataContext nothing is read or plotted.
            if (!(this.DataContext is pmBlock_S0_Reset_In myPxIn))
                return;

            try
            {
                // Refreshes the block so the akt_Wert_Kanal values read below are current.
                myPxIn.UpdateValues();
                var val = myPxIn.Wert;

                // The x value is the current time converted by the date axis, so points line up on
                // the plotter's time scale.
                source_values1.Collection.Add(new Point(dateAxis2.ConvertToDouble(System.DateTime.Now), myPxIn.akt_Wert_Kanal1));
                source_values2.Collection.Add(new Point(dateAxis2.ConvertToDouble(System.DateTime.Now), myPxIn.akt_Wert_Kanal2));
                source_values3.Collection.Add(new Point(dateAxis2.ConvertToDouble(System.DateTime.Now), myPxIn.akt_Wert_Kanal3));
                source_values4.Collection.Add(new Point(dateAxis2.ConvertToDouble(System.DateTime.Now), myPxIn.akt_Wert_Kanal4));

                // little extra measures against overflow
                if (source_values1.Collection.Count > 5000)
                {
                    source_values1.Collection.RemoveAt(0);
                    source_values2.Collection.RemoveAt(0);
                    source_values3.Collection.RemoveAt(0);
                    source_values4.Collection.RemoveAt(0);
                }
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Clears all four series together so they stay the same length; the timer keeps running
        /// and new points start at the current time.
        /// </summary>
        private void ClearDiagramBtn_Click(object sender, RoutedEventArgs e)
        {
            source_values1.Collection.Clear();
            source_values2.Collection.Clear();
            source_values3.Collection.Clear();
            source_values4.Collection.Clear();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            dispatcherTimer.Stop();
            // Removing a newly created delegate still detaches the handler, because delegates
            // compare equal when their target and method match; this keeps a later Loaded from
            // adding a second handler.
            dispatcherTimer.Tick -= new System.EventHandler(dispatcherTimer_Tick);
        }
    }
}
