/*
 * The code behind a WPF tab that manages device logging. It binds the log configuration grid and
 * the log parameter panel to the main system, lists log directories and files read from the
 * device, and merges them with a local cache folder under the working directory. Selecting a
 * directory rebuilds the file list; selecting a file shows its text, read from the cache or from
 * the device, and a device read also saves a cache copy. Writing a configuration row sets a flag,
 * and when the tab is next hidden that flag makes it write an info file describing the logged
 * channels to the device.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using umsr_port;

namespace braroVio.contr {
    /// <summary>
    /// Interaktionslogik für LoggingControl.xaml
    /// </summary>
    public partial class LoggingControl : UserControl {
        /// <summary>
        /// Set only by the per-row write button and cleared once the info file has been written on
        /// hiding the tab, so several row writes lead to a single info file.
        /// </summary>
        private bool HasLogConfigModify;
        /// <summary>
        /// Entries for the selected log directory. After each rebuild it is replaced by a new
        /// filtered and sorted collection, so LogFileListBox.ItemsSource has to be assigned again
        /// every time.
        /// </summary>
        private ObservableCollection<fileentry> currentlogfileliste = new ObservableCollection<fileentry>();

        public LoggingControl() {
            InitializeComponent();
        }

        /// <summary>
        /// Returns early in the designer or when no main system exists, because every binding below
        /// dereferences MainPMSystem.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
            if (umsr_data.MainPMSystem == null)
                return;

            ((CollectionViewSource)this.Resources["umsr_LogConfigViewSource"]).Source = umsr_port.umsr_data.MainPMSystem.LogConfigList;
            LogPropSP.DataContext = umsr_data.MainPMSystem.Parameter;

            UpdateLogDirList();
        }

        private void TabItem_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
            // Setting ItemsSource to null and then back forces the grid to rebuild its rows even
            // when the list reference has not changed.
            if ((bool)e.NewValue) {
                if (umsr_data.MainPMSystem == null)
                    return;
                // Updating list
                umsr_LogConfigDataGrid.ItemsSource = null;
                umsr_LogConfigDataGrid.ItemsSource = umsr_data.MainPMSystem.LogConfigList;
                return;
            }
            else {
                //calling write log info file function
                if (HasLogConfigModify) {
                    WriteLogInfoFile();
                    HasLogConfigModify = false;
                }
            }
        }

        private void WriteLogInfoFile() {
            try {
                // Directory listings are newline-separated text. Uppercasing the listing and
                // searching for "LOG\n" matches regardless of case, but only when a newline
                // follows the name.
                if (umsr_data.MainPMSystem.command.FileGetDirList("root").ToUpper().IndexOf("LOG\n") < 0) {
                    umsr_data.MainPMSystem.command.FileCreateDir("/Log");
                }
                string liste = umsr_data.MainPMSystem.command.FileGetDirList("/Log");
                bool directoryexisted = false;
                // Each entry is uppercased and compared exactly, with no trimming, so an entry
                // with trailing whitespace does not count as INFO.
                foreach (string xx in liste.Split('\n')) {
                    if (xx.ToUpper() == "INFO") {
                        directoryexisted = true;
                        break;
                    }
                }
                if (!directoryexisted) {
                    umsr_data.MainPMSystem.command.FileCreateDir("/Log/INFO");
                }
                string filename = "LOG/INFO/{0}.d";
                // The name is the hash code of the timestamp string in hex, so two writes within
                // the same second produce the same file name.
                string fname = string.Format(filename, DateTime.Now.ToString("yyMMddHHmmss").GetHashCode().ToString("X"));
                StringBuilder filetext = new StringBuilder();
                filetext.Append("t\r\n");
                foreach (var parameter in umsr_data.MainPMSystem.LogConfigList) {
                    // Skips rows with channel 255 and rows whose block slot is null. Each
                    // remaining row becomes one tab-separated line: channel, parameter, channel
                    // again, block function and module as integers, then label, category, unit,
                    // description and format.
                    if (parameter.Ch == 255)
                        continue;
                    // BlockList is indexed by the channel number. An index outside its range
                    // throws, and the catch below reports it.
                    pmBlock blockinfo = umsr_data.MainPMSystem.BlockList[parameter.Ch];
                    if (blockinfo == null)
                        continue;
                    filetext.AppendFormat("{0}\t{1}\t", parameter.Ch, parameter.Param);
                    filetext.AppendFormat("{0}\t{1}\t{2}\t", parameter.Ch, (int)blockinfo.BlockFunction, (int)blockinfo.Modul);
                    filetext.AppendFormat("{0}\t{1}\t{2}\t{3}\t{4}\r\n", blockinfo.Label, blockinfo.Kategory, blockinfo.Unit, blockinfo.Desc, blockinfo.Format);
                }
                byte[] filebytes = (Encoding.UTF8.GetBytes(filetext.ToString()));
                umsr_data.MainPMSystem.pminterface.WriteByteArrayToRemoteFile(filebytes, fname, 0);
            } catch (Exception ex) {
                // Any failure, including failed device commands, shows the full exception text and
                // the file is not written.
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Sends the three log parameter groups to the board in this order.
        /// </summary>
        private void WriteLogPropBtn_Click(object sender, RoutedEventArgs e) {
            umsr_data.MainPMSystem.Parameter.LogParam.WriteToBoard();
            umsr_data.MainPMSystem.Parameter.LogStates.WriteToBoard();
            umsr_data.MainPMSystem.Parameter.LogTime.WriteToBoard();
        }

        private void WriteParamBtn_Click(object sender, RoutedEventArgs e) {
            Button s = sender as Button;
            if (s == null)
                return;
            // The row is the DataContext of the button, which is the grid row that holds it.
            umsr_port.system.umsr_LogConfig row = s.DataContext as umsr_port.system.umsr_LogConfig;
            if (row == null)
                return;
            row.WriteConfigToBoard();
            HasLogConfigModify = true;
        }

        private void ReadParamBtn_Click(object sender, RoutedEventArgs e) {
            Button s = sender as Button;
            if (s == null)
                return;
            umsr_port.system.umsr_LogConfig row = s.DataContext as umsr_port.system.umsr_LogConfig;
            if (row == null)
                return;
            row.ReadConfigFromBoard();
        }

        /// <summary>
        /// Also reloads the file list of the last selected directory, so a refresh updates both
        /// lists. Any exception leaves both lists unchanged and is not reported.
        /// </summary>
        public void UpdateLogDirList() {
            try {
                string data = umsr_data.MainPMSystem.command.FileGetDirList("/LOG");
                var Liste = data.Split('\n');
                LogDirListBox.ItemsSource = Liste;
                UpdateLogFileList(LastSelectedLogDir);
            } catch (Exception) {
                return;
            }
        }

        private void RefreshBtn_Click(object sender, RoutedEventArgs e) {
            UpdateLogDirList();
        }

        /// <summary>
        /// Stays empty until a directory is selected. UpdateLogFileList then only clears the file
        /// list and the preview.
        /// </summary>
        private string LastSelectedLogDir = "";

        private void LogDirListBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.AddedItems.Count == 0)
                return;
            string dir = e.AddedItems[0].ToString();
            LastSelectedLogDir = dir;
            UpdateLogFileList(LastSelectedLogDir);
        }


        private void UpdateLogFileList(string dir) {
            LogFileListBox.ItemsSource = null;
            currentlogfileliste.Clear();
            // Names of three characters or fewer, such as the initial empty selection, are not
            // listed.
            if (dir.Length > 3) {
                string data = umsr_data.MainPMSystem.command.FileGetFileList("/LOG/" + dir);
                var Liste = data.Split('\n');
                // The cache path is built as working directory\LOG\system ident text\directory
                // name. ExploreDir_Click opens the same path.
                string localdir = string.Format(@"{0}\LOG\{1}\{2}", Directory.GetCurrentDirectory(), umsr_data.MainPMSystem.SystemIdentText, dir);
                foreach (string line in Liste) {
                    // Lines equal to "0" and lines with fewer than four tab-separated columns are
                    // skipped. The columns are read as date, time, size and name.
                    if (line == "0")
                        continue;
                    string[] columns = line.Split('\t');
                    if (columns.Count() < 4)
                        continue;
                    fileentry fe = new fileentry {
                        name = columns[3],
                        date = columns[0],
                        time = columns[1],
                        size = columns[2],
                        dir = "/LOG/" + dir,
                        localdir = localdir
                    };
                    fe.UpdateDatafromRemote();
                    currentlogfileliste.Add(fe);
                }
                if (Directory.Exists(localdir)) {
                    List<string> filenames = new List<string>(Directory.EnumerateFiles(localdir));
                    foreach (string fn in filenames) {
                        string name = System.IO.Path.GetFileName(fn);
                        // Cache files whose name already matches a device entry are not added
                        // again. Only files that exist just in the cache are added, marked local
                        // and not remote, with the file creation time as dt.
                        if (currentlogfileliste.Where(b => b.name == name).Count() == 0) {
                            // Local Datei gibt es noch nicht -> hinzufügen
                            FileInfo info = new FileInfo(fn);
                            fileentry fe = new fileentry {
                                name = name,
                                dt = info.CreationTime,
                                time = info.CreationTime.ToShortTimeString(),
                                date = info.CreationTime.ToShortDateString(),
                                size = info.Length.ToString(),
                                nsize = (int)info.Length,
                                dir = "/LOG/" + dir,
                                localdir = localdir,
                                islocal = true,
                                isremote = false,
                                isvalid = true,
                            };
                            currentlogfileliste.Add(fe);
                        }
                    }
                }
                // Keeps only entries that exist on the device or in the cache and sorts them by dt
                // into a new collection.
                currentlogfileliste = new ObservableCollection<fileentry>(
                                currentlogfileliste.Where(b => b.isremote | b.islocal).OrderBy(c => c.dt));
                LogFileListBox.ItemsSource = currentlogfileliste;
            }
            // The preview is cleared whenever the list is rebuilt, and also for short names.
            DataTB.Text = "";
        }

        private void LogFileListBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if ((e.AddedItems.Count > 0) && (e.AddedItems[0] is fileentry)) {
                fileentry z = (e.AddedItems[0] as fileentry);
                ReadLogFile(z);
            }
        }

        /// <summary>
        /// Cached files are read from disk. Other files are read from the device, shown, and then
        /// saved to the cache.
        /// </summary>
        private void ReadLogFile(fileentry fe) {
            if (fe == null) {
                DataTB.Text = "";
                return;
            }
            if (fe.islocal) {
                DataTB.Text = System.IO.File.ReadAllText(fe.localdir + "/" + fe.name, Encoding.Default);
            }
            else {
                // The size column must hold a decimal number, because it gives the number of bytes
                // to read.
                int bytestoread = int.Parse(fe.size);
                byte[] bytestoredata = umsr_data.MainPMSystem.pminterface.ReadFile(fe.dir + "/" + fe.name, bytestoread);
                if (bytestoredata == null) {
                    MessageBox.Show("read error");
                    return;
                }
                // Device bytes are decoded as UTF-8 and saved with Encoding.Default. Reading the
                // cache back uses Encoding.Default as well, so the text shown from the cache
                // matches what was saved.
                DataTB.Text = Encoding.UTF8.GetString(bytestoredata);
                if (!Directory.Exists(fe.localdir)) {
                    Directory.CreateDirectory(fe.localdir);
                }
                string filename = fe.localdir + "\\" + fe.name;
                System.IO.File.WriteAllText(filename, DataTB.Text, Encoding.Default);
                fe.islocal = true;
                FileInfo fi = new FileInfo(filename);
                // Setting the creation time to dt keeps the cache copy in the same sort position
                // when it is later listed from the cache alone.
                fi.CreationTime = fe.dt;
            }
        }

        private void DeleteFromuMSRMI_Click(object sender, RoutedEventArgs e) {
            fileentry fe = (LogFileListBox.SelectedItem as fileentry);
            if (fe == null)
                return;
            // Deletes only the device copy. The entry stays in the list while a cache copy still
            // exists.
            if (fe.isremote) {
                umsr_data.MainPMSystem.command.FileDeleteFile(fe.dir + "/" + fe.name);
                fe.isremote = false;
            }
            if (!fe.islocal) {
                currentlogfileliste.Remove(fe);
            }
        }

        private void DeleteFromCache_Click(object sender, RoutedEventArgs e) {
            fileentry fe = (LogFileListBox.SelectedItem as fileentry);
            if (fe == null)
                return;
            // Mirrors DeleteFromuMSRMI_Click: removes only the cache copy and drops the entry once
            // neither copy remains.
            if (fe.islocal) {
                File.Delete(fe.localdir + "\\" + fe.name);
                fe.islocal = false;
            }
            if (!fe.isremote) {
                currentlogfileliste.Remove(fe);
            }
        }

        private void DeleteDir_Click(object sender, RoutedEventArgs e) {
            if (LogDirListBox.SelectedItem == null)
                return;
            string dir = LogDirListBox.SelectedItem.ToString();
            // The confirmation text is made of two resource strings placed around the directory
            // name.
            if (MessageBox.Show(this.FindResource("Text_170413_125911") + " " + dir + " " + this.FindResource("Text_170413_125923"),
                    this.FindResource("Text_170413_130055") as string, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes) {
                // Differs from DeleteAllFromuMSRMI_Click only in the second argument ("1" here,
                // "0" there) and in the prompt text.
                umsr_data.MainPMSystem.command.FileDeleteDir("/LOG/" + dir, "1");
                UpdateLogDirList();
            }
        }

        private void DeleteAllFromuMSRMI_Click(object sender, RoutedEventArgs e) {
            if (LogDirListBox.SelectedItem == null)
                return;
            string dir = LogDirListBox.SelectedItem.ToString();
            if (MessageBox.Show(this.FindResource("Text_170413_130132") + " " + dir + " " + this.FindResource("Text_170413_130142"),
                    this.FindResource("Text_170413_130055") as string, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes) {
                umsr_data.MainPMSystem.command.FileDeleteDir("/LOG/" + dir, "0");
                UpdateLogDirList();
            }
        }

        private void DeleteAllFromCache_Click(object sender, RoutedEventArgs e) {
            // Deletes every cached copy. The filter below then drops entries that have no device
            // copy either.
            foreach (fileentry fe in currentlogfileliste) {
                if (fe.islocal) {
                    File.Delete(fe.localdir + "\\" + fe.name);
                    fe.islocal = false;
                }
            }
            currentlogfileliste = new ObservableCollection<fileentry>(
                                currentlogfileliste.Where(b => b.isremote | b.islocal).OrderBy(c => c.dt));
            LogFileListBox.ItemsSource = currentlogfileliste;
        }

        private void LoadAllToCache_Click(object sender, RoutedEventArgs e) {
            // Copying the items to a list first means a change to the list during DoEvents cannot
            // break the loop. DoEvents lets the window repaint between file reads.
            foreach (var i in LogFileListBox.Items.Cast<object>().ToList()) {
                if (i is fileentry) {
                    ReadLogFile(i as fileentry);
                    System.Windows.Forms.Application.DoEvents();
                }
            }
        }

        private void LogFileListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            fileentry fe = (LogFileListBox.SelectedItem as fileentry);
            if (fe == null)
                return;
            // am Ende auf .d überprüfen
            if (fe.name.ToUpper().IndexOf(".D") != -1)
                return;
            var w = new LogDatenViewerWindow();
            // The ".S" test is case-sensitive and adds a header line. In both cases the viewer
            // shows the text of the most recently loaded file from DataTB.
            if (fe.name.IndexOf(".S") != -1)
                w.LogData = "t;s0_1;s0_2;s0_3;s0_4;count;\r\n" + DataTB.Text;

            else
                // Raten, dass das eine Textdatei ist
                w.LogData = DataTB.Text;

            w.ShowDialog();

        }

        private void ReadAllLogSelConfigBtn_Click(object sender, RoutedEventArgs e) {
            if (umsr_data.MainPMSystem.LogConfigList == null)
                return;
            foreach (var element in umsr_data.MainPMSystem.LogConfigList) {
                // Reads every configuration row from the board in list order.
                element.ReadConfigFromBoard();
            }
        }

        private void WriteAllLogSelConfigBtn_Click(object sender, RoutedEventArgs e) {
            if (umsr_data.MainPMSystem.LogConfigList == null)
                return;
            foreach (var element in umsr_data.MainPMSystem.LogConfigList) {
                // Writes every row to the board, but unlike the per-row button this does not set
                // HasLogConfigModify.
                element.WriteConfigToBoard();
            }
        }

        private void umsr_LogConfigDataGrid_PreviewKeyDown(object sender, KeyEventArgs e) {
            umsr_port.system.umsr_LogConfig row = umsr_LogConfigDataGrid.SelectedItem as umsr_port.system.umsr_LogConfig;
            if (row == null)
                return;
            // Only the left Ctrl key together with Delete clears the selected row.
            if ((Keyboard.GetKeyStates(Key.LeftCtrl) & KeyStates.Down) > 0 && e.Key == Key.Delete) {
                row.Clear();
            }
        }

        private void ExploreDir_Click(object sender, RoutedEventArgs e) {
            if (LastSelectedLogDir.Length > 0) {
                string directory = string.Format(@"{0}\LOG\{1}\{2}", Directory.GetCurrentDirectory(), umsr_data.MainPMSystem.SystemIdentText, LastSelectedLogDir);
                // Explorer is only opened if the cache folder already exists, which happens after
                // at least one file has been read from the device.
                if (Directory.Exists(directory)) {
                    Process.Start("explorer.exe", directory);
                }
            }
        }
    }
}
