/*
 * Presents the board's settings in a WPF panel and turns button clicks into commands sent to the
 * board. Everything goes through the shared object `umsr_data.MainPMSystem`. On load, the panel
 * binds its sections to that object and fills the block combo boxes. The bool properties expose
 * single bits of two parameters that are stored as strings holding one byte: each get re-parses
 * the string into a cached byte, and each set changes one bit of that cache and writes it back as
 * decimal text. Some handlers catch exceptions and show them in a message box, while others let
 * them pass up to the caller.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using umsr_port;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel; //DesignerProperties

namespace braroVio.contr
{
public partial class SettinsControl : UserControl
  {
    /// <summary>
    /// Bits of `LogParam`: 0x80 switches logging on, 0x40 logs on state change, 0x20 logs on
    /// error-code change.
    /// </summary>
    byte LogOnMask = 0x80;
    byte LogbyStateChangeMask = 0x40;
    byte LogbyErrorCodeChangeMask = 0x20;

    /// <summary>
    /// Bits of `Parameter.Parameter`, read and written by the two `UMSR_GO_TO_*` properties.
    /// </summary>
    byte UMSR_GO_TO_STATE15_Mask = 0x01;
    byte UMSR_GO_TO_PREV_STATE_Mask = 0x02;

    /// <summary>
    /// Cached bytes that the setters modify. A setter only changes the bits of whatever its getter
    /// last parsed, so the binding must have read the value first for the other bits to be kept.
    /// </summary>
    private byte _logparam = 0;
    private byte _errorparam = 0;

    #region Constructors
    public SettinsControl()
    {
      InitializeComponent();
    }
    #endregion //Constructors


    #region Events
    /**************************************************************************************/
    //D-Time Write Button
    private void WriteDateTimeBtn_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        DateTime dt = DateTime.Now;
        // The year is sent as its offset from 2000, so 2024 becomes "24". The weekday is the
        // `DayOfWeek` number, with Sunday as 0. All values are passed as strings.
        umsr_data.MainPMSystem.command.RTCSetdatetime((dt.Year - 2000).ToString(), dt.Month.ToString(), dt.Day.ToString(), ((int)dt.DayOfWeek).ToString(),
        dt.Hour.ToString(),dt.Minute.ToString(),dt.Second.ToString());
        MessageBox.Show((string)FindResource("Text_170413_130436"));
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString());
      }
    }

    /**************************************************************************************/
    //Write Adres Parameter Button
    private void WritePropBtn_Click(object sender, RoutedEventArgs e)
    {
      // Each parameter is written in its own call with no try block, so an exception stops the
      // writes that follow it and reaches the caller.
      umsr_data.MainPMSystem.Parameter.IPAdresse.WriteToBoard();
      umsr_data.MainPMSystem.Parameter.GtwAdresse.WriteToBoard();
      umsr_data.MainPMSystem.Parameter.MacAdresse.WriteToBoard();
      umsr_data.MainPMSystem.Parameter.SubNetMask.WriteToBoard();
      umsr_data.MainPMSystem.Parameter.ServerIP.WriteToBoard();
      umsr_data.MainPMSystem.Parameter.MailServerPort.WriteToBoard();
      umsr_data.MainPMSystem.Parameter.Kennung.WriteToBoard();
      umsr_data.MainPMSystem.Parameter.MailPWD.WriteToBoard();
      umsr_data.MainPMSystem.Parameter.SendAddress.WriteToBoard();
    }

    private void TextBox_LostFocus(object sender, RoutedEventArgs e)
    {
      string s  =  umsr_data.MainPMSystem.Parameter.IPAdresse.Value;
    }
    /**************************************************************************************/
    //Attach DataConntext zu der richtigen Data
    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      // Returns early in the designer so that no runtime board data is touched.
      if(DesignerProperties.GetIsInDesignMode(this))
        return;
      // With no system object, nothing is bound and the combo boxes stay empty.
      if(umsr_data.MainPMSystem == null) return;

      PropSP.DataContext = umsr_data.MainPMSystem.Parameter;
      // Only Id 0xff is kept in both lists (the POINT and SIGNAL blocks they also took exist in no
      // block type here).
      List<pmBlock> quitList = umsr_data.MainPMSystem.BlockList.Where(b => b.Id == 0xff).ToList();
      // The filter is the same as for `quitList`, but the result is a separate list. The four quit
      // combos share one list instance and the four signal combos share the other.
      List<pmBlock> outsignalList = umsr_data.MainPMSystem.BlockList.Where(b => b.Id == 0xff).ToList();
      StateListSel.ItemsSource = umsr_data.MainPMSystem.StateList.ToList();

      ErrorQuitCB.ItemsSource = quitList;
      WarnQuitCB.ItemsSource = quitList;
      TasterOnCB.ItemsSource = quitList;
      TasterOFFCB.ItemsSource = quitList;

      ErrorOutSignalCB.ItemsSource = outsignalList;
      WarnOutSignalCB.ItemsSource = outsignalList;
      OKSignalCB.ItemsSource = outsignalList;
      LastOutSignalCB.ItemsSource = outsignalList;

      // These sections bind to the bit properties of this control rather than to the parameter
      // object.
      ErrorParameterSP.DataContext = this;
      LogParameterSP.DataContext = this;
      EditImageErrorParam.DataContext = umsr_data.MainPMSystem.Parameter;

      SystemStateSP.DataContext = umsr_data.MainPMSystem;
      RefreschCB.DataContext = umsr_data.MainPMSystem;
    }
    #endregion //Events

    /**************************************************************************************/
    //Write all Config to Board
    private void WriteAllConfig_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        umsr_data.MainPMSystem.Parameter.WriteAllParam();
        MessageBox.Show((string)FindResource("Text_170413_130455"));
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString());
      }
    }

    /**************************************************************************************/
    //Temperatur Kalibrierungs FEnster zeigen
    private void TempKalBtn_Click(object sender, RoutedEventArgs e)
    {
      tools.TemperaturKalWindow w = new tools.TemperaturKalWindow();
      w.ShowDialog();
    }

    /**************************************************************************************/
    //Beschreibungsdatei schreiben
    private void WriteLogInfoFileBtn_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // The uppercased root listing is searched for "LOG" followed by a newline. If "LOG" is the
        // last entry and has no trailing newline, it is not found and `/Log` is created again.
        if(umsr_data.MainPMSystem.command.FileGetDirList("root").ToUpper().IndexOf("LOG\n") < 0)
        {
          umsr_data.MainPMSystem.command.FileCreateDir("/Log");
        }//If Dir exist

        string result = umsr_data.MainPMSystem.command.FileGetDirList("/Log");
        bool log_ok = false;
        // Each line of the listing must equal "INFO" exactly once uppercased. Any extra characters
        // on the line prevent a match, and the directory is then created.
        foreach(string s in result.Split('\n'))
        {
          if(s.ToUpper() == "INFO")
          {
            log_ok = true;
            break;
          }
        }//foreach

        if(log_ok == false)
        {
          umsr_data.MainPMSystem.command.FileCreateDir("/Log/INFO");
        }//If Dir exist


        // The file name is the hex form of the hash code of the timestamp text, so it has at most
        // eight hex digits and is not a readable time. A negative hash prints as its
        // two's-complement digits.
        string file = string.Format("LOG/INFO/{0}.d", DateTime.Now.ToString("yyMMddHHmmss").GetHashCode().ToString("X"));
        StringBuilder str = new StringBuilder();

        //Write t file version 1
        str.Append("t\r\n");

        // Produces one tab-separated line per channel: channel, param, channel again, block
        // function and module as integers, then label, category, unit, description and format,
        // ending in CRLF.
        foreach(umsr_port.system.umsr_LogConfig l in umsr_data.MainPMSystem.LogConfigList)
        {
          // Entries whose `Ch` is 255 are skipped; any other value is used as an index into
          // `BlockList`.
          if(l.Ch != 255)
          {
            umsr_port.pmBlock b = umsr_port.umsr_data.MainPMSystem.BlockList[l.Ch];
            // A null block at that index is skipped, so its log entry does not appear in the file.
            if(b != null)
            {
              str.AppendFormat("{0}\t{1}\t", (l.Ch),(l.Param));
              str.AppendFormat("{0}\t{1}\t{2}\t", (l.Ch), (int)b.BlockFunction, (int)b.Modul);
              str.AppendFormat("{0}\t{1}\t{2}\t{3}\t{4}\r\n", b.Label, b.Kategory, b.Unit, b.Desc, b.Format);
            }
          }
        }

        byte[] meas = Encoding.UTF8.GetBytes(str.ToString());
        // The UTF-8 text is written starting at offset 0 of the remote file.
        umsr_data.MainPMSystem.pminterface.WriteByteArrayToRemoteFile(meas, file, 0);
        MessageBox.Show((string)FindResource("Text_170413_130507"));
      }
      catch(Exception ex)
      {
        MessageBox.Show(ex.ToString());
      }
    }

    #region Properties
    /**************************************************************************************/
    public bool LogbyErrorCodeChange
    {
      get
      {
        // The string is re-parsed on every read so that changes made elsewhere are seen. If
        // `TryParse` fails, for example on text or on a value above 255, the cache becomes 0 and
        // the bit reads false.
        byte.TryParse(umsr_data.MainPMSystem.Parameter.LogParam.Value, out _logparam);
        return (_logparam & LogbyErrorCodeChangeMask) != 0;
      }
      set
      {
        // Example: with the cache at 0x80 ("128"), setting this true gives 0xA0, which is stored
        // as "160". Setting it false clears only bit 0x20.
        if(value == true) _logparam |= LogbyErrorCodeChangeMask;
        else _logparam &= (byte)~LogbyErrorCodeChangeMask;
        umsr_data.MainPMSystem.Parameter.LogParam.Value = _logparam.ToString();
      }
    }
    /**************************************************************************************/
    public bool LogbyStateChange
    {
      get
      {
        byte.TryParse(umsr_data.MainPMSystem.Parameter.LogParam.Value, out _logparam);
        return (_logparam & LogbyStateChangeMask) != 0;
      }
      set
      {
        // Sets or clears bit 0x40 in the same way. For example, 0xA0 becomes 0xE0, stored as
        // "224".
        if(value == true) _logparam |= LogbyStateChangeMask;
        else _logparam &= (byte)~LogbyStateChangeMask;
        umsr_data.MainPMSystem.Parameter.LogParam.Value = _logparam.ToString();
      }
    }
    /**************************************************************************************/
    public bool LogOn
    {
      get
      {
        byte.TryParse(umsr_data.MainPMSystem.Parameter.LogParam.Value, out _logparam);
        return (_logparam & LogOnMask) != 0;
      }
      set
      {
        if(value == true) _logparam |= LogOnMask;
        else _logparam &= (byte)~LogOnMask;
        umsr_data.MainPMSystem.Parameter.LogParam.Value = _logparam.ToString();
      }
    }
    /**************************************************************************************/
    public bool UMSR_GO_TO_PREV_STATE
    {
      get
      {
        // Reads `Parameter.Parameter`, a different value from `LogParam`, and caches it in
        // `_errorparam`.
        byte.TryParse(umsr_data.MainPMSystem.Parameter.Parameter.Value, out _errorparam);
        return (_errorparam & UMSR_GO_TO_PREV_STATE_Mask) != 0;
      }
      set
      {
        // For example, a cache of 0x01 set true becomes 0x03, stored as "3". Bit 0x01 is kept as
        // it was.
        if(value == true) _errorparam |= UMSR_GO_TO_PREV_STATE_Mask;
        else _errorparam &= (byte)~UMSR_GO_TO_PREV_STATE_Mask;
        umsr_data.MainPMSystem.Parameter.Parameter.Value = _errorparam.ToString();
      }
    }
    /**************************************************************************************/
    public bool UMSR_GO_TO_STATE15
    {
      get
      {
        byte.TryParse(umsr_data.MainPMSystem.Parameter.Parameter.Value, out _errorparam);
        return (_errorparam & UMSR_GO_TO_STATE15_Mask) != 0;
      }
      set
      {
        if(value == true) _errorparam |= UMSR_GO_TO_STATE15_Mask;
        else _errorparam &= (byte)~UMSR_GO_TO_STATE15_Mask;
        umsr_data.MainPMSystem.Parameter.Parameter.Value = _errorparam.ToString();
      }
    }
    #endregion



    /**************************************************************************************/
    //Zeige System Info
    private void SystemInfoBtn_Click(object sender, RoutedEventArgs e)
    {
      SystemInfoWindow w = new SystemInfoWindow();
      w.ShowDialog();
    }

    /**************************************************************************************/
    //Reset Board
    private void ResetBtn_Click(object sender, RoutedEventArgs e)
    {
      // Shows the message after sending the reset, with no exception handling here.
      umsr_data.MainPMSystem.command.SystemReset();
      MessageBox.Show((string)FindResource("Text_170413_130521"));
    }

    private void StateDownBtn_Click(object sender, RoutedEventArgs e)
    {
      umsr_data.MainPMSystem.command.StateDown(); //restliche Zustände muss das Board selbst testen
    }

    private void StateUpBtn_Click(object sender, RoutedEventArgs e)
    {
      umsr_data.MainPMSystem.command.StateUp();
    }

    private void StateBottomBtn_Click(object sender, RoutedEventArgs e)
    {
      // Jumps straight to state "0". The top button below sends "15", which is the highest state
      // these buttons address.
      umsr_data.MainPMSystem.command.StateSet("0");
    }

    private void StateTopBtn_Click(object sender, RoutedEventArgs e)
    {
      umsr_data.MainPMSystem.command.StateSet("15");
    }

    /**************************************************************************************/
    //SD Dateisystem anzeigen
    private void SD_Dateisystem_Click(object sender, RoutedEventArgs e)
    {
      SDDateiExplorerWindow w = new SDDateiExplorerWindow();
      w.ShowDialog();
    }

    #region //AutoSelectText
    /**************************************************************************************/
    //Typische AutoSelect Eingabe in TextBox
    private void TextBox_GotFocus(object sender, RoutedEventArgs e)
    {
      TextBox tb = sender as TextBox;
      if (tb != null)
      {
        // Marks the event as handled before selecting all the text, so the whole content is
        // selected whenever the box gains focus.
        e.Handled = true;
        tb.Focus();
        tb.SelectAll();
      }
    }
    #endregion //AutoSelectText

    /**************************************************************************************/
    //Anpassung der Kalibreriung für ADC1 und ADC2
    private void ADCSettingsBtn_Click(object sender, RoutedEventArgs e)
    {
      // Reaches the ADC settings through `getInstance()` rather than through `MainPMSystem`.
      umsr_data.getInstance().ShowADCSettings();
    }

  }
}
