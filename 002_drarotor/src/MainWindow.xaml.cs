/*
 * Drives a WPF window that lists the .sqlite files of the data directory, opens the chosen one as
 * a LogDBSet held in currentDBSet, and shows its data for a year, month, week, day, raw or event
 * range. The data appears in a chart, a numeric grid and selection lists. Almost every selection
 * handler ends in UpdateView, which picks the range from the active tab, asks currentDBSet to load
 * it, rebuilds the numeric grid and rebinds each diagram line to the chart. The navigation buttons
 * only change the month, week or day selector, whose change handler below then calls UpdateView.
 * currentDBSet is the shared state, and most handlers return early while it or its CurrentData is
 * null.
 */
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Charts.Navigation;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using umsr_port.converter;
using solrenix_lib;

namespace drarotor
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The opened database file. It is replaced on each file selection, is null until one is
        /// chosen, and supplies all data, lists and diagram lines the handlers use.
        /// </summary>
        private LogDBSet currentDBSet;

        /// <summary>
        /// Range of the last time-based load, set by UpdateView just before each Read call. The
        /// raw, event and empty-selection branches leave it unchanged.
        /// </summary>
        public DateTime DataBeginDate { get; set; }
        public DateTime DataEndDate { get; set; }

        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the icon and title binding, fills the file list, and preselects the current month
        /// and today. currentDBSet is still null at this point, so the UpdateView calls caused by
        /// these selections return at once.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Uri iconUri = new Uri("pack://application:,,,/img/logo1.png", UriKind.RelativeOrAbsolute);
            this.Icon = new BitmapImage(iconUri);
            this.talsaLixLabel.Visibility = Visibility.Visible;
            this.DorvinixLabel.Visibility = Visibility.Hidden;
            this.TitelLineSP.DataContext = GlobalSettings.getInstance();
            InitFileList();
            // SelectedIndex is zero-based, hence the month number minus one. The month list must
            // hold the twelve months in order.
            MonatsauswahlCB.SelectedIndex = DateTime.Now.Month - 1;
            TagessauswahlDP.SelectedDate = DateTime.Now;

            // Called with null sender and args to put the side panel into category grouping as if
            // the button were pressed. The handler does not read either argument.
            GroupByKategoryBtn_Click(null, null);           // Grob nach Kategorie gruppiert (GROB)

            // Cursor label: converts the chart x value back to a time through the same dateAxis2
            // that UpdateView uses for the x mapping. A NaN position yields an empty label.
            CursorA1.XTextMapping = (double x) =>
            {
                if (double.IsNaN(x)) return "";
                DateTime dt = dateAxis2.ConvertFromDouble(x);
                return dt.ToString("HH:mm:ss d.MMM");
            };
        }

        /// <summary>
        /// Builds one FileDescEntry per .sqlite file in the top level of DataDir, expecting a
        /// four-digit year at the end of the name. Example: "Abc_Def1234.sqlite" gives the short
        /// name "Abc_Def1234", the Name "Abc Def" and the Jahr 1234.
        /// </summary>
        private void InitFileList()
        {
            List<FileDescEntry> fileEntrys = new List<FileDescEntry>();
            try
            {
                string root = GlobalSettings.getInstance().DataDir;
                foreach (string dirName in Directory.EnumerateFiles(root, "*.sqlite", SearchOption.TopDirectoryOnly))
                {
                    FileDescEntry file = new FileDescEntry();
                    file.FileDirName = dirName;
                    // Cuts at the last backslash, which matches the Windows paths that
                    // EnumerateFiles returns there.
                    string shortName = dirName.Substring(dirName.LastIndexOf(@"\") + 1);
                    shortName = shortName.Substring(0, shortName.LastIndexOf(@"."));
                    // A short name of fewer than four characters makes Substring throw. The catch
                    // below then shows the exception, and ItemsSource is not reassigned.
                    file.Name = shortName.Substring(0, shortName.Length - 4);
                    file.Name = file.Name.Replace("_", " ");
                    int jahr = 0;
                    // If the last four characters are not a number, TryParse leaves jahr at 0.
                    // Such entries never rebuild the week list in DBFileList_SelectionChanged.
                    int.TryParse(shortName.Substring(shortName.Length - 4, 4), out jahr);
                    file.Jahr = jahr;
                    fileEntrys.Add(file);
                }
                // Assigned only after the whole loop succeeds, so any exception keeps the previous
                // list bound.
                DBFileList.ItemsSource = fileEntrys;
            }
            catch (System.Exception ex)
            {
                // Any error, such as a missing directory, is shown as full text and is not
                // rethrown.
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Lets the user pick a new data directory with the WinForms folder dialog. On OK it stores
        /// the path, reloads the file list and calls WriteToFile, in that order. A cancel changes
        /// nothing.
        /// </summary>
        private void DirSelectBtn_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.Description = "Datenspeicherverzeichnis";
            dialog.SelectedPath = GlobalSettings.getInstance().DataDir;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                GlobalSettings.getInstance().DataDir = dialog.SelectedPath;
                InitFileList();
                GlobalSettings.getInstance().WriteToFile();
            }
        }

        /// <summary>
        /// A tab change resets both skip positions to zero before the reload, so the raw and event
        /// views start again from position zero.
        /// </summary>
        private void ZeitTabC_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(currentDBSet != null)
            {
                currentDBSet.SkipPosition = 0;
                currentDBSet.EventSkipPosition = 0;
            }
            UpdateView();
        }

        private void MonatsauswahlCB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateView();
        }

        private void WochensauswahlCB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateView();
        }

        private void TagessauswahlDP_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateView();
        }

        private void RAWDP_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateView();
        }

        /// <summary>
        /// Opens the selected file as a new LogDBSet and rebinds every view to it.
        /// SaveColumnPropBtn_Click and SaveCalcPropBtn_Click also call it with null arguments to
        /// reload the same file. The diagram lines of the old set are removed from the chart before
        /// the set is replaced.
        /// </summary>
        private void DBFileList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var fileDescEntry = DBFileList.SelectedItem as FileDescEntry;
            if(fileDescEntry != null)
            {
                int oldJahr = 0;
                if(currentDBSet != null)
                {
                    oldJahr = currentDBSet.Jahr;
                    if (currentDBSet.DiagrammLines != null)
                    {
                        currentDBSet.DiagrammLines.RemoveAllDiagramLines();
                    }
                }
                // Created from the full path. Jahr is copied from the file entry afterwards, and
                // UpdateView uses it for the year and month ranges.
                currentDBSet = new LogDBSet(fileDescEntry.FileDirName);
                currentDBSet.Jahr = fileDescEntry.Jahr;
                DateSelectBorder.DataContext = currentDBSet;

                statListDataGrid.ItemsSource = currentDBSet.StatList;
                ColumnSelectLB.ItemsSource = currentDBSet.StatList;

                // The week list is rebuilt only for a parsed year that differs from the previous
                // set's year. oldJahr is 0 when no set was open. Switching between two files of
                // the same year keeps the existing week list and selection.
                if (fileDescEntry.Jahr > 0 && fileDescEntry.Jahr != oldJahr)
                {
                    List<WeekDesc> wlst = new List<WeekDesc>();
                    int nr = 1;
                    // The first week runs from the first day of the year to the next Sunday, since
                    // DayOfWeek counts Sunday as 0. Example: a year starting on a Wednesday (3)
                    // gets ed four days later, a Sunday. A year starting on a Sunday (0) gets ed
                    // seven days later, so that first entry spans eight days.
                    DateTime bd = new DateTime(fileDescEntry.Jahr, 1, 1, 0, 0, 0);
                    DateTime ed = bd.AddDays(7 - (int)bd.DayOfWeek);
                    // Aktuelle Woche
                    WeekDesc currentWeekDesc = null;
                    // Each later week starts the day after the previous end and runs for seven
                    // days. The loop stops once a start falls in the next year, so the last week's
                    // end may lie in that next year.
                    while (bd.Year == fileDescEntry.Jahr)
                    {
                        WeekDesc wd = new WeekDesc();
                        wd.nr = nr++;
                        wd.bd = bd;
                        wd.ed = ed;
                        // ed is at midnight, so ed.AddDays(1) makes the whole end day count. The
                        // week containing now is remembered so it can be preselected.
                        if (DateTime.Now >= bd && DateTime.Now < ed.AddDays(1))
                        {
                            currentWeekDesc = wd;
                        }
                        wlst.Add(wd);
                        bd = ed.AddDays(1);
                        ed = ed.AddDays(7);
                    }
                    WochensauswahlCB.ItemsSource = wlst;
                    // If now is not in the file's year, no week is preselected. The week tab then
                    // takes the RemoveData branch of UpdateView until a week is chosen.
                    if (currentWeekDesc != null)
                    {
                        WochensauswahlCB.SelectedItem = currentWeekDesc;
                    }
                }
                rowListDataGrid.ItemsSource = currentDBSet.RowList;
                calcListDataGrid.ItemsSource = currentDBSet.CalcList;
                DataDetailLB.ItemsSource = currentDBSet.DiagrammLines;
                InitSelectByIO();                       // Einlesen der Information anhand des IO Punktes (unsichtbar)
                InitSelectByKategory();                 // Einlesen der Information anhand der Kategorie (unsichtbar)
                InitListBox();                          // (unsichtbar)
                // Runs last, after all lists are bound to the new set, so the load for the active
                // tab sees the fresh set.
                UpdateView();
            }
        }

        /// <summary>
        /// Prev raises SkipPosition by one and Next lowers it by one. Each then reloads, and
        /// LogDBSet.ReadRAWData decides how the position selects rows.
        /// </summary>
        private void RawPrevBtn_Click(object sender, RoutedEventArgs e)
        {
            if (currentDBSet == null || currentDBSet.CurrentData == null) return;
            currentDBSet.SkipPosition++;
            UpdateView();
        }
        private void RawNextBtn_Click(object sender, RoutedEventArgs e)
        {
            if (currentDBSet == null) return;
            currentDBSet.SkipPosition--;
            UpdateView();
        }

        /// <summary>
        /// Loads the range for the active tab into currentDBSet, rebuilds the numeric grid, then
        /// binds each diagram line to the chart. Tab indexes 0 to 5 must match the tab order in
        /// ZeitTabC. Any other index loads nothing and shows whatever CurrentData already holds.
        /// </summary>
        private void UpdateView()
        {
            if (currentDBSet == null) return;
            int tabIndex = ZeitTabC.SelectedIndex;              // Zeit- oder RAW-Daten
            switch (tabIndex)
            {
                case 0:             // Jahr
                    DataBeginDate = new DateTime(currentDBSet.Jahr, 1, 1, 0, 0, 0); ;
                    // The end is one second before midnight of the last day, so the range is
                    // inclusive at second resolution. The month, week and day ranges follow the
                    // same pattern.
                    DataEndDate = new DateTime(currentDBSet.Jahr, 12, 31, 23, 59, 59);
                    currentDBSet.ReadYearData(DataBeginDate, DataEndDate);
                    break;
                case 1:             // Monat
                    // No month selected (-1) clears the data instead of building a range.
                    if(MonatsauswahlCB.SelectedIndex < 0)
                    {
                        currentDBSet.RemoveData();
                    }
                    else
                    {
                        // Month index 0 to 11 maps to months 1 to 12. The end is the start plus
                        // one month minus one second. Example: a 30-day month starting on the 1st
                        // at 00:00:00 ends on the 30th at 23:59:59.
                        DataBeginDate = new DateTime(currentDBSet.Jahr, MonatsauswahlCB.SelectedIndex + 1, 1, 0, 0, 0);
                        DataEndDate = DataBeginDate.AddMonths(1).AddSeconds(-1);
                        currentDBSet.ReadMonthData(DataBeginDate, DataEndDate);
                    }
                    break;
                case 2:             // Woche
                    WeekDesc weekDesc = WochensauswahlCB.SelectedItem as WeekDesc;
                    if (weekDesc == null)
                    {
                        currentDBSet.RemoveData();
                    }
                    else
                    {
                        // The time parts of the week bounds are dropped, and the end is set to
                        // 23:59:59 so the last day is included in full.
                        DataBeginDate = new DateTime(weekDesc.bd.Year, weekDesc.bd.Month, weekDesc.bd.Day, 0, 0, 0);
                        DataEndDate = new DateTime(weekDesc.ed.Year, weekDesc.ed.Month, weekDesc.ed.Day, 23, 59, 59);
                        currentDBSet.ReadWeekData(DataBeginDate, DataEndDate);
                    }
                    break;
                case 3:             // Tag
                    // With no date picked, the data is cleared.
                    if (TagessauswahlDP.SelectedDate.HasValue)
                    {
                        DataBeginDate = new DateTime(TagessauswahlDP.SelectedDate.Value.Year,
                                                    TagessauswahlDP.SelectedDate.Value.Month,
                                                    TagessauswahlDP.SelectedDate.Value.Day, 0, 0, 0);
                        DataEndDate = new DateTime(TagessauswahlDP.SelectedDate.Value.Year,
                                                    TagessauswahlDP.SelectedDate.Value.Month,
                                                    TagessauswahlDP.SelectedDate.Value.Day, 23, 59, 59);
                        currentDBSet.ReadDayData(DataBeginDate, DataEndDate);
                    }
                    else
                    {
                        currentDBSet.RemoveData();
                    }
                    break;
                case 4:             // RAW-Data
                    currentDBSet.ReadRAWData();
                    break;
                case 5:             // Event-Data
                    currentDBSet.ReadEventData();
                    break;
            }
            // The grid is rebuilt before the empty check, so it is also emptied when nothing was
            // loaded.
            CreateNumerikDataGrid();
            // On empty data each line only drops its data source; the lines themselves are kept,
            // and MainDiagrammlineLB is not rebound.
            if (currentDBSet.CurrentData == null || currentDBSet.CurrentData.Count == 0)
            {
                foreach (MDDiagramLine mDLine in currentDBSet.DiagrammLines)
                {
                    mDLine.ClearDataSource();
                }
                return;
            }
            // One data source over CurrentData is shared by all lines. Each MData's dt timestamp
            // is mapped through dateAxis2 as its x value, so the x axis shows time.
            var eds = new EnumerableDataSource<MData>(currentDBSet.CurrentData);
            eds.SetXMapping(b => dateAxis2.ConvertToDouble(b.dt));
            foreach (MDDiagramLine mDLine in currentDBSet.DiagrammLines)
            {
                mDLine.InitDiagramLine(MainPlotter, eds, currentDBSet.CurrentData);
            }
            MainDiagrammlineLB.ItemsSource = currentDBSet.DiagrammLines;
        }

        /// <summary>
        /// Rebuilds the NumericDataGrid columns from the current diagram lines: a fixed time column
        /// and date column, then one column per line whose Id is not 0, each bound to the row value
        /// at that Id. Non-UT cells get a background from ValueToColorBruschConverter, scaled to
        /// that column's min and max over CurrentData. UT columns show the value through
        /// uMSRTimeCodeConverter instead of a number format.
        /// </summary>
        public void CreateNumerikDataGrid()
        {
            // Columns and ItemsSource are cleared first, so an empty load leaves an empty grid
            // rather than the columns of the previous load.
            NumericDataGrid.Columns.Clear();
            NumericDataGrid.ItemsSource = null;
            if (currentDBSet.CurrentData == null || currentDBSet.CurrentData.Count == 0)
            {
                return;
            }
            // Zeit und Datum
            DataGridTextColumn column = new DataGridTextColumn();
            column.IsReadOnly = true;
            column.Header = "Zeit";
            column.Binding = new Binding("TimeText");
            NumericDataGrid.Columns.Add(column);
            column = new DataGridTextColumn();
            column.IsReadOnly = true;
            column.Header = "Datum";
            column.Binding = new Binding("DateText");
            NumericDataGrid.Columns.Add(column);
            SolidColorBrush darkBlue = new SolidColorBrush(Colors.DarkBlue);
            foreach (var dLine in currentDBSet.DiagrammLines)
            {
                // Id 0 gets no column here; the rows are sorted by their value at index 0 at the
                // end.
                if (dLine.Id == 0)
                {
                    continue;
                }
                column = new DataGridTextColumn();
                column.IsReadOnly = true;
                // Three-line header: both labels and the category.
                column.Header = dLine.Label + "\n" + dLine.Label2 + "\n" + dLine.Kategorie;
                if(dLine.Format != "UT")
                {
                    // PropertyPath "[(0)]" with dLine.Id as its parameter binds to the row indexer
                    // at that Id, the same value as b[dLine.Id]. min and max are computed once per
                    // column over all rows, so each column is coloured on its own scale.
                    Setter backgroundColor = new Setter(DataGridCell.BackgroundProperty,
                            new Binding()
                            {
                                Path = new PropertyPath("[(0)]", dLine.Id),
                                Converter = new ValueToColorBruschConverter()
                                                {
                                                    min = currentDBSet.CurrentData.Min(b => b[dLine.Id]),
                                                    max = currentDBSet.CurrentData.Max(b => b[dLine.Id])
                                                }
                            });
                    Style bgc = new Style(typeof(DataGridCell));
                    bgc.Setters.Add(backgroundColor);
                    // A fixed dark blue text colour keeps the text on the coloured background; it
                    // is applied only to non-UT columns.
                    Setter fgc = new Setter(DataGridCell.ForegroundProperty, darkBlue);
                    bgc.Setters.Add(fgc);
                    column.CellStyle = bgc;
                }
                if (dLine.Format == "UT")
                {
                    column.Binding = new Binding()
                    {
                        Path = new PropertyPath("[(0)]", dLine.Id),
                        Converter = new uMSRTimeCodeConverter()
                    };
                }
                else
                {
                    // The doubled braces are literal. Example: Format "F2" and Unit "kW" give
                    // "{0:F2} kW", so a value 3.14159 shows as "3.14 kW".
                    column.Binding = new Binding()
                    {
                        Path = new PropertyPath("[(0)]", dLine.Id),
                        StringFormat = string.Format("{{0:{0}}} {1}", dLine.Format, dLine.Unit)
                    };
                }
                NumericDataGrid.Columns.Add(column);
            }
            // The grid rows are ordered by the value at index 0; the chart keeps CurrentData in
            // its own order.
            NumericDataGrid.ItemsSource = currentDBSet.CurrentData.OrderBy(b => b[0]);
        }

        /// <summary>
        /// Same scheme as the raw buttons: Next lowers EventSkipPosition by one, Prev raises it by
        /// one, and each then reloads.
        /// </summary>
        private void EventNextBtn_Click(object sender, RoutedEventArgs e)
        {
            if (currentDBSet == null || currentDBSet.CurrentData == null)
                return;
            currentDBSet.EventSkipPosition--;
            UpdateView();
        }

        private void EventPrevBtn_Click(object sender, RoutedEventArgs e)
        {
            if (currentDBSet == null || currentDBSet.CurrentData == null)
                return;
            currentDBSet.EventSkipPosition++;
            UpdateView();
        }

        /// <summary>
        /// Asks for a .txt target and passes the path and the header choice to ExportCurrentData. A
        /// cancelled dialog returns without writing.
        /// </summary>
        private void ExportBtn_Click(object sender, RoutedEventArgs e)
        {
            if (currentDBSet == null || currentDBSet.CurrentData == null)
                return;
            // Create SaveFileDialog 
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.FileName = "xlog_export"; // Default file name
            dlg.DefaultExt = ".txt"; // Default file extension
            dlg.Filter = "Text documents (.txt)|*.txt"; // Filter files by extension
            // Show save file dialog box
            Nullable<bool> result = dlg.ShowDialog();
            if (result != true)
                return;
            string fileName = dlg.FileName;
            // Value is read directly, so IncludeHeaderCB must be true or false here and not null.
            currentDBSet.ExportCurrentData(fileName, IncludeHeaderCB.IsChecked.Value);
        }

        /// <summary>
        /// Saves the column settings, then reopens the same file through the selection handler so
        /// every view is rebuilt from the stored settings. The week list stays as it was because
        /// the year is unchanged.
        /// </summary>
        private void SaveColumnPropBtn_Click(object sender, RoutedEventArgs e)
        {
            if (currentDBSet != null)
            {
                currentDBSet.SaveRowList();
                DBFileList_SelectionChanged(null, null);
            }
        }

        /// <summary>
        /// Same pattern as SaveColumnPropBtn_Click, but saves the calculation list before the
        /// reload.
        /// </summary>
        private void SaveCalcPropBtn_Click(object sender, RoutedEventArgs e)
        {
            if (currentDBSet != null)
            {
                currentDBSet.SaveCalcList();
                DBFileList_SelectionChanged(null, null);
            }
        }

        #region group by kind
        /// <summary>
        /// The four panel buttons act as a radio group: each one checks itself, unchecks the others
        /// and shows only its own panel. This one shows PortsTreeView and refills it grouped by
        /// Kategorie.
        /// </summary>
        private void GroupByKategoryBtn_Click(object sender, RoutedEventArgs e)
        {
            DataDetailBtn.IsChecked = false;
            DataDetailLB.Visibility = Visibility.Hidden;
            GroupByKategoryBtn.IsChecked = true;
            PortsTreeView.Visibility = Visibility.Visible;
            GroupByTypBtn.IsChecked = false;
            WertTreeView.Visibility = Visibility.Hidden;
            ListByNumberBtn.IsChecked = false;
            MainDiagrammlineLB.Visibility = Visibility.Hidden;
            InitSelectByKategory();
        }
        /// <summary>
        /// Shows WertTreeView and refills it grouped by Label2WithUnit.
        /// </summary>
        private void GroupByTypBtn_Click(object sender, RoutedEventArgs e)
        {
            DataDetailBtn.IsChecked = false;
            DataDetailLB.Visibility = Visibility.Hidden;
            GroupByKategoryBtn.IsChecked = false;
            PortsTreeView.Visibility = Visibility.Hidden;
            GroupByTypBtn.IsChecked = true;
            WertTreeView.Visibility = Visibility.Visible;
            ListByNumberBtn.IsChecked = false;
            MainDiagrammlineLB.Visibility = Visibility.Hidden;
            InitSelectByIO();
        }
        /// <summary>
        /// Shows the flat MainDiagrammlineLB list and refills it with all diagram lines.
        /// </summary>
        private void ListByNumberBtn_Click(object sender, RoutedEventArgs e)
        {
            DataDetailBtn.IsChecked = false;
            DataDetailLB.Visibility = Visibility.Hidden;
            GroupByKategoryBtn.IsChecked = false;
            PortsTreeView.Visibility = Visibility.Hidden;
            GroupByTypBtn.IsChecked = false;
            WertTreeView.Visibility = Visibility.Hidden;
            ListByNumberBtn.IsChecked = true;
            MainDiagrammlineLB.Visibility = Visibility.Visible;
            InitListBox();
        }
        /// <summary>
        /// Only switches panels. Its list is bound to the diagram lines in
        /// DBFileList_SelectionChanged, and MainPlotter_MouseMove updates line values only while
        /// this list is visible.
        /// </summary>
        private void DataDetailBtn_Click(object sender, RoutedEventArgs e)
        {
            GroupByKategoryBtn.IsChecked = false;
            PortsTreeView.Visibility = Visibility.Hidden;
            GroupByTypBtn.IsChecked = false;
            WertTreeView.Visibility = Visibility.Hidden;
            ListByNumberBtn.IsChecked = false;
            MainDiagrammlineLB.Visibility = Visibility.Hidden;
            DataDetailBtn.IsChecked = true;
            DataDetailLB.Visibility = Visibility.Visible;
        }

        private void InitListBox()
        {
            if (currentDBSet == null) return;
            // ToList takes a copy, so later changes to DiagrammLines do not reach this list until
            // it is rebuilt. UpdateView rebinds the live collection after each non-empty load.
            MainDiagrammlineLB.ItemsSource = currentDBSet.DiagrammLines.ToList();
        }

        /// <summary>
        /// Groups the lines that are not Collapsed by Kategorie into DiagrammLineKategorie nodes
        /// for PortsTreeView. Groups appear in the order of each category's first line.
        /// </summary>
        private void InitSelectByKategory()
        {
            if (currentDBSet == null) return;
            var groupedLines = currentDBSet.DiagrammLines
                                    .Where(b => b.IsVisible != Visibility.Collapsed)
                                    .GroupBy(b => b.Kategorie)
                                    .ToList();
            List<DiagrammLineKategorie> tvb = new List<DiagrammLineKategorie>();
            foreach (var kategorie in groupedLines)
            {
                DiagrammLineKategorie dlk = new DiagrammLineKategorie();
                dlk.Name = kategorie.Key;
                foreach (var dline in kategorie)
                {
                    dlk.Members.Add(dline);
                }
                tvb.Add(dlk);
            }
            this.PortsTreeView.ItemsSource = tvb;
        }

        /// <summary>
        /// Same grouping as InitSelectByKategory, but keyed on Label2WithUnit for WertTreeView.
        /// Lines with equal Label2WithUnit text share one node.
        /// </summary>
        private void InitSelectByIO()
        {
            if (currentDBSet == null) return;
            var groupedLines = currentDBSet.DiagrammLines
                .Where(b => b.IsVisible != Visibility.Collapsed)
                .GroupBy(b => b.Label2WithUnit)
                .ToList();
            List<DiagrammLineKategorie> tvb = new List<DiagrammLineKategorie>();
            foreach (var typ in groupedLines)
            {
                DiagrammLineKategorie dlk = new DiagrammLineKategorie();
                dlk.Name = typ.Key;
                foreach (var dline in typ)
                {
                    dlk.Members.Add(dline);
                }
                tvb.Add(dlk);
            }
            this.WertTreeView.ItemsSource = tvb;
        }
        #endregion

        /// <summary>
        /// While the detail list is visible, turns the mouse x position into a time. It passes the
        /// first row in time order that lies strictly later than that time to
        /// UpdateValuesToDiagramLines. Past the last row it passes null.
        /// </summary>
        private void MainPlotter_MouseMove(object sender, MouseEventArgs e)
        {
            if (currentDBSet == null || currentDBSet.CurrentData == null)
            {
                return;
            }
            if (DataDetailLB.Visibility != Visibility.Visible)
            {
                return;
            }
            Point pos = Mouse.GetPosition(CursorA1);
            CoordinateTransform transform = MainPlotter.Viewport.Transform;
            // The position is taken relative to CursorA1 and converted with the viewport transform
            // into data coordinates, so X is on the dateAxis2 scale.
            pos = pos.ScreenToData(transform);
            DateTime dt = dateAxis2.ConvertFromDouble(pos.X);
            foreach (var row in currentDBSet.CurrentData.OrderBy(b => b.dt))
            {
                // Because of the strict comparison, a row exactly at the cursor time is passed
                // over in favour of the next one.
                if (row.dt > dt)
                {
                    currentDBSet.UpdateValuesToDiagramLines(row);
                    return;
                }
            }
            currentDBSet.UpdateValuesToDiagramLines(null);
        }

        #region Summary helfer
        /// <summary>
        /// Only sets the Show flag of every line; the data and the view range are untouched.
        /// </summary>
        private void ShowAllBtn_Click(object sender, RoutedEventArgs e)
        {
            if (currentDBSet == null || currentDBSet.CurrentData == null)
                return;
            foreach (var l in currentDBSet.DiagrammLines)
            {
                l.Show = true;
            }
        }

        private void ShowClaerBtn_Click(object sender, RoutedEventArgs e)
        {
            if (currentDBSet == null || currentDBSet.CurrentData == null)
                return;
            foreach (var l in currentDBSet.DiagrammLines)
            {
                l.Show = false;
            }
        }
        private void ZoomToAllBtn_Click(object sender, RoutedEventArgs e)
        {
            if (currentDBSet == null || currentDBSet.CurrentData == null)
                return;
            FitToSelView(currentDBSet.DiagrammLines.ToList());
        }
        /// <summary>
        /// Sets the visible area to the time span of CurrentData and to the y span of the lines in
        /// dlines whose Show is set, with a 5% margin on each side. Example: y from 10 to 30 gives
        /// a margin of 1, so y runs from 9 to 31. Any exception, such as Min on an empty
        /// CurrentData, is swallowed and the view is kept.
        /// </summary>
        private void FitToSelView(List<MDDiagramLine> dlines)
        {
            if (currentDBSet == null || currentDBSet.CurrentData == null)
                return;
            try
            {
                double ymin = 0;
                double ymax = 0;
                // The first shown line seeds ymin and ymax. If no line is shown, both stay 0 and
                // the range becomes 0 plus the minimum margin.
                bool noIntit = true;
                foreach (var dline in dlines)
                {
                    if (dline.Show)
                    {
                        if (noIntit)
                        {
                            ymin = dline.miny;
                            ymax = dline.maxy;
                            noIntit = false;
                        }
                        else
                        {
                            ymin = ymin > dline.miny ? dline.miny : ymin;
                            ymax = ymax < dline.maxy ? dline.maxy : ymax;
                        }
                    }
                }
                double xmin = dateAxis2.ConvertToDouble(currentDBSet.CurrentData.Min(b => b.dt));
                double xmax = dateAxis2.ConvertToDouble(currentDBSet.CurrentData.Max(b => b.dt));
                double yVab = (ymax - ymin) * 0.05;
                double xVab = (xmax - xmin) * 0.05;
                // Flat data (ymin equal to ymax) would give zero height; the 0.001 floor keeps the
                // rectangle non-empty.
                if (yVab < 0.001) { yVab = 0.001; }
                MainPlotter.Viewport.Visible = new DataRect(xmin - xVab, ymin - yVab, xmax - xmin + 2 * xVab, ymax - ymin + 2 * yVab);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// One menu serves both single lines and category nodes. A line zooms through its own
        /// FitToLine; otherwise the DataContext is taken as a category and the view is fitted to
        /// its members.
        /// </summary>
        private void ZoomToLine_Click(object sender, RoutedEventArgs e)
        {
            var menuItem = sender as MenuItem;
            if (menuItem == null)
                return;
            var dline = menuItem.DataContext as MDDiagramLine;
            if (dline != null)
            {
                dline.FitToLine();
                return;
            }
            var dkat = menuItem.DataContext as DiagrammLineKategorie;
            FitToSelView(dkat.Members.ToList());
        }
        #endregion

        #region Navigation
        /// <summary>
        /// The day buttons only set TagessauswahlDP, and its date-changed handler reloads. First
        /// and last always use the file's year, whatever date is picked.
        /// </summary>
        private void FirstDateBtn_Click(object sender, RoutedEventArgs e)
        {
            if (currentDBSet == null || currentDBSet.CurrentData == null)
                return;
            TagessauswahlDP.SelectedDate = new DateTime(currentDBSet.Jahr, 1, 1);
        }
        private void PrevDateBtn_Click(object sender, RoutedEventArgs e)
        {
            if (currentDBSet == null || currentDBSet.CurrentData == null || !TagessauswahlDP.SelectedDate.HasValue)
                return;
            // Stepping past the year end leaves the file's year. UpdateView then reads that day's
            // range from the same file.
            TagessauswahlDP.SelectedDate = TagessauswahlDP.SelectedDate.Value.AddDays(-1);
        }
        private void CurrentDateBtn_Click(object sender, RoutedEventArgs e)
        {
            if (currentDBSet == null || currentDBSet.CurrentData == null)
                return;
            // This keeps the file's year and takes today's month and day from the system date,
            // using the month's last day if that day does not exist in the file's year.
            TagessauswahlDP.SelectedDate = new DateTime(currentDBSet.Jahr, DateTime.Now.Month, Math.Min(DateTime.Now.Day, DateTime.DaysInMonth(currentDBSet.Jahr, DateTime.Now.Month)));
        }
        private void NextDateBtn_Click(object sender, RoutedEventArgs e)
        {
            if (currentDBSet == null || currentDBSet.CurrentData == null || !TagessauswahlDP.SelectedDate.HasValue)
                return;
            TagessauswahlDP.SelectedDate = TagessauswahlDP.SelectedDate.Value.AddDays(1);
        }
        private void LastDateBtn_Click(object sender, RoutedEventArgs e)
        {
            if (currentDBSet == null || currentDBSet.CurrentData == null)
                return;
            TagessauswahlDP.SelectedDate = new DateTime(currentDBSet.Jahr, 12, 31);
        }
        private void FirstWeekBtn_Click(object sender, RoutedEventArgs e)
        {
            if (currentDBSet == null || currentDBSet.CurrentData == null || WochensauswahlCB.Items.Count == 0)
                return;
            WochensauswahlCB.SelectedIndex = 0;
        }
        private void PrevWeekBtn_Click(object sender, RoutedEventArgs e)
        {
            if (currentDBSet == null || currentDBSet.CurrentData == null || WochensauswahlCB.Items.Count == 0)
                return;
            // Clamped at the first week. With nothing selected (-1) this selects the first week;
            // at index 0 the selection stays the same, so there is no reload.
            int index = WochensauswahlCB.SelectedIndex - 1;
            if (index < 0) index = 0;
            WochensauswahlCB.SelectedIndex = index;
        }
        private void CurrentWeekBtn_Click(object sender, RoutedEventArgs e)
        {
            if (currentDBSet == null || currentDBSet.CurrentData == null || WochensauswahlCB.Items.Count == 0)
                return;
            // Searches the list built in DBFileList_SelectionChanged with the same half-open test.
            // If now is outside the file's year, nothing changes.
            var weekDescs = WochensauswahlCB.ItemsSource as List<WeekDesc>;
            if (weekDescs == null) return;
            foreach (var week in weekDescs)
            {
                if (week.bd <= DateTime.Now && week.ed.AddDays(1) > DateTime.Now)
                {
                    WochensauswahlCB.SelectedItem = week;
                    return;
                }
            }
        }
        private void NextWeekBtn_Click(object sender, RoutedEventArgs e)
        {
            if (currentDBSet == null || currentDBSet.CurrentData == null || WochensauswahlCB.Items.Count == 0)
                return;
            // Clamped at the last week. With nothing selected (-1) this selects the first week.
            int index = WochensauswahlCB.SelectedIndex + 1;
            if (index >= WochensauswahlCB.Items.Count) index = WochensauswahlCB.Items.Count - 1;
            WochensauswahlCB.SelectedIndex = index;
        }
        private void LastWeekBtn_Click(object sender, RoutedEventArgs e)
        {
            if (currentDBSet == null || currentDBSet.CurrentData == null || WochensauswahlCB.Items.Count == 0)
                return;
            WochensauswahlCB.SelectedIndex = WochensauswahlCB.Items.Count - 1;
        }
        private void FirstMonthBtn_Click(object sender, RoutedEventArgs e)
        {
            if (currentDBSet == null || currentDBSet.CurrentData == null)
                return;
            MonatsauswahlCB.SelectedIndex = 0;
        }
        private void PrevMonthBtn_Click(object sender, RoutedEventArgs e)
        {
            if (currentDBSet == null || currentDBSet.CurrentData == null)
                return;
            int index = MonatsauswahlCB.SelectedIndex - 1;
            if (index < 0) index = 0;
            MonatsauswahlCB.SelectedIndex = index;
        }
        /// <summary>
        /// Unlike the other month buttons, this one and NextMonthBtn_Click run without a loaded
        /// set. UpdateView then returns at once.
        /// </summary>
        private void CurrentMonthkBtn_Click(object sender, RoutedEventArgs e)
        {
            MonatsauswahlCB.SelectedIndex = DateTime.Now.Month - 1;
        }
        private void NextMonthBtn_Click(object sender, RoutedEventArgs e)
        {
            int index = MonatsauswahlCB.SelectedIndex + 1;
            if (index >= MonatsauswahlCB.Items.Count) index = MonatsauswahlCB.Items.Count - 1;
            MonatsauswahlCB.SelectedIndex = index;
        }
        private void LastMonthBtn_Click(object sender, RoutedEventArgs e)
        {
            if (currentDBSet == null || currentDBSet.CurrentData == null)
                return;
            // Index 11 is the twelfth month, which relies on the month list holding twelve
            // entries.
            MonatsauswahlCB.SelectedIndex = 11;
        }
        #endregion

        #region context menu
        /// <summary>
        /// Sets Show on every member of the category whose node opened the menu. The DataContext
        /// must be a DiagrammLineKategorie.
        /// </summary>
        private void SelectGroupMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (currentDBSet == null || currentDBSet.CurrentData == null) return;
            var menuItem = sender as MenuItem;
            if (menuItem == null)
                return;
            var descCat = menuItem.DataContext as DiagrammLineKategorie;
            foreach (var dline in descCat.Members)
            {
                dline.Show = true;
            }
        }
        private void DeSelectGroupMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (currentDBSet == null || currentDBSet.CurrentData == null) return;
            var menuItem = sender as MenuItem;
            if (menuItem == null)
                return;
            var descCat = menuItem.DataContext as DiagrammLineKategorie;
            foreach (var dline in descCat.Members)
            {
                dline.Show = false;
            }
        }

        /// <summary>
        /// Hides every line of the set first, then shows only the members of this category.
        /// </summary>
        private void OnlySelectGroupMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (currentDBSet == null || currentDBSet.CurrentData == null) return;
            var menuItem = sender as MenuItem;
            if (menuItem == null)
                return;
            foreach (var line in currentDBSet.DiagrammLines)
            {
                line.Show = false;
            }
            var descCat = menuItem.DataContext as DiagrammLineKategorie;
            foreach (var dline in descCat.Members)
            {
                dline.Show = true;
            }
        }
        #endregion
        /// <summary>
        /// A null IsChecked, possible on a three-state toggle, hides the legend just like false.
        /// </summary>
        private void ShowLegendeBtn_Click(object sender, RoutedEventArgs e)
        {
            // Show Legende
            if (ShowLegendeBtn.IsChecked.HasValue)
            {
                if (ShowLegendeBtn.IsChecked.Value == true)
                {
                    MainPlotter.LegendVisibility = Visibility.Visible;
                }
                else
                {
                    MainPlotter.LegendVisibility = Visibility.Hidden;
                }
            }
            else
            {
                MainPlotter.LegendVisibility = Visibility.Hidden;
            }
        }

    }
}
