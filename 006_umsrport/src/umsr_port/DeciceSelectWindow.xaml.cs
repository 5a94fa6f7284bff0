/*
 * Modal dialog that lets the user pick a device either on a serial port or from a list of network
 * devices, and reports the choice through public properties. Switching to the tab tagged USB
 * probes every serial port with a fixed command. Ports whose tab-separated reply has enough fields
 * are listed, each checked against the license list. A click on an entry fills ComAuswahl or
 * IPAdresse, AuswahlDesc and SystemIdent, and setting DialogResult to true closes the dialog, so
 * the caller reads these properties after ShowDialog returns. Both paths write progress and errors
 * into one shared log collection.
 */
using System;
using System.IO.Ports;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using umsr_port.system;
using System.Collections.Concurrent;
using System.Windows.Controls;
using System.Diagnostics;


namespace umsr_port
{
    /// <summary>
    /// DeciceSelectWindow.xaml 的交互逻辑
    /// </summary> 
    public partial class DeciceSelectWindow : Window
    {
        /// <summary>
        /// Set only when a network device is chosen, telling the caller to use IPAdresse instead of
        /// ComAuswahl.
        /// </summary>
        public bool UseTCPIP = false;
        public string ComAuswahl { get; set; }
        public string AuswahlDesc { get; set; }
        public string SystemIdent { get; set; }
        public string IPAdresse { get; set; }
        /// <summary>
        /// Replaced by a new list on each scan. List raises no change notifications, so the new
        /// list is bound to comLB at the end of ScanCOMs.
        /// </summary>
        private List<ComInfo> cominflist = new List<ComInfo>();

        private ObservableCollection<String> loglist = new ObservableCollection<string>();
        private ExistingDviceList existingDviceList = new ExistingDviceList();

        public DeciceSelectWindow()
        {
            InitializeComponent();
            IPAdresse = "192.168.178.80";
            // Starts from the address that the last network selection saved under LastIP.
            IPAdresse = (string)Properties.Settings.Default["LastIP"];
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
        } 
        /// <summary>
        /// Runs when the window is first drawn. It hands the same log collection to the network
        /// list so that list's messages appear here too, then loads the list and sorts it by
        /// BoardName before binding.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            logLB.ItemsSource = loglist;
            this.existingDviceList.loglist = loglist;
            this.existingDviceList.UpdateList();
            DeviceLB.Items.SortDescriptions.Clear();
            DeviceLB.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("BoardName", System.ComponentModel.ListSortDirection.Ascending));
            DeviceLB.ItemsSource = existingDviceList;
            HinweisTB.Visibility = Visibility.Collapsed;
        } 
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged also bubbles up from nested selectors such as list boxes, so only
            // changes whose added item is a TabItem count as tab switches. Every switch to the USB
            // tab triggers a new scan.
            if (e.AddedItems.Count > 0)
            {
                var tbItem = e.AddedItems[0] as TabItem;
                if (tbItem != null)
                {
                    if (tbItem.Tag != null && tbItem.Tag.ToString() == "USB")
                    {
                        ScanCOMs();
                    }
                }
            }
        }

        /// <summary>
        /// Probes the ports one after another on the calling thread. A port that fails to open,
        /// times out or throws is logged, and the loop moves on to the next one.
        /// </summary>
        private void ScanCOMs()
        {
            this.cominflist = new List<ComInfo>();

            this.loglist.Add(DateTime.Now.ToString() + "  " + (string)this.FindResource("Text_170413_141553"));
            this.loglist.Add(DateTime.Now.ToString() + "  " + (string)this.FindResource("Text_170413_141604"));
            String[] portnames = SerialPort.GetPortNames();
            this.loglist.Add(DateTime.Now.ToString() + "  " + (string)this.FindResource("Text_170413_141616"));
            int i = 1;
            foreach (String str in portnames)
            {
                loglist.Add(DateTime.Now.ToString() + "  " + (i++).ToString() + ":    " + str);
                using (SafeSerial sp = new SafeSerial())
                {
                    try
                    {
                        sp.PortName = str;
                        sp.BaudRate = 1009600;
                        sp.Parity = Parity.None;
                        sp.DataBits = 8;
                        sp.StopBits = StopBits.One;
                        sp.Handshake = Handshake.None;
                        sp.ReadTimeout = 2000;
                        sp.WriteTimeout = 2000;
                        loglist.Add(DateTime.Now.ToString() + "  " + (string)this.FindResource("Text_170413_141626"));
                        sp.Open();
                        string command = string.Format("@{0}_\n", 1);
                        loglist.Add(DateTime.Now.ToString() + "  " + (string)this.FindResource("Text_170413_141635"));
                        // The frame is a 4-byte length in the machine's byte order followed by the
                        // text. The command @1_ plus a newline is 4 characters, so the prefix
                        // carries the value 4.
                        byte[] lenBytes = BitConverter.GetBytes((UInt32)command.Length);
                        sp.Write(lenBytes, 0, 4);
                        sp.Write(command);
                        Stopwatch sw = new Stopwatch();
                        sw.Start();
                        // ReadExisting returns at once with whatever is buffered. The loop
                        // therefore polls until a 0x04 character arrives, and the stopwatch, not
                        // the port, enforces the 2000 ms ReadTimeout. On timeout the partial text
                        // is still parsed below.
                        string inStr = sp.ReadExisting();
                        while (inStr.IndexOf((char)0x04, 0) < 0)
                        {
                            inStr += sp.ReadExisting();
                            if (sw.ElapsedMilliseconds > sp.ReadTimeout)
                            {
                                loglist.Add(DateTime.Now.ToString() + "  read timeout");
                                break;
                            }
                        }

                        loglist.Add(DateTime.Now.ToString() + "  " + (string)this.FindResource("Text_170413_141647"));
                        loglist.Add(inStr);
                        loglist.Add(DateTime.Now.ToString() + "  " + (string)this.FindResource("Text_170413_141656"));

                        // The reply must split into at least 14 tab-separated fields: field 0 is
                        // the board ID, 1 the name, 9 the serial number and 13 the firmware
                        // version. With fields 0 and 1 being A and B, Name becomes B / A.
                        string[] strarr = inStr.Split('\t');
                        if (strarr.Length >= 14)
                        {
                            ComInfo tmpcom = new ComInfo();
                            tmpcom.Com = str;
                            tmpcom.BoardID = strarr[0];
                            tmpcom.Name = strarr[1] + " / " + strarr[0];
                            tmpcom.SerialNumber = strarr[9];
                            tmpcom.FirmWareVersion = strarr[13];
                            tmpcom.IsWarnError = false;
                            tmpcom.ValidateLizence();
                            cominflist.Add(tmpcom);
                        }
                        else
                        {
                            loglist.Add(DateTime.Now.ToString() + "  " + (string)this.FindResource("Text_170413_141709"));
                        }
                    }
                    catch (Exception ex)
                    {
                        loglist.Add(DateTime.Now.ToString() + "  " + (string)this.FindResource("Text_170413_141716"));
                        loglist.Add(ex.Message);
                    }
                    finally
                    {
                        sp.Close();
                        sp.Dispose();
                        loglist.Add(DateTime.Now.ToString() + "  " + (string)this.FindResource("Text_170413_141724"));
                    }
                }

            }//foreach (String str in portnames)

            this.logLB.ItemsSource = loglist;
            this.comLB.ItemsSource = this.cominflist;
        }

        /// <summary>
        /// Handles a click in the port list and does nothing unless the button's Tag holds a
        /// ComInfo. SystemIdent joins Name, BoardID and firmware with underscores and drops all
        /// spaces: Name B / A, ID A and firmware 1.2 give B/A_A_1.2.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button tb = sender as Button;
            if (tb is null)
            {
                return;
            }

            ComInfo ci = tb.Tag as ComInfo;
            if (ci is null)
            {
                return;
            }

            this.ComAuswahl = ci.Com;
            this.AuswahlDesc = ci.ToString();
            this.SystemIdent = ci.Name + "_" + ci.BoardID + "_" + ci.FirmWareVersion;
            this.SystemIdent = this.SystemIdent.Replace(" ", "");
            this.DialogResult = true;
        }

        private void rescanBtn_Click(object sender, RoutedEventArgs e)
        {
            this.ScanCOMs();
        }

        /// <summary>
        /// Handles a click on a network device whose DataContext is its pmSystemStatus. The address
        /// is saved as LastIP before the dialog closes, so the next dialog starts with it. Here
        /// SystemIdent ends with the serial number instead of the firmware version.
        /// </summary>
        private void DeviceVerbindenBtn_Click(object sender, RoutedEventArgs e)
        {
            Button tb = sender as Button;
            if (tb is null)
            {
                return;
            }
            pm.pmSystemStatus pmss = tb.DataContext as pm.pmSystemStatus;
            if (pmss is null)
            {
                return;
            }
            this.UseTCPIP = true;
            this.AuswahlDesc = "TCP:  " + pmss.IPAddrText;
            Properties.Settings.Default["LastIP"] = pmss.IPAddrText.ToString();
            Properties.Settings.Default.Save();
            this.IPAdresse = pmss.IPAddrText.ToString();
            this.AuswahlDesc += ":  " + pmss.BoardName + "  " + pmss.BoardID + "  SnNr: " + pmss.SystemSerialNumber;
            this.SystemIdent = pmss.BoardName + "_" + pmss.BoardID + "_" + pmss.SystemSerialNumber;
            this.SystemIdent = this.SystemIdent.Replace(" ", "");
            this.DialogResult = true;
        }

        /// <summary>
        /// Empties the network list and fills it again through UpdateList.
        /// </summary>
        private void RefreshDeviceList_Click(object sender, RoutedEventArgs e)
        {
            this.HinweisTB.Visibility = Visibility.Visible;
            this.existingDviceList.Clear();
            this.existingDviceList.UpdateList();
            this.HinweisTB.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Opens the scan settings modally. Its result is not read, and the device list is not
        /// refreshed afterwards.
        /// </summary>
        private void EditScanProperty_Click(object sender, RoutedEventArgs e)
        {
            Controls.DeviceSelectSettingsWindow dss = new umsr_port.Controls.DeviceSelectSettingsWindow();
            dss.ShowDialog();

        }
    }

    /// <summary>
    /// One answering serial port as parsed by ScanCOMs, plus the result of its license lookup.
    /// </summary>
    public class ComInfo
    {
        private string _serialNumber;
        private uint _serialNumberUInt;
        private string _licenseText;
        private bool _isLicenseValid;

        public String Com { get; set; }
        public String Name { get; set; }
        public String BoardID { get; set; }
        public String FirmWareVersion { get; set; }
        public String SerialNumber
        {
            get { return this._serialNumber; }
            // Strips spaces and parses the rest as an unsigned number. If parsing fails, TryParse
            // leaves SerialNumberUInt at 0. A null value throws here.
            set
            {
                this._serialNumber = value.Replace(" ", "");
                UInt32.TryParse(this._serialNumber, out this._serialNumberUInt);
            }
        }
        public uint SerialNumberUInt { get { return this._serialNumberUInt; } set { this._serialNumberUInt = value; } }
        public bool IsWarnError { get; set; }
        public String LicenseText { get { return this._licenseText; } set { this._licenseText = value; } }
        public bool IsLicenseValid { get { return this._isLicenseValid; } set { this._isLicenseValid = value; } }


        /// <summary>
        /// Takes the first device in the DevManager list whose DevID_UINT equals SerialNumberUInt.
        /// Without a match the entry is marked unlicensed with a fixed text; otherwise it copies
        /// the license text and signature result. An unparsable serial number, stored as 0, matches
        /// a license with ID 0 if one exists.
        /// </summary>
        public void ValidateLizence()
        {
            DeviceLicense deviceX = (from DeviceLicense dev in DevManager.getInstance().Devlist where dev.DevID_UINT == this.SerialNumberUInt select dev).FirstOrDefault();

            if (deviceX == null)
            {
                this.LicenseText = "no license available";
                this.IsLicenseValid = false;
                return;
            }
            else
            {
                this.LicenseText = deviceX.LicenseFullTxt;
                this.IsLicenseValid = deviceX.IsValidsignature;
                return;
            }
        }

        /// <summary>
        /// Becomes AuswahlDesc when a port is chosen.
        /// </summary>
        public override string ToString()
        {
            return this.Com + ":  " + this.Name + " / " + this.BoardID + "  SNr: " + this.SerialNumber;
        }
    }
}
