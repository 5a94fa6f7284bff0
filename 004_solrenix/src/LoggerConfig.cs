/*
 * Holds the data logger's settings as one shared instance, created on the first getInstance call
 * and loaded from XML either on the device under CONF/ or from a local file, depending on
 * globalsettings.RemoteConfig. ReadLogRows rebuilds the column list from the device's log
 * configuration and block list. UpdateScripts turns that list into the two halves of an SQL INSERT
 * text and sets Messwert.columncount. UpdateValues then formats each incoming Messwert into the
 * Value of the matching row. Every setter raises PropertyChanged so WPF bindings follow, and
 * WriteToFile stores the whole object back through XmlSerializer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml.Serialization;
using System.Windows.Threading;
using umsr_port;
using umsr_port.converter;
using umsr_port.pm;
using umsr_port.system;
using solrenix_lib;

namespace solrenix {


    public class LoggerConfig : INotifyPropertyChanged{

        /// <summary>
        /// Shared instance. Whichever getInstance overload runs first chooses the constructor, and
        /// later calls return it unchanged, ignoring any pmInterface passed.
        /// </summary>
        private static LoggerConfig m_Instance;
        /// <summary>
        /// Set true only after ReadFromFile loaded a config or WriteToFile saved one; as a public
        /// field it is also written into the XML.
        /// </summary>
        public bool IsInit = false;
        /// <summary>
        /// Device connection used by the remote file branches and ReadLogRows; it stays null when
        /// the instance came from getInstance() without arguments.
        /// </summary>
        private pmInterface pminterface;


        private bool _logon = false;

        private bool _serverrun = false;

        private string _interface;

        private string _filename;


        /// <summary>
        /// Column and value halves of the INSERT statement built by UpdateScripts. Both contain {n}
        /// placeholders: InsertScript1 in the table position, InsertScript2 one per row.
        /// </summary>
        public string InsertScript1;
        public string InsertScript2;



        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        /// <summary>
        /// The local name is a relative path, so it resolves against the process working directory;
        /// the remote one is read and written under CONF/ on the device.
        /// </summary>
        string filename = "xlogconfig.xml";
        string remotename = "xlog.xml";

        private ObservableCollection<CalcRow> _calclist = new ObservableCollection<CalcRow>();
        private ObservableCollection<LogTableRow> _rowlist = new ObservableCollection<LogTableRow>();

        /// <summary>
        /// German culture used for the HH:mm:ss texts in UpdateValues.
        /// </summary>
        System.Globalization.CultureInfo arSA = new System.Globalization.CultureInfo("de-De");

        uMSRTimeCodeConverter tcc = new uMSRTimeCodeConverter();

        private int _port = 8000;

        private bool _timesync = true;
        int _interval = 2000;
        /// <summary>
        /// The default folder is fixed when the instance is constructed; a loaded config overwrites
        /// it.
        /// </summary>
        string _datadir = System.IO.Directory.GetCurrentDirectory() + "\\LogDBs";

        /// <summary>
        /// The point counts start at 0 and are computed only by the matching interval setters, so
        /// they stay 0 until those setters run, for example from ReadFromFile.
        /// </summary>
        int _tagesdatenpunkte = 0;
        int _tagesinterval = 40;

        int _wochendatenpunkte = 0;
        int _wocheninterval = 300;

        int _monatsdatenpunkte = 0;
        int _monatsinterval = 1200;

        int _jaresdatenpunkte = 0;
        int _jahresinterval = 10800;

        string passwort = "";

        private int _loescheRohdatenNachTagen = 60;

        private int _eventcolumnnr = -1;


        public ObservableCollection<CalcRow> CalcList
        {
            get { return _calclist; }
            set
            {
                _calclist = value;
                OnPropertyChanged(new PropertyChangedEventArgs("CalcList"));
            }
        }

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
        /// Fills each row's display Value from one measurement. A null measurement blanks all rows.
        /// Otherwise nothing happens unless RowList has exactly Messwert.columncount entries, a
        /// value UpdateScripts sets, so rows changed without a later UpdateScripts leave the
        /// display untouched.
        /// </summary>
        public void UpdateValues(Messwert mv)
        {
            if (mv == null)
            {
                foreach(LogTableRow ltr in RowList)
                {
                    ltr.Value = "";
                }
                return;
            }
            if (RowList.Count == 0 || RowList.Count!= Messwert.columncount)
                return;
            // Column 0 holds DateTime ticks and is shown as time of day.
            long tmp = (long)mv[0];

            DateTime dt = new DateTime(tmp);
            RowList[0].Value = dt.ToString("HH:mm:ss", arSA);


            // The other columns go through the row's Format. "UT" treats the value as a uMSR time
            // code; anything else is a numeric format string under the current culture, so 3.14159
            // with "F4" gives "3.1416". An exception only marks its own cell with "FormatExcep.",
            // and the loop goes on.
            for(int i=1; i< Messwert.columncount; i++)
            {
                try
                {
                    if (RowList[i].Format == "UT")
                    {
                        double dat = ((double)mv[i]);
                        // The double is truncated to uint before the time code conversion.
                        RowList[i].Value = tcc.GetDateTimeFromUMSRTimeCode((uint)dat).ToString("HH:mm:ss", arSA);
                    }
                    else
                    {
                        double dat = ((double)mv[i]);
                        RowList[i].Value = dat.ToString(RowList[i].Format);
                    }
                }
                catch(Exception) { RowList[i].Value = "FormatExcep."; }


            }
        }

        public bool LogEnable
        {
            get { return _logon; }
            set
            {
                _logon = value;
                OnPropertyChanged(new PropertyChangedEventArgs("LogEnable"));
            }
        }

        public bool ServerRun
        {
            get { return _serverrun; }
            set
            {
                _serverrun = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ServerRun"));
            }
        }

        public int Serverport
        {
            get { return _port; }
            set
            {
                _port = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Serverport"));
            }
        }


        public bool TimeSync
        {
            get { return _timesync; }
            set
            {
                _timesync = value;
                OnPropertyChanged(new PropertyChangedEventArgs("TimeSync"));
            }
        }


        public string Interface
        {
            get { return _interface; }
            set
            {
                _interface = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Interface"));
            }
        }


        /// <summary>
        /// Values below 10 are raised to 10, so 5 becomes 10; PropertyChanged then reports the
        /// clamped value.
        /// </summary>
        public int Interval
        {
            get { return _interval; }
            set
            {
                _interval = value;
                if (_interval < 10)
                    _interval = 10;
                OnPropertyChanged(new PropertyChangedEventArgs("Interval"));
            }
        }

        

        public string DataDir
        {
            get { return _datadir; }
            set
            {
                _datadir = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DataDir"));
            }
        }



        /// <summary>
        /// Removes every \ / : * ? " &lt; &gt; | character, so "A:1/B" becomes "A1B" and FileName
        /// stays a single name segment in the paths built below.
        /// </summary>
        private string AdjustPath(string Input)
        {
            return System.Text.RegularExpressions.Regex.Replace(Input, @"[\\/:*?""<>|]", String.Empty);
        }

        public string FileName
        {
            get { return _filename; }
            set {
                _filename = value;
                // This runs on every non-null assignment, including values loaded from XML.
                if (_filename != null)
                    _filename = AdjustPath(_filename);
                OnPropertyChanged(new PropertyChangedEventArgs("FileName"));
            }
        }

        /// <summary>
        /// Gives one database per calendar year: DataDir "D" and FileName "F" give "D\F_&lt;current
        /// year&gt;.sqlite", so the name changes when the year changes. Because the property is
        /// get-only, XmlSerializer leaves it out.
        /// </summary>
        public string DBFullFileName
        {
            get { return  DataDir + "\\" + FileName + "_" + System.DateTime.Now.Year +  ".sqlite"; }
        }


        /// <summary>
        /// Uses the same folder and base name, then "_backup_", then the current day, month,
        /// 12-hour hour, minutes and seconds, then the year.
        /// </summary>
        public string DBBackUpFullFileName
        {
            get { return DataDir + "\\" + FileName + "_backup_" + System.DateTime.Now.ToString("ddMM_hhmmss") + "_" + System.DateTime.Now.Year + ".sqlite"; }
        }

        

        /// <summary>
        /// Must run after any change to RowList, because it also sets the Messwert.columncount that
        /// UpdateValues checks. Row 0 maps to [dt] and every later row to [c&lt;Nr&gt;], using the
        /// row's Nr rather than its position. For rows with Nr 0, 1 and 2 the results are "INSERT
        /// INTO [{0}] ([dt] ,[c1],[c2]) VALUES " and "({0},{1},{2});".
        /// </summary>
        public void UpdateScripts()
        {
            Messwert.columncount = RowList.Count;

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("INSERT INTO [{0}] ([dt] ,");

            int cnt = 0;

            foreach (LogTableRow ltr in RowList)
            {
                if(cnt!=0)
                {
                    stringBuilder.AppendFormat("[c{0}]", ltr.Nr);
                    if (cnt < RowList.Count - 1)
                        stringBuilder.Append(",");

                }
                cnt++;
            }
            stringBuilder.Append(") VALUES ");
            InsertScript1 =  stringBuilder.ToString();

            stringBuilder.Clear();
            stringBuilder.Append("(");
            for (int i = 0; i < RowList.Count; i++)
            {
                // Doubled braces emit literal braces, so i = 1 writes "{1}".
                stringBuilder.AppendFormat("{{{0}}}",i);
                if (i < RowList.Count-1)
                    stringBuilder.Append(",");
            }
            stringBuilder.Append(");");
            InsertScript2 = stringBuilder.ToString();
        }



        /// <summary>
        /// Setting the interval recomputes how many points fit in a day by integer division: 86400
        /// s / 40 = 2160. Both properties are then announced.
        /// </summary>
        public int Tagesintervall
        {
            get { return _tagesinterval; }
            set
            {
                _tagesinterval = value;
                _tagesdatenpunkte = 86400/ (int)_tagesinterval; //1 Tag (day)
                OnPropertyChanged(new PropertyChangedEventArgs("Tagesintervall"));
                OnPropertyChanged(new PropertyChangedEventArgs("TagesDatenpunkte"));
            }
        }

        /// <summary>
        /// Because it is read-only, it is not serialized; ReadFromFile recomputes it by assigning
        /// Tagesintervall.
        /// </summary>
        public int TagesDatenpunkte
        {
            get { return _tagesdatenpunkte; }
        }




        /// <summary>
        /// Uses a week of 604800 s, so 300 gives 2016 points.
        /// </summary>
        public int Wochenintervall
        {
            get { return _wocheninterval; }
            set
            {
                _wocheninterval = value;
                _wochendatenpunkte = 604800 / (int)_wocheninterval; //1 woche
                OnPropertyChanged(new PropertyChangedEventArgs("Wochenintervall"));
                OnPropertyChanged(new PropertyChangedEventArgs("WochenDatenpunkte"));
            }
        }

        public int WochenDatenpunkte
        {
            get { return _wochendatenpunkte; }
        }


  
        /// <summary>
        /// Uses a 31-day month of 2678400 s, so 1200 gives 2232 points.
        /// </summary>
        public int Monatsintervall
        {
            get { return _monatsinterval; }
            set
            {
                _monatsinterval = value;
                _monatsdatenpunkte = 2678400 / (int)_monatsinterval; // 31 tage
                OnPropertyChanged(new PropertyChangedEventArgs("Monatsintervall"));
                OnPropertyChanged(new PropertyChangedEventArgs("MonatsDatenpunkte"));
            }
        }

        public int MonatsDatenpunkte
        {
            get { return _monatsdatenpunkte; }
        }



        /// <summary>
        /// Uses a 365-day year of 31536000 s, so 10800 gives 2920 points.
        /// </summary>
        public int Jahresintervall
        {
            get { return _jahresinterval; }
            set
            {
                _jahresinterval = value;
                _jaresdatenpunkte = 31536000 / (int)_jahresinterval; // 365 tage
                OnPropertyChanged(new PropertyChangedEventArgs("Jahresintervall"));
                OnPropertyChanged(new PropertyChangedEventArgs("JahresDatenpunkte"));
            }

            
        }

        public int JahresDatenpunkte
        {
            get { return _jaresdatenpunkte; }
        }




        public string Passwort
        {
            get { return passwort; }
            set
            {
                passwort = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Passwort"));
            }
        }

        public int LoescheRohdatenNachTagen
        {
            get { return _loescheRohdatenNachTagen; }
            set
            {
                _loescheRohdatenNachTagen = value;
                OnPropertyChanged(new PropertyChangedEventArgs("LoescheRohdatenNachTagen"));
            }
        }

        public int EventColumnNr
        {
            get { return _eventcolumnnr; }
            set
            {
                _eventcolumnnr = value;
                OnPropertyChanged(new PropertyChangedEventArgs("EventColumnNr"));
            }
        }


        private ObservableCollection<ConfigEntry> _userconfig = new ObservableCollection<ConfigEntry>();
        public ObservableCollection<ConfigEntry> UserConfig
        {
            get { return _userconfig; }
            set
            {
                _userconfig = value;
                OnPropertyChanged(new PropertyChangedEventArgs("UserConfig"));
            }
        }

        /// <summary>
        /// Adds the entry on the WPF UI thread and waits, since the collection may be bound to a
        /// DataGrid. Without a running Application, the entry is dropped silently.
        /// </summary>
        public void AddUserConfig(ConfigEntry uc)
        {
            if (Application.Current == null)
                return;
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => UserConfig.Add(uc)));
        }



    

        /// <summary>
        /// Creates an instance with field defaults only and reads no file.
        /// </summary>
        LoggerConfig()
        {
        }



        /// <summary>
        /// Used by getInstance(). It loads the saved settings without any pmInterface, then falls
        /// back to the working directory if DataDir came back null.
        /// </summary>
        LoggerConfig(int par)
        {
            ReadFromFile();
            if (DataDir == null)
                DataDir = System.IO.Directory.GetCurrentDirectory();
        }



        /// <summary>
        /// Returns the shared instance, building it without a device connection if none exists yet.
        /// </summary>
        public static LoggerConfig getInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new LoggerConfig(1);
            }
            return m_Instance;
        }


        /// <summary>
        /// pminterface is assigned before ReadFromFile because the remote branch reads through it.
        /// pmi is expected to be a pmNetInterface, and its IPAdresse replaces any Interface value
        /// loaded from the file.
        /// </summary>
        LoggerConfig(pmInterface pmi)
        {
            pminterface = pmi;          
            ReadFromFile();
            Interface =  ((pmi) as umsr_port.pm.pmNetInterface).IPAdresse;
            if (DataDir == null)
                DataDir = System.IO.Directory.GetCurrentDirectory();
        }


        public static LoggerConfig getInstance(pmInterface pmi)
        {
            if (m_Instance == null)
            {
                m_Instance = new LoggerConfig(pmi);
            }
            return m_Instance;
        }

        /// <summary>
        /// Resets the connection-derived defaults (2000 ms interval, a LogDBs folder under the
        /// working directory, logging on), rebuilds the rows from the device and saves. WriteToFile
        /// also rebuilds the INSERT scripts for the new rows.
        /// </summary>
        public void ReadLoggerConfigFromDevice()
        {
            Interface = ((pminterface) as umsr_port.pm.pmNetInterface).IPAdresse;
            Interval = 2000;
            DataDir = System.IO.Directory.GetCurrentDirectory() + "\\LogDBs";
            LogEnable = true;
            ReadLogRows();

            WriteToFile();
        }


        /// <summary>
        /// Rebuilds RowList from the device. It works on the shared instance through getInstance(),
        /// not on this directly, and needs pminterface set. It does not call UpdateScripts, so
        /// UpdateValues ignores the new rows until WriteToFile or UpdateScripts runs.
        /// </summary>
        public void ReadLogRows()
        {
            pmSystem pmS = new pmSystem(pminterface, false, null, null);
            MsgLog.Log("Datenreihen aktualisieren " + pminterface.ConText);

            //DB Name
            string[] arr = pmS.command.SystemGetallsysteminfos().Split('\t');

            // The serial is the third tab-separated field of the system info, with semicolons
            // turned into spaces. It is "?" if fewer than three fields came back.
            string num = "?";
            if (arr.Length >= 3)
                num = arr[2].Replace(";", " ");
            MsgLog.Log("Geräteseriennummer: " + num);

            // Spaces are removed here, and the FileName setter then strips path characters. Board
            // "X 1", ID 7 and serial "12 34" give "X1_7_1234".
            getInstance().FileName = (pmS.Parameter.BoardName.Value + "_" + pmS.Parameter.BoardID.Value + "_" + num).Replace(" ", "");
            MsgLog.Log("Datenbankdateiname: " + getInstance().FileName);

            // The previous rows are logged before they are cleared, so both the old and new
            // settings appear in the log.
            var rl = getInstance().RowList.ToList();
            if (rl != null && rl.Count > 0)
            {
                MsgLog.Log("Vorhergehende Einstellungen: ");
                LogRowTable(getInstance().RowList.ToList());
            }

            //row list
            getInstance().RowList.Clear();
            //Zeile 0
            int ltrcnt = 0;

            // Row 0 is the time code column, which matches [dt] in UpdateScripts and the ticks in
            // UpdateValues.
            LogTableRow ltr = new LogTableRow();
            ltr.Nr = 0;
            ltr.Titel = "Zeitcode";
            ltr.IsDefaultView = false;
            getInstance().RowList.Add(ltr);

            ltrcnt = 1;


            //rows
            foreach (umsr_port.system.umsr_LogConfig lc in pmS.LogConfigList)
            {
                // Channel 0xFF marks an empty log slot. Empty slots and missing blocks add no row
                // but still advance ltrcnt, so Nr stays the slot index plus one and the [c<Nr>]
                // names keep their slot positions.
                if (lc.Ch != 0xFF) //0xFF => nichts
                {
                    pmBlock block = pmS.BlockList[lc.Ch];
                    if (block != null)
                    {
                        LogTableRow l = new LogTableRow();
                        l.Nr = ltrcnt;
                        l.Ch = lc.Ch;
                        l.ChSel = lc.Param;

                        // The row's parameter text is the block's optional value at index Param.
                        l.Parammeter = block.OptionalValueList[lc.Param];
                       
                        l.Typ = (int)block.BlockFunction;
                        l.Titel = block.Label;
                        l.Kategorie = block.Kategory;
                        l.Einheit = block.Unit;
                        l.Hinweis = block.Desc;
                        l.Format = block.Format;
                        // Blocks without a format get "F4", four decimals.
                        if (l.Format.Length == 0)
                            l.Format = "F4";
                        l.Modul = (int)block.Modul;
                        getInstance().RowList.Add(l);
                    }
                }
                ltrcnt++;
            }

            MsgLog.Log("Aktuelle Einstellungen: ");
            LogRowTable(getInstance().RowList.ToList());

            xLogDBTools.UpdateMetaData();
        }


        /// <summary>
        /// Writes one log line per row with Nr, Ch, ChSel, parameter, title, category and format,
        /// each followed by ";" and a tab.
        /// </summary>
        public void LogRowTable(List<LogTableRow> rows)
        {
            foreach (LogTableRow ltr in rows)
            {
                MsgLog.Log($"{ltr.Nr};\t{ltr.Ch};\t{ltr.ChSel};\t{ltr.Parammeter};\t{ltr.Titel};\t{ltr.Kategorie};\t{ltr.Format};");
            }

        }



        public void ValidateAndUpdateDB(List<LogTableRow> prevrows)
        {
            int plc = prevrows.Count;

            int nlc = getInstance().RowList.Count;


        }


        /// <summary>
        /// Loads a saved config into a temporary instance lc and copies it over through the
        /// setters, so the Interval clamp, FileName stripping and point-count recalculation apply
        /// and bindings are notified. Remote mode reads CONF/xlog.xml from the device and shows any
        /// error in a message box. Its early returns for empty data, the not-present note or a
        /// missing XML declaration leave the instance unchanged and also skip UpdateScripts.
        /// </summary>
        public void ReadFromFile()
        {
            LoggerConfig lc = null;
            if (globalsettings.getInstance().RemoteConfig)
            {
                try
                {
                    byte[] d = pminterface.ReadFile("CONF/" + remotename, 0);
                    string s = System.Text.Encoding.UTF8.GetString(d, 0, d.Length);
                    if (s.Length <= 0) return;
                    if (s.IndexOf("Note: nicht vorhanden") >= 0) return;
                    // Anything in front of "<?xml" is dropped so the reader starts at the
                    // declaration.
                    int idx = s.IndexOf("<?xml");
                    if (idx < 0) return;
                    s = s.Substring(idx, s.Length - idx);

                    using (var memoryStream = new System.IO.MemoryStream())
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(LoggerConfig));
                        var reader = new System.Xml.XmlTextReader(new System.IO.StringReader(s));
                        // With no resolver, external references in the received XML are not
                        // fetched.
                        reader.XmlResolver = null;
                        reader.Read();
                        lc = (LoggerConfig)serializer.Deserialize(reader);
                        memoryStream.Close();
                    }
                }
                catch (Exception e2)
                {
                    MessageBox.Show(e2.Message);
                }
            }
            else
            {

                // A missing local file leaves lc null, so the defaults stay and only the scripts
                // are rebuilt.
                if (System.IO.File.Exists(filename))
                {
                    XmlSerializer deserializer = new XmlSerializer(typeof(LoggerConfig));
                    System.IO.StreamReader config_streamreader = new System.IO.StreamReader(filename);
                    lc = (LoggerConfig)deserializer.Deserialize(config_streamreader);
                    config_streamreader.Close();
                }
            }
            if (lc != null)
            {
                // The collections are replaced rather than refilled. Anything that kept a
                // reference to the old RowList, CalcList or UserConfig, such as a grid's
                // ItemsSource, does not see the loaded rows.
                RowList = lc.RowList;
                CalcList = lc.CalcList;
                LogEnable = lc.LogEnable;
                Interface = lc.Interface;
                Interval = lc.Interval;
                DataDir = lc.DataDir;
                FileName = lc.FileName;
                Passwort = lc.Passwort;
                Tagesintervall = lc.Tagesintervall;
                Wochenintervall = lc.Wochenintervall;
                Monatsintervall = lc.Monatsintervall;
                Jahresintervall = lc.Jahresintervall;
                LoescheRohdatenNachTagen = lc.LoescheRohdatenNachTagen;
                EventColumnNr = lc.EventColumnNr;
                TimeSync = lc.TimeSync;
                UserConfig = lc.UserConfig;

                Serverport = lc.Serverport;
                ServerRun = lc.ServerRun;

                IsInit = true;
            }
            // Runs whether or not a config was found, so after a completed read the scripts and
            // Messwert.columncount match the current RowList.
            UpdateScripts();

        }

        /// <summary>
        /// Serializes this whole instance, including public read-write properties and public fields
        /// such as IsInit and both insert scripts; get-only properties like the point counts and
        /// database names are left out. Remote mode uploads the UTF-8 bytes to CONF/xlog.xml on the
        /// device. Local mode overwrites xlogconfig.xml in the working directory.
        /// </summary>
        public void WriteToFile()
        {
            if (globalsettings.getInstance().RemoteConfig)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(LoggerConfig));
                var memoryStream = new System.IO.MemoryStream();
                var xmlTextWriter = new System.Xml.XmlTextWriter(memoryStream, Encoding.UTF8);

                serializer.Serialize(xmlTextWriter, this);
                memoryStream.Flush();

                byte[] data = memoryStream.ToArray();

                pminterface.WriteByteArrayToRemoteFile(data, "CONF/" + remotename, 0);

                memoryStream.Close();
            }
            else
            {
                XmlSerializer writer = new XmlSerializer(typeof(LoggerConfig));
                System.IO.FileStream streamwriter = new System.IO.FileStream(filename, System.IO.FileMode.Create);
                writer.Serialize(streamwriter, this);
                streamwriter.Close();
            }
            // The scripts are rebuilt after saving, so rows edited in the UI take effect for later
            // inserts.
            UpdateScripts();
            IsInit = true;
        }
    }
}
