/*
 * Holds application-wide state in a single shared instance that is created on first use: the
 * loaded pmSystem, the current access level and code, and user settings such as language, network
 * scan range and last connection text. getInstance creates the instance on its first call and
 * loads the saved settings from ConfigAppSettings.xml straight away. WriteToFile saves the
 * instance with XmlSerializer, leaving out members marked XmlIgnore. Assigning AccessLevel fires
 * AccessLevelChangeEvent, which umsr passes on to its bindings. One ADC settings window and one
 * scope window are reused until the matching Close method clears the reference.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using umsr_port.pm;
using umsr_port.system;
using umsr_port.Controls;



namespace umsr_port
{
	/// <summary>
	/// Klasse zur Aufnahme globaler Daten. Klasse implementiert das Singelton-Pattern.
	/// </summary>
	public  class umsr_data : INotifyPropertyChanged
	{
        // Singleton-Pattern:
        private static umsr_data m_Instance;

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        #region PrivatVariables
        private pmSystem _pmsys;
		private AccessLevel _accesslevel;
        private string _language = "de-DE";
        /// <summary>
        /// IPAddress itself is excluded from XML, so ScanStartIPForXml carries this value to and
        /// from the settings file.
        /// </summary>
        private IPAddress _scanStartIP = IPAddress.Parse("192.168.178.100");
        private bool _scanNetArea = false;
        private int _scanIPCount = 10;
        private string _lastConText = "";

        //ADC Settings
        ADCSettingsWindow adcwnd;
        ScopeWindow scopewnd;
        #endregion

        #region PublicAccessVars
        /// <summary>
        /// XmlSerializer would otherwise write public fields, so XmlIgnore keeps this one out of
        /// the file; the AccessCode property wraps it.
        /// </summary>
        [XmlIgnore]
        public ushort _accesscode = 111;
        #endregion

        #region PublicEvents
        public event Action AccessLevelChangeEvent;
        #endregion

        /// <summary>
        /// The relative path is resolved against the process's current working directory, for
        /// reading and for writing.
        /// </summary>
        private string filename = "ConfigAppSettings.xml";
        #region Konstruktoren
        /// <summary>
        /// The constructor is private, so code outside the class cannot create a second instance
        /// and must go through getInstance.
        /// </summary>
        private umsr_data()
        {
            
        }
        private umsr_data(int par)
        {

        }
        public static umsr_data getInstance()
        {
            // The first caller creates the instance and loads the XML settings before it is handed
            // out; every later call returns the same object.
            if (m_Instance == null)
            {
                m_Instance = new umsr_data(1);
                m_Instance.ReadFromFile();
            }
            return m_Instance;
        }
        #endregion
        #region Properties
        [XmlIgnore]
        public pmSystem main_pmSystem
		{
			get { return _pmsys; }
			set 
			{ 
				_pmsys = value;
                OnPropertyChanged(new PropertyChangedEventArgs("main_pmSystem"));
                // The static MainPMSystem name is also announced, because it reads the same field
                // through getInstance.
                OnPropertyChanged(new PropertyChangedEventArgs("MainPMSystem"));
			}
		}
        [XmlIgnore]
        public static pmSystem MainPMSystem
        {
            get 
            { 
                // This static shortcut creates the instance and loads the settings if nothing has
                // used it before.
                return getInstance().main_pmSystem;
            }
        }

		[XmlIgnore]
		public AccessLevel AccessLevel
		{
			get { return _accesslevel; }
			set 
			{ 
				_accesslevel = value;
				// The event fires on every assignment, even when the level has not changed, and it
				// fires before PropertyChanged for AccessLevel.
				if (AccessLevelChangeEvent != null)
				{
					AccessLevelChangeEvent();
				}
                OnPropertyChanged(new PropertyChangedEventArgs("AccessLevel"));
            }
		}
        public string Language
        {
            get { return _language; }
            set 
            { 
                _language = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Language"));
            }
        }

        public bool ScanNetArea
        {
            get { return _scanNetArea; }
            set
            {
                _scanNetArea = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ScanNetArea"));
            }
        }

        [XmlIgnore]
        public IPAddress ScanStartIP
        {
            get{ return _scanStartIP;}
            set
            {
                _scanStartIP = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ScanStartIP"));
            }
        }            

        public string ScanStartIPForXml
        {
            get
            {
                // A null address is written as an empty string, and an empty or null string reads
                // back as null.
                return _scanStartIP == null ? "" : _scanStartIP.ToString();
            }
            set
            {
                // IPAddress.Parse throws for text that is not a valid address, so a malformed
                // entry in the file makes deserialization fail.
                _scanStartIP = string.IsNullOrEmpty(value) ? null : IPAddress.Parse(value);
            }
        }
        public int ScanIPCount
        {
            get { return _scanIPCount; }
            set
            {
                _scanIPCount = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ScanIPCount"));
            }
        }
        public string LastConText
        {
            get { return _lastConText; }
            set
            {
                _lastConText = value;
                OnPropertyChanged(new PropertyChangedEventArgs("LastConText"));
            }
        }
        public string CurrentSoftwareVersion {
            // The property is read-only, so XmlSerializer does not write it to the settings file.
            get { return "4.2.3 23102022"; }
        }
        [XmlIgnore]
        public UInt16 AccessCode
        {
            get { return _accesscode; }
            set 
            { 
                _accesscode = value;
                OnPropertyChanged(new PropertyChangedEventArgs("AccessCode"));
            }        
        }
        #endregion

        #region ADC
        public void ShowADCSettings()
        {
            // The first call creates and shows the window. Later calls only set it back to Normal
            // from minimized or maximized, until CloseADCSettings clears the reference.
            if (adcwnd == null)
            {
                adcwnd = new Controls.ADCSettingsWindow();
                adcwnd.Show();
            }
            else
            {
                adcwnd.WindowState = System.Windows.WindowState.Normal;
            }
        }
        public void CloseADCSettings()
        {
            // This only drops the reference and does not close the window here; the next
            // ShowADCSettings call creates a new one.
            adcwnd = null;
        }
        public void ShowScopeWindow()
        {
            if (scopewnd == null)
            {
                scopewnd = new ScopeWindow();
                
                scopewnd.Show();
            }
            else
            {
                scopewnd.WindowState = System.Windows.WindowState.Normal;
                // Unlike the ADC window, the scope window is also brought to the front.
                scopewnd.Activate();
            }
        }
        public void CloseScopeWindow()
        {
            scopewnd = null;
        }
        #endregion

        #region Aenderungen gegenueber ueber Version 4.1.0.9 in 25.08.2014
        //Einführung einer Config Struktur und der Datenhaltung in XML Datei. -> neue Datei ConfigAppSettings.xml
        public void ReadFromFile()
        {
            // If the file is missing, the defaults from the field initializers stay in place.
            if (File.Exists(this.filename))
            {
                //Read XML File
                XmlSerializer serReader = new XmlSerializer(typeof(umsr_data));
                StreamReader reader = new StreamReader(this.filename);
                // The file is deserialized into a separate object and only selected properties are
                // copied. This leaves the live instance, its event subscribers and its
                // non-serialized state, such as the pmSystem and the access level, untouched.
                umsr_data tmp = (umsr_data)serReader.Deserialize(reader);
                //copy allowed entrys
                //Set Temp Values to Prop
                this.Language = tmp.Language;
                this.ScanNetArea = tmp.ScanNetArea;
                // The address is copied through its string form, and that setter raises no
                // PropertyChanged, so bindings on ScanStartIP are not told about the loaded value.
                this.ScanStartIPForXml = tmp.ScanStartIPForXml;
                this.ScanIPCount = tmp.ScanIPCount;
                this.LastConText = tmp.LastConText;
                //cleanup
                reader.Close();
            }
        }
        public void WriteToFile()
        {
            //WriteXML File      
            XmlSerializer serWriter = new XmlSerializer(typeof(umsr_data));
            // FileMode.Create replaces any existing file; every public read-write member not
            // marked XmlIgnore is written.
            FileStream stream = new FileStream(filename, FileMode.Create);
            serWriter.Serialize(stream, this);
            stream.Close();
        }
        #endregion
    }
}
