/*
 * Main window of the configuration program. On load it picks a connection (the command line, the
 * last saved connection when Ctrl is held, or a selection dialog), checks the device state, builds
 * the system object and stores it in the umsr_data singleton, then binds the header controls to
 * it. A one-second dispatcher timer keeps refreshing the system state while the window lives. The
 * access code in the password box is sent to the device, and the reply decides which pages of the
 * module list are shown. The other handlers open tool windows, start helper apps through the
 * system status object, or save, restore, reset and restart the system.
 */
using Microsoft.Win32;
using braroVio.contr;
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using umsr_port;
using umsr_port.pm;
using umsr_port.pm.rfid;
using MessageBox = System.Windows.MessageBox;
using Timer = System.Threading.Timer;

namespace braroVio
{
  /// <summary>
  /// Interaction logic for MainWindow.xaml
  /// </summary>
  public partial class MainWindow
  {
    /// <summary>
    /// One tool window per process, kept in a static field so the static Show and Close methods can
    /// reach it without a window instance.
    /// </summary>
    static contr.MerkerToolsWnd merkertoolswnd;
    /// <summary>
    /// Created with the window but only started at the end of Window_Loaded, after the system
    /// object exists.
    /// </summary>
    DispatcherTimer dispatcherTimer = new DispatcherTimer();

    public MainWindow()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The order is fixed: connect, check the device state, build the system object, read the
    /// access level, bind controls, and only then start the timer, because each step uses what the
    /// one before it stored.
    /// </summary>
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      string str = (string)FindResource("Meldung2");
      str = "µMSR-Konfiguration";
      Logging.getInstance().LogMsg("Programmstart");
      pmInterface pminterface = null;
      string[] arguments = Environment.GetCommandLineArgs();
      string con_arg = "";
      //Commandline pruefen
      if (arguments.Length > 1)
      {
        Logging.getInstance().LogMsg("CommandLine auswerten" + Environment.CommandLine);
        con_arg = arguments[1];
      }
      //Strg beim Start -> letzte Einstellungen
      if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
      {
        // This check runs after the command line is read, so holding Ctrl replaces any argument
        // with the saved connection text.
        con_arg = umsr_data.getInstance().LastConText;
        Logging.getInstance().LogMsg("Ctrl is pressed! Use last Connection: " + con_arg);
      }
      // Empty or one-character text skips both branches and falls through to the dialog. COM is
      // tested first, so a text containing both COM and TCP opens a COM port.
      if (con_arg.Length > 1)
      {
        if (con_arg.IndexOf("COM") > -1)
        {
          pminterface = pmInterface.InitFromCOmPort(con_arg);
        }
        else if (con_arg.IndexOf("TCP") > -1)
        {
          // Only the first three characters are removed, so "TCPhost" passes "host" on; COM texts
          // are passed whole.
          pminterface = pmInterface.InitFromIP(con_arg.Substring(3, con_arg.Length - 3));
        }
      }
      // Verbindungsauswahl-Dialog
      if (pminterface == null)
      {
        Logging.getInstance().LogMsg("Verbindungsauswahl-Dialog");
        // Cancel is reported through the static CancelBtnPress flag rather than through null, so a
        // null result without Cancel reaches the error message below.
        pminterface = pmInterface.InitFromDialog();
        // Close if Cancel Button is pressed
        if (pmInterface.CancelBtnPress)
        {
          Close();
          Application.Current.Shutdown();
          return;
        }
      }
      if (pminterface == null)
      {
        MessageBox.Show((string)FindResource("Meldung1"));
        Close();
        Application.Current.Shutdown();
        return;
      }
      // The connection text is saved only after a connection object exists; it is the value that a
      // Ctrl start reads back.
      umsr_data.getInstance().LastConText = pminterface.ConTextArg;
      umsr_data.getInstance().WriteToFile();

      ConLabelTB.Text = pminterface.ConText;

      pmCommand command = new pmCommand(pminterface);
      Logging.Log("Verbindung aufbauen und Status auslesen: " + ConLabelTB.Text);
      Thread.Sleep(50);
      pmSystemStatus status = new pmSystemStatus(command);

      // The warning appears only when the state check is not switched off and the state is not 0.
      // Yes sets state 0 and waits 200 ms, No connects with the state unchanged, and Cancel closes
      // the program without going further.
      if (!status.XsettingsA_CheckSysState && status.State != 0)
      {
        MessageBoxResult res = MessageBox.Show(
          "Setzen sie das System in einen sicheren Zustand bevor das Konfiguratuionsprogramm gestartet wird!\n Soll der Zustand 0 gesetzt werden, bevor die Verbindung aufgebaut wird?\nAbbrechen: Das Programm wird ohne Verbindungsaufbau geschlossen.",
          "Die Automatisierung des Systems ist gestartet!", MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);
        if (res == MessageBoxResult.Yes)
        {
          command.StateSet("0");
          Thread.Sleep(200);
        }
        if (res == MessageBoxResult.Cancel)
        {
          Close();
          Application.Current.Shutdown();
          return;
        }
      }

      Logging.Log("System initialisieren");
      // Later handlers reach this system through umsr_data instead of keeping a local reference.
      pmSystem pmsys = new pmSystem(pminterface, true, command, status);
      umsr_data.getInstance().main_pmSystem = pmsys;

      // The stored code is placed in the password box so that the UpdateAccessLevel call below
      // queries the device with it at once.
      SystemCodePWB.Password = (umsr_data.getInstance()).AccessCode.ToString();

      UpdateAccessLevel();

      NichtVerbundenBtn.DataContext = pminterface;
      VerbundenBtn.DataContext = pminterface;
      BordLabelTB.DataContext = umsr_data.MainPMSystem;
      this.Title = str + string.Format(" / Board: {0} / Version: {1}",
        umsr_data.MainPMSystem.SystemName, umsr_data.getInstance().CurrentSoftwareVersion);

      HeaderSP.DataContext = umsr_data.getInstance();

      PowerOnSP.DataContext = umsr_data.MainPMSystem;
      PowerOffSP.DataContext = umsr_data.MainPMSystem;
      AmpelBtn.DataContext = umsr_data.MainPMSystem;
      SystemStateSP.DataContext = umsr_data.MainPMSystem;

      #region Update Hardwarezustand
      //Update Hardware Status Anzeige
      dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
      // DispatcherTimer ticks on the UI thread, so UpdateSystemState can touch bound objects
      // directly.
      dispatcherTimer.Tick += dispatcherTimer_Tick;
      dispatcherTimer.Start();
      #endregion

      // The header stays hidden until the bindings above are set.
      HeaderSP.Visibility = Visibility.Visible;
      MainWindowLogControl.IsExpanded(false);
      expander1.IsExpanded = true;
      expander1.IsEnabled = true;


    }
    private void dispatcherTimer_Tick(object sender, EventArgs e)
    {
      // Runs once a second on the UI thread; the window does not respond while this call is
      // running.
      umsr_data.MainPMSystem.UpdateSystemState();
    }

    private void UpdateLevelBtn_Click(object sender, RoutedEventArgs e)
    {
      UpdateAccessLevel();
    }

    private void SystemCodePWB_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Return)
        UpdateAccessLevel();
    }

    public void UpdateAccessLevel()
    {
      // The parse writes straight into the stored access code field. Text outside 0 to 65535, such
      // as "70000" or "-1", fails, TryParse then leaves 0 in the field, and the level and pages
      // stay as they were.
      if (!UInt16.TryParse(SystemCodePWB.Password, out umsr_data.getInstance()._accesscode))
      {
        MessageBox.Show("Fehlerhafte Codeeingabe!)");
        return;
      }
      // The device, not this program, decides the level for the code.
      String result = umsr_data.MainPMSystem.command.SystemGetAccessLevel(umsr_data.getInstance().AccessCode.ToString());

      // All six pages are hidden and the selection is cleared first, so a rejected reply leaves
      // only the pages not in this list (such as the error page) visible, with the level and title
      // unchanged.
      HardwareLBI.Visibility = Visibility.Collapsed;
      KonfigurationLBI.Visibility = Visibility.Collapsed;
      StateLBI.Visibility = Visibility.Collapsed;
      APILBI.Visibility = Visibility.Collapsed;
      OEMLBI.Visibility = Visibility.Collapsed;
      SettingsLBI.Visibility = Visibility.Collapsed;
      ModulAuswahl.SelectedItem = null;

      // AnalyseResult decides whether the reply is usable; only then is its first character read.
      if (pmCommand.AnalyseResult(result))
      {
        // Only the first character of the reply counts: '0' Work, '1' System, '2' Admin, '3'
        // SuperUser, anything else No. Each level shows a superset of the pages of the level below
        // it.
        switch (result[0])
        {
          case '0':
            umsr_data.getInstance().AccessLevel = AccessLevel.Work;
            LevelTitelTB.Text = (string)FindResource("Text_170413_114505");
            break;
          case '1':
            KonfigurationLBI.Visibility = Visibility.Visible;
            StateLBI.Visibility = Visibility.Visible;
            SettingsLBI.Visibility = Visibility.Visible;
            umsr_data.getInstance().AccessLevel = AccessLevel.System;
            LevelTitelTB.Text = (string)FindResource("Text_170413_114529");
            break;
          case '2':
            HardwareLBI.Visibility = Visibility.Visible;
            KonfigurationLBI.Visibility = Visibility.Visible;
            StateLBI.Visibility = Visibility.Visible;
            APILBI.Visibility = Visibility.Visible;
            SettingsLBI.Visibility = Visibility.Visible;
            umsr_data.getInstance().AccessLevel = AccessLevel.Admin;
            LevelTitelTB.Text = (string)FindResource("Text_170413_114550");
            break;
          case '3':
            HardwareLBI.Visibility = Visibility.Visible;
            KonfigurationLBI.Visibility = Visibility.Visible;
            StateLBI.Visibility = Visibility.Visible;
            APILBI.Visibility = Visibility.Visible;
            OEMLBI.Visibility = Visibility.Visible;
            SettingsLBI.Visibility = Visibility.Visible;
            umsr_data.getInstance().AccessLevel = AccessLevel.SuperUser;
            LevelTitelTB.Text = (string)FindResource("Text_170413_114602");
            break;
          default:
            umsr_data.getInstance().AccessLevel = AccessLevel.No;
            LevelTitelTB.Text = (string)FindResource("Text_170413_114614");
            break;
        }
      }

      // Runs after every parsed code, whether or not the device accepted it.
      this.APIControl.UpdateControl();
    }

    private void PowerOffSP_Click(object sender, RoutedEventArgs e)
    {
      umsr_data.MainPMSystem.command.PowerLastOn();
    }

    private void PowerOnSP_Click(object sender, RoutedEventArgs e)
    {
      umsr_data.MainPMSystem.command.PowerLastOff();
    }

    private void AmpelBtn_Click(object sender, RoutedEventArgs e)
    {
      // Switches to the error page first, so the error list inside it is visible when selected.
      ModulAuswahl.SelectedItem = ErrorLBI;
      WarnCtrl.SelectFehlerliste();
    }



    private void ReastartConfigAppMenuItem_Click(object sender, RoutedEventArgs e)
    {
      // Pending diagram changes are saved before the process is replaced, since nothing else runs
      // after the kill below.
      GlobalWindowHandler.getInstance().DiagramDesignerWndSaveChange();
      //Update Diagrammdesigner

      //restart
      System.Windows.Forms.Application.Restart();
      // Kill ends this process at once instead of going through the WPF shutdown, so Closing
      // handlers do not run.
      System.Diagnostics.Process.GetCurrentProcess().Kill();
    }

    private void LogWindoMenuItem_Click(object sender, RoutedEventArgs e)
    {
      // The same log control instance is handed to the new window and hidden here; a Log window
      // still open gives it back first, on its Closed.
      (MainWindowLogControl.Parent as LoggingWindow)?.Close();
      MainWindowLogControl.Visibility = Visibility.Collapsed;
      var loggingWindow = new LoggingWindow();
      //Übergebe die Instanz der Kontrolle
      loggingWindow.MainWindowLogControl = this.MainWindowLogControl;
      loggingWindow.Show();
    }


    private void ExportReportMenuItem_Click(object sender, RoutedEventArgs e)
    {
    }

    #region WindowsFullScreenSwitch
    /// <summary>
    /// Full mode is marked only by WindowStyle.None; FullViewMenuItem_Click reads that style back
    /// to decide which way to switch.
    /// </summary>
    public void WindowsFullScreen(bool full)
    {
      if (full)
      {
        WindowStyle = WindowStyle.None;
        WindowState = WindowState.Maximized;
        // The log control and login panel are hidden in full mode and shown again when it ends.
        MainWindowLogControl.Visibility = Visibility.Collapsed;
        LogInSP.Visibility = Visibility.Collapsed;
      }
      else
      {
        this.WindowStyle = WindowStyle.SingleBorderWindow;
        this.WindowState = WindowState.Normal;

        MainWindowLogControl.Visibility = Visibility.Visible;
        LogInSP.Visibility = Visibility.Visible;
      }
    }

    private void FullViewMenuItem_Click(object sender, RoutedEventArgs e)
    {
      WindowsFullScreen(this.WindowStyle != WindowStyle.None);
    }
    #endregion

    #region TestFunktionen
    private void IoWindoMenuItem_Click(object sender, RoutedEventArgs e)
    {
      IOWindow wind = new IOWindow();
      wind.Show();
    }

    private void TestDebug_Click(object sender, RoutedEventArgs e)
    {
      contr.BlockListWindow wind = new contr.BlockListWindow();
      wind.Show();
    }

    private void InterfaceDiagnostic_Click(object sender, RoutedEventArgs e)
    {
      umsr_data.MainPMSystem.systemstatus.RunDiagnosticApp();
    }

    private void SDDateisystemExplorerMenuItem_Click(object sender, RoutedEventArgs e)
    {
      SDDateiExplorerWindow wind = new SDDateiExplorerWindow();
      // ShowDialog blocks the main window until the explorer closes, unlike the non-modal test
      // windows above.
      wind.ShowDialog();


    }

    private void SystemRestore_Click(object sender, RoutedEventArgs e)
    {
      SystemRestoreWindow wind = new SystemRestoreWindow();
      wind.ShowDialog();
    }

    private void RFIDListMenu_Click(object sender, RoutedEventArgs e)
    {
      RFIDDataListWindow wind = new RFIDDataListWindow();
      wind.ShowDialog();
    }

    #endregion

    private void SystemInformationenMenuItem_Click(object sender, RoutedEventArgs e)
    {
      SystemInfoWindow wind = new SystemInfoWindow();
      wind.ShowDialog();
    }

    private void HardwareResetMenuItem_Click(object sender, RoutedEventArgs e)
    {
      // Any answer other than Yes leaves the hardware untouched.
      MessageBoxResult result = MessageBox.Show((string)this.FindResource("Text_170413_114633"), "Reset", MessageBoxButton.YesNo);
      if (result != MessageBoxResult.Yes)
      {
        return;
      }
      umsr_data.MainPMSystem.command.SystemReset();
      MessageBox.Show((string)this.FindResource("Text_170413_114647"));
    }

    private void CloseMenuItem_Click(object sender, RoutedEventArgs e)
    {
      Close();
      System.Windows.Application.Current.Shutdown();
    }

    private void TestMenuItem_Click(object sender, RoutedEventArgs e)
    {
      umsr_data.getInstance().ShowScopeWindow();
    }

    private void ADCSettingsMenuItem_Click(object sender, RoutedEventArgs e)
    {
      umsr_data.getInstance().ShowADCSettings();
    }

    private void SetDeutschMenu_Click(object sender, RoutedEventArgs e)
    {
      // The language is written only when it changes, and the saved setting is stored at once.
      if (umsr_data.getInstance().Language != "de-DE")
      {
        umsr_data.getInstance().Language = "de-DE";
        MessageBox.Show((string)this.FindResource("Text_YY0408_074835"));
        umsr_data.getInstance().WriteToFile();
      }
    }
    private void SetEnglischMenu_Click(object sender, RoutedEventArgs e)
    {
      if (umsr_data.getInstance().Language != "en-GB")
      {
        umsr_data.getInstance().Language = "en-GB";
        MessageBox.Show((string)this.FindResource("Text_YY0408_074835"));
        umsr_data.getInstance().WriteToFile();
      }
    }

    private void DB_Logger_MenuItem_Click(object sender, RoutedEventArgs e)
    {
      umsr_data.MainPMSystem.systemstatus.RunDBLoggerApp();
    }

    private void HelpMenuItem_Click(object sender, RoutedEventArgs e)
    {
      umsr_data.MainPMSystem.systemstatus.RunHelpApp();
    }

    private void DB_Viewer_MenuItem_Click(object sender, RoutedEventArgs e)
    {
      umsr_data.MainPMSystem.systemstatus.RunDBViewerApp();
    }

    private void DiagrammdesignerMenu_Click(object sender, RoutedEventArgs e)
    {
      GlobalWindowHandler.getInstance().ShowDiagramDesignerWnd();
    }

    private void StatesDiagram_Click(object sender, RoutedEventArgs e)
    {
      GlobalWindowHandler.getInstance().ShowStateWindow();
    }

    private void LicenseKexMenu_Click(object sender, RoutedEventArgs e)
    {
      umsr_data.MainPMSystem.systemstatus.RunLicenseKeyApp();
    }

    private void OpenSystemConfig_Click(object sender, RoutedEventArgs e)
    {
      // Create OpenFileDialog
      OpenFileDialog dlg = new OpenFileDialog();

      // Set filter for file extension and default file extension
      dlg.Filter = "Systemdatei|*.zip";
      dlg.Title = "Eine vorhandene Systemdatei auswählen";

      // ShowDialog returns a nullable bool, so Cancel (false) and closing without a result (null)
      // both lead to the return below.
      Nullable<bool> result = dlg.ShowDialog();

      if (result != true)
      {
        return;
      }

      // No is the default button, so pressing Enter does not overwrite the settings.
      MessageBoxResult mes_result = MessageBox.Show("Soll die ausgewähle Datei jetzt angewendet werden." + Environment.NewLine +
        Environment.NewLine +
        "Es werden alle vorhandenen Einstellungen Überschrieben!" + Environment.NewLine +
        Environment.NewLine +
        "Die Hardware und das Konfigurationsprogramm werden neu gestartet!" + Environment.NewLine +
        "Der Vorgang kann bis zu 3s in Anspruch nehmen!", "Systemdatei einspielen",
        MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No);

      if (mes_result != MessageBoxResult.Yes)
      {
        return;
      }

      // The file is applied first, then the hardware is reset, and after one second the program
      // starts a new instance and kills this one.
      umsr_data.MainPMSystem.RestoreSystem(dlg.FileName, false);

      umsr_data.MainPMSystem.command.SystemReset();
      Thread.Sleep(1000);
      System.Windows.Forms.Application.Restart();
      System.Diagnostics.Process.GetCurrentProcess().Kill();
    }

    private void OpenExplorer_Click(object sender, RoutedEventArgs e)
    {
      // Opens the folder the program runs from.
      string filename = AppDomain.CurrentDomain.BaseDirectory;
      if (Directory.Exists(filename))
      {
        System.Diagnostics.Process.Start("explorer.exe", filename);
      }
    }

    private void MenuImage_MouseDown(object sender, MouseButtonEventArgs e)
    {

      // Opens the main context menu on a click on the image; a menu that is already open stays as
      // it is.
      if (!MainContextMenu.IsOpen)
      {
        MainContextMenu.IsOpen = true;
      }
    }

    private void SaveSystemConfig_Click(object sender, RoutedEventArgs e)
    {

      SaveFileDialog saveWnd = new SaveFileDialog();
      saveWnd.Filter = "Systemdatei|*.zip";
      saveWnd.Title = "Systemdatei speichern";
      bool? result = saveWnd.ShowDialog();
      if (result != true)
      {
        return;
      }

      // Saves through the connection held by the system object, not through the one built in
      // Window_Loaded.
      pmSystem.SaveConfigToFile(umsr_data.getInstance().main_pmSystem.pminterface, saveWnd.FileName);
    }




    /// <summary>
    /// Creates the window on first use; later calls restore it from minimized and bring it to the
    /// front.
    /// </summary>
    public static void ShowMerkerToolsWindow()
    {
      //öffnet das Fenster oder holt es nach vorne falls es vorhanden ist
      if (merkertoolswnd == null)
      {
        merkertoolswnd = new contr.MerkerToolsWnd();
        merkertoolswnd.Show();
      }
      else
      {
        merkertoolswnd.WindowState = WindowState.Normal;
        merkertoolswnd.Activate();
      }
    }

    /// <summary>
    /// Must be called once the window has closed, otherwise ShowMerkerToolsWindow keeps using the
    /// closed window instead of creating a new one.
    /// </summary>
    public static void CloseMerkerToolsWindow()
    {
      merkertoolswnd = null;
    }

    private void MerkerToolsMenu_Click(object sender, RoutedEventArgs e)
    {
      ShowMerkerToolsWindow();
    }

    private void MainControl_MenuItem_Click(object sender, RoutedEventArgs e)
    {
      umsr_data.MainPMSystem.systemstatus.RunMainControlApp();
    }

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {

    }

    private void Test_Click(object sender, RoutedEventArgs e)
    {
      // Sends 80 writes with the same first two arguments, growing from 1 to 80 bytes, each byte
      // holding its index (0, 1, 2, ...). That totals 3240 bytes, with 100 ms pauses on the UI
      // thread, about 8 s in all.
      int anz = 1;
      for (int i = 0; i < 80; i++)
      {
        Thread.Sleep(100);
        byte[] byteArr = new byte[anz];
        for (int j = 0; j < anz; j++)
        {
          byteArr[j] = (byte)j;
        }
        // The length is passed as text and always equals the array length.
        umsr_data.MainPMSystem.command.SystemWriteConfig("6", "6500", anz.ToString(), byteArr);
        anz++;
      }
    }
  }
}
