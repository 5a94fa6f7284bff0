/*
 * Dialog for choosing a device from a scanned list and handing its connection data back to the
 * caller. The list is filled on load and sorted by BoardName. Each row's connect button carries
 * that row's pmSystemStatus as its DataContext. Clicking it fills UseTCPIP, IPAdresse, AuswahlDesc
 * and SystemIdent, saves the address as LastIP, and ends the dialog with DialogResult true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using umsr_port.pm;
using umsr_port.system;

namespace umsr_port.Controls
{
    /// <summary>
    /// Interaktionslogik für DeviceSelectTCPWindow.xaml
    /// </summary>
    public partial class DeviceSelectTCPWindow : Window
    {
        /// <summary>
        /// Set to true only by the connect handler; it stays false if the dialog closes any other
        /// way.
        /// </summary>
        public bool UseTCPIP;

        public String IPAdresse { get; set; }
        public String AuswahlDesc { get; set; }
        public String SystemIdent { get; set; }

        ExistingDviceList existingDviceList = new ExistingDviceList();

        public DeviceSelectTCPWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            existingDviceList.UpdateList();

            DeviceLB.Items.SortDescriptions.Clear();
            DeviceLB.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("BoardName", System.ComponentModel.ListSortDirection.Ascending));
            DeviceLB.ItemsSource = existingDviceList;
        }

        private void DeviceVerbindenBtn_Click(object sender, RoutedEventArgs e)
        {
            Button s = sender as Button;
            if (s == null) return;

            // The button sits inside a list row, so its DataContext is that row's device; any
            // other sender is ignored.
            pmSystemStatus pm = s.DataContext as pmSystemStatus;
            if (pm == null) return;

            this.UseTCPIP = true;

            AuswahlDesc = "TCP:  " + pm.IPAddrText;
            Properties.Settings.Default["LastIP"] = pm.IPAddrText.ToString();
            Properties.Settings.Default.Save();
            IPAdresse = pm.IPAddrText.ToString();
            AuswahlDesc += ":  " + pm.BoardName + "  " + pm.BoardID + "  SnNr: " + pm.SystemSerialNumber;
            // Example: BoardName "X 1", BoardID 4 and serial 99 give "X 1_4_99", which becomes
            // "X1_4_99" once spaces are removed.
            SystemIdent = pm.BoardName + "_" + pm.BoardID + "_" + pm.SystemSerialNumber;
            SystemIdent = SystemIdent.Replace(" ", "");

            // Setting DialogResult closes a window opened with ShowDialog and makes that call
            // return true.
            this.DialogResult = true;
        }

        private void RefreshDeviceList_Click(object sender, RoutedEventArgs e)
        {
            // Empties the bound list before UpdateList fills it again.
            existingDviceList.Clear();
            existingDviceList.UpdateList();
        }

        private void EditScanProperty_Click(object sender, RoutedEventArgs e)
        {
            var settingswin = new DeviceSelectSettingsWindow();
            settingswin.ShowDialog();
        }
    }
}
