/*
 * Parses a text log into timestamped rows of numbers and plots each column as a line on a chart,
 * with comment lines going to a separate log list. LoadData reads the whole text. Lines starting
 * with '#' become log entries. The first other line is a header that creates one DiagramLine per
 * column. Every later line becomes a DataRow whose values feed those lines through one shared data
 * source. FitToView then scales the Y axis to the lines that are shown. The same file holds the
 * DataRow type, the colour table for lines, an auto-scrolling ListBox and two value converters for
 * bindings.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using System.Windows.Media.Animation;
using umsr_port.converter;
using static umsr_port.umsr_data;
using System.Windows.Threading;
using System.Collections.Specialized;


namespace umsr_port
{
    /// <summary>
    /// Interaktionslogik für LogFileViewer.xaml
    /// </summary>
    public partial class LogFileViewer : UserControl
    {



        public string Titel { get; set; }
        /// <summary>
        /// Rows of the current load; LoadData replaces this collection and the log list on every
        /// call, so bindings made to an earlier instance do not see the new data.
        /// </summary>
        public ObservableCollection<DataRow> _data = new ObservableCollection<DataRow>();

        public ObservableCollection<string> _logs = new ObservableCollection<string>();
        /// <summary>
        /// Holds the last loaded text with carriage returns already removed.
        /// </summary>
        public string rawdata = "";

        public DiagramLines dlines = new DiagramLines();
        /// <summary>
        /// Numbers in the log are read with this culture, so a dot is the decimal separator
        /// whatever the system locale is.
        /// </summary>
        private CultureInfo culture = new CultureInfo("en-GB");
        private uMSRTimeCodeConverter tc_conv = new uMSRTimeCodeConverter();
        #region Init
        public LogFileViewer()
        {
            InitializeComponent();
        }

        #endregion




       



        /// <summary>
        /// A single outer try swallows any failure, so a bad file can leave the viewer partly reset
        /// with no message. The chart is only built when at least one data row was parsed.
        /// </summary>
        public void LoadData(string txtdata)
        {



            // Stays false until the first non-comment line, which is taken as the column header;
            // every later non-comment line is a data row.
            bool Parameterskip = false;
            try
            {

                _data = new ObservableCollection<DataRow>();
                _logs = new ObservableCollection<string>();
                // Each line of the previous load has RemoveDiagramLine called on it before the
                // list is replaced.
                foreach (DiagramLine old in dlines)
                {
                    old.RemoveDiagramLine();
                }
                dlines = new DiagramLines();

                DataRow first = new DataRow();
                DataRow last = new DataRow();
                System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                sw.Start();
                string data = txtdata;

                sw.Stop(); Console.WriteLine("Read Logfile :" + sw.ElapsedMilliseconds + " ms");

                // Removing carriage returns lets the split on '\n' handle both CRLF and LF files
                // without leaving '\r' at the end of the last field.
                data = data.Replace("\r", "");
                rawdata = data;

                var lines = data.Split("\n".ToCharArray());
                foreach (var line in lines)
                {
                    if (line.Length == 0) continue;
                    if (line[0] == '#')
                    {
                        // Splits on '-' and '#' alike, so "#123-text" gives ["", "123", "text"].
                        // Only that three-part form is read as time code plus message; other '#'
                        // lines are logged verbatim.
                        var arr = line.Split("-#".ToCharArray());
                        if (arr.Length == 3)// Kommentar
                        {
                            // If the time code does not parse, or the converter throws, the entry
                            // is shown with DateTime(0).
                            DateTime dt = new DateTime(0);
                            try
                            {
                                int umsrtc = 0;
                                if (int.TryParse(arr[1], out umsrtc))
                                {
                                    dt = tc_conv.GetDateTimeFromUMSRTimeCode(umsrtc);
                                }
                            }
                            catch (Exception) { }
                            _logs.Add(dt.ToString() + "   " + arr[2]);

                        }
                        else
                            _logs.Add(line);
                    }
                    else
                    {
                        try
                        {
                            var arr = line.Split(';');


                            if (!Parameterskip)
                            {
                                // Diagrammzeilen
                                int i = 0;
                                // Column 0 is the time, so header field i+1 becomes line Id i.
                                // This matches a data row storing arr[i] into datavalue[i-1]. An
                                // empty header field adds no line, but i still advances, so later
                                // Ids keep their column positions.
                                for (; arr.Length - 1 > i; i++)
                                {
                                    string label = arr[i + 1];
                                    string format = "F3";
                                    string unit = "";
                                    if (arr[i + 1].Length > 0)
                                    {
                                        // A field like "3/1" is read as block index 3 and
                                        // optional-value index 1. When the block exists, its
                                        // label, unit, category and format replace the raw text.
                                        // Any failure looking up the optional value leaves the
                                        // label as built so far.
                                        var arr2 = arr[i + 1].Split('/');
                                        if (arr2.Length >= 2)
                                        {
                                            byte index = 0;
                                            if (byte.TryParse(arr2[0], out index))
                                            {
                                                pmBlock b = MainPMSystem.BlockList[index];
                                                if (b != null)
                                                {
                                                    label = string.Format("{0} [{1}] \n{2}", b.Label, b.Unit, b.Kategory);
                                                    format = b.Format;
                                                    unit = b.Unit;
                                                }
                                                if (byte.TryParse(arr2[1], out index))
                                                {
                                                    try { label = label + "\n" + b.OptionalValueList[index]; } catch (Exception) { }
                                                }
                                            }
                                        }
                                        dlines.Add(new DiagramLine() { Id = i, Label = label, Format = format, Unit = unit, color = DiagramLines.colors[i] });
                                    }
                                }
                                // When the loop ends, i equals arr.Length-1, so for the header
                                // "t;a;b;c" i ends at 3 and ccount becomes 2. This static count is
                                // shared by all DataRow instances and limits how many values
                                // ToString prints.
                                DataRow.ccount = i - 1;
                                Parameterskip = true;
                            }
                            else if (arr.Length >= 1)
                            {
                                // Id is the row's position in _data, assigned before it is added.
                                last = new DataRow() { Id = _data.Count };
                                int umsrtc = 0;
                                try
                                {
                                    if (int.TryParse(arr[0], out umsrtc))
                                    {
                                        // If parsing fails, dt keeps the DateTime.Now default from
                                        // DataRow. Only a throwing converter resets it to
                                        // DateTime(0).
                                        last.dt = tc_conv.GetDateTimeFromUMSRTimeCode(umsrtc);
                                    }
                                }
                                catch (Exception) { last.dt = new DateTime(0); }

                                for (int i = 1; arr.Length > i; i++)
                                {
                                    // More than 32 value fields would overflow datavalue; the
                                    // exception is caught below and its message logged in place of
                                    // the row.
                                    last.datavalue[i - 1] = ParseStringValue(arr[i]);

                                }
                                _data.Add(last);
                                if (_data.Count == 1) first = last;
                                // ts is the offset from the first data row, so the first row
                                // always gets a zero span.
                                last.ts = last.dt - first.dt;
                            }
                        }
                        catch (Exception ex)
                        {
                            _logs.Add(ex.Message);
                        }

                    }

                }



                if (_data.Count > 0)
                {

                    var ds = new EnumerableDataSource<DataRow>(_data);
                    // X values are absolute times converted by the date axis, so every line shares
                    // one time axis built from the same row collection.
                    ds.SetXMapping(b => dateAxis3.ConvertToDouble(b.dt));

                    foreach (DiagramLine c in dlines)
                    {
                        c.InitDiagramLine(Plotter, ds, _data);
                    }

                    Titel = first.dt.ToString() + "  -  " + last.dt.ToString();
                    TitelTB.Text = Titel + "    ( Anzahl Datensätze: " + _data.Count.ToString() + ")";

                    DiagrammlineLB.ItemsSource = dlines;
                    dataload = true;
                    // Only the first line is made visible initially; FitToView then scales Y to
                    // that line alone.
                    dlines[0].Show = true;
                    FitToView();
                    Plotter.FitToView();


                }

            }
            catch (Exception e)
            {
            }



        }



        /// <summary>
        /// Maps the markers "x" to -2 and "e" to -10, and anything else that does not parse to -1.
        /// These sentinels share the number range with real readings.
        /// </summary>
        private double ParseStringValue(string vs)
        {
            double i = -1;
            if (vs == "x")
                return -2;
            else if (vs == "e")
                return -10;
            else if (double.TryParse(vs, NumberStyles.Float, culture.NumberFormat, out i))
            {
                return i;
            }
            return -1;
        }

        /// <summary>
        /// Integer counterpart of ParseStringValue: "e" gives -10, unparseable text gives -1, and
        /// parsing uses the current culture.
        /// </summary>
        private int ParseStringValueToInt(string vs)
        {
            int i = -1;
            if (vs == "e")
                return -10;
            else if (int.TryParse(vs, out i))
            {
                return i;
            }
            return -1;
        }

        private TimeSpan ConvertDTFromDouble(double val)
        {
            return TimeSpan.FromSeconds(val);
        }

        private double DTConvertToDouble(TimeSpan val)
        {
            return val.TotalSeconds;
        }

        private void UserControl_Initialized(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Re-scales the Y axis when a line's check box is toggled, so the view follows the set of
        /// visible lines.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {


            FitToView();
        }


        /// <summary>
        /// Keeps the current X range and sets Y to the union of the shown lines' min and max,
        /// padded by 5% on each side. For example, min 0 and max 100 give distance 5, so Y runs
        /// from -5 with height 110. With no line shown, both bounds stay 0 and the height is 0.
        /// </summary>
        public void FitToView()
        {
            if (!dataload || _data == null || _data.Count < 1) return;

            var rect = Plotter.Viewport.Visible;
            double dmax = 0;
            double dmin = 0;
            bool init = true;
            foreach (var d in dlines)
            {
                if (d.Show)
                {
                    if (init)
                    {
                        dmax = d.maxy;
                        dmin = d.miny;
                        init = false;
                    }
                    else
                    {
                        if (dmax < d.maxy) dmax = d.maxy;
                        if (dmin > d.miny) dmin = d.miny;
                    }
                }
            }

            var distance = (dmax - dmin) * 0.05;
            Plotter.Viewport.Visible = new DataRect(rect.XMin, dmin - distance, rect.Width, dmax - dmin + 2 * distance);
        }
        /// <summary>
        /// Set only by LoadData after a successful load; until then FitToView does nothing.
        /// </summary>
        private bool dataload = false;

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Labels the cursor's X position as a time of day plus day and month, converted back
            // through the same date axis used for the X mapping. A NaN position shows an empty
            // label.
            CursorA1.XTextMapping = delegate (double value)
            {
                if (double.IsNaN(value)) return "";
                else
                    return dateAxis3.ConvertFromDouble(value).ToString("HH:mm:ss d.MMM");

            };



        }
    }

    public class DiagramLines : List<DiagramLine>
    {
        public DiagramLines()
        {
        }


        /// <summary>
        /// Indexed by the column position i from the header, so it supplies colours for at most
        /// this many columns.
        /// </summary>
        public static Color[] colors = new Color[]
        {
            Colors.Black,
            Colors.Blue,
            Colors.Crimson,
            Colors.DarkCyan,
            Colors.DarkGreen,
            Colors.BlueViolet,
            Colors.Brown,
            Colors.Green,
            Colors.Gray,
            Colors.Maroon,
            Colors.SteelBlue,
            Colors.Red,
            Colors.Teal,
            Colors.YellowGreen,
            Colors.LightSalmon,
            Colors.Magenta,
            Colors.Goldenrod,
            Colors.IndianRed,
            Colors.MediumSpringGreen,
            Colors.MediumSlateBlue,
            Colors.DarkOrchid,
            Colors.DarkOrange,
            Colors.DarkKhaki,
            Colors.DarkMagenta,
            Colors.Coral,
            Colors.Chocolate,
            Colors.DimGray,
            Colors.Lime,
            Colors.Indigo,
            Colors.IndianRed
        };
    }

    /// <summary>
    /// One parsed log line. Values are stored by column position, with index 0 being the first
    /// field after the time.
    /// </summary>
    public class DataRow
    {
        public int Id;
        public DateTime dt = DateTime.Now;
        public string dtstring { get { return dt.ToString("HH:mm:ss"); } }

        public TimeSpan ts { get; set; }
        /// <summary>
        /// Read-only in practice: the setter ignores assignments, and the value always derives from
        /// ts.
        /// </summary>
        public double tins { get { return ts.TotalSeconds; } set { } }

        /// <summary>
        /// Fixed at 32 slots; columns with no field in a row keep 0.
        /// </summary>
        public double[] datavalue = new double[32];
        public static int ccount;


        public string TimeText { get { return dt.ToString("HH:mm:ss"); } }
        public string DateText { get { return dt.ToShortDateString(); } }

        public double this[int index]
        {
            get
            {
                return datavalue[index];

            }
            set
            {
                datavalue[index] = value;
            }
        }
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append(Id.ToString() + "\t");
            sb.Append(dt.ToString() + "\t");
            sb.Append(ts.ToString() + "\t");
            int max = 30;
            // Prints at most 30 values, and no more than the shared ccount from the last header
            // parsed.
            for (int i = 0; (i < max) && (i < ccount); i++)
            {
                sb.AppendFormat("{0,-15}\t", datavalue[i]);
            }
            return sb.ToString();
        }
    }

    public class AutoScrollListBox : ListBox
    {
        public static readonly DependencyProperty AutoScrollProperty =
            DependencyProperty.Register("AutoScroll", typeof(bool), typeof(AutoScrollListBox),
            new UIPropertyMetadata(false, OnAutoScrollChanged));
        public bool AutoScroll
        {
            get
            {
                return (bool)GetValue(AutoScrollProperty);
            }
            set
            {
                SetValue(AutoScrollProperty, value);
            }
        }

        /// <summary>
        /// Subscribes only on a false-to-true change and unsubscribes only on true-to-false. This
        /// keeps exactly one handler attached while AutoScroll is on.
        /// </summary>
        public static void OnAutoScrollChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            AutoScrollListBox me = (AutoScrollListBox)s;
            if ((bool)e.NewValue == true && (bool)e.OldValue == false)
            {
                if (me.Items is INotifyCollectionChanged ic)
                {
                    ic.CollectionChanged += me.ic_CollectionChanged;
                }
            }
            if ((bool)e.NewValue == false && (bool)e.OldValue == true)
            {
                if (me.Items is INotifyCollectionChanged ic)
                {
                    ic.CollectionChanged -= me.ic_CollectionChanged;
                }
            }
        }

        /// <summary>
        /// Scrolls to the last item only while the list is visible and holds more than one item.
        /// Changes made while it is hidden do not scroll it later.
        /// </summary>
        private void ic_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var itemCollection = sender as ItemCollection;
            if (!this.IsVisible) return;
            if (itemCollection != null && itemCollection.Count > 1)
            {
                this.ScrollIntoView(itemCollection[itemCollection.Count-1]);

            }
        }
    }
    public class BoolTiVisConverter : System.Windows.Data.IValueConverter
    {
        public bool Collapse { get; set; }
        public bool Reverse { get; set; }
        public object Convert(object value, System.Type targetType,
                              object parameter, CultureInfo culture)
        {
            // With Reverse false, true maps to Visible; with Reverse true, false maps to Visible.
            // The other value maps to Collapsed or Hidden, depending on Collapse.
            if (((bool)value) == !Reverse)
                return Visibility.Visible;
            else
            {
                if (Collapse) return Visibility.Collapsed;
                else return Visibility.Hidden;
            }
        }

        public object ConvertBack(object value, System.Type targetType,
                                  object parameter, CultureInfo culture)
        {
            // Any non-Visible state converts back to the value that hides the element, so Hidden
            // and Collapsed give the same result.
            if (((Visibility)value) == Visibility.Visible)
                return !Reverse;
            else
                return Reverse;
        }
    }
    public class StringValDifConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Divides the shown text in Convert and multiplies it in ConvertBack, so the displayed
        /// value is the source scaled by this factor.
        /// </summary>
        public double Devisor { get; set; }
        public object Convert(object value, System.Type targetType,
                              object parameter, CultureInfo culture)
        {
            var svalue = (string)value;
            // Commas become dots before parsing, so "1,5" and "1.5" are both read as one and a
            // half. Text that does not parse is returned unchanged with commas replaced.
            svalue = svalue.Replace(',', '.');
            double des = 0;
            if (double.TryParse(svalue, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-GB"), out des))
            {
                des = des / Devisor;
                return des.ToString(CultureInfo.CreateSpecificCulture("en-GB"));
            }
            else return svalue;
        }

        public object ConvertBack(object value, System.Type targetType,
                                  object parameter, CultureInfo culture)
        {
            var svalue = (string)value;
            svalue = svalue.Replace(',', '.');
            double des = 0;
            if (double.TryParse(svalue, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-GB"), out des))
            {
                // Multiplies and rounds to a whole number, so "1.5" with Devisor 1000 becomes
                // "1500".
                des = des * Devisor;
                return des.ToString("F0");
            }
            else return svalue;
        }


    }
}
