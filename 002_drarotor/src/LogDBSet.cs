/*
 * Loads the channel definitions (metainfo) and formula columns (calcinfo) of a SQLite log database
 * and turns both into one numbered sequence of diagram lines and statistic entries, metainfo
 * first, then calcinfo. It also builds the select column list that DataTools uses to fetch
 * measurement rows. The Read* methods replace CurrentData and then call UpdateStatistic, which
 * recomputes the row count, the time range and each entry's min/max. SaveCalcList and SaveRowList
 * each write edits back as one batched script with numbered parameters. InitLogDBSet, which the
 * constructor runs, must complete before any read, because selecttext and StatList come from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;

using System.Collections.ObjectModel;
using System.Data;
using System.Data.SQLite;

using umsr_port.converter;

using solrenix_lib;
using System.IO;

using System.Windows;
using System.Globalization;
using System.Threading;

namespace drarotor
{
    public class LogDBSet : INotifyPropertyChanged
    {
        string _dBName = @"D:\PMeasure\Hauptzaeler _id1_v0_2016.sqlite";
        /// <summary>
        /// Set by InitLogDBSet to the number of metainfo rows plus calcinfo rows, e.g. 5 channels
        /// and 2 formulas give 7.
        /// </summary>
        public int datalinecount = 0;
        int  _jahr = 2000;

        // Current Data
        List<MData> _currentdata = null;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null check lets the object raise changes with no subscriber attached, which would
        /// otherwise throw a NullReferenceException.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                this.PropertyChanged(this, e);
        }

        public string DBFileName
        {
            get { return _dBName; }
            // No equality check, so every assignment raises PropertyChanged, even with the same
            // value.
            set
            {
                _dBName = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DBFileName"));
            }
        }

        public int Jahr
        {
            get { return _jahr; }
            set
            {
                _jahr = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Jahr"));
            }
        }
        /// <summary>
        /// Comma-separated column list handed to DataTools by every Read* method; it stays "*"
        /// until InitLogDBSet replaces it.
        /// </summary>
        public string selecttext = "*";

        ObservableCollection<CalcRow> _calclist = new ObservableCollection<CalcRow>();
        public ObservableCollection<CalcRow> CalcList
        {
            get { return _calclist; }
            set
            {
                _calclist = value;
                OnPropertyChanged(new PropertyChangedEventArgs("CalcList"));
            }
        }

        /// <summary>
        /// Syncs calcinfo with CalcList: rows whose Nr already exists are updated, new rows get the
        /// next free number and are inserted, and stored numbers no longer in the list are deleted.
        /// Example: the table holds 1, 2 and 3 and the list holds Nr 1, 3 and -1, which gives
        /// updates for 1 and 3, an insert as 4 and a delete of 2. Everything runs as one command,
        /// so the whole script executes in a single ExecuteNonQuery call.
        /// </summary>
        public void  SaveCalcList()
        {
            try
            {
              SQLiteConnection m_dbConnection = new SQLiteConnection();
              m_dbConnection.ConnectionString = "Data Source=" + DBFileName;
              m_dbConnection.Open();

              SQLiteCommand command = new SQLiteCommand(m_dbConnection);

                List<int> add_list = new List<int>();

                // Collects the numbers already stored; the Int64 values are narrowed to int.
                using (SQLiteCommand ccheck = new SQLiteCommand("Select nr from calcinfo",m_dbConnection))
                {
                    using (SQLiteDataReader reader = ccheck.ExecuteReader())
                        while (reader.Read())
                        {
                            add_list.Add((int)reader.GetInt64(0));

                        }
                }


                // Stays 0 for an empty table, so the first inserted row gets number 1.
                int maxindex = 0;
                if (add_list.Count > 0)
                    maxindex = add_list.Max();

                // Counts the rows from 1 and goes into every parameter name, so that statements
                // sharing one command never reuse a name, e.g. @titel1 and @titel2.
                int pnr = 0;
                StringBuilder sb = new StringBuilder();
                foreach (CalcRow c in CalcList)
                {
                    try
                    {
                        pnr++;
                        // Removing the number after its update means that a second list row with
                        // the same Nr falls into the insert branch and gets a fresh number.
                        if (add_list.IndexOf(c.Nr) >= 0)
                        {
                            sb.Append("Update  [calcinfo] SET ");
                            sb.AppendFormat("[Formel]= @formel{0},", pnr);
                            sb.AppendFormat("[Titel]= @titel{0},", pnr);
                            sb.AppendFormat("[Kategorie]= @kategorie{0},", pnr);
                            sb.AppendFormat("[Hinweis]= @hinweis{0},", pnr);
                            sb.AppendFormat("[Einheit]= @einheit{0},", pnr);
                            sb.AppendFormat("[Format]= @format{0},", pnr);
                            sb.AppendFormat("[Default]= @default{0},", pnr);
                            sb.AppendFormat("[Visible]= @visible{0}  ", pnr);
                            sb.AppendFormat("WHERE nr = @nr{0}", pnr);
                            sb.AppendLine(";");
                            add_list.Remove(c.Nr);

                        }
                        else
                        {
                            // New numbers always continue above the largest stored one, even when
                            // lower numbers are freed by deletes in the same run; the new number
                            // is written back into the row in memory.
                            maxindex++;
                            c.Nr = maxindex;

                            sb.Append("INSERT INTO [calcinfo] ([nr], [Formel], [Titel],[Kategorie],[Hinweis],[Einheit],[Format],[Default],[Visible]) ");
                            sb.AppendFormat("VALUES ( @nr{0},@formel{0},@titel{0},@kategorie{0},@hinweis{0},@einheit{0},@format{0},@default{0},@visible{0})", pnr).AppendLine();

                            sb.AppendLine(";");


                        }
                        // Both branches use the same parameter names, so one set of values serves
                        // either statement; for inserts @nr holds the number just assigned.
                        command.Parameters.AddWithValue("@nr" + pnr, c.Nr);
                        command.Parameters.AddWithValue("@formel" + pnr, c.Formel ?? "");
                        command.Parameters.AddWithValue("@titel" + pnr, c.Titel ?? "");
                        command.Parameters.AddWithValue("@kategorie" + pnr, c.Kategorie ?? "");
                        command.Parameters.AddWithValue("@hinweis" + pnr, c.Hinweis ?? "");
                        command.Parameters.AddWithValue("@einheit" + pnr, c.Einheit ?? "");
                        command.Parameters.AddWithValue("@format" + pnr, c.Format ?? "");
                        command.Parameters.AddWithValue("@default" + pnr, c.IsDefaultView ? 1 : 0);
                        command.Parameters.AddWithValue("@visible" + pnr, c.IsVisible ? 1 : 0);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString());

                    }
                }

                // Remove -1 Things
                add_list.Remove(-1);

                // Remaining things are to delete
                foreach (int id2 in add_list)
                {
                    // The id goes in as a quoted literal instead of a parameter; it is always an
                    // int read from the table itself.
                    sb.AppendFormat("DELETE FROM [calcinfo] WHERE [nr] = '{0}' ", id2);
                    sb.AppendLine(";");

                }


                // The complete script is also written to the console before it runs.
                command.CommandText = (sb.ToString());
                Console.WriteLine(command.CommandText);



                Console.WriteLine("SQL Script ausführen");
                command.ExecuteNonQuery();
                  m_dbConnection.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

        }

        ObservableCollection<LogTableRow> _rowlist = new ObservableCollection<LogTableRow>();
        public ObservableCollection<LogTableRow> RowList
        {
            get { return _rowlist; }
            set
            {
                _rowlist = value;
                OnPropertyChanged(new PropertyChangedEventArgs("RowList"));
            }
        }


        /// <summary>
        /// Updates only the descriptive columns of existing metainfo rows, matched by Nr. It never
        /// inserts or deletes, and Ch, Parameter, Typ and Modul are not written. Like SaveCalcList,
        /// all statements share one command with parameter names suffixed per row.
        /// </summary>
        public void  SaveRowList()
        {
            try
            {
              SQLiteConnection m_dbConnection = new SQLiteConnection();
              m_dbConnection.ConnectionString = "Data Source=" + DBFileName;
              m_dbConnection.Open();

              SQLiteCommand command = new SQLiteCommand(m_dbConnection);


                int pnr = 0;
                StringBuilder sb = new StringBuilder();
                foreach (LogTableRow c in RowList)
                {
                    try
                    {
                        pnr++;
                        sb.Append("Update  [metainfo] SET ");
                        sb.AppendFormat("[Titel]= @titel{0},", pnr);
                        sb.AppendFormat("[Kategorie]= @kategorie{0},", pnr);
                        sb.AppendFormat("[Hinweis]= @hinweis{0},", pnr);
                        sb.AppendFormat("[Einheit]= @einheit{0},", pnr);
                        sb.AppendFormat("[Format]= @format{0},", pnr);
                        sb.AppendFormat("[Default]= @default{0},", pnr);
                        sb.AppendFormat("[Visible]= @visible{0}  ", pnr);
                        sb.AppendFormat("WHERE nr = @nr{0}", pnr);
                        sb.AppendLine(";");
                        command.Parameters.AddWithValue("@titel" + pnr, c.Titel ?? "");
                        command.Parameters.AddWithValue("@kategorie" + pnr, c.Kategorie ?? "");
                        command.Parameters.AddWithValue("@hinweis" + pnr, c.Hinweis ?? "");
                        command.Parameters.AddWithValue("@einheit" + pnr, c.Einheit ?? "");
                        command.Parameters.AddWithValue("@format" + pnr, c.Format ?? "");
                        command.Parameters.AddWithValue("@default" + pnr, c.IsDefaultView ? 1 : 0);
                        command.Parameters.AddWithValue("@visible" + pnr, c.IsVisible ? 1 : 0);
                        // @nr is added last, but named parameters bind by name, so the order of
                        // the Add calls does not matter.
                        command.Parameters.AddWithValue("@nr" + pnr, c.Nr);

                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString());

                    }
                }

                command.CommandText = (sb.ToString());
                Console.WriteLine(command.CommandText);



                Console.WriteLine("SQL Script ausführen");
                command.ExecuteNonQuery();
                  m_dbConnection.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

        }



        /// <summary>
        /// One entry per diagram line, in the same order and with the same running id;
        /// UpdateStatistic fills their min/max values and ExportCurrentData uses their DoExport
        /// flags.
        /// </summary>
        ObservableCollection<StatDataEntry> _statlist = new ObservableCollection<StatDataEntry>();
        public ObservableCollection<StatDataEntry> StatList
        {
            get { return _statlist; }
            set
            {
                _statlist = value;
                OnPropertyChanged(new PropertyChangedEventArgs("StatList"));
            }
        }

        /// <summary>
        /// Null means no data is loaded, which is the state RemoveData restores.
        /// </summary>
        public List<MData> CurrentData
        {
            get { return _currentdata; }
            set
            {
                _currentdata = value;
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentData"));
            }
        }


        /// <summary>
        /// German culture used only to format the date and time shown on the first diagram line.
        /// </summary>
        private CultureInfo arSA = new CultureInfo("de-De");
        /// <summary>
        /// Converts values of columns whose format is "UT" into DateTime in
        /// UpdateValuesToDiagramLines.
        /// </summary>
        private uMSRTimeCodeConverter tcc = new uMSRTimeCodeConverter();

        public void UpdateValuesToDiagramLines(MData md)
        {
            if (md == null)
            {
                foreach (MDDiagramLine dl in DiagrammLines)
                    dl.Value = "";
                return;
            }


            if ((DiagrammLines.Count == 0) || (DiagrammLines.Count != md.columncount)) return;

            DiagrammLines[0].Value = md.dt.ToString("dd.MM.yy", arSA);
            DiagrammLines[0].Unit = md.dt.ToString("HH:mm:ss", arSA);

            for (int i = 1; i < md.columncount; i++)
            {
                    try
                    {
                        // "UT" values are cast to uint and shown as a clock time. Any other format
                        // is a .NET numeric format string applied in the current culture, which
                        // InitLogDBSet sets to en-US for its thread; e.g. "F4" turns 12.34567 into
                        // "12.3457".
                        switch (DiagrammLines[i].Format)
                        {
                            case "UT":
                                double v1 = md[i];
                                DiagrammLines[i].Value = tcc.GetDateTimeFromUMSRTimeCode((uint)v1 ).ToString("HH:mm:ss", arSA);
                                break;
                            default:

                                double v = md[i];
                                DiagrammLines[i].Value = v.ToString(DiagrammLines[i].Format);
                                break;
                        }
                    }
                    catch (Exception)
                    {
                        // A bad format string or a failed conversion marks only this line and lets
                        // the loop go on with the others.
                        DiagrammLines[i].Value = "FormatExcep.";
                    }
               
            }

        }



        /// <summary>
        /// Backing field for DiagrammLines; InitLogDBSet swaps in a new instance.
        /// </summary>
        MDDiagramLines dlines = new MDDiagramLines();

        /// <summary>
        /// Loads the metadata immediately; load errors are shown in a MessageBox instead of being
        /// thrown, so the object may come back partly filled.
        /// </summary>
        public LogDBSet(string db)
        {
            DBFileName = db;

            InitLogDBSet();
        }

        /// <summary>
        /// Builds the in-memory model from the database: metainfo rows become RowList, then diagram
        /// lines and stat entries with ids 0 to n-1; calcinfo rows then continue the ids. Finally
        /// selecttext is composed in the same order. RowList, CalcList and StatList are appended
        /// to, not cleared, while DiagrammLines is replaced by a new collection.
        /// </summary>
        public void InitLogDBSet()
        {
            // Switches the calling thread to en-US, which affects all later culture-dependent
            // formatting and parsing on this thread, such as the decimal point in exports.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

            try
            {
                DiagrammLines = new MDDiagramLines();
                DiagrammLines.Clear();

                int id = 0;
                SQLiteConnection m_dbConnection = new SQLiteConnection();
                m_dbConnection.ConnectionString = "Data Source=" + DBFileName;
                m_dbConnection.Open();
                using (SQLiteCommand command = new SQLiteCommand("Select * from metainfo", m_dbConnection))
                {
                    using (SQLiteDataReader reader = command.ExecuteReader() )
                    {
                        LogTableRow r2;
                        while (reader.Read())
                        {
                            r2 = new LogTableRow();
                            r2.Nr = (int)reader.GetInt64(0);
                            // An unboxing cast, so it only succeeds when the provider returns an
                            // Int32 for this column; any other type throws and ends the whole load
                            // in the outer catch.
                            r2.Ch = (int)reader["Ch"];
                            // A missing Parameter column or a failed read leaves Parammeter at its
                            // default and does not stop the load.
                            try
                            {
                                r2.Parammeter = reader["Parameter"].ToString();
                            }
                            catch (Exception)
                            {
                                
                            }
                            r2.Typ = (int)reader["Typ"];
                            r2.Modul = (int)reader["Modul"];
                            r2.Titel = reader["Titel"].ToString();
                            r2.Kategorie = reader["Kategorie"].ToString();
                            r2.Hinweis = reader["Hinweis"].ToString();
                            r2.Einheit = reader["Einheit"].ToString();
                            r2.Format = reader["Format"].ToString();
                            r2.IsDefaultView = ((int)reader["Default"] > 0);
                            r2.IsVisible = ((int)reader["Visible"] > 0);

                            RowList.Add(r2);
                        }
                    }
                }

                foreach (LogTableRow row in RowList)
                {
                    // Spaces are removed from the format and an empty result falls back to "F4",
                    // e.g. " F2 " becomes "F2".
                    string uniformat = row.Format.Replace(" ", "");
                    if (uniformat.Length == 0) uniformat = "F4";
                    DiagrammLines.Add(new MDDiagramLine()  {Id = id, Label = row.Titel,
                                                            Label2 = row.Parammeter,
                                                            Kategorie = row.Kategorie,
                                                            Hinweis = row.Hinweis,
                        Unit = row.Einheit.TrimStart(new char[] { ' ' }),
                                                            Format=uniformat, Show = row.IsDefaultView,
                                                            IsVisible = row.IsVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed,
                        color = MDDiagramLines.colors[id % 30] });
                    // The entry gets the same id as the diagram line just added, which keeps
                    // StatList aligned with DiagrammLines.
                    StatList.Add(new StatDataEntry( id, row));
                    id++;
                }

                using (SQLiteCommand command = new SQLiteCommand("Select * from calcinfo", m_dbConnection))
                {
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        CalcRow r2;
                        while (reader.Read())
                        {
                            r2 = new CalcRow();
                            r2.Nr = (int)reader.GetInt64(0);
                            r2.Formel = reader["Formel"].ToString();
                            r2.Titel = reader["Titel"].ToString();
                            r2.Kategorie = reader["Kategorie"].ToString();
                            r2.Hinweis = reader["Hinweis"].ToString();
                            r2.Einheit = reader["Einheit"].ToString();
                            r2.Format = reader["Format"].ToString();
                            r2.IsDefaultView = ((int)reader["Default"] > 0);
                            r2.IsVisible = ((int)reader["Visible"] > 0);
                            CalcList.Add(r2);
                        }
                    }

                }


                foreach (CalcRow row in CalcList)
                {
                    string uniformat = row.Format.Replace(" ", "");
                    if (uniformat.Length == 0) uniformat = "F4";
                    // Formula lines are labelled with their title plus the formula text, and a
                    // fixed second label marks them as computed.
                    DiagrammLines.Add(new MDDiagramLine() {
                        Id = id,
                        Label = row.Titel + " " + row.Formel,
                        Label2 = "Berechnung",
                        Hinweis = row.Hinweis,
                        Kategorie = row.Kategorie,
                        Unit = row.Einheit.TrimStart(new char[] { ' ' }),
                        Format = uniformat, Show = row.IsDefaultView,
                        IsVisible = row.IsVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed,
                        color = MDDiagramLines.colors[id % 30] });

                    StatList.Add(new StatDataEntry(id, row));

                    id++;
                }


                datalinecount = RowList.Count + CalcList.Count;
                // Starts with dt, then adds c<Nr> for every channel except Nr 0, then one
                // expression per formula row. Example: channels 0, 1 and 2 plus formulas "c1*2"
                // and "" give "dt,c1,c2,c1*2,-1".
                selecttext = "dt,";

                foreach (LogTableRow row in RowList)
                {
                    if (row.Nr != 0)
                    {
                        selecttext += string.Format("c{0},", row.Nr);
                    }
                }

                foreach (CalcRow row in CalcList)
                {
                    // An empty formula becomes the constant -1, so every formula row still adds
                    // exactly one column.
                    if (row.Formel != null && row.Formel.Length > 0)
                        selecttext += row.Formel + ",";
                    else
                        selecttext += "-1,";
                }

                // Cuts the trailing comma; the text always begins with "dt,", so it never gets
                // shorter than "dt".
                selecttext = selecttext.Substring(0, selecttext.Length - 1);



                m_dbConnection.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

        }

        /// <summary>
        /// Paging offsets for raw and event reads; a negative value is reset to 0 before each read.
        /// </summary>
        int _skipPosition = 0;
        int _eventskipPosition = 0;

        int _datacount = 0;
        /// <summary>
        /// Both dates start at construction time and are reset to the current time when no data is
        /// loaded.
        /// </summary>
        DateTime _firstDate = DateTime.Now;
        DateTime _lastDate = DateTime.Now;


        public int SkipPosition
        {
            get { return _skipPosition; }
            set
            {
                _skipPosition = value;
                OnPropertyChanged(new PropertyChangedEventArgs("SkipPosition"));
                // SkipPositionInfo is computed from this field, so its change is raised together
                // with it.
                OnPropertyChanged(new PropertyChangedEventArgs("SkipPositionInfo"));

            }
        }

        public int SkipPositionInfo
        {
            // Scaled display value of the offset, e.g. position 3 gives -15000.
            get { return _skipPosition*-5000; }
        }


            /// <summary>
            /// Event counterpart of SkipPosition, used by ReadEventData.
            /// </summary>
            public int EventSkipPosition
        {
            get { return _eventskipPosition; }
            set
            {
                _eventskipPosition = value;
                OnPropertyChanged(new PropertyChangedEventArgs("EventSkipPosition"));
                OnPropertyChanged(new PropertyChangedEventArgs("EventSkipPositionInfo"));

            }
        }

        public int EventSkipPositionInfo
        {
            // Same scaling as SkipPositionInfo, e.g. 2 gives -10000.
            get { return _eventskipPosition* -5000; }
        }

        public void ReadEventData()
        {

            // Clamping through the property also raises both change notifications.
            if (EventSkipPosition < 0) EventSkipPosition = 0;

            CurrentData = DataTools.GetEventData(DBFileName, selecttext, EventSkipPosition);
      
            UpdateStatistic();
        }

        public void ReadRAWData()
        {

            if (SkipPosition < 0) SkipPosition = 0;

            CurrentData = DataTools.GetRawData(DBFileName, selecttext, SkipPosition);
            
            UpdateStatistic();

        }

        /// <summary>
        /// Fetches rows between start and end from the "dmv" source, using the column list built in
        /// InitLogDBSet.
        /// </summary>
        public void ReadDayData(DateTime start,DateTime end)
        {
            CurrentData = DataTools.GetData(DBFileName, "dmv", selecttext, start, end);
            UpdateStatistic();
        }

        /// <summary>
        /// Same as ReadDayData, but reads the "wmv" source.
        /// </summary>
        public void ReadWeekData(DateTime start, DateTime end)
        {
            CurrentData = DataTools.GetData(DBFileName, "wmv", selecttext, start, end);
            UpdateStatistic();
        }


        /// <summary>
        /// Same as ReadDayData, but reads the "mmv" source.
        /// </summary>
        public void ReadMonthData(DateTime start, DateTime end)
        {
            CurrentData = DataTools.GetData(DBFileName, "mmv", selecttext, start, end);
            UpdateStatistic();
        }

        /// <summary>
        /// Same as ReadDayData, but reads the "ymv" source.
        /// </summary>
        public void ReadYearData(DateTime start, DateTime end)
        {
            CurrentData = DataTools.GetData(DBFileName, "ymv", selecttext, start, end);
            UpdateStatistic();
        }


        /// <summary>
        /// Going through UpdateStatistic also resets the count and dates, so bound views show the
        /// empty state.
        /// </summary>
        public void RemoveData()
        {
            CurrentData = null;
            UpdateStatistic();
        }


        /// <summary>
        /// Recomputes DataCount, the first and last timestamps and the min/max of each StatList
        /// entry from CurrentData. With null data, count and dates are reset but the stat entries
        /// keep their old values. An empty list sets the count to 0 and leaves dates and stat
        /// entries unchanged, since every FirstOrDefault returns null.
        /// </summary>
        public void UpdateStatistic()
        {
            if (CurrentData == null)
            {
                DataCount = 0;
                FirstDate = LastDate = DateTime.Now;
                return;
            }

            DataCount = CurrentData.Count;
            // Uses a full sort to find the earliest row; the descending sort below finds the
            // latest.
            MData mtest = CurrentData.OrderBy(b => b.dt).FirstOrDefault();
            if (mtest != null)
                FirstDate = mtest.dt;

            mtest = CurrentData.OrderByDescending(b => b.dt).FirstOrDefault();
            if (mtest != null)
                LastDate = mtest.dt;


            foreach (StatDataEntry sd in StatList)
            {
                // Finds the minimum by sorting on column sd.Nr. Double ordering puts NaN below
                // every number, so a NaN value would become MinVal. The sort is stable, so among
                // equal values the first row in the list supplies the time.
                mtest = CurrentData.OrderBy(b => b[sd.Nr]).FirstOrDefault();
                if (mtest != null)
                {
                    sd.MinVal = mtest[sd.Nr];
                    sd.MinValTime = mtest.dt;
                }

                mtest = CurrentData.OrderByDescending(b => b[sd.Nr]).FirstOrDefault();
                if (mtest != null)
                {
                    sd.MaxVal = mtest[sd.Nr];
                    sd.MaxValTime = mtest.dt;
                }
            }
        }

        public int DataCount
        {
            get { return _datacount; }
            set
            {
                _datacount = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DataCount"));
            }
        }

        public DateTime FirstDate
        {
            get { return _firstDate; }
            set
            {
                _firstDate = value;
                OnPropertyChanged(new PropertyChangedEventArgs("FirstDate"));
            }
        }

        public DateTime LastDate
        {
            get { return _lastDate; }
            set
            {
                _lastDate = value;
                OnPropertyChanged(new PropertyChangedEventArgs("LastDate"));
            }
        }

        public MDDiagramLines  DiagrammLines
        {
            get { return dlines; }
            set
            {
                dlines = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DiagrammLines"));
            }
        }



        /// <summary>
        /// Writes CurrentData as a semicolon-separated UTF-8 file, replacing any existing file. The
        /// optional header is "Zeit" followed by each exported entry's ToString in quotes. Each
        /// line has the quoted timestamp in German format, then the values of the entries with
        /// DoExport set, in StatList order, so header and data columns line up. CurrentData must
        /// not be null here.
        /// </summary>
        public void ExportCurrentData(string filename,bool writeheader)
        {

            if (File.Exists(filename)) File.Delete(filename);

            CultureInfo ci = new CultureInfo("de-DE");

            // Append mode has no effect, because the file was deleted just before.
            using (StreamWriter sw = new StreamWriter(filename, true, Encoding.UTF8))
            {

                StringBuilder sb = new StringBuilder();

                if (writeheader == true)
                {
                    sb.Append("\"Zeit\";");

                    foreach (StatDataEntry sd in StatList)
                    {
                        if (sd.DoExport)
                        {
                            sb.AppendFormat("\"{0}\";",sd.ToString());
                        }
                    }
                    sw.WriteLine(sb.ToString());
                }
                // Rows are ordered by column 0 of the data, not by dt.
                foreach (MData m in CurrentData.OrderBy(b => b[0]))
                {
                    sb.Clear();
                    sb.AppendFormat("\"{0}\";", m.dt.ToString(ci));

                    foreach (StatDataEntry sd in StatList)
                    {
                        if (sd.DoExport)
                        {
                            // Formatted with the current thread culture, which is en-US after
                            // InitLogDBSet ran on this thread, so decimals use a point even though
                            // the timestamp is German.
                            sb.AppendFormat("{0};", m[sd.Nr]);
                        }
                    }
                    sw.WriteLine(sb.ToString());

                }
             }



        }

    }


    /// <summary>
    /// Plain holder for a name, a Jahr value and a directory name.
    /// </summary>
    public class FileDescEntry
    {
        public string Name { get; set; }

        public int Jahr { get; set; }

        public string FileDirName { get; set; }
        
    }



    /// <summary>
    /// Plain holder for a week number with its start date bd and end date ed.
    /// </summary>
    public class WeekDesc
    {
        public int nr { get; set; }
        public DateTime bd;
        public DateTime ed;
        /// <summary>
        /// Builds a German label: the week number, the day and month of bd, then the day, month and
        /// year of ed, with no zero padding; the year of bd is never shown.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Woche {0}, vom {1}.{2} bis {3}.{4}.{5}", nr, bd.Day, bd.Month, ed.Day, ed.Month, ed.Year);
        }
    }



}
