/*
 * Picks a connection when the window loads and hands it to the shared value-panel instance. The
 * connection text comes from the first command-line argument, or from the last stored connection
 * when Ctrl is held. Text containing "COM" is opened as a serial port, and text containing "TCP"
 * as a network link. If neither gives a connection, a selection dialog is shown, and cancelling or
 * failing shuts the application down. A button switches full-screen mode on and off.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using umsr_port;
using umsr_port.Controls.ValueShowCtrl;
using umsr_port.pm;

namespace umsr_Monitor
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            ValueVisualPannels.getInstance(false);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            pmInterface PMBase = null;
            string[] args = System.Environment.GetCommandLineArgs();
            string strArgs = "";

            if (args.Length > 1)
            {
                Logging.getInstance().LogMsg("CommandLine auswerten" + System.Environment.CommandLine);
                strArgs = args[1];
                // Upper-casing lets "com3" or "tcp..." match the checks below.
                strArgs = strArgs.ToUpper();
            }

            if((Keyboard.IsKeyDown(Key.LeftCtrl)) || (Keyboard.IsKeyDown(Key.RightCtrl)))
            {
                // Holding Ctrl replaces any command-line argument.
                strArgs = umsr_data.getInstance().LastConText;
                Logging.getInstance().LogMsg("Ctrl is pressed! Use last Connection: " + strArgs);
            }
        
            // Empty or one-character text skips both branches and leads straight to the dialog.
            if (strArgs.Length > 1)
            {
              
                if (strArgs.IndexOf("COM") > -1)
                {
                    PMBase = pmInterface.InitFromCOmPort(strArgs);
                  
                } else
                if (strArgs.IndexOf("TCP") > -1)
                {
                    // Drops the first three characters, so "TCPHOST:5000" gives "HOST:5000".
                    PMBase = pmInterface.InitFromIP(strArgs.Substring(3, strArgs.Length - 3));
                }
            }

            if (PMBase == null)
            {
                Logging.getInstance().LogMsg("Verbindungsauswahl-Dialog");
                PMBase = pmInterface.InitFromDialog();

                // Cancel is checked before the null test, so cancelling exits without showing the
                // message.
                if (pmInterface.CancelBtnPress)
                {
                    this.Close();
                    System.Windows.Application.Current.Shutdown();
                    return;
                }
            }

            if (PMBase == null)
            {
                MessageBox.Show((string)this.FindResource("Meldung1"));
                this.Close();
                System.Windows.Application.Current.Shutdown();
                return;
            }

            // The command wrapper and the read use the same connection, and the view reloads
            // afterwards to show what was read.
            ValueVisualPannels.getInstance(true).uMSR_Command = new pmCommand(PMBase);
            ValueVisualPannels.getInstance(true).ReadFromInterface(PMBase);
            ValCtrl.ReloadView();

            ValCtrl.Visibility = Visibility.Visible;
        }

        private void Vollbildbtn_Click(object sender, RoutedEventArgs e)
        {
            // A borderless style counts as full screen, so each click toggles the mode.
            WindowsFullScreen((WindowStyle != WindowStyle.None));
        }

        
        public void WindowsFullScreen(Boolean full)
        {
            if (full)
            {
                this.WindowStyle = WindowStyle.None;
                this.WindowState = WindowState.Maximized;

            }
            else
            {
                this.WindowStyle = WindowStyle.SingleBorderWindow;
                this.WindowState = WindowState.Normal;

            }


        }

      
    }
}
