using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace umsr_port.Controls
{
    /// <summary>
    /// Interaktionslogik für uMSR_SystemStateControl.xaml
    /// </summary>
    public partial class uMSR_SystemStateControl : UserControl
    {
        /// <summary>
        /// Hides the window and activates another window.
        /// </summary>
        private const int SW_HIDE = 0;
        /// <summary>
        /// Activates and displays a window. If the window is minimized or 
        /// maximized, the system restores it to its original size and position.
        /// An application should specify this flag when displaying the window 
        /// for the first time.
        /// </summary>
        private const int SW_SHOWNORMAL = 1;
        /// <summary>
        /// Activates the window and displays it as a minimized window.
        /// </summary>
        private const int SW_SHOWMINIMIZED = 2;
        /// <summary>
        /// Activates the window and displays it as a maximized window.
        /// </summary>
        private const int SW_SHOWMAXIMIZED = 3;
        /// <summary>
        /// Displays a window in its most recent size and position. This value 
        /// is similar to the <see cref="SW_SHOWNORMAL"/>, except the window is not activated.
        /// </summary>
        private const int SW_SHOWNOACTIVATE = 4;
        /// <summary>
        /// Activates and displays the window. If the window is minimized or 
        /// maximized, the system restores it to its original size and position.
        /// An application should specify this flag when restoring a minimized window.
        /// </summary>
        private const int SW_RESTORE = 9;
        /// <summary>
        ///  Sets the show state based on the SW_* value specified in the 
        /// STARTUPINFO structure passed to the CreateProcess function by the 
        /// program that started the application.
        /// </summary>
        private const int SW_SHOWDEFAULT = 10;

        #region importe
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Shows a Window.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// Determines whether the specified window is minimized (iconic).
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hWnd);

        /// <summary>
        /// Sets the show state of the specified window.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern bool ShowWindow(IntPtr handle, int nCmdShow);
        #endregion
        /// <summary>
        /// Every action reads the DataContext as a pmSystemStatus. If the parent supplies anything
        /// else, clicks and menu items silently do nothing.
        /// </summary>
        public uMSR_SystemStateControl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// The button and the "Fehler quittieren" menu item both acknowledge warnings and errors
        /// through the same call.
        /// </summary>
        private void WarnErrorQuitBtn_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                umsr_port.pm.pmSystemStatus dc = this.DataContext as umsr_port.pm.pmSystemStatus;
                if (dc != null)
                {
                    dc.WarnErrorQuit();
                }
            }
        }
        /// <summary>
        /// Handles mouse-down on both the control and its inner Border, so one bubbling click
        /// arrives here twice. Only the pass whose sender is the control itself acts. A double
        /// click therefore starts the configuration app once, and only while connected.
        /// </summary>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount >= 2)
            {
                if (sender is uMSR_SystemStateControl)
                {
                    umsr_port.pm.pmSystemStatus dc = this.DataContext as umsr_port.pm.pmSystemStatus;
                    if (dc != null)
                    {
                        if (dc.IsConnected)
                            dc.RunConfigApp();
                    }
                }
            }
        }
        /// <summary>
        /// Unlike the double click, the menu entry starts the configuration app without checking
        /// IsConnected.
        /// </summary>
        private void KonfigurierenBtn_Click(object sender, RoutedEventArgs e)
        {
            umsr_port.pm.pmSystemStatus dc = this.DataContext as umsr_port.pm.pmSystemStatus;
            if (dc != null)
            {
                dc.RunConfigApp();
            }
        }

        private void LoggerBtn_Click(object sender, RoutedEventArgs e)
        {
            umsr_port.pm.pmSystemStatus dc = this.DataContext as umsr_port.pm.pmSystemStatus;
            if (dc != null)
            {
                dc.RunLogApp();
            }
        }

        private void BrowserBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                umsr_port.pm.pmSystemStatus dc = this.DataContext as umsr_port.pm.pmSystemStatus;
                if (dc != null)
                {
                    // Process.Start hands the http URL to the shell, which opens the default
                    // browser at the device address. Any failure is shown in a message box instead
                    // of escaping the click handler.
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://" + dc.IPAddrText) { UseShellExecute = true });
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void FirmwareBtn_Click(object sender, RoutedEventArgs e)
        {
            umsr_port.pm.pmSystemStatus dc = this.DataContext as umsr_port.pm.pmSystemStatus;
            if (dc != null)
            {
                dc.RunFirmWareApp();
            }
        }

        private void ErrorQuiitBtn_Click(object sender, RoutedEventArgs e)
        {
            umsr_port.pm.pmSystemStatus dc = this.DataContext as umsr_port.pm.pmSystemStatus;
            if (dc != null)
            {
                dc.WarnErrorQuit();
            }
        }

        /// <summary>
        /// The device is reset straight from the menu click, with no confirmation step.
        /// </summary>
        private void ResetBtn_Click(object sender, RoutedEventArgs e)
        {
            umsr_port.pm.pmSystemStatus dc = this.DataContext as umsr_port.pm.pmSystemStatus;
            if (dc != null)
            {
                dc.DeviceReset();
            }
        }

        private void DiagnosticBtn_Click(object sender, RoutedEventArgs e)
        {
            umsr_port.pm.pmSystemStatus dc = this.DataContext as umsr_port.pm.pmSystemStatus;
            if (dc != null)
            {
                dc.RunDiagnosticApp();
            }
        }
    }
}
