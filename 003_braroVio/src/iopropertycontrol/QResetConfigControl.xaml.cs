/*
 * Shows live per-channel power and energy readings of a pmBlock_Energy_Reset_In data context as
 * line plots, pie charts and a numeric grid, and lets the user edit or reset channels. On Loaded
 * the control binds the settings panel and channel grid, builds 16 data sources per series and a
 * line graph for each used channel, then starts a dispatcher timer. Each tick reads the channel
 * values and appends one sample to every power and energy source. Whenever the block's impulse
 * count changes, the tick also appends a sample of the previous-period energies to the impulse
 * sources and updates running sums and min/max statistics. The numeric grid is built from the
 * impulse history only once it holds data, and the button handlers clear or reset these shared
 * histories.
 */
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using umsr_port;
using umsr_port.converter;
using umsr_port.Controls;


namespace braroVio.iopropertycontrol
{
    /// <summary>
    /// Interaction logic for QResetConfigControl.xaml
    /// </summary>
    public partial class QResetConfigControl : UserControl
    {
        /// <summary>
        /// Per-channel line and legend colours. InitDiagrammLines reads only indices 0 to 15, so
        /// channel i keeps colors[i] in all three plotters and legends, e.g. channel 0 is black and
        /// channel 15 is magenta.
        /// </summary>
        public static Color[] colors = new Color[] {
            Colors.Black, Colors.Blue, Colors.Crimson, Colors.DarkCyan,
            Colors.DarkGreen, Colors.BlueViolet, Colors.Brown, Colors.Green,
            Colors.Gray, Colors.Maroon, Colors.SteelBlue, Colors.Red, Colors.Teal,
            Colors.YellowGreen, Colors.LightSalmon, Colors.Magenta, Colors.Goldenrod,
            Colors.IndianRed, Colors.MediumSpringGreen, Colors.MediumSlateBlue, Colors.DarkOrchid,
            Colors.DarkOrange, Colors.DarkKhaki, Colors.DarkMagenta, Colors.Coral, Colors.Chocolate,
            Colors.DimGray, Colors.Lime, Colors.Indigo, Colors.IndianRed
        };
        /// <summary>
        /// Interval in ms
        /// </summary>
        public double TimerInterval
        {
            get
            {
                // Reads back the timer's own interval, so the value returned is the clamped one
                // rather than the one assigned.
                return dispatcherTimer.Interval.TotalMilliseconds;
            }
            set
            {
                // Values at or below 100 ms are raised to 100 ms, so assigning 50 gives a 100 ms
                // tick while 250 is kept as it is.
                if (value > 100.0)
                {
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(value);
                }
                else
                {
                    dispatcherTimer.Interval = TimeSpan.FromMilliseconds(100.0);
                }
            }
        }
        /// <summary>
        /// Drives the polling in dispatcherTimer_Tick. A DispatcherTimer raises Tick on the UI
        /// thread, so the tick can touch the charts and collections directly.
        /// </summary>
        DispatcherTimer dispatcherTimer = new DispatcherTimer();
        /// <summary>
        /// Holds only the lines actually added to the power plotter, one per used channel.
        /// InitDiagrammLines treats a non-empty list as already initialised.
        /// </summary>
        public List<LineGraph> PowerLines = new List<LineGraph>();
        /// <summary>
        /// After initialisation this holds sixteen sources, where index i plots column i of each
        /// DiagramDataSet against its time. The tick indexes 0 to 15 directly.
        /// </summary>
        public List<ObservableDataSource<DiagramDataSet>> power_source_values = new List<ObservableDataSource<DiagramDataSet>>();
        public List<LineGraph> EnergyLines = new List<LineGraph>();
        public List<ObservableDataSource<DiagramDataSet>> energy_source_values = new List<ObservableDataSource<DiagramDataSet>>();
        public List<LineGraph> ImpulsLines = new List<LineGraph>();
        /// <summary>
        /// The impulse history gets one sample per change of the block's impulse count. Index 0's
        /// collection is also the row source of the numeric grid.
        /// </summary>
        public List<ObservableDataSource<DiagramDataSet>> impuls_source_values = new List<ObservableDataSource<DiagramDataSet>>();

        /// <summary>
        /// Holds channel usage, titles and the running min/max of impulse samples. The numeric grid
        /// uses them for column headers, hidden columns and cell colouring.
        /// </summary>
        public DiagramDataStatisticSet statistic = new DiagramDataStatisticSet();
        /// <summary>
        /// Running per-channel sum of the previous-period energies over all impulse events since
        /// construction or the last reset, shown in SumPieChart.
        /// </summary>
        private DiagramDataSet sumds = new DiagramDataSet();

        /// <summary>
        /// One colouring converter per used channel. Each is created when the grid columns are
        /// first built, and later calls update it in place with new min/max values.
        /// </summary>
        private ValueToColorBruschConverter[] minmaxconverterarray = new ValueToColorBruschConverter[16];

        /// <summary>
        /// Last impulse count seen from the block. A tick records an impulse sample only when the
        /// block's value differs from this.
        /// </summary>
        private uint ImpulsCount;

        public QResetConfigControl()
        {
            InitializeComponent();
            // Stops polling when the control is unloaded; the Loaded handler starts the timer
            // again.
            Unloaded += (s, args) => dispatcherTimer.Stop();
        }

        /// <summary>
        /// Builds the data sources and legends, then adds a line graph per used channel to each
        /// plotter. The early return on a non-empty PowerLines keeps a repeated Loaded from adding
        /// lines a second time. Data sources are created for all 16 channels whether used or not,
        /// so the tick can append to every index.
        /// </summary>
        private void InitDiagrammLines()
        {
            if (PowerLines.Count > 0)
            {
                return;
            }

            var pl = new List<LegendObj>();
            var el = new List<LegendObj>();
            var il = new List<LegendObj>();
            var sl = new List<LegendObj>();
            // The charts are given these lists before the loop below fills them. EnergyPieChart
            // and CurEnergyPieChart receive the same list object.
            PowerPieChart.legende = pl;
            EnergyPieChart.legende = el;
            CurEnergyPieChart.legende = el;
            ImpulsePieChart.legende = il;
            SumPieChart.legende = sl;
            InitPowerDataSource();
            InitEnergyDataSource();
            InitImpulseDataSource();
            // Channel names, usage and formats come from the block; without one, no statistic
            // entries, lines or legends are created.
            pmBlock_Energy_Reset_In reset = DataContext as pmBlock_Energy_Reset_In;
            if (reset == null)
            {
                return;
            }
            // The channel count is fixed at sixteen. Any exception in an iteration ends the loop,
            // so channels from that one on get no statistic entry, line or legend.
            for (int i = 0; i < 16; i++)
            {
                try
                {
                    // These statistic copies of Use and Name are what CreateNumerikDataGrid later
                    // reads for headers and hidden columns.
                    statistic.Use[i] = reset.ChList[i].Use;
                    statistic.Titel[i] = reset.ChList[i].Name;
                    // A graph is created for every channel, but it is attached to the plotter and
                    // PowerLines only when the channel is used. The energy and impulse blocks
                    // below follow the same pattern.
                    LineGraph power_line = new LineGraph(power_source_values[i]);
                    power_line.Stroke = new SolidColorBrush(colors[i]);
                    power_line.StrokeThickness = 1;
                    power_line.LinePen.DashCap = PenLineCap.Flat;
                    if (reset.ChList[i].Use)
                    {
                        pl.Add(new LegendObj
                        {
                            Color = colors[i],
                            Name = reset.ChList[i].Name,
                            Format = reset.ChList[i].Format,
                            Id = i
                        });
                        PowerPlotter.Children.Add(power_line);
                        PowerLines.Add(power_line);
                    }

                    power_line = new LineGraph(energy_source_values[i]);
                    power_line.Stroke = new SolidColorBrush(colors[i]);
                    power_line.StrokeThickness = 1;
                    power_line.LinePen.DashCap = PenLineCap.Flat;
                    if (reset.ChList[i].Use)
                    { 
                        el.Add(new LegendObj
                        {
                            Einheit = "€",
                            Color = colors[i],
                            Name = reset.ChList[i].Name,
                            Format = reset.ChList[i].Format,
                            Id = i
                        });
                        EnergyLines.Add(power_line);
                        EnergyPlotter.Children.Add(power_line);
                    }
                    power_line = new LineGraph(impuls_source_values[i]);
                    power_line.Stroke = new SolidColorBrush(colors[i]);
                    power_line.StrokeThickness = 1;
                    power_line.LinePen.DashCap = PenLineCap.Flat;

                    if (reset.ChList[i].Use)
                    {
                        il.Add(new LegendObj
                        {
                            Einheit = "€",
                            Color = colors[i],
                            Name = reset.ChList[i].Name,
                            Format = reset.ChList[i].Format,
                            Id = i
                        });
                        // Used channels also get a sum-chart legend entry here. Both the impulse
                        // and sum pie charts are fed from PrevScaleEnergy in the tick.
                        sl.Add(new LegendObj
                        {
                            Einheit = "€",
                            Color = colors[i],
                            Name = reset.ChList[i].Name,
                            Format = reset.ChList[i].Format,
                            Id = i
                        });
                        ImpulsLines.Add(power_line);
                        ImpulsePlotter.Children.Add(power_line);
                    }
                }
                catch (Exception)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Creates the 16 impulse sources in channel order, so list index i plots Column i.
        /// </summary>
        private void InitImpulseDataSource()
        {
            var s = new ObservableDataSource<DiagramDataSet>();
            // The X value is the sample's dt converted by the power plotter's date axis. Each
            // source below reads a different ColumnN as Y, so one shared sample object yields one
            // point per channel.
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column0));
            impuls_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column1));
            impuls_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column2));
            impuls_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column3));
            impuls_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column4));
            impuls_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column5));
            impuls_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column6));
            impuls_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column7));
            impuls_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column8));
            impuls_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column9));
            impuls_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column10));
            impuls_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column11));
            impuls_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column12));
            impuls_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column13));
            impuls_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column14));
            impuls_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column15));
            impuls_source_values.Add(s);
        }

        /// <summary>
        /// Uses the same layout as the impulse sources: index i maps Column i against
        /// dateAxisPower.
        /// </summary>
        private void InitPowerDataSource()
        {
            var s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column0));
            power_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column1));
            power_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column2));
            power_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column3));
            power_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column4));
            power_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column5));
            power_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column6));
            power_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column7));
            power_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column8));
            power_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column9));
            power_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column10));
            power_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column11));
            power_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column12));
            power_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column13));
            power_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column14));
            power_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column15));
            power_source_values.Add(s);
        }

        /// <summary>
        /// Index i plots Column i of the energy samples that the tick appends.
        /// </summary>
        private void InitEnergyDataSource()
        {
            var s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisEnergy.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column0));
            energy_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisEnergy.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column1));
            energy_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisEnergy.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column2));
            energy_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisEnergy.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column3));
            energy_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisEnergy.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column4));
            energy_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisEnergy.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column5));
            energy_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisEnergy.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column6));
            energy_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisEnergy.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column7));
            energy_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisEnergy.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column8));
            energy_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisEnergy.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column9));
            energy_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column10));
            energy_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column11));
            energy_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column12));
            energy_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column13));
            energy_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column14));
            energy_source_values.Add(s);
            s = new ObservableDataSource<DiagramDataSet>();
            s.SetXMapping(p => dateAxisPower.ConvertToDouble(p.dt));
            s.SetYMapping(p => (p.Column15));
            energy_source_values.Add(s);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // In the designer the method returns at once, so neither the grid bindings nor the
            // timer are set up.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            if (DataContext is pmBlock_Energy_Reset_In reset)
            {
                // The settings panel and the channel grid bind directly to the block and its
                // ChList objects.
                SettingsSP.DataContext = reset;
                umsr_ChConfigDataGrid.ItemsSource = reset.ChList;

                InitDiagrammLines();
            }

            // This overwrites any TimerInterval set before Loaded, so the tick always starts at
            // one second. Loaded can fire again when the control is re-attached to the tree, so
            // dispatcherTimer_Tick is removed before it is added and stays subscribed once.
            dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000.0);
            dispatcherTimer.Tick -= new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Start();
            // The diagram settings panel binds to this control, so its bindings can reach
            // TimerInterval.
            DiagramSettingsSP.DataContext = this;

            // On a first Loaded the impulse history is still empty, so this returns before
            // building any columns. RefreshNumerikListBtn_Click builds them later.
            CreateNumerikDataGrid();
        }

        public void UpdateLineVisibility()
        {

        }

        /// <summary>
        /// Start time shown in BeginTimeTB. It is set when the control is constructed and is not
        /// changed by the code below.
        /// </summary>
        DateTime begintime = DateTime.Now;

        void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            if (!(DataContext is pmBlock_Energy_Reset_In reset))
            {
                return;
            }
            // Any exception in this tick is swallowed, and whatever was updated before it stays.
            // The timer is not stopped, so the next interval tries again.
            try
            {
                reset.ReadChValues();

                // Two new sample objects are created per tick. p holds current power and e_p
                // current scaled energy for channels below ch_count; the other columns stay as a
                // new DiagramDataSet leaves them.
                DiagramDataSet p = new DiagramDataSet();
                DiagramDataSet e_p = new DiagramDataSet();
                for (int i = 0; i < reset.ch_count; i++)
                {
                    p.Column[i] = reset.ChList[i].CurPower;
                    e_p.Column[i] = reset.ChList[i].CurScaleEnergy;
                }

                PowerPieChart.SetData(p.GetPieparts());
                EnergyPieChart.SetData(e_p.GetPieparts());
                CurEnergyPieChart.SetData(e_p.GetPieparts());

                // The same p and e_p objects are appended to all 16 sources. Each source plots
                // only its own column, so one object gives every channel its point.
                for (int i = 0; i < 16; i++)
                {
                    power_source_values[i].Collection.Add(p);
                    energy_source_values[i].Collection.Add(e_p);
                }

                // A change in the block's impulse count marks a new impulse event. With
                // ImpulsCount at 0 and the block reporting 3, one sample is recorded and
                // ImpulsCount becomes 3. A jump from 3 to 5 between ticks also records just one
                // sample.
                if (reset.Impulsanzahl != ImpulsCount)
                {
                    var ip = new DiagramDataSet();
                    for (int i = 0; i < reset.ch_count; i++)
                    {
                        ip.Column[i]  = reset.ChList[i].PrevScaleEnergy;
                        // sumds accumulates across events; for example, 1.5 and then 2.0 for a
                        // channel show as 3.5 in SumPieChart.
                        sumds.Column[i] += reset.ChList[i].PrevScaleEnergy;
                    }
                    // Min/max are updated from this sample only. The grid's colour converters
                    // receive the new range on the next CreateNumerikDataGrid call.
                    statistic.UpdateMinMax(ip);

                    ImpulsePieChart.SetData(ip.GetPieparts());
                    SumPieChart.SetData(sumds.GetPieparts());
                    count++;
                    // The resource strings serve as format patterns, with the event count and
                    // begintime as argument 0.
                    CountTB.Text = String.Format((String)FindResource("Text_170413_135327"), count);
                    BeginTimeTB.Text = String.Format((String)FindResource("Text_170413_135338"), begintime.ToString());
                    for (int i = 0; i < reset.ch_count; i++)
                    {
                        impuls_source_values[i].Collection.Add(ip);
                    }
                    // The impulse history is capped at 2000 samples. When an add brings index 0 to
                    // 2001, the oldest sample of each channel below ch_count is dropped.
                    if (impuls_source_values[0].Collection.Count > 2000)
                    {
                        for (int i = 0; i < reset.ch_count; i++)
                        {
                            impuls_source_values[i].Collection.RemoveAt(0);
                        }
                    }

                    ImpulsCount = reset.Impulsanzahl;
                }
                // Power and energy histories hold at most 1000 samples. Once full, each tick adds
                // one and removes the oldest. Only index 0 is checked because all 16 sources grow
                // together.
                if (power_source_values[0].Collection.Count > 1000)
                {
                    for (int i = 0; i < 16; i++)
                    {
                        power_source_values[i].Collection.RemoveAt(0);
                        energy_source_values[i].Collection.RemoveAt(0);
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Number of impulse events recorded, shown in CountTB.
        /// </summary>
        int count = 0;

        /// <summary>
        /// Builds the grid columns the first time impulse data exists. Later calls only refresh the
        /// colour ranges before rebinding the rows.
        /// </summary>
        public void CreateNumerikDataGrid()
        {
            try
            {
                // Detaching the items here and reattaching them at the end makes the grid
                // regenerate its rows, so cells are converted again with any updated min/max. If
                // an early return below is taken, the grid is left without items.
                NumericDataGrid.ItemsSource = null;
                if (NumericDataGrid.Columns.Count == 0)
                {
                    NumericDataGrid.Columns.Clear();

                    if (impuls_source_values == null)
                    {
                        return;
                    }

                    if (impuls_source_values.Count == 0)
                    {
                        return;
                    }

                    // Columns are built only once the impulse history holds at least one sample;
                    // until then the grid stays empty, and a later call tries again.
                    if (impuls_source_values[0].Collection.Count == 0)
                    {
                        return;
                    }

                    // The first two columns show each sample's TimeText and DateText, and the
                    // channel columns follow at positions 2 to 17.
                    DataGridTextColumn tconv = new DataGridTextColumn();
                    tconv.IsReadOnly = true;
                    tconv.Header = (string)FindResource("Text_170413_135350");
                    tconv.Binding = new System.Windows.Data.Binding("TimeText");
                    NumericDataGrid.Columns.Add(tconv);
                    tconv = new DataGridTextColumn();
                    tconv.IsReadOnly = true;
                    tconv.Header = (string)FindResource("Text_170413_135358");
                    tconv.Binding = new System.Windows.Data.Binding("DateText");
                    NumericDataGrid.Columns.Add(tconv);
                    var fb = new SolidColorBrush(Colors.DarkBlue);
                    // Every channel gets a column, with unused ones hidden, so channel i is always
                    // column i + 2.
                    for (int i = 0; i < 16; i++)
                    {
                        tconv = new DataGridTextColumn();
                        tconv.IsReadOnly = true;
                        tconv.Header = statistic.Titel[i];
                        if (!statistic.Use[i])
                        {
                            tconv.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            // The converter is seeded with the channel's current min and max from
                            // statistic, and its output becomes the cell background.
                            minmaxconverterarray[i] = new ValueToColorBruschConverter() { min = statistic.MinVal[i], max = statistic.MaxVal[i] };
                            var st = new Style(typeof(DataGridCell));
                            // The path [(0)] with parameter i binds to the row sample's indexer
                            // with argument i, so this column shows and colours channel i of each
                            // DiagramDataSet.
                            var s_back = new Setter(Control.BackgroundProperty, new System.Windows.Data.Binding
                            {
                                Path = new PropertyPath("[(0)]", i),
                                Converter = minmaxconverterarray[i],
                            });
                            st.Setters.Add(s_back);
                            var s_font = new Setter(Control.ForegroundProperty, fb);
                            st.Setters.Add(s_font);
                            tconv.CellStyle = st;
                            // The format string becomes {0:F3} €, so 1.23456 is shown as 1.235 €.
                            tconv.Binding = new System.Windows.Data.Binding
                            {
                                Path = new PropertyPath("[(0)]", i),
                                StringFormat = String.Format("{{0:{0}}} {1}", "F3", "€")
                            };
                        }
                        NumericDataGrid.Columns.Add(tconv);
                    }
                }
                else
                {
                    // The columns already exist, so only the converters of used channels get the
                    // latest min/max. The rows are regenerated when ItemsSource is reassigned
                    // below.
                    for (int i = 0; i < 16; i++)
                    {
                        if (statistic.Use[i])
                        {
                            minmaxconverterarray[i].min = statistic.MinVal[i];
                            minmaxconverterarray[i].max = statistic.MaxVal[i];
                        }
                    }
                }
                // Every impulse source below ch_count holds the same sample objects, so index 0's
                // collection serves as the row list for all channel columns.
                NumericDataGrid.ItemsSource = impuls_source_values[0].Collection;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Clears only the power and energy plots; impulse history, sums and statistic are kept.
        /// </summary>
        private void ClearDiagramBtn_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < 16; i++)
            {
                power_source_values[i].Collection.Clear();
                energy_source_values[i].Collection.Clear();
            }
        }

        private void ClearChPropBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button btn))
            {
                return;
            }

            if (!(btn.DataContext is EnergyResetValue res))
            {
                return;
            }

            // Holding Left Shift skips the confirmation; otherwise the channel's defaults are
            // restored only after Yes. Because || short-circuits, the dialog is not shown while
            // Shift is down.
            if ((Keyboard.GetKeyStates(Key.LeftShift) & KeyStates.Down) > 0
                || MessageBox.Show((string)FindResource("Text_170413_135410"), (string)FindResource("Text_170413_135420"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                res.SetDefaults();
            }
        }

        /// <summary>
        /// Resets the min/max statistic, the running sums and all three histories. sumds is
        /// replaced with a new object, and SumPieChart gets its parts at once instead of waiting
        /// for the next impulse.
        /// </summary>
        private void ResetBtn_Click(object sender, RoutedEventArgs e)
        {
            statistic.ResetData();
            sumds = new DiagramDataSet();
            SumPieChart.SetData(sumds.GetPieparts());
            for (int i = 0; i < 16; i++)
            {
                impuls_source_values[i].Collection.Clear();
                power_source_values[i].Collection.Clear();
                energy_source_values[i].Collection.Clear();
            }
        }

        private void RefreshNumerikListBtn_Click(object sender, RoutedEventArgs e)
        {
            CreateNumerikDataGrid();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(DataContext is pmBlock_Energy_Reset_In reset))
            {
                return;
            }
            reset.UpdateChList();
        }

        private void ManuelImpulsBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is pmBlock_Energy_Reset_In reset))
            {
                return;
            }
            reset.BlockReset();
        }

        private void ChCb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (!(sender is ComboBox combo))
            {
                return;
            }
            if (!(combo.DataContext is EnergyResetValue value))
            {
                return;
            }
            // Raises PropertyChanged for ParameterOptionen on the row's channel object, so
            // bindings to that property re-read it after the combo box selection changes.
            value.OnPropertyChanged(new PropertyChangedEventArgs("ParameterOptionen"));
        }
    }
}
