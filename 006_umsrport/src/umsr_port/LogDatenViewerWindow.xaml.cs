/*
 * Shows one set of log data in a window. When the window loads, the text in LogData goes to
 * LogDatenCtrl. That control's parsed records, log entries and raw text then fill the list boxes
 * and text boxes. CreateNumerikDataGrid builds a table from the same records, with time and date
 * columns plus one colour-coded column per diagram line.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using umsr_port.converter;

namespace umsr_port {
    /// <summary>
    /// Interaction logic for LogDatenViewerWindow.xaml
    /// </summary>
    public partial class LogDatenViewerWindow : Window {
        /// <summary>
        /// Must be set before the window loads; if it is still null at Loaded, every view stays
        /// empty.
        /// </summary>
        public string LogData { get; set; }
        public LogDatenViewerWindow() {
            InitializeComponent();

        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            if (LogData != null) {
                LogDatenCtrl.LoadData(LogData);
                DataLB.ItemsSource = LogDatenCtrl._data;
                if (LogDatenCtrl._data.Count > 0) {
                    // The date box shows the timestamp of the first record only; with no records
                    // it keeps whatever text it had.
                    DatumTB.Text = LogDatenCtrl._data.First().dt.ToString();
                }
                LogLB.ItemsSource = LogDatenCtrl._logs;
                RawTB.Text = LogDatenCtrl.rawdata;
                CreateNumerikDataGrid();
            }
        }
        public void CreateNumerikDataGrid() {
            // Clearing columns and source first lets the method run again without duplicating
            // columns; with no records the grid is left empty.
            NumericDataGrid.Columns.Clear();
            NumericDataGrid.ItemsSource = null;
            if (LogDatenCtrl._data == null || LogDatenCtrl._data.Count == 0) {
                return;
            }
            DataGridTextColumn datecol = new DataGridTextColumn();
            datecol.IsReadOnly = true;
            datecol.Header = "Zeit";
            datecol.Binding = new Binding("TimeText");
            NumericDataGrid.Columns.Add(datecol);

            datecol = new DataGridTextColumn();
            datecol.IsReadOnly = true;
            datecol.Header = "Datum";
            datecol.Binding = new Binding("DateText");
            NumericDataGrid.Columns.Add(datecol);

            SolidColorBrush fc = new SolidColorBrush(Colors.DarkBlue);

            foreach (DiagramLine dl in LogDatenCtrl.dlines) {
                datecol = new DataGridTextColumn();
                datecol.IsReadOnly = true;
                datecol.Header = dl.Label;

                // Each cell reads the record's indexer with the line's Id and gets its background
                // from the converter, scaled between the line's miny and maxy.
                Setter backgroundSetter = new Setter(DataGridCell.BackgroundProperty, new Binding() { Path = new PropertyPath("[(0)]", dl.Id), Converter = new ValueToColorBruschConverter { min = dl.miny, max = dl.maxy } });
                Style sty = new Style(typeof(DataGridCell));
                sty.Setters.Add(backgroundSetter);
                Setter foregroundSetter = new Setter(DataGridCell.ForegroundProperty, fc);
                sty.Setters.Add(foregroundSetter);

                datecol.CellStyle = sty;
                // With Format F2 and Unit V the format becomes {0:F2} V, so a value of 3.5 shows
                // as 3.50 V.
                datecol.Binding = new Binding { Path = new PropertyPath("[(0)]", dl.Id), StringFormat = string.Format("{{0:{0}}} {1}", dl.Format, dl.Unit) };
                NumericDataGrid.Columns.Add(datecol);
            }
            NumericDataGrid.ItemsSource = LogDatenCtrl._data;
        }
    }

}
