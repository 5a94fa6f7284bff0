/*
 * Lists the .zip backups in a folder, lets the user pick another folder, delete every listed
 * archive, or restore the system from a selected archive via umsr_port.umsr_data.MainPMSystem. The
 * folder path lives in datadir, and UpdateList rebuilds the list from it after each change.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Forms;

namespace braroVio
{
    /// <summary>
    /// Interaktionslogik für SystemRestoreWindow.xaml
    /// </summary>
    public partial class SystemRestoreWindow : Window
    {
        /// <summary>
        /// Stays empty if MainPMSystem is null at load; Directory.Exists("") is false, so the list
        /// then shows nothing.
        /// </summary>
        public string datadir = "";

        public SystemRestoreWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (umsr_port.umsr_data.MainPMSystem == null)
                return;

            // Built from the process working directory, e.g. C:\App and ident S1 give
            // C:\App\Backup\S1.
            datadir = string.Format("{0}\\Backup\\{1}",
                Directory.GetCurrentDirectory(),
                umsr_port.umsr_data.MainPMSystem.SystemIdentText);

            UpdateList();
        }

        private void UpdateList()
        {
            // Cleared first so a missing folder leaves an empty list rather than stale entries.
            FileLB.ItemsSource = null;

            DataDirTB.Text = datadir;

            if (Directory.Exists(datadir))
            {
                string[] files = Directory.EnumerateFiles(datadir, "*.zip", SearchOption.TopDirectoryOnly).Select(System.IO.Path.GetFileName).ToArray();

                // Holds bare file names sorted descending; SystemRestoreBtn_Click rebuilds the
                // full path by joining datadir with the selected name.
                FileLB.ItemsSource = files.OrderByDescending(b => b);
            }
        }

        private void DirSelectBtn_Click(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.Description = (string)this.FindResource("Text_170413_115552");
            dlg.SelectedPath = datadir;

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                datadir = dlg.SelectedPath;
                UpdateList();
            }
        }

        private void DeleteFilesBtn_Click(object sender, RoutedEventArgs e)
        {
            if (Directory.Exists(datadir))
            {
                // The names are copied into an array before any file is deleted, and every
                // top-level .zip goes without a further prompt.
                foreach (string f in Directory.EnumerateFiles(datadir, "*.zip", SearchOption.TopDirectoryOnly).ToArray())
                {
                    File.Delete(f);
                }
                UpdateList();
            }
        }

        private void SystemRestoreBtn_Click(object sender, RoutedEventArgs e)
        {
            if (FileLB.SelectedItem == null)
            {
                System.Windows.MessageBox.Show((string)this.FindResource("Text_170413_115622"));
                return;
            }

            if (umsr_port.umsr_data.MainPMSystem == null)
                return;

            if (System.Windows.MessageBox.Show((string)this.FindResource("Text_170413_115638"), (string)this.FindResource("Text_170413_115653"), MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                return;

            try
            {
                string file = datadir + "\\" + FileLB.SelectedItem.ToString();

                // The backup flag passed on is true when the user answers No to this second
                // prompt.
                bool backup = System.Windows.MessageBox.Show((string)this.FindResource("Text_170413_115713"), "", MessageBoxButton.YesNo) == MessageBoxResult.No;

                umsr_port.umsr_data.MainPMSystem.RestoreSystem(file, backup);

                System.Windows.MessageBox.Show((string)this.FindResource("Text_170413_115727"));
            }
            catch (Exception ex)
            {
                // Any exception from RestoreSystem is shown as its full text.
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }

        private void CloseBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog.
            this.DialogResult = true;
        }
    }
}
