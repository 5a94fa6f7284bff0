/*
 * Polls a pmBlock_ATM90_In set as the control's DataContext, turns each reading into an ndataentry
 * sample, and shows it in a pointer view, in 25 min/max trackers and in two time charts of three
 * lines each. A DispatcherTimer drives DoMeasure while a watched element is visible, and the
 * measure button and both chart selectors also call it directly. UserControl_Loaded has to run
 * first: it creates the trackers, sets the timer interval, builds the six lines and clears all
 * data. Every valid sample is appended to all six chart sources together, and the oldest is
 * dropped once a source exceeds AnzahlDatenpunkte, so the sources stay the same length. The export
 * writes the samples held for the second chart to a semicolon-separated text file.
 */
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using umsr_port;

namespace braroVio.iopropertycontrol.ATM90
{
    /// <summary>
    /// Interaction logic for ATM90_Netz_UserControl.xaml
    /// </summary>
    public partial class ATM90_Netz_UserControl : UserControl, INotifyPropertyChanged
    {
        
        #region INotifyPropertyChanged implementation
        /// <summary>
        /// Raised for TimerInterval, AnzahlDatenpunkte, MeasureTimeSpan, TimerRun and CPDE so that
        /// bindings to them refresh; the min/max tracker properties are plain auto-properties and
        /// raise nothing.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null check is needed because the event is null while no binding or other listener
        /// has subscribed.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// One min/max tracker per measured quantity, each given a resource label and a unit in
        /// UserControl_Loaded. All 25 are null until Loaded runs, so calling ResetValues, or
        /// DoMeasure with a valid sample, before then would dereference null. DoMeasure feeds each
        /// one the matching ndataentry field, ResetValues resets them, and the mouse-enter handlers
        /// hand one to PmeanTmaxTB.
        /// </summary>
        public dataentryminmax UrmsABex { get; set; }
        public dataentryminmax UrmsBCex { get; set; }
        public dataentryminmax UrmsCAex { get; set; }
        public dataentryminmax UrmsAex { get; set; }
        public dataentryminmax UrmsBex { get; set; }
        public dataentryminmax UrmsCex { get; set; }
        public dataentryminmax IrmsAex { get; set; }
        public dataentryminmax IrmsBex { get; set; }
        public dataentryminmax IrmsCex { get; set; }
        public dataentryminmax IrmsNex { get; set; }
        public dataentryminmax IrmsNCex { get; set; }
        public dataentryminmax THDNUAex { get; set; }
        public dataentryminmax THDNUBex { get; set; }
        public dataentryminmax THDNUCex { get; set; }
        public dataentryminmax THDNIAex { get; set; }
        public dataentryminmax THDNIBex { get; set; }
        public dataentryminmax THDNICex { get; set; }
        public dataentryminmax Freqex { get; set; }
        public dataentryminmax PAngleAex { get; set; }
        public dataentryminmax PAngleBex { get; set; }
        public dataentryminmax PAngleCex { get; set; }
        public dataentryminmax Tempex { get; set; }
        public dataentryminmax UAngleAex { get; set; }
        public dataentryminmax UAngleBex { get; set; }
        public dataentryminmax UAngleCex { get; set; }

        /// <summary>
        /// Ticks on the dispatcher (UI) thread, so DoMeasure can change the chart collections and
        /// raise property changes without marshaling. In this class its Tick handler is attached
        /// and detached only in TextBlock_IsVisibleChanged.
        /// </summary>
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();

        /// <summary>
        /// Zeitdifferenz zwischen Messungen in ms
        /// </summary>
        public double TimerInterval
        {
            // Reads back the clamped value, so after setting 20 this returns 50.
            get { return dispatcherTimer.Interval.TotalMilliseconds; }
            set
            {
                // Lower bound of 50 ms: any value up to and including 50, including zero and
                // negatives, becomes 50 ms. For example, 30 → 50 and 51 → 51.
                if (value > 50d)
                {
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(value);
                }
                else
                {
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(50);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("TimerInterval"));
                // MeasureTimeSpan is derived from the interval, so it is announced as well.
                OnPropertyChanged(new PropertyChangedEventArgs("MeasureTimeSpan"));
            }
        }

        /// <summary>
        /// Maximum number of samples kept per chart source; it starts at 2000 and is the limit
        /// DoMeasure trims against.
        /// </summary>
        private int _anzahlDatenpunkte = 2000;
        /// <summary>
        /// Anzahl Datenpunkte im Chart
        /// </summary>
        public int AnzahlDatenpunkte
        {
            get { return _anzahlDatenpunkte; }
            set
            {
                _anzahlDatenpunkte = value;
                // Clamped to 100..4000 after being stored. For example, 50 → 100, 5000 → 4000, and
                // 2500 stays 2500.
                if (_anzahlDatenpunkte < 100)
                {
                    _anzahlDatenpunkte = 100;
                }
                if (_anzahlDatenpunkte > 4000)
                {
                    _anzahlDatenpunkte = 4000;
                }

                // Lowering the limit trims the oldest samples at once instead of waiting for new
                // ones. Only the A source's count is tested; B and C are trimmed alongside because
                // every add and removal touches the three in lockstep, so their counts match.
                // Example: with 2000 samples stored and the limit set to 1500, 500 entries are
                // removed from the front of each source.
                while (source_values_A1.Collection.Count > _anzahlDatenpunkte)
                { 
                    source_values_A1.Collection.RemoveAt(0);
                    source_values_B1.Collection.RemoveAt(0);
                    source_values_C1.Collection.RemoveAt(0);
                }
                // The second plotter's sources are trimmed the same way, tested on their own A
                // source.
                while (source_values_A2.Collection.Count > _anzahlDatenpunkte)
                {
                    source_values_A2.Collection.RemoveAt(0);
                    source_values_B2.Collection.RemoveAt(0);
                    source_values_C2.Collection.RemoveAt(0);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("AnzahlDatenpunkte"));
                // The total span is interval × count, so it changes with the count too.
                OnPropertyChanged(new PropertyChangedEventArgs("MeasureTimeSpan"));
            }
        }

        /// <summary>
        /// Gesamtmesszeit
        /// </summary>
        public string MeasureTimeSpan
        {
            // The product of interval and sample limit, formatted as a TimeSpan string. For
            // example, 1000 ms × 2000 points = 2,000,000 ms, shown as 00:33:20. It is computed on
            // each read and has no setter; the two setters that affect it announce its changes.
            get { return (TimeSpan.FromMilliseconds(TimerInterval * AnzahlDatenpunkte).ToString()); }
        }

        /// <summary>
        /// Bereich, Chart, Markers löschen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MessenResetBtn_Click(object sender, RoutedEventArgs e)
        {
            // Clears the chart data and the trackers; a running timer keeps running.
            ResetValues();
        }


        /// <summary>
        /// Timer ein- oder ausschalten
        /// </summary>
        public bool TimerRun
        {
            // True while the timer is running; writing IsEnabled starts or stops it. The setter
            // notifies even when the value does not change.
            get { return (dispatcherTimer.IsEnabled); }
            set
            {
                dispatcherTimer.IsEnabled = value;
                OnPropertyChanged(new PropertyChangedEventArgs("TimerRun"));
            }
        }

        /// <summary>
        /// Chart data for the first plotter (A1, B1, C1) and the second (A2, B2, C2). All six
        /// receive the same ndataentry object for each measurement, and each source picks a
        /// different field through its Y mapping. The export reads the A2 collection.
        /// </summary>
        public ObservableDataSource<ndataentry> source_values_A1 = new ObservableDataSource<ndataentry>();
        public ObservableDataSource<ndataentry> source_values_B1 = new ObservableDataSource<ndataentry>();
        public ObservableDataSource<ndataentry> source_values_C1 = new ObservableDataSource<ndataentry>();
        public ObservableDataSource<ndataentry> source_values_A2 = new ObservableDataSource<ndataentry>();
        public ObservableDataSource<ndataentry> source_values_B2 = new ObservableDataSource<ndataentry>();
        public ObservableDataSource<ndataentry> source_values_C2 = new ObservableDataSource<ndataentry>();


        /// <summary>
        /// Created once in UserControl_Loaded; the null checks there keep a repeated Loaded from
        /// adding a second set of lines to the plotters.
        /// </summary>
        public LineGraph LineA1;
        public LineGraph LineB1;
        public LineGraph LineC1;
        public LineGraph LineA2;
        public LineGraph LineB2;
        public LineGraph LineC2;

        /// <summary>
        /// The last sample that passed the DataValid check, exposed read-only as CPDE; null until
        /// the first valid measurement.
        /// </summary>
        private ndataentry cpde;
        #endregion

        #region ATM90_Netz_UserControl
        public ATM90_Netz_UserControl()
        {
            // Only builds the XAML tree; the trackers, the timer interval and the chart lines are
            // set up later in UserControl_Loaded.
            InitializeComponent();
        }

        /// <summary>
        /// Die Minimum/Maximum-Objekte mit den Bezeichnungen aus den Ressourcen anlegen
        /// und die Linien der beiden Diagramme erzeugen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Each tracker gets a label looked up from the resources by key and a unit string.
            // FindResource throws if a key is missing, and the cast fails if the resource is not a
            // string. These objects are replaced each time Loaded runs.
            UrmsABex = new dataentryminmax((string)FindResource("Text_170413_131618"), "V");
            UrmsBCex = new dataentryminmax((string)FindResource("Text_170413_131626"), "V");
            UrmsCAex = new dataentryminmax((string)FindResource("Text_170413_131643"), "V");
            UrmsAex = new dataentryminmax((string)FindResource("Text_170413_131653"), "V");
            UrmsBex = new dataentryminmax((string)FindResource("Text_170413_131702"), "V");
            UrmsCex = new dataentryminmax((string)FindResource("Text_170413_131711"), "V");
            IrmsAex = new dataentryminmax((string)FindResource("Text_170413_131720"), "A");
            IrmsBex = new dataentryminmax((string)FindResource("Text_170413_131728"), "A");
            IrmsCex = new dataentryminmax((string)FindResource("Text_170413_131740"), "A");
            IrmsNex = new dataentryminmax((string)FindResource("Text_170413_131751"), "A");
            IrmsNCex = new dataentryminmax((string)FindResource("Text_170413_131800"), "A");
            THDNUAex = new dataentryminmax((string)FindResource("Text_170413_131812"), "%");
            THDNUBex = new dataentryminmax((string)FindResource("Text_170413_131839"), "%");
            THDNUCex = new dataentryminmax((string)FindResource("Text_170413_131851"), "%");
            THDNIAex = new dataentryminmax((string)FindResource("Text_170413_131859"), "%");
            THDNIBex = new dataentryminmax((string)FindResource("Text_170413_131906"), "%");
            THDNICex = new dataentryminmax((string)FindResource("Text_170413_131915"), "%");
            Freqex = new dataentryminmax((string)FindResource("Text_170413_131924"), "Hz");
            PAngleAex = new dataentryminmax((string)FindResource("Text_170413_131938"), "°");
            PAngleBex = new dataentryminmax((string)FindResource("Text_170413_131948"), "°");
            PAngleCex = new dataentryminmax((string)FindResource("Text_170413_131958"), "°");
            Tempex = new dataentryminmax((string)FindResource("Text_170413_132007"), "°C");
            UAngleAex = new dataentryminmax((string)FindResource("Text_170413_132026"), "°");
            UAngleBex = new dataentryminmax((string)FindResource("Text_170413_132107"), "°");
            UAngleCex = new dataentryminmax((string)FindResource("Text_170413_132117"), "°");

            // Goes through the property, so the 50 ms lower bound applies and TimerInterval and
            // MeasureTimeSpan are announced.
            TimerInterval = 1000;

            // These two panels bind to this control itself, while the control's own DataContext is
            // left as the pmBlock_ATM90_In that DoMeasure reads.
            TimerSP.DataContext = this;
            ValuesExpander.DataContext = this;

            #region Linie für Chart "U"
            // For every line on both plotters, X is the sample time converted through dateAxis2. Y
            // starts as Urms on the first plotter and Irms on the second, the same fields that
            // selector indices 0 and 1 choose.
            if (LineA1 == null)
            {
                source_values_A1.SetXMapping(p => dateAxis2.ConvertToDouble(p.dt));
                source_values_A1.SetYMapping(p => p.UrmsA);
                LineA1 = new LineGraph(source_values_A1);
                LineA1.Stroke = new SolidColorBrush(Colors.Brown);
                LineA1.StrokeThickness = 1;
                LineA1.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter.Children.Add(LineA1);
            }
            if (LineB1 == null)
            {
                source_values_B1.SetXMapping(p => dateAxis2.ConvertToDouble(p.dt));
                source_values_B1.SetYMapping(p => p.UrmsB);
                LineB1 = new LineGraph(source_values_B1);
                LineB1.Stroke = new SolidColorBrush(Colors.Black);
                LineB1.StrokeThickness = 1;
                LineB1.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter.Children.Add(LineB1);
            }
            if (LineC1 == null)
            {
                source_values_C1.SetXMapping(p => dateAxis2.ConvertToDouble(p.dt));
                source_values_C1.SetYMapping(p => p.UrmsC);
                LineC1 = new LineGraph(source_values_C1);
                LineC1.Stroke = new SolidColorBrush(Colors.DimGray);
                LineC1.StrokeThickness = 1;
                LineC1.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter.Children.Add(LineC1);
            }
            #endregion

            #region Linie für Chart "I"
            // Same setup for the second plotter, with the same colour per phase: brown for A,
            // black for B, dim gray for C.
            if (LineA2 == null)
            {
                source_values_A2.SetXMapping(p => dateAxis2.ConvertToDouble(p.dt));
                source_values_A2.SetYMapping(p => p.IrmsA);
                LineA2 = new LineGraph(source_values_A2);
                LineA2.Stroke = new SolidColorBrush(Colors.Brown);
                LineA2.StrokeThickness = 1;
                LineA2.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter1.Children.Add(LineA2);
            }
            if (LineB2 == null)
            {
                source_values_B2.SetXMapping(p => dateAxis2.ConvertToDouble(p.dt));
                source_values_B2.SetYMapping(p => p.IrmsB);
                LineB2 = new LineGraph(source_values_B2);
                LineB2.Stroke = new SolidColorBrush(Colors.Black);
                LineB2.StrokeThickness = 1;
                LineB2.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter1.Children.Add(LineB2);
            }
            if (LineC2 == null)
            {
                source_values_C2.SetXMapping(p => dateAxis2.ConvertToDouble(p.dt));
                source_values_C2.SetYMapping(p => p.IrmsC);
                LineC2 = new LineGraph(source_values_C2);
                LineC2.Stroke = new SolidColorBrush(Colors.DimGray);
                LineC2.StrokeThickness = 1;
                LineC2.LinePen.DashCap = PenLineCap.Flat;
                CurrentPlotter1.Children.Add(LineC2);
            }
            #endregion

            // Must come last, because it calls Reset on the trackers created above, which would
            // otherwise be null.
            ResetValues();
        }

        /// <summary>
        /// Messwert lesen und Anzeigen. Datenerfassung.
        /// Voraussetzung: es muss ein pmBlock-Objekt als Datacontex vorhanden sein
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Runs once per TimerInterval while the timer is enabled; DoMeasure does nothing when
            // the DataContext is not a pmBlock_ATM90_In.
            DoMeasure();
        }

        /// <summary>
        /// Diagramm 1: Inhalte ändern
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Diagram1CB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index order: 0 Urms, 1 Irms, 2 PAngle, 3 UAngle, 4 THDNU, 5 THDNI, each for phases
            // A, B and C. Only the Y mapping changes; the stored samples keep every field, so the
            // existing history can be plotted with the newly chosen quantity.
            switch (Diagram1CB.SelectedIndex)
            {
                case 0:
                    source_values_A1.SetYMapping(p => p.UrmsA);
                    source_values_B1.SetYMapping(p => p.UrmsB);
                    source_values_C1.SetYMapping(p => p.UrmsC);
                    break;
                case 1:
                    source_values_A1.SetYMapping(p => p.IrmsA);
                    source_values_B1.SetYMapping(p => p.IrmsB);
                    source_values_C1.SetYMapping(p => p.IrmsC);
                    break;
                case 2:
                    source_values_A1.SetYMapping(p => p.PAngleA);
                    source_values_B1.SetYMapping(p => p.PAngleB);
                    source_values_C1.SetYMapping(p => p.PAngleC);
                    break;
                case 3:
                    source_values_A1.SetYMapping(p => p.UAngleA);
                    source_values_B1.SetYMapping(p => p.UAngleB);
                    source_values_C1.SetYMapping(p => p.UAngleC);
                    break;
                case 4:
                    source_values_A1.SetYMapping(p => p.THDNUA);
                    source_values_B1.SetYMapping(p => p.THDNUB);
                    source_values_C1.SetYMapping(p => p.THDNUC);
                    break;
                case 5:
                    source_values_A1.SetYMapping(p => p.THDNIA);
                    source_values_B1.SetYMapping(p => p.THDNIB);
                    source_values_C1.SetYMapping(p => p.THDNIC);
                    break;
                default:
                    // No selection (-1) or an unknown index leaves the mappings unchanged and
                    // skips the measurement.
                    return;
            }
            // Takes a measurement right away, appending one sample to all six sources, rather than
            // waiting for the next tick.
            DoMeasure();
        }


        /// <summary>
        /// Timer einschalten, wenn Tab sichtbar wird, und umgekehrt
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBlock_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // On hide, the timer is stopped first and then Tick is detached. On show, Tick is
            // attached before the timer is enabled, so the first tick already has its handler.
            // Each += is thus paired with a -= as the visibility toggles.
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


        /// <summary>
        /// Diagramm 2: Inhalte ändern
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Diagram2CB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same index order and behaviour as Diagram1CB, applied to the second plotter's
            // sources.
            switch (Diagram2CB.SelectedIndex)
            {
                case 0:
                    source_values_A2.SetYMapping(p => p.UrmsA);
                    source_values_B2.SetYMapping(p => p.UrmsB);
                    source_values_C2.SetYMapping(p => p.UrmsC);
                    break;
                case 1:
                    source_values_A2.SetYMapping(p => p.IrmsA);
                    source_values_B2.SetYMapping(p => p.IrmsB);
                    source_values_C2.SetYMapping(p => p.IrmsC);
                    break;
                case 2:
                    source_values_A2.SetYMapping(p => p.PAngleA);
                    source_values_B2.SetYMapping(p => p.PAngleB);
                    source_values_C2.SetYMapping(p => p.PAngleC);
                    break;
                case 3:
                    source_values_A2.SetYMapping(p => p.UAngleA);
                    source_values_B2.SetYMapping(p => p.UAngleB);
                    source_values_C2.SetYMapping(p => p.UAngleC);
                    break;
                case 4:
                    source_values_A2.SetYMapping(p => p.THDNUA);
                    source_values_B2.SetYMapping(p => p.THDNUB);
                    source_values_C2.SetYMapping(p => p.THDNUC);
                    break;
                case 5:
                    source_values_A2.SetYMapping(p => p.THDNIA);
                    source_values_B2.SetYMapping(p => p.THDNIB);
                    source_values_C2.SetYMapping(p => p.THDNIC);
                    break;
                default:
                    return;
            }
            DoMeasure();
        }
        #endregion

        /// <summary>
        /// Alle Messwerte löschen
        /// </summary>
        private void ResetValues()
        {
            // Clears all six sources so their counts stay equal, then resets every tracker; this
            // requires Loaded to have created the trackers.
            source_values_A1.Collection.Clear();
            source_values_B1.Collection.Clear();
            source_values_C1.Collection.Clear();
            source_values_A2.Collection.Clear();
            source_values_B2.Collection.Clear();
            source_values_C2.Collection.Clear();

            UrmsABex.Reset();
            UrmsBCex.Reset();
            UrmsCAex.Reset();
            UrmsAex.Reset();
            UrmsBex.Reset();
            UrmsCex.Reset();
            IrmsAex.Reset();
            IrmsBex.Reset();
            IrmsCex.Reset();
            IrmsNex.Reset();
            IrmsNCex.Reset();
            THDNUAex.Reset();
            THDNUBex.Reset();
            THDNUCex.Reset();
            THDNIAex.Reset();
            THDNIBex.Reset();
            THDNICex.Reset();
            Freqex.Reset();
            PAngleAex.Reset();
            PAngleBex.Reset();
            PAngleCex.Reset();
            Tempex.Reset();
            UAngleAex.Reset();
            UAngleBex.Reset();
            UAngleCex.Reset();
        }

        /// <summary>
        /// Read-only view of the last valid sample; DoMeasure raises the change after assigning
        /// cpde, so bindings read the new value.
        /// </summary>
        public ndataentry CPDE
        {
            get { return cpde; }
        }

        /// <summary>
        /// Ausführen des Messvorganges
        /// </summary>
        private void DoMeasure()
        {
            // Does nothing, without logging, when the DataContext is missing or of another type.
            pmBlock_ATM90_In DC = DataContext as pmBlock_ATM90_In;
            if (DC != null)
            {
                ndataentry DE = new ndataentry();
                // InitPower fills the sample from the block, and its DataValid flag decides
                // whether anything else happens.
                DE.InitPower(DC);

                #region Datensatzprüfung
                // An invalid reading is logged and dropped before the pointer view, CPDE, trackers
                // or charts are touched, so all displays stay at the previous sample.
                if (DE.DataValid == false)
                {
                    Logging.LogErr("Atm90 Read UI-Data Error");
                    return;
                }
                #endregion

                // The pointer view receives the same sample that the trackers and charts get
                // below.
                PointerControl.UpdateView(DE);

                cpde = DE;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CPDE)));

                // Each tracker gets the matching field of this sample. This includes UrmsAB,
                // UrmsBC, UrmsCA, IrmsN, IrmsNC, Freq and Temp, which no chart selector offers.
                UrmsABex.Update(DE.UrmsAB);
                UrmsBCex.Update(DE.UrmsBC);
                UrmsCAex.Update(DE.UrmsCA);
                UrmsAex.Update(DE.UrmsA);
                UrmsBex.Update(DE.UrmsB);
                UrmsCex.Update(DE.UrmsC);
                IrmsAex.Update(DE.IrmsA);
                IrmsBex.Update(DE.IrmsB);
                IrmsCex.Update(DE.IrmsC);
                IrmsNex.Update(DE.IrmsN);
                IrmsNCex.Update(DE.IrmsNC);
                THDNUAex.Update(DE.THDNUA);
                THDNUBex.Update(DE.THDNUB);
                THDNUCex.Update(DE.THDNUC);
                THDNIAex.Update(DE.THDNIA);
                THDNIBex.Update(DE.THDNIB);
                THDNICex.Update(DE.THDNIC);
                Freqex.Update(DE.Freq);
                PAngleAex.Update(DE.PAngleA);
                PAngleBex.Update(DE.PAngleB);
                PAngleCex.Update(DE.PAngleC);
                Tempex.Update(DE.Temp);
                UAngleAex.Update(DE.UAngleA);
                UAngleBex.Update(DE.UAngleB);
                UAngleCex.Update(DE.UAngleC);

                #region Daten für Darstellung aufbereiten
                // The same object goes into all six sources; each line reads its own field through
                // its Y mapping.
                source_values_A1.Collection.Add(DE);
                source_values_B1.Collection.Add(DE);
                source_values_C1.Collection.Add(DE);
                source_values_A2.Collection.Add(DE);
                source_values_B2.Collection.Add(DE);
                source_values_C2.Collection.Add(DE);

                // Because each call adds one sample and the AnzahlDatenpunkte setter trims
                // immediately after a lowering, one removal is enough to get back to the limit.
                // Example with limit 2000: the 2001st sample makes the count 2001, so the oldest
                // entry is removed from A1, B1 and C1.
                if (source_values_A1.Collection.Count > _anzahlDatenpunkte)
                { 
                    source_values_A1.Collection.RemoveAt(0);
                    source_values_B1.Collection.RemoveAt(0);
                    source_values_C1.Collection.RemoveAt(0);
                }
                // The second plotter is trimmed the same way, tested on its own A source.
                if (source_values_A2.Collection.Count > _anzahlDatenpunkte)
                {
                    source_values_A2.Collection.RemoveAt(0);
                    source_values_B2.Collection.RemoveAt(0);
                    source_values_C2.Collection.RemoveAt(0);
                }
                #endregion
            }
        }

        /// <summary>
        /// Klicken Sie auf die Schaltfläche zum Durchführen einer Messung.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MessenBtn_Click(object sender, RoutedEventArgs e)
        {
            // Manual single measurement; it works whether or not the timer runs, and does nothing
            // without a pmBlock_ATM90_In DataContext.
            DoMeasure();
        }

        #region MouseHover
        private void TextBlock_MouseEnterUrmsAB(object sender, MouseEventArgs e)
        {
            // Each mouse-enter handler points the min/max panel PmeanTmaxTB at one tracker; Tempex
            // has no such handler here.
            PmeanTmaxTB.DataContext = UrmsABex;
        }
        private void TextBlock_MouseEnterUrmsBC(object sender, MouseEventArgs e)
        {
            PmeanTmaxTB.DataContext = UrmsBCex;
        }
        private void TextBlock_MouseEnterUrmsCA(object sender, MouseEventArgs e)
        {
            PmeanTmaxTB.DataContext = UrmsCAex;
        }
        private void TextBlock_MouseEnterUrmsA(object sender, MouseEventArgs e)
        {
            PmeanTmaxTB.DataContext = UrmsAex;
        }
        private void TextBlock_MouseEnterUrmsB(object sender, MouseEventArgs e)
        {
            PmeanTmaxTB.DataContext = UrmsBex;
        }
        private void TextBlock_MouseEnterUrmsC(object sender, MouseEventArgs e)
        {
            PmeanTmaxTB.DataContext = UrmsCex;
        }
        private void TextBlock_MouseEnterIrmsA(object sender, MouseEventArgs e)
        {
            PmeanTmaxTB.DataContext = IrmsAex;
        }
        private void TextBlock_MouseEnterIrmsB(object sender, MouseEventArgs e)
        {
            PmeanTmaxTB.DataContext = IrmsBex;
        }
        private void TextBlock_MouseEnterIrmsC(object sender, MouseEventArgs e)
        {
            PmeanTmaxTB.DataContext = IrmsCex;
        }
        private void TextBlock_MouseEnterPAngleA(object sender, MouseEventArgs e)
        {
            PmeanTmaxTB.DataContext = PAngleAex;
        }
        private void TextBlock_MouseEnterPAngleB(object sender, MouseEventArgs e)
        {
            PmeanTmaxTB.DataContext = PAngleBex;
        }
        private void TextBlock_MouseEnterPAngleC(object sender, MouseEventArgs e)
        {
            PmeanTmaxTB.DataContext = PAngleCex;
        }
        private void TextBlock_MouseEnterUAngleA(object sender, MouseEventArgs e)
        {
            PmeanTmaxTB.DataContext = UAngleAex;
        }
        private void TextBlock_MouseEnterUAngleB(object sender, MouseEventArgs e)
        {
            PmeanTmaxTB.DataContext = UAngleBex;
        }
        private void TextBlock_MouseEnterUAngleC(object sender, MouseEventArgs e)
        {
            PmeanTmaxTB.DataContext = UAngleCex;
        }
        private void TextBlock_MouseEnterTHDNUA(object sender, MouseEventArgs e)
        {
            PmeanTmaxTB.DataContext = THDNUAex;
        }
        private void TextBlock_MouseEnterTHDNUB(object sender, MouseEventArgs e)
        {
            PmeanTmaxTB.DataContext = THDNUBex;
        }
        private void TextBlock_MouseEnterTHDNUC(object sender, MouseEventArgs e)
        {
            PmeanTmaxTB.DataContext = THDNUCex;
        }
        private void TextBlock_MouseEnterTHDNIA(object sender, MouseEventArgs e)
        {
            PmeanTmaxTB.DataContext = THDNIAex;
        }
        private void TextBlock_MouseEnterTHDNIB(object sender, MouseEventArgs e)
        {
            PmeanTmaxTB.DataContext = THDNIBex;
        }
        private void TextBlock_MouseEnterTHDNIC(object sender, MouseEventArgs e)
        {
            PmeanTmaxTB.DataContext = THDNICex;
        }
        private void TextBlock_MouseEnterIrmsN(object sender, MouseEventArgs e)
        {
            PmeanTmaxTB.DataContext = IrmsNex;
        }
        private void TextBlock_MouseEnterIrmsNC(object sender, MouseEventArgs e)
        {
            PmeanTmaxTB.DataContext = IrmsNCex;
        }
        private void TextBlock_MouseEnterFreq(object sender, MouseEventArgs e)
        {
            PmeanTmaxTB.DataContext = Freqex;
        }
        private void TextBlock_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving any hovered item clears the panel's DataContext, so it shows no tracker
            // until the next mouse-enter.
            PmeanTmaxTB.DataContext = null;
        }
        #endregion

        /// <summary>
        /// Messung in eine Datei exportieren
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportBtn_Click(object sender, RoutedEventArgs e)
        {
            // Exports the samples currently kept for the second plotter, which is at most
            // AnzahlDatenpunkte rows.
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.FileName = "netzdatenexport";
            sfd.DefaultExt = ".txt";
            sfd.Filter = "Text documents (.txt)|*.txt";

            // Show save file dialog box
            bool? result = sfd.ShowDialog();

            // Process save file dialog box results
            if (result == true)
            {
                // Save document
                String FileName = sfd.FileName;

                // file already existst: delete
                if (File.Exists(FileName))
                {
                    // An existing file is removed before the writer creates a new one; a locked or
                    // read-only file makes File.Delete throw.
                    File.Delete(FileName);
                }

                var culture = new CultureInfo("de-DE");
                using (StreamWriter outputFile = new StreamWriter(FileName))
                {
                    StringBuilder sb = new StringBuilder();
                    // Header
                    sb.Append(@"""Zeit"";").Append(@"""UrmsA"";").Append(@"""UrmsB"";").Append(@"""UrmsC"";");
                    // Header names are quoted, and every column, the last one included, ends with
                    // a semicolon: 23 columns with the time first. UrmsAB, UrmsBC and UrmsCA are
                    // not written.
                    sb.Append(@"""IrmsA"";").Append(@"""IrmsB"";").Append(@"""IrmsC"";").Append(@"""IrmsN"";").Append(@"""IrmsNC"";");
                    sb.Append(@"""THDNUA"";").Append(@"""THDNUB"";").Append(@"""THDNUC"";");
                    sb.Append(@"""THDNIA"";").Append(@"""THDNIB"";").Append(@"""THDNIC"";");
                    sb.Append(@"""Freq"";").Append(@"""PAngleA"";").Append(@"""PAngleB"";").Append(@"""PAngleC"";").Append(@"""Temp"";");
                    sb.Append(@"""UAngleA"";").Append(@"""UAngleB"";").Append(@"""UAngleC"";");
                    outputFile.WriteLine(sb.ToString());
                    // Rows come from source_values_A2, which holds the same samples in the same
                    // order as the other five sources.
                    foreach (ndataentry DE in source_values_A2.Collection)
                    {
                        sb.Clear();
                        // AppendFormat without a format provider uses the current culture, so the
                        // '/' and ':' in the date pattern and the decimal separator of every value
                        // follow it. H gives the 24-hour hour without a leading zero and fff the
                        // milliseconds. Unlike the header, the values are not quoted, and their
                        // order matches the header.
                        sb.AppendFormat(@"{0:MM/dd/yy H:mm:ss.fff};{1};{2};{3};", DE.dt, DE.UrmsA, DE.UrmsB, DE.UrmsC);
                        sb.AppendFormat(@"{0};{1};{2};{3};{4};", DE.IrmsA, DE.IrmsB, DE.IrmsC, DE.IrmsN, DE.IrmsNC);
                        sb.AppendFormat(@"{0};{1};{2};", DE.THDNUA, DE.THDNUB, DE.THDNUC);
                        sb.AppendFormat(@"{0};{1};{2};", DE.THDNIA, DE.THDNIB, DE.THDNIC);
                        sb.AppendFormat(@"{0};{1};{2};{3};{4};", DE.Freq, DE.PAngleA, DE.PAngleB, DE.PAngleC, DE.Temp);
                        sb.AppendFormat(@"{0};{1};{2};", DE.UAngleA, DE.UAngleB, DE.UAngleC);
                        outputFile.WriteLine(sb.ToString());
                    }
                }
            }
        }
    }
}
