/*
 * Code-behind of a WPF settings panel for the shared LoggerConfig. On load it binds the form and
 * three grids to the instance's properties and collections. A button lets the user pick the data
 * folder, and CreateConfigFromFile rebuilds the row list from a tab-separated file read from the
 * device through pminterface. Changes land in the shared instance only; nothing here saves them.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using umsr_port;
using umsr_port.pm;
using solrenix;
using solrenix_lib;
using braroVio.contr;

namespace solrenix
{
    /// <summary>
    /// Interaktionslogik für LoggerConfigControl.xaml
    /// </summary>
    public partial class LoggerConfigControl : UserControl
    {
        /// <summary>
        /// Must be set to a pmNetInterface before CreateConfigFromFile is called.
        /// </summary>
        public pmInterface pminterface;

        public LoggerConfigControl()
        {
            InitializeComponent();

        }



        /// <summary>
        /// Skipped in the designer, so design time does not create the shared instance or read the
        /// config. The grids get the collection objects present at load time and keep them if
        /// ReadFromFile later replaces them. The interface box is locked when RemoteConfig is on.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                grid1.DataContext = LoggerConfig.getInstance();
                rowListDataGrid.ItemsSource = LoggerConfig.getInstance().RowList;
                calcListDataGrid.ItemsSource = LoggerConfig.getInstance().CalcList;

                configEntryDataGrid.ItemsSource = LoggerConfig.getInstance().UserConfig;

                if (globalsettings.getInstance().RemoteConfig)
                    interfaceTextBox.IsEnabled = false;
            }

        }


        /// <summary>
        /// Sets a 30000 ms interval and the working directory as data folder, then reads the file;
        /// the size falls back to 0 when filename.size is not a number. The first line is treated
        /// as a header and replaced by the time code row. Each later line is split at tabs: field 0
        /// is the channel, 3 the type, and 5 to 9 the title, category, unit, note and format.
        /// UpdateScripts is not called here.
        /// </summary>
        public void CreateConfigFromFile(fileentry filename)
        {
            LoggerConfig.getInstance().Interface = ((pminterface) as umsr_port.pm.pmNetInterface).IPAdresse;
            LoggerConfig.getInstance().Interval = 30000;
            LoggerConfig.getInstance().DataDir = System.IO.Directory.GetCurrentDirectory();



            int.TryParse(filename.size, out int size);
            byte[] d = pminterface.ReadFile(filename.dir + filename.name, size);
            if (d == null)
            {
                MessageBox.Show("Lesefehler");
                return;
            }
            string s = System.Text.Encoding.UTF8.GetString(d);

            string[] arr = s.Split('\n');
            if (arr.Length < 1) return;



            LoggerConfig.getInstance().RowList.Clear();

            int cnt = 0;

            foreach (string si in arr)
            {
                if (cnt == 0)
                {
                    LogTableRow ltr0 = new LogTableRow();
                    ltr0.Nr = cnt;
                    ltr0.Titel = "Zeitcode";
                    ltr0.IsDefaultView = false;
                    LoggerConfig.getInstance().RowList.Add(ltr0);
                }
                else
                {
                    string[] row = si.Split('\t');

                    LogTableRow ltr = new LogTableRow();
                    ltr.Nr = cnt;




                    if (row.Length > 0)
                    {
                        int.TryParse(row[0], out int r);
                        ltr.Ch = r;
                    }

                    if (row.Length > 3)
                    {
                        int.TryParse(row[3], out int r);
                        ltr.Typ = r;
                    }

                    // Channels above 240 are system values: the converter supplies their name as
                    // parameter and title, with category "System". A title in field 5 still
                    // overrides it.
                    if (ltr.Ch > 240) //IF_FIELD1
                    {
                        umsr_port.converter.PortfIDToTextConverter c = new umsr_port.converter.PortfIDToTextConverter();
                        ltr.Parammeter = c.TextConvert(ltr.Ch);
                        ltr.Titel = ltr.Parammeter;
                        ltr.Kategorie = "System";
                    }

                    if (row.Length > 5)
                    {
                        ltr.Titel = row[5];
                    }

                    if (row.Length > 6)
                    {
                        ltr.Kategorie = row[6];
                    }

                    if (row.Length > 7)
                    {
                        ltr.Einheit = row[7];
                    }

                    if (row.Length > 8)
                    {
                        ltr.Hinweis = row[8];

                    }

                    if (row.Length > 9)
                    {
                        // Spaces and a trailing \r from CRLF lines are stripped, and an empty
                        // result becomes "F4". Lines with fewer than ten fields keep the row's
                        // initial Format.
                        ltr.Format = row[9].Replace(" ", "").Replace("\r", "");
                        if (ltr.Format.Length == 0)
                            ltr.Format = "F4";
                    }


                    // Lines of at most one character, such as an empty last line or a lone \r, add
                    // no row. cnt still advances, so Nr stays equal to the line index.
                    if (si.Length > 1)
                        LoggerConfig.getInstance().RowList.Add(ltr);
                }


                cnt++;
            }
        }

        /// <summary>
        /// Opens the WinForms folder dialog at the current DataDir. On OK the setter notifies the
        /// bound text, but the choice is only stored by a later WriteToFile.
        /// </summary>
        private void DirSelectBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog
            {
                Description = "Datenspeicherverzeichnis",
                SelectedPath = LoggerConfig.getInstance().DataDir
            };

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                LoggerConfig.getInstance().DataDir = dialog.SelectedPath;
            }

        }
    }
}
