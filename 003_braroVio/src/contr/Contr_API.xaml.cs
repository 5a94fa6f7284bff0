/*
 * A WPF control for a connected device with three areas: a command grid whose rows are sent and
 * timed, a parameter grid filtered by the current access level with read and write per row or for
 * the whole list, and a directory tree of the device's file system that loads lazily, with a file
 * grid for viewing, downloading, uploading and deleting. Tree nodes carry their device path in
 * Tag, with "root" for the top node. The file collection fl is rebuilt by the tree selection
 * handler and shrunk by the delete handlers. UserControl_Loaded must run first, because it builds
 * rootitem, which the directory handlers reset and reload.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

using umsr_port;

using Microsoft.Win32;

namespace braroVio.contr
{
    /// <summary>
    /// Interaction logic for APIUserControl.xaml
    /// </summary>
    public partial class APIUserControl : UserControl
    {
        /// <summary>
        /// Loaded can be raised again when the control re-enters the visual tree; without this
        /// guard a second "Device" node would be added each time.
        /// </summary>
        private bool IsInit = false;
        /// <summary>
        /// The single top node of the tree, kept as a field so DeleteDir_Click and
        /// CreateDirCM_Click can clear it and load its children again.
        /// </summary>
        TreeViewItem rootitem = new TreeViewItem();
        public APIUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Nothing assigns this, so it holds null; it serves as the placeholder child that gives an
        /// unloaded node an expander, and folder_Expanded detects an unloaded node by comparing its
        /// only child with it.
        /// </summary>
        object dummyNode;
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsInit)
            {
                return;
            }
            // The command and parameter grids are filled before the tree is built.
            UpdateControl();
            
            rootitem.Header = "Device";
            rootitem.Tag = "root";
            rootitem.FontWeight = FontWeights.Normal;
            // The placeholder makes the node expandable before its children are known.
            rootitem.Items.Add(dummyNode);
            rootitem.Expanded += folder_Expanded;

            foldersItem.Items.Add(rootitem);

            IsInit = true;
        }

        /// <summary>
        /// Loads a node's subdirectories from the device the first time it expands; it is also
        /// called directly with rootitem and a null event argument to reload the top level.
        /// Expanded is a bubbling routed event, so ancestors run this handler too, and the
        /// placeholder check makes those calls do nothing.
        /// </summary>
        void folder_Expanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = (TreeViewItem)sender;
            // Only a node whose one child is the placeholder is loaded; a loaded node with one
            // real child fails the reference check.
            if (item.Items.Count == 1 && item.Items[0] == dummyNode)
            {
                item.Items.Clear();

                try
                {

                    // The device answers with one name per line for the node's path; the top node
                    // passes the literal "root".
                    string[] dirs = umsr_data.MainPMSystem.command.FileGetDirList(item.Tag.ToString()).Split('\n');

                    // Children of the top node get their bare name as Tag, and deeper nodes get
                    // the parent path plus "/", e.g. a child "B" under Tag "A" gets Tag "A/B".
                    string realdir = "";
                    if( item.Tag.ToString() != "root")
                    {
                        realdir = item.Tag.ToString()+"/";
                    }
                    foreach (string subDir in dirs)
                    {
                        // Skips empty lines, such as the one after a trailing newline, and entries
                        // that are exactly "0".
                        if ((subDir.Length > 0) && (subDir!="0"))
                        {
                            TreeViewItem subitem = new TreeViewItem();
                            // The header shows the text after the last backslash, or the whole
                            // name when there is none, since LastIndexOf returns -1 and the
                            // substring then starts at 0.
                            subitem.Header = subDir.Substring(subDir.LastIndexOf("\\") + 1);
                            subitem.Tag = realdir+subDir;
                            subitem.FontWeight = FontWeights.Normal;
                            subitem.Items.Add(dummyNode);
                            subitem.Expanded += folder_Expanded;
                            // Each child gets its own placeholder and this handler, so the tree
                            // loads one level per expansion.
                            item.Items.Add(subitem);
                        }
                    }
                }
                catch(Exception)
                {

                }
            }
        }

        /// <summary>
        /// Rebinds the command list and the parameter grid; it does nothing in the designer or
        /// before MainPMSystem exists, and being public it can be called again after the access
        /// level changes.
        /// </summary>
        public void UpdateControl()
        {
            
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                if (umsr_data.MainPMSystem == null)
                {
                    return;
                }
                CollectionViewSource com_entryViewSource = ((CollectionViewSource)(this.Resources["com_entryViewSource"]));
                // Lade Kommandoliste
       
                uMSRCommandList c = new uMSRCommandList();
                // A new uMSRCommandList becomes the source of the command grid's view each time
                // this runs.
                com_entryViewSource.Source = c;
                
                //Lade Parameterliste
                CollectionViewSource parameter_enrtryViewSource = ((CollectionViewSource)(this.Resources["parameter_enrtryViewSource"]));

                // Write controls are reset to visible first, so a switch from Work to a higher
                // level shows them again.
                WriteColumn.Visibility = Visibility.Visible;
                WriteAllParamBtn.Visibility = Visibility.Visible;
                SetAllDefaultParamBtn.Visibility = Visibility.Visible;
                // The grid's ItemsSource is set to an ObservableCollection here because the Read
                // All and Write All handlers cast it back to that type.
                switch (umsr_data.getInstance().AccessLevel)
                {
                    case AccessLevel.Work:
                        WriteColumn.Visibility = Visibility.Hidden;
                        WriteAllParamBtn.Visibility = Visibility.Hidden;
                        SetAllDefaultParamBtn.Visibility = Visibility.Hidden;
                        WriteColumn.Visibility = Visibility.Hidden;
                        // Work sees only parameters marked public-readable, System everything but
                        // admin parameters, Admin and SuperUser the full list; each list is sorted
                        // by Kategorie.
                        ParameterDataGrid.ItemsSource = new ObservableCollection<parameter_enrtry>(from b in umsr_data.MainPMSystem.Parameter.parameterliste
                                                                                                    orderby b.Kategorie
                                                                                                    where b.IsPublicRead == true
                                                                                                    select b);
                        break;
                    case AccessLevel.System:
                        ParameterDataGrid.ItemsSource = new ObservableCollection<parameter_enrtry>(from b in umsr_data.MainPMSystem.Parameter.parameterliste
                                                                                                    orderby b.Kategorie
                                                                                                    where b.IsAdminParameter == false
                                                                                                    select b);
                        break;
                    case AccessLevel.Admin:
                    // Both levels fall through to the same unfiltered query.
                    case AccessLevel.SuperUser:
                        ParameterDataGrid.ItemsSource = new ObservableCollection<parameter_enrtry>(from b in umsr_data.MainPMSystem.Parameter.parameterliste
                                                                                                          orderby b.Kategorie                                                                                                         select b);
                        break;
                    default:
                        parameter_enrtryViewSource.Source = null;
                        break;
                }

            }
        }

        /// <summary>
        /// Sends the row's command with "_" appended, times only that call, logs a shortened answer
        /// with the socket error counters, and passes the full answer on to
        /// pmCommand.AnalyseResult.
        /// </summary>
        private void ExecBtn_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is the com_entry of its grid row.
            com_entry item = ((Button)sender).DataContext as com_entry;
            if (item == null)
            {
                return;
            }

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            string result = umsr_data.MainPMSystem.pminterface.ExecCommand(item.Command + "_");

            stopWatch.Stop();

            string showit;
            // A 250-character answer is logged as its first 100 characters plus " ........ ";
            // answers of up to 100 characters are logged whole.
            if (result.Length > 100)
            {
                showit = result.Substring(0, 100);
                showit +=" ........ ";
            }
            else
            {
                showit = result;
            }

            // Newlines become tabs so the answer stays on one log line, followed by the connect
            // and read/write error counts and the elapsed milliseconds.
            Logging.getInstance().LogCommand2(showit.Replace("\n", "\t") + String.Format("\t(ce: {0}  rwe: {1})", GetSocket.conected_error_count, GetSocket.rw_error_count), item.code, item.Command, (int)stopWatch.ElapsedMilliseconds);
            // AnalyseResult receives the untruncated answer.
            pmCommand.AnalyseResult(result);
        }

        private void com_entryDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Checks the control's own Visibility property, not IsVisible, so logging stops only
            // when this control itself is hidden.
            if (Visibility != Visibility.Visible)
            {
                return;
            }
            if (com_entryDataGrid.SelectedItem == null)
            {
                return;
            }

            com_entry ce = com_entryDataGrid.SelectedItem as com_entry;
            if (ce == null)
            {
                return;
            }

            // Selecting a command writes its full description to the result log.
            Logging.getInstance().LogResult(ce.fulldesc);
        }

        private void ReadParamBtn_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is the parameter_enrtry of its grid row.
            parameter_enrtry pe = ((Button)sender).DataContext as parameter_enrtry;
            if (pe == null)
            {
                return;
            }
            pe.ReadFromBoard();
        }

        private void WriteParamBtn_Click(object sender, RoutedEventArgs e)
        {
            parameter_enrtry pe = ((Button)sender).DataContext as parameter_enrtry;
            if (pe == null)
            {
                return;
            }
            pe.WriteToBoard();
        }

        /// <summary>
        /// Reads only the rows in the grid's current collection, so the access-level filter also
        /// limits what is read; nothing happens if ItemsSource is not an ObservableCollection of
        /// parameter_enrtry.
        /// </summary>
        private void ReadAllParamBtn_Click(object sender, RoutedEventArgs e)
        {
            var results = ParameterDataGrid.ItemsSource as ObservableCollection<parameter_enrtry>;
            if (results == null)
            {
                return;
            }
            foreach( parameter_enrtry pe in results)
            {
                pe.ReadFromBoard();
            }
        }

        private void WriteAllParamBtn_Click(object sender, RoutedEventArgs e)
        {
            var results = ParameterDataGrid.ItemsSource as ObservableCollection<parameter_enrtry>; ;

            if (results == null)
            {
                return;
            }
            foreach (parameter_enrtry pe in results)
            {
                pe.WriteToBoard();
            }

            // The config update is sent once, after all writes, through the first entry's pmSys,
            // and is skipped when the list is empty.
            parameter_enrtry firstitem = results.FirstOrDefault();
            if (firstitem != null)
            {
                firstitem.pmSys.command.SystemUpdateConfig("5", "0");           // Speichere Parameter dauerhaft
            }
        }

        /// <summary>
        /// After confirmation the device restores its defaults, the same config update as in Write
        /// All follows, and the grid is read back so it shows the new values.
        /// </summary>
        private void SetAllDefaultParamBtn_Click(object sender, RoutedEventArgs e)
        {
            // Hier wirklich alle Parameter auf FW-Werte zurücksetzen!
            if (MessageBox.Show((string)FindResource("Text_170413_120037"),
                    (string)FindResource("Text_170413_120049"),
                   MessageBoxButton.OKCancel,
                   MessageBoxImage.Warning) == MessageBoxResult.OK)
            {
                umsr_data.MainPMSystem.command.ParameterSetDefaults();
                umsr_data.MainPMSystem.command.SystemUpdateConfig("5", "0");
                // The handler ignores its arguments, so passing null is enough.
                this.ReadAllParamBtn_Click(null, null);
            }
        }

        /// <summary>
        /// Like the open button, this only shows a resource message and touches no file.
        /// </summary>
        private void SaveParamBtn_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show((string)FindResource("Text_170413_120103"));
        }

        private void OpenFileParamBtn_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show((string)FindResource("Text_170413_120103"));
        }

        /// <summary>
        /// Rebuilds the file grid for the selected folder; it reads foldersItem.SelectedItem rather
        /// than its arguments, so the upload and refresh handlers call it with nulls. Each answer
        /// line is tab-separated as date, time, size and name, and lines with fewer than four
        /// fields are dropped.
        /// </summary>
        private void foldersItem_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeViewItem fi = (TreeViewItem) foldersItem.SelectedItem;
            if (fi == null)
            {
                return;
            }
            string[] files = umsr_data.MainPMSystem.command.FileGetFileList(fi.Tag.ToString()).Split('\n');
            // A new collection replaces fl, which the delete handlers and the double-click handler
            // then work on.
            fl = new ObservableCollection<fileentry>();
            foreach (string subFile in files)
            {
                if (subFile != "0")
                {
                    string[] daten = subFile.Split('\t');
                    if (daten.Count() >= 4)
                    {
                        string dir = fi.Tag.ToString();
                        if (dir == "root")
                        {
                            // "root".Substring(4) is empty, so files at the top level get an empty
                            // dir and later the path "/name".
                            dir = dir.Substring(4);
                        }
                        fileentry fileent = new fileentry() { name = daten[3], date = daten[0], time=daten[1], size=daten[2], dir=dir};
                        fileent.type = 0;
                        string filename = fileent.name.ToLower();
                        // The checks run in this order and match anywhere in the lowercased name,
                        // so "a.html" is type 3 and "data.log" is type 4 through ".l"; type 0
                        // means no match.
                        if (filename.IndexOf(".bin")>=0)
                        {
                            fileent.type = 1;
                        }
                        else if (filename.IndexOf(".pdf") >= 0)
                        {
                            fileent.type = 2;
                        }
                        else if (filename.IndexOf(".htm") >= 0)
                        {
                            fileent.type = 3;
                        }
                        else if (filename.IndexOf(".l") >= 0)
                        {
                            fileent.type = 4;
                        }
                        fl.Add(fileent);
                    }
                }
            }
            fileentryDataGrid.ItemsSource = fl;
        }

        ObservableCollection<fileentry> fl;

        /// <summary>
        /// Downloads the selected file with the size taken from the listing, which int.Parse must
        /// accept, then shows type 1 in the hex viewer, type 4 in the log viewer and saves every
        /// other type to a file the user picks.
        /// </summary>
        private void fileentryDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            fileentry fil = fileentryDataGrid.SelectedItem as fileentry;
            if (fil == null)
            {
                return;
            }
            int filesize = int.Parse(fil.size);
            byte [] bindata = umsr_data.MainPMSystem.pminterface.ReadFile(fil.dir + "/" + fil.name, filesize);
            // ReadFile returning null means the read failed; a message is shown and nothing opens.
            if (bindata == null)
            {
                MessageBox.Show((string)FindResource("Text_170413_120140"));
                return;
            }
            if (fil.type == 1)
            {
                // The hex viewer gets the bytes both as raw data and as text decoded with the
                // system's default code page.
                string cont = Encoding.Default.GetString(bindata);
                HexViewerWindow hv = new HexViewerWindow() { data = cont, bindata = bindata };
                hv.ShowDialog();
            } else if (fil.type == 4)
            {
                string cont = Encoding.Default.GetString(bindata);
                LogDatenViewerWindow hv = new LogDatenViewerWindow() { LogData = cont };
                hv.ShowDialog();
            }
            else
            {
                // schreibe Datei
                SaveFileDialog saveFileDialog = new SaveFileDialog();

                saveFileDialog.Title = (string)FindResource("Text_170413_120204");
                saveFileDialog.FileName = fil.name;
                // Nothing is written if the user cancels the dialog.
                if (saveFileDialog.ShowDialog() == true)
                {
                    FileStream fs = (FileStream)saveFileDialog.OpenFile();
                    
                    fs.Write(bindata, 0, bindata.Length);
                    fs.Close();
                }
            }

        }

        /// <summary>
        /// Deletes the file on the device and removes it from fl without asking the device for the
        /// list again.
        /// </summary>
        private void RemoveFileCM_Click(object sender, RoutedEventArgs e)
        {
            fileentry fil = fileentryDataGrid.SelectedItem as fileentry;
            if (fil == null)
            {
                return;
            }
            umsr_data.MainPMSystem.command.FileDeleteFile(fil.dir + "/" + fil.name);
            fl.Remove(fil);
        }

        /// <summary>
        /// Sends one delete command per listed file, then empties the grid.
        /// </summary>
        private void RemoveAllFileCM_Click(object sender, RoutedEventArgs e)
        {
            if (fl == null)
            {
                return;
            }
            foreach (fileentry fil in fl)
            {
                umsr_data.MainPMSystem.command.FileDeleteFile(fil.dir + "/" + fil.name);
            }
            fl.Clear();
        }

        /// <summary>
        /// Refuses when nothing is selected or the top node is selected, asks for confirmation,
        /// deletes the folder on the device and reloads the tree from the top, leaving deeper
        /// levels collapsed and selecting the top node.
        /// </summary>
        private void DeleteDir_Click(object sender, RoutedEventArgs e)
        {
            TreeViewItem fi = (TreeViewItem)foldersItem.SelectedItem;
            if (fi == null)
            {
                MessageBox.Show((string)FindResource("Text_170413_120223"));
                return;
            }
            if (fi.Tag.ToString() == "root")
            {
                MessageBox.Show((string)FindResource("Text_170413_120234"));
                return;
            }
            else
            {
                if (MessageBox.Show("Soll der Ordner " + fi.Tag.ToString() + " komplett entfernt werden?", "Löschen",
                    MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    umsr_data.MainPMSystem.command.FileDeleteDir(fi.Tag.ToString(), "1");
                    rootitem.Items.Clear();
                    rootitem.Items.Add(dummyNode);
                    // Called directly, because only the handler, not an Expanded event, loads the
                    // top level again after the reset.
                    folder_Expanded(rootitem, null);
                    rootitem.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Uploads a local file into the selected folder under a shortened name: underscores are
        /// removed, the part before the first dot is cut to 8 characters and the next part to 3,
        /// e.g. "my_long_filename.json" becomes "mylongfi.jso"; any further dot segments are
        /// dropped.
        /// </summary>
        private void UploadFileCM_Click(object sender, RoutedEventArgs e)
        {
            TreeViewItem fi = (TreeViewItem)foldersItem.SelectedItem;
            if (fi == null)
            {
                MessageBox.Show((string)FindResource("Text_170413_120223"));
                return;
            }
            string dir = fi.Tag.ToString() + "/";
            OpenFileDialog openFileDialog = new OpenFileDialog();

            if (openFileDialog.ShowDialog() == true)
            {
                string source = openFileDialog.FileName;
                string dest = openFileDialog.SafeFileName;
                string[] fname = dest.Split('.');
                if (fname.Length >= 1)
                {
                    fname[0] = fname[0].Replace("_", "");
                    if (fname[0].Length > 8)
                    {
                        fname[0] = fname[0].Substring(0, 8);
                    }
                    dest = fname[0];
                }
                if (fname.Length > 1)
                {
                    fname[1] = fname[1].Replace("_", "");
                    if (fname[1].Length > 3)
                    {
                        fname[1] = fname[1].Substring(0, 3);
                    }
                    dest += "." + fname[1];
                }
                // At the top level the upload path has no folder prefix.
                if (dir == "root/")
                {
                    dir = "";
                }
                umsr_data.MainPMSystem.pminterface.WriteFile(source, dir + dest, 0);
                // neu laden
                foldersItem_SelectedItemChanged(null, null);
            }
        }

        private void RefreshFileCM_Click(object sender, RoutedEventArgs e)
        {
            // neu laden
            foldersItem_SelectedItemChanged(null, null);
        }

        /// <summary>
        /// The name dialog opens before the selection is checked, so with no folder selected the
        /// entered name is discarded after the message.
        /// </summary>
        private void CreateDirCM_Click(object sender, RoutedEventArgs e)
        {
            umsr_port.Controls.TextInputWindow ifw = new umsr_port.Controls.TextInputWindow();
            ifw.Label = "Verzeichnisname:";
            ifw.Text = "newDir";
            bool? result = ifw.ShowDialog();
            TreeViewItem fi = (TreeViewItem)foldersItem.SelectedItem;
            if (fi == null)
            {
                MessageBox.Show((string)FindResource("Text_170413_120223"));
                return;
            }
            string dir = fi.Tag.ToString()+"/";
            if (result == true)
            {
                // Underscores, spaces and the characters ? % @ # are removed; a name left empty is
                // refused.
                ifw.Text = ifw.Text.Replace("_", "");
                ifw.Text = ifw.Text.Replace(" ", "");
                ifw.Text = ifw.Text.Replace("?", "");
                ifw.Text = ifw.Text.Replace("%", "");
                ifw.Text = ifw.Text.Replace("@", "");
                ifw.Text = ifw.Text.Replace("#", "");
                if (ifw.Text.Length <= 0)
                {
                    MessageBox.Show((string)FindResource("Text_170413_120314"));
                    return;
                }
                string newdir = dir;
                // At the top level the new path becomes "/newDir"; under folder "A" it becomes
                // "A/newDir".
                if (newdir == "root/")
                {
                    newdir = "/";
                }
                umsr_data.MainPMSystem.command.FileCreateDir(newdir + ifw.Text);

                // The tree is reset and its top level reloaded so the new folder shows, leaving
                // deeper levels collapsed.
                rootitem.Items.Clear();
                rootitem.Items.Add(dummyNode);
                folder_Expanded(rootitem, null);
            }
        }

        /// <summary>
        /// IsVisibleChanged fires both when the control appears and when it disappears;
        /// PortOptionList is refreshed from MainPMSystem only while this control's own Visibility
        /// is Visible and outside the designer.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Visibility != Visibility.Visible)
            {
                return;
            }
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                PortOptionList.UpdateData(umsr_data.MainPMSystem);
            }
        }
    }
}
