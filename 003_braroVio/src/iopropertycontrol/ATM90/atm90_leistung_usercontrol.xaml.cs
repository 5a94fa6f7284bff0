/*
 * Takes power samples from the pmBlock_ATM90_In object in the control's DataContext and plots them
 * as rolling time series in two charts, CurrentPlotter and CurrentPlotter1, each with four
 * LineGraphs fed by its own ObservableDataSource. DoMeasure takes a sample and is called by the
 * DispatcherTimer, the measure button and both chart combo boxes. The timer's Tick handler is
 * attached only while a watched TextBlock is visible. Each valid sample is one pdataentry object
 * appended to all eight sources; the series differ only in their Y mapping, which each combo box
 * switches among six value groups. Each chart keeps at most AnzahlDatenpunkte points, dropping the
 * oldest, and each sample is also written into twelve pdataentryminmax readouts created in
 * UserControl_Loaded, which DoMeasure relies on.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Common;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.ViewportRestrictions;

using umsr_port;

namespace braroVio.iopropertycontrol.ATM90
{
    /// <summary>
    /// Interaktionslogik für ATM90_Leistung_UserControl.xaml
    /// </summary>
    public partial class ATM90_Leistung_UserControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Drives periodic sampling; its Interval is read and written through TimerInterval and its
        /// IsEnabled through TimerRun, and it has no Tick handler until TextBlock_IsVisibleChanged
        /// attaches one.
        /// </summary>
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();

        /// <summary>
        /// Graphs of the first chart (CurrentPlotter), created once in UserControl_Loaded; each
        /// draws the matching source_values_*1 source.
        /// </summary>
        public LineGraph LineT1;
        public LineGraph LineA1;
        public LineGraph LineB1;
        public LineGraph LineC1;

        /// <summary>
        /// Graphs of the second chart (CurrentPlotter1), built the same way from the
        /// source_values_*2 sources.
        /// </summary>
        public LineGraph LineT2;
        public LineGraph LineA2;
        public LineGraph LineB2;
        public LineGraph LineC2;

        /// <summary>
        /// Upper limit on points kept per source; the AnzahlDatenpunkte setter keeps it within 100
        /// to 4000, while this initial 2000 is assigned directly.
        /// </summary>
        private int _anzahlDatenpunkte = 2000;
        /// <summary>
        /// Last sample that passed the DataValid check, exposed as CPDE; stays null until the first
        /// valid sample.
        /// </summary>
        private pdataentry cpde;


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged so WPF bindings refresh; does nothing when no handler is
        /// attached.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, e);
        }

        /// <summary>
        /// Readouts created in UserControl_Loaded as min/max pairs, the first of each pair built
        /// with false and the second with true plus a unit string; DoMeasure writes every valid
        /// sample into both members of a pair, and MessenResetBtn_Click resets all of them.
        /// </summary>
        public pdataentryminmax PmeanTmin { get; set; }
        public pdataentryminmax PmeanTmax { get; set; }
        public pdataentryminmax QmeanTmin { get; set; }
        public pdataentryminmax QmeanTmax { get; set; }
        public pdataentryminmax SmeanTmin { get; set; }
        public pdataentryminmax SmeanTmax { get; set; }
        public pdataentryminmax PFmeanTmin { get; set; }
        public pdataentryminmax PFmeanTmax { get; set; }
        public pdataentryminmax PmeanTFmin { get; set; }
        public pdataentryminmax PmeanTFmax { get; set; }
        public pdataentryminmax PmeanTHmin { get; set; }
        public pdataentryminmax PmeanTHmax { get; set; }

        /// <summary>
        /// Sources of the first chart. The same pdataentry objects are added to and removed from
        /// all four together, so they always hold equal counts in the same order; the trimming code
        /// relies on this by checking only source_values_T1.
        /// </summary>
        public ObservableDataSource<pdataentry> source_values_T1 = new ObservableDataSource<pdataentry>();
        public ObservableDataSource<pdataentry> source_values_A1 = new ObservableDataSource<pdataentry>();
        public ObservableDataSource<pdataentry> source_values_B1 = new ObservableDataSource<pdataentry>();
        public ObservableDataSource<pdataentry> source_values_C1 = new ObservableDataSource<pdataentry>();

        /// <summary>
        /// Sources of the second chart, kept in lockstep the same way and checked through
        /// source_values_T2.
        /// </summary>
        public ObservableDataSource<pdataentry> source_values_T2 = new ObservableDataSource<pdataentry>();
        public ObservableDataSource<pdataentry> source_values_A2 = new ObservableDataSource<pdataentry>();
        public ObservableDataSource<pdataentry> source_values_B2 = new ObservableDataSource<pdataentry>();
        public ObservableDataSource<pdataentry> source_values_C2 = new ObservableDataSource<pdataentry>();

        /// <summary>
        /// Sampling period in milliseconds with a floor of 300: setting 1000 stores 1000, while
        /// setting 200 or 300 stores 300.
        /// </summary>
        public double TimerInterval
        {
            get 
            {
               return dispatcherTimer.Interval.TotalMilliseconds;               
            }

            set
            {
                if (value > 300)
                {
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(value);
                }
                else
                {
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(300);
                }
                // MeasureTimeSpan is derived from the interval, so its change is announced as
                // well.
                OnPropertyChanged(new PropertyChangedEventArgs("TimerInterval"));
                OnPropertyChanged(new PropertyChangedEventArgs("MeasureTimeSpan"));
            }
        }

        /// <summary>
        /// Points kept per source, clamped to 100..4000; setting 50 stores 100 and setting 5000
        /// stores 4000.
        /// </summary>
        public int AnzahlDatenpunkte
        {
            get
            {
                return _anzahlDatenpunkte;
            }

            set
            {
                _anzahlDatenpunkte = value;
                if (_anzahlDatenpunkte < 100)
                    _anzahlDatenpunkte = 100;
                if (_anzahlDatenpunkte > 4000)
                    _anzahlDatenpunkte = 4000;

                // DoMeasure removes at most one point per sample, so when the limit shrinks this
                // loop removes the oldest points from the front until the count fits, taking the
                // same entry from all four sources so they stay aligned.
                while (source_values_T1.Collection.Count > _anzahlDatenpunkte)
                {
                    source_values_T1.Collection.RemoveAt(0);
                    source_values_A1.Collection.RemoveAt(0);
                    source_values_B1.Collection.RemoveAt(0);
                    source_values_C1.Collection.RemoveAt(0);
                }

                // The second chart is trimmed separately, guided by its own T2 source count.
                while (source_values_T2.Collection.Count > _anzahlDatenpunkte)
                {
                    source_values_T2.Collection.RemoveAt(0);
                    source_values_A2.Collection.RemoveAt(0);
                    source_values_B2.Collection.RemoveAt(0);
                    source_values_C2.Collection.RemoveAt(0);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("AnzahlDatenpunkte"));
                OnPropertyChanged(new PropertyChangedEventArgs("MeasureTimeSpan"));
            }
        }

        /// <summary>
        /// Time span the full buffer covers, as TimeSpan text: with the 1000 ms interval and 2000
        /// points it is 2,000,000 ms, shown as "00:33:20".
        /// </summary>
        public string MeasureTimeSpan
        {
            get
            {
                return TimeSpan.FromMilliseconds(TimerInterval * AnzahlDatenpunkte).ToString();
            }
        }

        /// <summary>
        /// Starts or stops the timer through IsEnabled; ticks only reach DoMeasure while
        /// TextBlock_IsVisibleChanged has attached the handler.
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

        public ATM90_Leistung_UserControl()
        {
            InitializeComponent();           
        }
        
        /// <summary>
        /// Creates and binds the readouts, sets the default interval and builds the eight graphs.
        /// The null checks keep graphs from being added to the plotters a second time if Loaded
        /// fires again, while the readouts and their DataContexts are replaced on every call.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            PmeanTmin = new pdataentryminmax(false,"W");
            PmeanTmax = new pdataentryminmax(true, "W");
            QmeanTmin = new pdataentryminmax(false, "W");
            QmeanTmax = new pdataentryminmax(true, "W");
            SmeanTmin = new pdataentryminmax(false, "W");
            SmeanTmax = new pdataentryminmax(true, "W");
            // The PF pair gets an empty unit string; the other pairs use "W".
            PFmeanTmin = new pdataentryminmax(false, "");
            PFmeanTmax = new pdataentryminmax(true, "");
            PmeanTFmin = new pdataentryminmax(false, "W");
            PmeanTFmax = new pdataentryminmax(true, "W");
            PmeanTHmin = new pdataentryminmax(false, "W");
            PmeanTHmax = new pdataentryminmax(true, "W");

            PmeanTmaxTB.DataContext = PmeanTmax;
            PmeanTminTB.DataContext = PmeanTmin;
            QmeanTmaxTB.DataContext = QmeanTmax;
            QmeanTminTB.DataContext = QmeanTmin;
            SmeanTmaxTB.DataContext = SmeanTmax;
            SmeanTminTB.DataContext = SmeanTmin;
            PFmeanTmaxTB.DataContext = PFmeanTmax;
            PFmeanTminTB.DataContext = PFmeanTmin;
            PmeanTFmaxTB.DataContext = PmeanTFmax;
            PmeanTFminTB.DataContext = PmeanTFmin;
            PmeanTHmaxTB.DataContext = PmeanTHmax;
            PmeanTHminTB.DataContext = PmeanTHmin;

            // Assigning the property rather than the timer applies the 300 ms floor and raises
            // change events for TimerInterval and MeasureTimeSpan.
            TimerInterval = 1000;
            // Both panels get this control as DataContext, so bindings inside them resolve against
            // this control's own properties.
            TimerSP.DataContext = this;
            ValuesExpander.DataContext = this;

            if (LineT1 == null)
            {
                // X is the sample's dt converted through dateAxis2; the first chart starts with
                // PmeanT, PmeanA, PmeanB and PmeanC, the same mapping as case 0 of
                // Diagram1CB_SelectionChanged.
                source_values_T1.SetXMapping(p => dateAxis2.ConvertToDouble(p.dt));
                source_values_T1.SetYMapping(p => p.PmeanT);
                LineT1 = new LineGraph(source_values_T1);
                LineT1.Stroke = new SolidColorBrush(Colors.DarkBlue);
                LineT1.StrokeThickness = 1;
                LineT1.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter.Children.Add(LineT1);
            }

            if (LineA1 == null)
            {
                source_values_A1.SetXMapping(p => dateAxis2.ConvertToDouble(p.dt));
                source_values_A1.SetYMapping(p => p.PmeanA);
                LineA1 = new LineGraph(source_values_A1);
                LineA1.Stroke = new SolidColorBrush(Colors.Brown);
                LineA1.StrokeThickness = 1;
                LineA1.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter.Children.Add(LineA1);
            }

            if (LineB1 == null)
            {
                source_values_B1.SetXMapping(p => dateAxis2.ConvertToDouble(p.dt));
                source_values_B1.SetYMapping(p => p.PmeanB);
                LineB1 = new LineGraph(source_values_B1);
                LineB1.Stroke = new SolidColorBrush(Colors.Black);
                LineB1.StrokeThickness = 1;
                LineB1.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter.Children.Add(LineB1);
            }

            if (LineC1 == null)
            {
                source_values_C1.SetXMapping(p => dateAxis2.ConvertToDouble(p.dt));
                source_values_C1.SetYMapping(p => p.PmeanC);
                LineC1 = new LineGraph(source_values_C1);
                LineC1.Stroke = new SolidColorBrush(Colors.DimGray);
                LineC1.StrokeThickness = 1;
                LineC1.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter.Children.Add(LineC1);
            }


            // The second chart is set up like the first but starts with the Q fields, the same
            // mapping as case 1 of Diagram2CB_SelectionChanged; its X also goes through dateAxis2.
            if (LineT2 == null)
            {
                source_values_T2.SetXMapping(p => dateAxis2.ConvertToDouble(p.dt));
                source_values_T2.SetYMapping(p => p.QmeanT);
                LineT2 = new LineGraph(source_values_T2);
                LineT2.Stroke = new SolidColorBrush(Colors.DarkBlue);
                LineT2.StrokeThickness = 1;
                LineT2.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter1.Children.Add(LineT2);
            }

            if (LineA2 == null)
            {
                source_values_A2.SetXMapping(p => dateAxis2.ConvertToDouble(p.dt));
                source_values_A2.SetYMapping(p => p.QmeanA);
                LineA2 = new LineGraph(source_values_A2);
                LineA2.Stroke = new SolidColorBrush(Colors.Brown);
                LineA2.StrokeThickness = 1;
                LineA2.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter1.Children.Add(LineA2);
            }

            if (LineB2 == null)
            {
                source_values_B2.SetXMapping(p => dateAxis2.ConvertToDouble(p.dt));
                source_values_B2.SetYMapping(p => p.QmeanB);
                LineB2 = new LineGraph(source_values_B2);
                LineB2.Stroke = new SolidColorBrush(Colors.Black);
                LineB2.StrokeThickness = 1;
                LineB2.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter1.Children.Add(LineB2);
            }

            if (LineC2 == null)
            {
                source_values_C2.SetXMapping(p => dateAxis2.ConvertToDouble(p.dt));
                source_values_C2.SetYMapping(p => p.QmeanC);
                LineC2 = new LineGraph(source_values_C2);
                LineC2.Stroke = new SolidColorBrush(Colors.DimGray);
                LineC2.StrokeThickness = 1;
                LineC2.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter1.Children.Add(LineC2);
            }


        }
      
        /// <summary>
        /// Takes one sample per timer tick; runs only while this handler is attached.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            DoMeasure();
        }

        /// <summary>
        /// Takes one sample on demand, whether or not the timer is running.
        /// </summary>
        private void MessenBtn_Click(object sender, RoutedEventArgs e)
        {
            DoMeasure();
        }

        public pdataentry CPDE
        {
            get
            {
                return cpde;
            }
        }

        /// <summary>
        /// Reads one sample from the input block and passes it to the readouts and both charts. If
        /// the DataContext is not a pmBlock_ATM90_In (or is null), the cast yields null and nothing
        /// happens.
        /// </summary>
        private void DoMeasure()
        {
            pmBlock_ATM90_In pm_In = this.DataContext as pmBlock_ATM90_In;
            if (pm_In != null)
            {
                pdataentry pm = new pdataentry();
                // InitPower fills the entry from the input block; its DataValid flag decides
                // whether the sample is used.
                pm.InitPower(pm_In);

                // An invalid reading is logged and dropped, leaving CPDE, the readouts and both
                // charts as they were.
                if (!pm.DataValid)
                {
                    umsr_port.Logging.LogErr("Atm90 Read Power-Data Error");
                    return;
                }
                cpde = pm;

                // Announces the new CPDE so bindings to it pick up the latest sample.
                OnPropertyChanged(new PropertyChangedEventArgs("CPDE"));

                // Both members of each pair get the same value; only PmeanT, QmeanT, SmeanT,
                // PFmeanT, PmeanTF and PmeanTH go to the readouts, none of the A, B or C fields.
                PmeanTmin.Value = pm.PmeanT;
                PmeanTmax.Value = pm.PmeanT;
                QmeanTmin.Value = pm.QmeanT;
                QmeanTmax.Value = pm.QmeanT;
                SmeanTmin.Value = pm.SmeanT;
                SmeanTmax.Value = pm.SmeanT;
                PFmeanTmin.Value = pm.PFmeanT;
                PFmeanTmax.Value = pm.PFmeanT;
                PmeanTFmin.Value = pm.PmeanTF;
                PmeanTFmax.Value = pm.PmeanTF;
                PmeanTHmin.Value = pm.PmeanTH;
                PmeanTHmax.Value = pm.PmeanTH;
                
                // The same object goes into all eight sources; which field each graph plots is
                // decided only by its source's Y mapping.
                source_values_T1.Collection.Add(pm);
                source_values_A1.Collection.Add(pm);
                source_values_B1.Collection.Add(pm);
                source_values_C1.Collection.Add(pm);

                source_values_T2.Collection.Add(pm);
                source_values_A2.Collection.Add(pm);
                source_values_B2.Collection.Add(pm);
                source_values_C2.Collection.Add(pm);

                // Exactly one point is added per call, so removing one oldest point holds the
                // count at the limit once full: with a limit of 100, the 101st sample drops the
                // first. Larger excess after a limit change is removed by the AnzahlDatenpunkte
                // setter.
                if (source_values_T1.Collection.Count > _anzahlDatenpunkte) 
                {
                    source_values_T1.Collection.RemoveAt(0);
                    source_values_A1.Collection.RemoveAt(0);
                    source_values_B1.Collection.RemoveAt(0);
                    source_values_C1.Collection.RemoveAt(0);
                }

                if (source_values_T2.Collection.Count > _anzahlDatenpunkte)
                {
                    source_values_T2.Collection.RemoveAt(0);
                    source_values_A2.Collection.RemoveAt(0);
                    source_values_B2.Collection.RemoveAt(0);
                    source_values_C2.Collection.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Switches the Y mapping of all four first-chart sources by list position: 0 the P fields,
        /// 1 Q, 2 S, 3 PF, 4 the fields ending in F, 5 those ending in H. The stored entries and
        /// their X mapping are unchanged, so the same entries now supply the newly chosen field.
        /// </summary>
        private void Diagram1CB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch(Diagram1CB.SelectedIndex)
            {
                case 0:
                    source_values_T1.SetYMapping( p => p.PmeanT);
                    source_values_A1.SetYMapping(p => p.PmeanA);
                    source_values_B1.SetYMapping(p => p.PmeanB);
                    source_values_C1.SetYMapping(p => p.PmeanC);
                    break;
                case 1:
                    source_values_T1.SetYMapping( p => p.QmeanT);
                    source_values_A1.SetYMapping(p => p.QmeanA);
                    source_values_B1.SetYMapping(p => p.QmeanB);
                    source_values_C1.SetYMapping(p => p.QmeanC);
                    break;
                case 2:
                    source_values_T1.SetYMapping( p => p.SmeanT);
                    source_values_A1.SetYMapping(p => p.SmeanA);
                    source_values_B1.SetYMapping(p => p.SmeanB);
                    source_values_C1.SetYMapping(p => p.SmeanC);
                    break;
                case 3:
                    source_values_T1.SetYMapping( p => p.PFmeanT);
                    source_values_A1.SetYMapping(p => p.PFmeanA);
                    source_values_B1.SetYMapping(p => p.PFmeanB);
                    source_values_C1.SetYMapping(p => p.PFmeanC);
                    break;
                case 4:
                    source_values_T1.SetYMapping( p => p.PmeanTF);
                    source_values_A1.SetYMapping(p => p.PmeanAF);
                    source_values_B1.SetYMapping(p => p.PmeanBF);
                    source_values_C1.SetYMapping(p => p.PmeanCF);
                    break;
                case 5:
                    source_values_T1.SetYMapping( p => p.PmeanTH);
                    source_values_A1.SetYMapping(p => p.PmeanAH);
                    source_values_B1.SetYMapping(p => p.PmeanBH);
                    source_values_C1.SetYMapping(p => p.PmeanCH);
                    break;
                // Any other index, such as -1 with nothing selected, leaves the mapping as it is
                // and takes no sample.
                default:
                    return;
            }
            // After a switch one sample is taken at once, which adds a point to all eight sources
            // of both charts.
            DoMeasure();
        }

        /// <summary>
        /// Ties sampling to visibility: when the TextBlock becomes hidden the timer stops and the
        /// Tick handler is detached; when it becomes visible the handler is attached before the
        /// timer is enabled, so the first tick already reaches DoMeasure.
        /// </summary>
        private void TextBlock_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!((bool)e.NewValue))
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

        /// <summary>
        /// Same scheme as Diagram1CB_SelectionChanged, applied to the second chart's four sources.
        /// </summary>
        private void Diagram2CB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (Diagram2CB.SelectedIndex)
            {
                case 0:
                    source_values_T2.SetYMapping(p => p.PmeanT);
                    source_values_A2.SetYMapping(p => p.PmeanA);
                    source_values_B2.SetYMapping(p => p.PmeanB);
                    source_values_C2.SetYMapping(p => p.PmeanC);
                    break;
                case 1:
                    source_values_T2.SetYMapping(p => p.QmeanT);
                    source_values_A2.SetYMapping(p => p.QmeanA);
                    source_values_B2.SetYMapping(p => p.QmeanB);
                    source_values_C2.SetYMapping(p => p.QmeanC);
                    break;
                case 2:
                    source_values_T2.SetYMapping(p => p.SmeanT);
                    source_values_A2.SetYMapping(p => p.SmeanA);
                    source_values_B2.SetYMapping(p => p.SmeanB);
                    source_values_C2.SetYMapping(p => p.SmeanC);
                    break;
                case 3:
                    source_values_T2.SetYMapping(p => p.PFmeanT);
                    source_values_A2.SetYMapping(p => p.PFmeanA);
                    source_values_B2.SetYMapping(p => p.PFmeanB);
                    source_values_C2.SetYMapping(p => p.PFmeanC);
                    break;
                case 4:
                    source_values_T2.SetYMapping(p => p.PmeanTF);
                    source_values_A2.SetYMapping(p => p.PmeanAF);
                    source_values_B2.SetYMapping(p => p.PmeanBF);
                    source_values_C2.SetYMapping(p => p.PmeanCF);
                    break;
                case 5:
                    source_values_T2.SetYMapping(p => p.PmeanTH);
                    source_values_A2.SetYMapping(p => p.PmeanAH);
                    source_values_B2.SetYMapping(p => p.PmeanBH);
                    source_values_C2.SetYMapping(p => p.PmeanCH);
                    break;
                default:
                    return;
            }
            // As with the first chart, the immediate sample also adds a point to the other chart's
            // sources.
            DoMeasure();
        }

        /// <summary>
        /// Empties all eight sources and resets all twelve readouts; CPDE keeps the last sample and
        /// the timer state is left unchanged, so sampling continues into empty charts.
        /// </summary>
        private void MessenResetBtn_Click(object sender, RoutedEventArgs e)
        {
            source_values_T1.Collection.Clear();
            source_values_A1.Collection.Clear();
            source_values_B1.Collection.Clear();
            source_values_C1.Collection.Clear();
            source_values_T2.Collection.Clear();
            source_values_A2.Collection.Clear();
            source_values_B2.Collection.Clear();
            source_values_C2.Collection.Clear();
            PmeanTmin.Reset();
            PmeanTmax.Reset();
            QmeanTmin.Reset();
            QmeanTmax.Reset();
            SmeanTmin.Reset();
            SmeanTmax.Reset();
            PFmeanTmin.Reset();
            PFmeanTmax.Reset();
            PmeanTFmin.Reset();
            PmeanTFmax.Reset();
            PmeanTHmin.Reset();
            PmeanTHmax.Reset();
        }
    }
}
