/*
 * Plots one live value of a system block against time. On load with a pmBlock DataContext, it
 * binds the option panels, creates a single blue line in CurrentPlotter and starts a one-second
 * timer; each tick refreshes the model and appends a point. Only pmBlock_Systemfunktion blocks
 * supply the value, the series is capped at 5000 points, and Unloaded detaches the timer.
 */
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace braroVio.iopropertycontrol
{
    /// <summary>
    /// Interaktionslogik für SystemInfoControl.xaml
    /// </summary>
    public partial class SystemInfoControl : UserControl
    {
        public LineGraph Line;
        public ObservableDataSource<Point> source_values = new ObservableDataSource<Point>();

        System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();

        private double readval = 0;

        /// <summary>
        /// Poll period in milliseconds with a floor of 10 ms, so any value at or below 10 becomes
        /// 10; UserControl_Loaded resets it to 1000.
        /// </summary>
        public double TimerInterval
        {
            get { return dispatcherTimer.Interval.TotalMilliseconds; }
            set
            {
                if (value > 10)
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(value);
                else
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(10);
            }
        }
        public SystemInfoControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this)) return;
            umsr_port.pmBlock vModel = (this.DataContext as umsr_port.pmBlock);

            // These run before the null check, so a DataContext that is not a pmBlock leaves both
            // panels with a null DataContext.
            this.OptionsBorder.DataContext = vModel;
            this.DataSp.DataContext = vModel;

            if (vModel != null)
            {
                dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
                dispatcherTimer.Tick += dispatcherTimer_Tick;
                dispatcherTimer.Start();

                // Removes the graph from an earlier load so a reload does not draw the series
                // twice; source_values itself is kept.
                if (Line != null)
                    CurrentPlotter.Children.Remove(Line);

                source_values.SetXYMapping(p => { return p; });
                Line = new LineGraph(source_values);
                Line.Stroke = new SolidColorBrush(Colors.Blue);
                Line.StrokeThickness = 1;
                Line.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter.Children.Add(Line);

                DiagramSettingsSP.DataContext = this;
            }
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            var vModel = (this.DataContext as umsr_port.pmBlock);
            if (vModel == null) return;
            try
            {
                vModel.UpdateValues();

                // For other block types readval keeps its last value, 0 at first, and a point is
                // still appended each tick.
                if (vModel is umsr_port.pmBlock_Systemfunktion)
                {
                    readval = ((vModel as umsr_port.pmBlock_Systemfunktion).Wert);
                }

                source_values.Collection.Add(new Point(dateAxis2.ConvertToDouble(DateTime.Now), (double)readval));
                // A loop, so the series is trimmed back to 5000 even if it grew past that: 5003
                // points lose the oldest 3.
                while (this.source_values.Collection.Count > 5000)
                    this.source_values.Collection.RemoveAt(0);
            }
            catch (Exception)
            {
            }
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
            // Pairs with the subscription in UserControl_Loaded; stored points are kept for a
            // later load.
            dispatcherTimer.Stop();
            dispatcherTimer.Tick -= dispatcherTimer_Tick;
        }
    }
}
