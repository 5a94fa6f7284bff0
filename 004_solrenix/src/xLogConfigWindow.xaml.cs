using System;
using System.Windows;
using braroVio.contr;
using umsr_port.pm;

namespace solrenix
{
    /// <summary>
    /// The configuration dialog: it hosts LoggerConfigControl and reaches its functions. Reading
    /// from the device rebuilds the rows from the device's log slots (LoggerConfig.ReadLogRows),
    /// loading takes the rows from a file on the device (LoggerConfigControl.CreateConfigFromFile),
    /// saving writes the configuration (LoggerConfig.WriteToFile). Without a device connection
    /// only saving is offered.
    /// </summary>
    public partial class xLogConfigWindow : Window
    {
        public pmInterface pminterface;

        public xLogConfigWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            XLogConfigControl.pminterface = pminterface;
            ReadDeviceBtn.IsEnabled = pminterface != null;
            LoadFileBtn.IsEnabled = pminterface != null;
            DeviceFileTB.IsEnabled = pminterface != null;
        }

        private void ReadDeviceBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                LoggerConfig.getInstance().ReadLogRows();
            }
            catch (Exception ex)
            {
                MsgLog.Log(ex.ToString());
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The path is split into folder (with its trailing '/') and name, as CreateConfigFromFile
        /// reads dir + name. No size is given, so the device is asked for it.
        /// </summary>
        private void LoadFileBtn_Click(object sender, RoutedEventArgs e)
        {
            string path = DeviceFileTB.Text.Trim();
            if (path.Length == 0)
                return;
            int idx = path.LastIndexOf('/');
            fileentry fe = new fileentry() { dir = path.Substring(0, idx + 1), name = path.Substring(idx + 1), size = "" };
            try
            {
                XLogConfigControl.CreateConfigFromFile(fe);
            }
            catch (Exception ex)
            {
                MsgLog.Log(ex.ToString());
                MessageBox.Show(ex.Message);
            }
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                LoggerConfig.getInstance().WriteToFile();
                MsgLog.Log("Loggerkonfiguration gespeichert.");
            }
            catch (Exception ex)
            {
                MsgLog.Log(ex.ToString());
                MessageBox.Show(ex.Message);
            }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
