using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using umsr_port.Controls;

namespace umsr_port.pm
{
    /// <summary>
    /// Base class of the device interfaces (network, serial).
    /// </summary>
    public class pmInterface : INotifyPropertyChanged
    {
        #region Static members
        /// <summary>
        /// User has Cancel the dialog.
        /// </summary>
        public static bool CancelBtnPress = false;

        /// <summary>
        /// Get a PM interface object. Determines whether a command line exists. Initially check whether the transfer parameters of the last application call.
        /// </summary>
        /// <param name="wnd">The window.</param>
        /// <param name="closeapp">if set to <c>true</c> [close the application].</param>
        /// <returns>instance of a specific interface (net, com,simulator)</returns>
        public static pmInterface GetInterfaceFromSettings_CommandLine_orDialog(Window wnd, bool closeapp = true)
        {
            pmInterface pmface = null;
            // Index 0 holds the program path, so the connection text is the first real argument.
            // Any further arguments are ignored.
            string[] s = Environment.GetCommandLineArgs();
            string ConText = "";
            if (s.Length > 1)
            {
                Logging.getInstance().LogMsg("CommandLine auswerten" + Environment.CommandLine);
                ConText = s[1];
                // Upper-casing makes the prefix match below case-insensitive, so "com3" or
                // "tcp..." are recognised too.
                ConText = ConText.ToUpper();
            }
            // Holding Ctrl at start replaces any command line argument with the connection text
            // saved from the last run.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                ConText = umsr_data.getInstance().LastConText;
                Logging.getInstance().LogMsg("Ctrl is pressed! Use last Connection: " + ConText);
            }
            //1.	Call with connection parameter
            if (ConText.Length > 1)
            {
                // "COM" is checked first and may appear anywhere in the text. The whole text, for
                // example "COM3", becomes the port name.
                if (ConText.IndexOf("COM") > -1)
                {
                    pmface = InitFromCOmPort(ConText);
                }
                else if (ConText.IndexOf("TCP") > -1)
                {
                    // This drops the first three characters, the "TCP" prefix that ConTextArg puts
                    // in front of a network connection text.
                    pmface = InitFromIP(ConText.Substring(3, ConText.Length - 3));
                }
            }
            //2.	Call without parameter
            if (pmface == null)
            {
                Logging.getInstance().LogMsg("Verbindungsauswahl-Dialog");
                // The dialog is reached when there is no usable argument, the text has neither
                // prefix, or the connection check failed.
                pmface = InitFromDialog();
                // InitFromDialog resets this flag on each call, so it reflects only the dialog
                // that was just shown.
                if (CancelBtnPress)
                {
                    if (closeapp)
                    {
                        // When closeapp is true, the window is closed and shutdown is requested.
                        // The caller still receives null and must stop using the window.
                        wnd.Close();
                        Application.Current.Shutdown();
                    }
                    return null;
                }
            }
            // This is reached when the dialog was confirmed but nothing usable was chosen or the
            // connection check failed.
            if (pmface == null)
            {
                MessageBox.Show("Es konte keine Verbindung zum Gerät hergestellt werden. Die Anwendung wird geschlossen.");
                if (closeapp)
                {
                    wnd.Close();
                    Application.Current.Shutdown();
                }
                return null;
            }
            return pmface;
        }

        /// <summary>
        /// Initializes from the TCP selection dialog. Show the TCP selection dialog window.
        /// </summary>
        /// <returns>instance of a network interface</returns>
        public static pmInterface InitFromOnlyTCPDialog()
        {
            DeviceSelectTCPWindow devWnd = new DeviceSelectTCPWindow();
            devWnd.ShowDialog();
            if (devWnd.DialogResult.HasValue)
            {
                // Only OK with TCP selected creates an interface. All other outcomes return null
                // and leave CancelBtnPress untouched.
                if (devWnd.DialogResult.Value && devWnd.UseTCPIP) //OK
                {
                    pmInterface face;
                    if (devWnd.UseTCPIP)
                    {
                        face = new pmNetInterface();
                        ((pmNetInterface)face).IPAdresse = devWnd.IPAdresse;
                        face.UseTCPIP = true;
                        face.IsEnable = true;
                    }
                    else
                    {
                        return null;
                    }

                    //Check this interface
                    if (face.CheckConnection() == null)
                    {
                        // CheckConnection returns null when the identity answer has fewer than
                        // three tab-separated fields.
                        return null;
                    }
                    else
                    {
                        return face;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Initializes from dialog. Show the selection dialog window.
        /// </summary>
        /// <returns>instance of a specific interface (net, com,simulator)</returns>
        public static pmInterface InitFromDialog()
        {
            DeciceSelectWindow devWnd = new DeciceSelectWindow();
            devWnd.ShowDialog();
            // The flag is reset before evaluating, so a cancel from an earlier call cannot carry
            // over.
            CancelBtnPress = false;
            if (devWnd.DialogResult.HasValue)
            {
                if (devWnd.DialogResult.Value) //OK
                {
                    // When both TCP and a COM port are set, TCP is used.
                    if ((devWnd.ComAuswahl != null) || (devWnd.UseTCPIP))
                    {
                        pmInterface face;
                        if (devWnd.UseTCPIP)
                        {
                            face = new pmNetInterface();
                            ((pmNetInterface)face).IPAdresse = devWnd.IPAdresse;
                            face.UseTCPIP = true;
                            face.IsEnable = true;
                        }
                        else if (devWnd.ComAuswahl != null)
                        {
                            face = new pmUSBInterface();
                            ((pmUSBInterface)face).ComportName = devWnd.ComAuswahl;
                            face.UseSerial = true;
                            face.IsEnable = true;
                        }
                        else
                        {
                            return null;
                        }

                        //Check this interface
                        if (face.CheckConnection() == null)
                        {
                            return null;
                        }
                        else
                        {
                            return face;
                        }
                    }
                }
            }
            //user have to cancel window.
            if (devWnd.DialogResult.HasValue)
            {
                if (!devWnd.DialogResult.Value) //Cancel
                {
                    // Only an explicit false counts as cancel. OK with a failed check leaves the
                    // flag false, so the caller reports the failed connection instead of quitting
                    // silently.
                    CancelBtnPress = true;
                }
            }
            return null;
        }

        /// <summary>
        /// Initialize a interface from COM port name.
        /// </summary>
        /// <param name="comport">The COM Port.</param>
        /// <returns>instance of a specific interface</returns>
        public static pmInterface InitFromCOmPort(string comport)
        {
            pmInterface face;
                face = new pmUSBInterface();
                ((pmUSBInterface)face).ComportName = comport;
                face.UseSerial = true;
                // The interface is enabled before the check, so the check runs on an interface
                // already marked usable.
                face.IsEnable = true;

            //Check this interface
            if (face.CheckConnection() == null)
            {
                return null;
            }
            else
            {
                return face;
            }
        }

        /// <summary>
        /// Initialize a interface from IP string.
        /// </summary>
        /// <param name="ip">The IP .</param>
        /// <returns>instance of a specific interface</returns>
        public static pmInterface InitFromIP(string ip)
        {
            pmInterface face;
            face = new pmNetInterface();
            ((pmNetInterface)face).IPAdresse = ip;
            face.UseTCPIP = true;
            face.IsEnable = true;

            //Check this interface
            if (face.CheckConnection() == null)
            {
                return null;
            }
            else
            {
                return face;
            }
        }

        /// <summary>
        /// Searches the available COM ports for a device with the given board name.
        /// </summary>
        /// <param name="name">The board name.</param>
        /// <returns>instance of a serial interface or null if no device was found</returns>
        public static pmInterface InitCOMFromBoardName(string name)
        {
            Logging.Log("System untersuchen");
            Logging.Log("hole Liste der verfügbaren COM Schnittstellen");
            // Ports are probed one after another in the order returned here.
            string[] ports = SerialPort.GetPortNames();
            Logging.Log("Liste der verfügbaren COM Schnittstellen untersuchen");
            int index = 1;
            foreach (string port in ports)
            {
                Logging.Log(index.ToString() + ":    " + port);
                index++;
                // Each port gets its own probe object, which is released at the end of the
                // iteration.
                using (SafeSerial serial = new SafeSerial())
                {
                    try
                    {
                        serial.PortName = port;
                        serial.BaudRate = 1009600;
                        serial.Parity = Parity.None;
                        serial.DataBits = 8;
                        serial.StopBits = StopBits.One;
                        serial.Handshake = Handshake.None;
                        // ReadTimeout also bounds the manual wait loop below, so each port waits
                        // at most about two seconds for an answer.
                        serial.ReadTimeout = 2000;
                        serial.WriteTimeout = 2000;
                        Logging.Log("Port öffnen");
                        serial.Open();
                        string command = string.Format("#{0}\n", 1);
                        Logging.Log("Port abfragen");
                        serial.Write(command);
                        Stopwatch watch = new Stopwatch();
                        watch.Start();
                        // ReadExisting does not block, so the loop polls without sleeping until
                        // character code 4 arrives or the time runs out.
                        string answer = serial.ReadExisting();
                        while (answer.IndexOf((char)4, 0) < 0)
                        {
                            answer += serial.ReadExisting();
                            if (watch.ElapsedMilliseconds > serial.ReadTimeout)
                            {
                                Logging.Log("read timeout");
                                break;
                            }
                        }
                        Logging.Log("Rückgabewert:");
                        Logging.Log(answer);
                        Logging.Log("Rückgabewert analysieren");
                        // Field 1 of the tab-separated answer is compared to the name with an
                        // exact, case-sensitive match.
                        string[] items = answer.Split(new char[] { '\t' });
                        if (items.Length >= 3 && items[1] == name)
                        {
                            pmUSBInterface face = new pmUSBInterface();
                            face.ComportName = port;
                            face.UseSerial = true;
                            if (face.CheckConnection() == null)
                            {
                                Logging.LogErr(" CheckConnection Fehler");
                                // If a port matches but fails the check, the search ends here and
                                // the remaining ports are not tried.
                                return null;
                            }
                            Logging.Log(name + " gefunden am COM Port: " + port);
                            return face;
                        }
                        // This is also reached for answers with fewer than three fields, and the
                        // next port is then tried.
                        Logging.Log("Fehler beim analysieren");
                    }
                    catch (Exception ex)
                    {
                        // Any failure on this port, such as a port that is busy or will not open,
                        // is only logged, and the search continues.
                        Logging.Log("Fehler:");
                        Logging.Log(ex.Message);
                    }
                    finally
                    {
                        serial.Close();
                        serial.Dispose();
                        Logging.Log("Port schließen");
                        // The pause runs after every port, including the return path. For example,
                        // five ports without a match cost at least one second in pauses alone.
                        Thread.Sleep(200);
                    }
                }
            }
            return null;
        }
        #endregion
        #region Constructor
        /// <summary>
        /// The lockob
        /// </summary>
        protected object lockob = new object();
        /// <summary>
        /// Initializes a new instance of the <see cref="pmInterface"/> class.
        /// </summary>
        public pmInterface()
        {
            //Resouces init
            if (Application.Current.TryFindResource("umsr_port_dll") == null)
            {
                // The dictionaries are merged only while the key umsr_port_dll cannot be found, so
                // later instances skip this block. Application.Current must exist when any
                // interface is constructed.
                Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/umsr_port;component/LocRes/pmText.xaml", UriKind.RelativeOrAbsolute) });
                Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/umsr_port;component/pm/bl/pmDefines_BlockFactoryResorce2.xaml", UriKind.RelativeOrAbsolute) });
                Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/umsr_port;component/pm/bl/pmDefines_BlockSubFunktionResorce.xaml", UriKind.RelativeOrAbsolute) });
                // The symbol font is loaded from the resources folder inside the application
                // package.
                FontFamily font = new FontFamily(new Uri("pack://application:,,,/"), "./resources/#Carr Electronic Dingbats");
                Application.Current.Resources.Add("umsrSymbolFont", font);
            }
        }
        #endregion
        #region Properties
        /// <summary>
        /// The identifier
        /// </summary>
        private string _id;
        /// <summary>
        /// Gets or sets the identifier. Contains the unique 6 digit USB Hex number.
        /// </summary>
        /// <value>The identifier.</value>
        public string ID
        {
            get { return _id; }
            set { 
                _id = value;
            }
        }

        /// <summary>
        /// The version
        /// </summary>
        private string _version;
                                /// <summary>
                                /// Gets or sets the version.
                                /// </summary>
                                /// <value>The version.</value>
        public string Version
        {
            get { return _version; }
            set
            {
                _version = value;
            }
        }
        /// <summary>
        /// The boardname
        /// </summary>
        private string _boardname;
                                /// <summary>
                                /// Gets or sets the boardname.
                                /// </summary>
                                /// <value>The boardname.</value>
        public string Boardname
        {
            get { return _boardname; }
            set
            {
                _boardname = value;
            }
        }
        /// <summary>
        /// Is the interface enable. 
        /// Can be set after creation the instance from outside.
        /// </summary>
        public bool IsEnable = false;
        /// <summary>
        /// Gets or sets the connect type TCP.
        /// </summary>
        /// <value><c>true</c> if [use TCPIP]; otherwise, <c>false</c>.</value>
        public bool UseTCPIP = false;
        /// <summary>
        /// Gets or sets the connect type USB.
        /// </summary>
        /// <value><c>true</c> if [use serial]; otherwise, <c>false</c>.</value>
        public bool UseSerial = false;
        /// <summary>
        /// Gets the text for Connection text or direct connection at application start.
        /// </summary>
        /// <value>The connection text.</value>
        public string ConTextArg
        {
            get
            {
                // The "TCP" prefix lets GetInterfaceFromSettings_CommandLine_orDialog route this
                // text back to InitFromIP. Any other type returns "", which that method treats as
                // no argument.
                if( this is pmNetInterface)
                {
                    return "TCP" + this.ConText;
                }
                if(this is pmUSBInterface)
                {
                    return this.ConText;
                }
                return "";
            }

        }
        /// <summary>
        /// The is connected
        /// </summary>
        private bool _isConnected;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is connected.
        /// </summary>
        /// <value><c>true</c> if this instance is connected; otherwise, <c>false</c>.</value>
        public bool IsConnected
        {
            get { return _isConnected; }
            set
            {
                // A notification is raised only on a real change.
                if (value == _isConnected) return;
                _isConnected = value;
                OnPropertyChanged("IsConnected");
            }
        }
        /// <summary>
        /// Gets the Title or name of this system.
        /// </summary>
        /// <value>The titel.</value>
        public string Titel { get; set; }

        /// <summary>
        /// Gets the SystemIdent or name of this system.
        /// </summary>
        /// <value>The titel.</value>
        public string SystemIdent { get; set; }

        #endregion
        #region INotifyPropertyChanged
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Called wihen [property changed].
        /// </summary>
        /// <param name="e">The e.</param>
        protected virtual void OnPropertyChanged(string e)
        {
            // Make a temporary copy of the event to avoid possibility of
            // a race condition if the last subscriber unsubscribes
            // immediately after the null check and before the event is raised.
            PropertyChangedEventHandler handler = PropertyChanged;

            // Event will be null if there are no subscribers
            if (handler != null)
            {
                // Use the () operator to raise the event.
                handler(this, new PropertyChangedEventArgs(e));
            }
        }



        #endregion
        #region Short info Function
        /// <summary>
        /// Gets the short system information.
        /// </summary>
        /// <returns>Device type, Id, Firmware version,</returns>
        public string SystemGetShortInfo()
        {
            // This sends "@1_". The reply is parsed by CheckConnection.
            string Command = string.Format("@{0}_", 1.ToString());
            return ExecCommand(Command); 
        }

        /// <summary>
        /// Set the content of the device ID,TYPE and VERSION.
        /// Then also connection info can be generated.
        /// </summary>
        /// <returns></returns>
        public string CheckConnection()
        {
            string ConInfo = null;
            // The answer must contain ID, board name and version separated by tabs. The base
            // ExecCommand answer has no tab, so a plain pmInterface always fails this check.
            string[] BuffItems = SystemGetShortInfo().Split(new char[] { '\t' });
            if (BuffItems.Length >= 3)
            {
                char term = (char)4;
                ID = BuffItems[0];
                Boardname = BuffItems[1];
                // Only the last field carries the character code 4 terminator and the newline, so
                // only it is cleaned. Fields after the third are ignored.
                Version = BuffItems[2].Replace(term.ToString(), "").Replace("\n", "");

                //--- set some names
                ConInfo = ConText + ":  " + Boardname + "  " + ID + "  Version: " + Version;

                // Spaces are removed from all parts. For example, board "AB 1", ID "0A1B2C" and
                // version "1.2" give "AB1_0A1B2C_1.2".
                SystemIdent = Boardname + "_" + ID + "_" + Version;
                SystemIdent = SystemIdent.Replace(" ", "");

            }
            // Null signals failure, and every caller tests for it. On failure, ID, Boardname and
            // Version keep their previous values.
            return ConInfo;
        }
        #endregion

        #region interface stuff
        /// <summary>
        /// Gets the connection text.
        /// </summary>
        /// <value>The connection text.</value>
        public virtual string ConText
        {
            get
            {
                // Derived interfaces override this. The base text would otherwise appear in the
                // connection info.
                return "???";
            }
        }
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="com">The com.</param>
        /// <returns>string</returns>
        public virtual string ExecCommand(string com)
        {
            // This answer contains no tab, so CheckConnection treats it as an unusable reply.
            return "§§§§";
        }

        /// <summary>
        /// Reads the file.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="filezize">The filezize.</param>
        /// <returns>byte[]</returns>
        public virtual byte[] ReadFile(string filename, int filezize)
        {
            return null;
        }

        /// <summary>
        /// Writes the byte array to remote file.
        /// </summary>
        /// <param name="rb">The rb.</param>
        /// <param name="RemoteFile">The remote file.</param>
        /// <param name="param">The parameter.</param>
        /// <returns>string</returns>
        public virtual string WriteByteArrayToRemoteFile(byte[] rb, string RemoteFile, byte param)
        {
            return null;
        }
        /// <summary>
        /// Writes the file.
        /// </summary>
        /// <param name="localfile">The localfile.</param>
        /// <param name="RemoteFile">The remote file.</param>
        /// <param name="param">The parameter.</param>
        /// <returns>string</returns>
        public string WriteFile(string localfile, string RemoteFile, byte param)
        {
            // The whole local file is read into memory, and a missing file throws here. The result
            // of the remote write is not returned; this method returns "".
            byte[] rb = File.ReadAllBytes(localfile);
            WriteByteArrayToRemoteFile(rb, RemoteFile, param);
            return "";
        }
        /// <summary>
        /// Writes the configuration.
        /// </summary>
        /// <param name="param">The parameter.</param>
        /// <param name="addr">The address.</param>
        /// <param name="len">The length.</param>
        /// <param name="rb">The rb.</param>
        /// <returns>string</returns>
        public virtual string WriteConfig(string param, string addr, string len, byte[] rb)
        {
            return null;
        }

        /// <summary>
        /// Systems the read values.
        /// </summary>
        /// <param name="rb">The rb.</param>
        /// <returns>byte[]</returns>
        public virtual byte[] SystemReadValues(byte[] rb)
        {
            return null;
        }

        /// <summary>
        /// Perform a read of register values from the internal register container. 
        /// </summary>
        /// <param name="valuelist">The list of values to read.</param>
        /// <param name="resultcount">The number of expected items.</param>
        /// <returns>byte[]</returns>
        public virtual byte[] SystemReadValues(byte[] valuelist, int resultcount)
        {
            return null;
        }
        /// <summary>
        /// Sets the read write time out.
        /// </summary>
        /// <param name="timeout">The timeout.</param>
        public virtual void SetReadWriteTimeOut(int timeout)
        {
        }
        #endregion
    }
}
