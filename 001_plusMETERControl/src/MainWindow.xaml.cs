/*
 * Runs the main window of a launcher for measuring devices. On load it binds a device list to the
 * list box and refreshes that list every 2 seconds through a `DispatcherTimer`. The configuration
 * and log buttons act on the selected `pmSystemStatus` entry. Most other buttons start a separate
 * executable by file name and show any exception in a message box. The list instance is created
 * with the window, filled and bound in `Window_Loaded`, then updated by each timer tick.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using umsr_port.Controls;
using umsr_port.pm;
using System.Diagnostics;
using umsr_port.system;
using System.Windows.Input;

namespace plusMETER_Control {
    public partial class MainWindow : Window {

        /// <summary>
        /// The list box is bound to this one instance, and the timer updates this same instance.
        /// Replacing the field would leave the list box showing an object that no longer gets
        /// updates.
        /// </summary>
        private ExistingDviceList existingDviceList = new ExistingDviceList();
        /// <summary>
        /// A `DispatcherTimer` raises `Tick` on the UI thread, so the tick handler can update the
        /// bound list without marshalling.
        /// </summary>
        private DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();

        public MainWindow() {
            InitializeComponent();
            // Tool-window style with a small title bar, placed at the top-left corner of the
            // screen.
            WindowStyle = WindowStyle.ToolWindow;
            Top = 0;
            Left = 0;
        }

        #region Events
        /// <summary>
        /// Event code when the window is loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // Set app icon
            Uri iconUri = new Uri("pack://application:,,,/img/logo1.png", UriKind.RelativeOrAbsolute);
            this.Icon = new BitmapImage(iconUri);
            // Set hardware version
            uMSRLabel.Visibility = Visibility.Visible;
            ShsLabel.Visibility = Visibility.Collapsed;
            // Set device list
            existingDviceList.UpdateList();
            // The list is filled before it is bound, so the first display already shows the
            // current entries.
            DeviceLB.ItemsSource = existingDviceList;
            // Start background device list update
            dispatcherTimer.Interval = TimeSpan.FromMilliseconds(2000);
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Start();
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e) {
            // Runs every 2000 ms on the UI thread, starting after the first interval has passed.
            existingDviceList.UpdateListBackGround();
        }

        /// <summary>
        /// Event code that is thrown when the user clicks the corresponding Button.
        /// </summary>
        private void StartConfigBtn_Click(object sender, RoutedEventArgs e) {
            // With no selection a message box is shown; a selected item that is not a
            // `pmSystemStatus` is ignored without any message.
            if (DeviceLB.SelectedItem == null) {
                MessageBox.Show("Es wurde kein Gerät in der Liste ausgewählt.");
            }else {
                if (DeviceLB.SelectedItem is pmSystemStatus) {
                    pmSystemStatus pmSS = DeviceLB.SelectedItem as pmSystemStatus;
                    pmSS.RunConfigApp();
                }
            }
        }
        private void StartLogBtn_Click(object sender, RoutedEventArgs e) {
            if(DeviceLB.SelectedItem == null) {
                MessageBox.Show("Es wurde kein Gerät in der Liste ausgewählt.");
            }else {
                // Same selection check as the configuration button, but it starts the log
                // application for the chosen device.
                if (DeviceLB.SelectedItem is pmSystemStatus) {
                    pmSystemStatus pmSS = DeviceLB.SelectedItem as pmSystemStatus;
                    pmSS.RunLogApp();
                }
            }
        }
        private void StartDataAnalyseBtn_Click(object sender, RoutedEventArgs e) {
            try {
                // Failures such as a missing executable are caught, and only the exception text is
                // shown, so the window stays open.
                Process.Start("DB_Datenanalyse.exe", "");
            }catch(Exception exp) {
                MessageBox.Show(exp.Message);
            }
        }
        private void StartEnergyMonitorBtn_Click(object sender, RoutedEventArgs e) {
            try {
                Process.Start("EnergieMonitor.exe", "");
            }catch(Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        private void StartNetLiveViewer_Click(object sender, RoutedEventArgs e) {
            try {
                Process.Start("NetLiveDaten.exe", "");
            } catch(Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Windows Functions
        /// </summary>
        private void TitelLineSP_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // Any click count of two or more (a double-click on the title area) minimizes the
            // window rather than maximizing it.
            if(e.ClickCount >= 2) {
                WindowState = WindowState.Minimized;
            }
        }
        private void MinWndBtn_Click(object sender, RoutedEventArgs e) {
            WindowState = WindowState.Minimized;
        }
        private void CloseWndBtn_Click(object sender, RoutedEventArgs e) {
            Close();
        }
        private void ParameterViewer_Click(object sender, RoutedEventArgs e) {
            try {
                Process.Start("plusMETER_Parameter.exe", "");
            }catch(Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        private void InfoViewer_Click(object sender, RoutedEventArgs e) {
            MessageBox.Show("microMSR 4.2\nhttp://www.vendor.example/");
        }
        private void PSettingBtn_Click(object sender, RoutedEventArgs e) {

        }

        private void MultiDBLoggerBtn_Click(object sender, RoutedEventArgs e) {
            try {
                Process.Start("DB-Logger.exe", "");
            } catch (Exception exp) {
                MessageBox.Show(exp.Message);
            }
        }

        private void SettigsBtn_Click(object sender, RoutedEventArgs e) {
            DeviceSelectSettingsWindow dsw = new DeviceSelectSettingsWindow();
            // `ShowDialog` blocks this handler until the settings window is closed.
            dsw.ShowDialog();
        }

        public void BringToForeground() {
            // A minimized or hidden window is shown and restored first, because `Activate` alone
            // does not bring it back.
            if (this.WindowState == WindowState.Minimized || this.Visibility == Visibility.Hidden) {
                this.Show();
                this.WindowState = WindowState.Normal;
            }
            this.Activate();
            // Setting `Topmost` to true and then false lifts the window above other windows once
            // without keeping it always on top.
            this.Topmost = true;
            this.Topmost = false;
            this.Focus();
        }

        private void HelpBtn_Click(object sender, RoutedEventArgs e) {
            try {
                Process.Start("HelpCenter.exe", "");
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion
    }
}
