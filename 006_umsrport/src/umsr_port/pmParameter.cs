/*
 * Holds a fixed catalogue of 71 board parameters as parameter_enrtry objects and moves their
 * values between this program, the board and raw byte buffers. The constructor stores the pmSystem
 * and then calls InitListe. InitListe gives every entry that same pmSystem reference and appends
 * it to parameterliste in a fixed order. The bulk methods all walk parameterliste in that order.
 * WriteAllParam pushes only entries flagged IsValEdit and then sends one SystemUpdateConfig
 * command, while the three byte-array methods hand one shared buffer to every entry, to read into
 * it, to write current values or to write defaults. Each entry carries a name, an address
 * constant, a German description, a default value as text, a category, a C-style type name, three
 * access flags and an element count.
 */
using System;
using System.Collections.ObjectModel;

namespace umsr_port
{       
    /// <summary>
    /// The entries come from field initialisers, which run before the constructor body, so they
    /// exist when InitListe reads them through their properties. parameterliste stays empty until
    /// InitListe has run.
    /// </summary>
    public class pmParameter
    {
        /// <summary>
        /// Sends pending edits to the board. Entries whose IsValEdit is false are skipped entirely,
        /// so with no edits only the config command and the notification go out. Entries are
        /// written in parameterliste order, which is the order set in InitListe. An exception from
        /// one WriteToBoard leaves the loop, so the remaining entries, the config command and the
        /// notification are all skipped.
        /// </summary>
        public void WriteAllParam()
        {
            foreach (parameter_enrtry item in parameterliste)
            {
                // IsValEdit is the only flag checked here. IsReadOnly, IsAdminParameter and
                // IsPublicRead are not consulted by any method in this class.
                if (item.IsValEdit)
                    item.WriteToBoard();
            }            
            // Sent once after the loop rather than per entry, so the board gets the config update
            // only after every edited value has been written. The two string arguments are passed
            // as they stand.
            pmSys.command.SystemUpdateConfig("5","0");
            // Raises PropertyChanged for "SystemName" on the shared pmSystem so that bindings to
            // that property re-read it. It fires on every call, even when no entry had IsValEdit
            // set.
            pmSys.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("SystemName"));
        }

        /// <summary>
        /// Hands the caller's buffer to every entry, edited or not, in list order, for each entry
        /// to write its current value into it. This method does not allocate, clear, size or
        /// bounds-check ba. Where each entry writes inside it is decided by parameter_enrtry, so
        /// providing a buffer that suits all 71 entries is up to the caller.
        /// </summary>
        public void WriteAllParamToByteArray(Byte[] ba)
        {
            foreach (parameter_enrtry item in parameterliste)
            {
                item.WriteToByteArray(ba);
            }
        }

        /// <summary>
        /// Same walk as WriteAllParamToByteArray, but each entry is asked for
        /// WriteDefaultToByteArray. This lets a caller build a buffer from the DefaultValue strings
        /// declared below, not from the values currently held.
        /// </summary>
        public void WriteAllDefaultParamToByteArray(Byte[] ba)
        {
            foreach (parameter_enrtry item in parameterliste)
            {
                item.WriteDefaultToByteArray(ba);
            }
        }
        /// <summary>
        /// Shared pmSystem reference. The constructor assigns it first so InitListe can copy it
        /// into each entry, and WriteAllParam uses it for the command and the notification.
        /// Assigning it later does not reach entries already in parameterliste, which keep the
        /// reference they received in InitListe.
        /// </summary>
        public umsr_port.pm.pmSystem pmSys { get; set; }

        /// <summary>
        /// Each parameter is a private field with an object initialiser plus a public pass-through
        /// property. DefaultValue is always text that is read according to Type and Count. Here
        /// "2.5" is one double, and per Desc it is the ADC reference voltage.
        /// </summary>
        private parameter_enrtry _p_ADCVRef = new parameter_enrtry
		{ Name = "ADCVRef", Adresse = ParamAdress.UMSR_ADRESS_ADC_ADCVREF, Desc = "Refferenzspannung", DefaultValue = "2.5", Kategorie = "ADC", Type = "double", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = false, Count = 1 };

		/// <summary>
		/// Every getter and setter in this class only reads or replaces the backing field. A setter
		/// that swaps in a new entry after construction does not touch parameterliste. The list
		/// still references the original object, so the bulk methods keep using the old entry.
		/// </summary>
		public parameter_enrtry ADCVRef
		{
			get { return _p_ADCVRef; }
			set { _p_ADCVRef = value; }
		}
		/// <summary>
		/// IsAdminParameter is true and IsPublicRead is false here. The default is one uint16_t, so
		/// the code fits 0..65535.
		/// </summary>
		private parameter_enrtry _p_AdminCode = new parameter_enrtry
		{ Name = "AdminCode", Adresse = ParamAdress.UMSR_ADRESS_SYSTEM_ADMINCODE, Desc = "Zugriffscode für die Admin-Ebene", DefaultValue = "111", Kategorie = "System", Type = "uint16_t", IsAdminParameter = true, IsReadOnly = false, IsPublicRead = false, Count = 1 };

		public parameter_enrtry AdminCode
		{
			get { return _p_AdminCode; }
			set { _p_AdminCode = value; }
		}
		/// <summary>
		/// One of the double-typed ADC calibration values. If the value is AVCC divided by 10, as
		/// Desc states, the default 0.3239 stands for an AVCC of 3.239.
		/// </summary>
		private parameter_enrtry _p_AVCC_DIV10 = new parameter_enrtry
		{ Name = "AVCC_DIV10", Adresse = ParamAdress.UMSR_ADRESS_ADC_AVCC_DIV10, Desc = "AVCC Spannung / 10 Für die ADC Kalibrierung", DefaultValue = "0.3239", Kategorie = "ADC", Type = "double", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = false, Count = 1 };

		public parameter_enrtry AVCC_DIV10
		{
			get { return _p_AVCC_DIV10; }
			set { _p_AVCC_DIV10 = value; }
		}
		/// <summary>
		/// IsReadOnly is true. WriteAllParam still does not check that flag itself; it only skips
		/// entries whose IsValEdit is false.
		/// </summary>
		private parameter_enrtry _p_BackUpExist = new parameter_enrtry
		{ Name = "BackUpExist", Adresse = ParamAdress.UMSR_ADRESS_SYSTEM_BACKUPEXIST, Desc = "Zeigt an, ob ein Backup der Werte ordnungsgemäß erstellt wurde", DefaultValue = "0", Kategorie = "System", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = true, IsPublicRead = false, Count = 1 };

		public parameter_enrtry BackUpExist
		{
			get { return _p_BackUpExist; }
			set { _p_BackUpExist = value; }
		}
		/// <summary>
		/// One uint16_t, so any ID from 0 to 65535 fits. Default 1.
		/// </summary>
		private parameter_enrtry _p_BoardID = new parameter_enrtry
		{ Name = "BoardID", Adresse = ParamAdress.UMSR_ADRESS_SYSTEM_BOARDID, Desc = "Frei zu vergebene ID", DefaultValue = "1", Kategorie = "System", Type = "uint16_t", IsAdminParameter = true, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry BoardID
		{
			get { return _p_BoardID; }
			set { _p_BoardID = value; }
		}
		/// <summary>
		/// Type "char" with Count 30 declares a text field 30 elements wide, and the default
		/// "pmDevice" uses 8 of them. WriteAllParam later raises "SystemName", which is a property
		/// on pmSystem rather than on this entry.
		/// </summary>
		private parameter_enrtry _p_BoardName = new parameter_enrtry
		{ Name = "BoardName", Adresse = ParamAdress.UMSR_ADRESS_SYSTEM_BOARDNAME, Desc = "Zugewiesener Systemname", DefaultValue = "pmDevice", Kategorie = "System", Type = "char", IsAdminParameter = true, IsReadOnly = false, IsPublicRead = true, Count = 30 };

		public parameter_enrtry BoardName
		{
			get { return _p_BoardName; }
			set { _p_BoardName = value; }
		}
		/// <summary>
		/// One uint8_t written as the timer's CTRLA value for port C per Desc, so the range is
		/// 0..255. CLKSELTD below is the port D counterpart with the same default 4.
		/// </summary>
		private parameter_enrtry _p_CLKSELTC = new parameter_enrtry
		{ Name = "CLKSELTC", Adresse = ParamAdress.UMSR_ADRESS_PWMOUT_CLKSELTC, Desc = "CTRLA des TC Registeres für Port C", DefaultValue = "4", Kategorie = "PWMOUT", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = false, Count = 1 };

		public parameter_enrtry CLKSELTC
		{
			get { return _p_CLKSELTC; }
			set { _p_CLKSELTC = value; }
		}
		private parameter_enrtry _p_CLKSELTD = new parameter_enrtry
		{ Name = "CLKSELTD", Adresse = ParamAdress.UMSR_ADRESS_PWMOUT_CLKSELTD, Desc = "CTRLA des TC Registeres für Port D", DefaultValue = "4", Kategorie = "PWMOUT", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = false, Count = 1 };

		public parameter_enrtry CLKSELTD
		{
			get { return _p_CLKSELTD; }
			set { _p_CLKSELTD = value; }
		}
		/// <summary>
		/// Per Desc the unit is 0.1 A. The default 5 therefore means 0.5 A, and the uint8_t maximum
		/// 255 means 25.5 A.
		/// </summary>
		private parameter_enrtry _p_current_monitoring = new parameter_enrtry
		{ Name = "current_monitoring", Adresse = ParamAdress.UMSR_ADRESS_POWER_CURRENT_MONITORING, Desc = "Auslösestrom in 0,1 A 0.. 255 -> 0 .. 25,5 A", DefaultValue = "5", Kategorie = "Power", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry current_monitoring
		{
			get { return _p_current_monitoring; }
			set { _p_current_monitoring = value; }
		}
		/// <summary>
		/// uint16_t allows 0..65535, while Desc limits the time to 0..65000 s. The default 60 is
		/// one minute.
		/// </summary>
		private parameter_enrtry _p_current_monitoring_time = new parameter_enrtry
		{ Name = "current_monitoring_time", Adresse = ParamAdress.UMSR_ADRESS_POWER_CURRENT_MONITORING_TIME, Desc = "Auslösezeit in s  0 .. 65000 s (max. 18 h)", DefaultValue = "60", Kategorie = "Power", Type = "uint16_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry current_monitoring_time
		{
			get { return _p_current_monitoring_time; }
			set { _p_current_monitoring_time = value; }
		}
		/// <summary>
		/// Same 0.1 A unit as current_monitoring. The default 4 means 0.4 A, one step below the
		/// trip default of 0.5 A.
		/// </summary>
		private parameter_enrtry _p_current_monitoring_warn = new parameter_enrtry
		{ Name = "current_monitoring_warn", Adresse = ParamAdress.UMSR_ADRESS_POWER_CURRENT_MONITORING_WARN, Desc = "Warnung setzen bei einem Auslösestrom in 0,1 A 0.. 255 -> 0 .. 25,5 A", DefaultValue = "4", Kategorie = "Power", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry current_monitoring_warn
		{
			get { return _p_current_monitoring_warn; }
			set { _p_current_monitoring_warn = value; }
		}
		/// <summary>
		/// Same seconds range as current_monitoring_time. The default 20 s is shorter than the 60 s
		/// trip default.
		/// </summary>
		private parameter_enrtry _p_current_monitoring_warn_time = new parameter_enrtry
		{ Name = "current_monitoring_warn_time", Adresse = ParamAdress.UMSR_ADRESS_POWER_CURRENT_MONITORING_WARN_TIME, Desc = "Warnung setzen nach einer Auslösezeit in s  0 .. 65000 s (max. 18 h)", DefaultValue = "20", Kategorie = "Power", Type = "uint16_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry current_monitoring_warn_time
		{
			get { return _p_current_monitoring_warn_time; }
			set { _p_current_monitoring_warn_time = value; }
		}
		/// <summary>
		/// 255, the largest uint8_t value, is the default of every channel-selecting entry in this
		/// class: error, quit, ready, warn, extern and power channels.
		/// </summary>
		private parameter_enrtry _p_ErrorOutChannel = new parameter_enrtry
		{ Name = "ErrorOutChannel", Adresse = ParamAdress.UMSR_ADRESS_ERROR_ERROROUTCHANNEL, Desc = "Ein Ausgangskanal, welcher im Fall eines Fehlers gesetzt werden soll", DefaultValue = "255", Kategorie = "Error", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry ErrorOutChannel
		{
			get { return _p_ErrorOutChannel; }
			set { _p_ErrorOutChannel = value; }
		}
		private parameter_enrtry _p_ErrorQuitChannel = new parameter_enrtry
		{ Name = "ErrorQuitChannel", Adresse = ParamAdress.UMSR_ADRESS_ERROR_ERRORQUITCHANNEL, Desc = "Ein Eingangskanal, welcher Fehler quittiert", DefaultValue = "255", Kategorie = "Error", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry ErrorQuitChannel
		{
			get { return _p_ErrorQuitChannel; }
			set { _p_ErrorQuitChannel = value; }
		}
		/// <summary>
		/// Desc is "?" here. The Desc of Parameter names this value as the target state,
		/// error_ret_state, used when its Bit2 is not set.
		/// </summary>
		private parameter_enrtry _p_ErrorRetState = new parameter_enrtry
		{ Name = "ErrorRetState", Adresse = ParamAdress.UMSR_ADRESS_ERROR_ERRORRETSTATE, Desc = "?", DefaultValue = "0", Kategorie = "Error", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry ErrorRetState
		{
			get { return _p_ErrorRetState; }
			set { _p_ErrorRetState = value; }
		}
		private parameter_enrtry _p_ExternErrorChannel = new parameter_enrtry
		{ Name = "ExternErrorChannel", Adresse = ParamAdress.UMSR_ADRESS_ERROR_EXTERNERRORCHANNEL, Desc = "?", DefaultValue = "255", Kategorie = "Error", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = false, Count = 1 };

		public parameter_enrtry ExternErrorChannel
		{
			get { return _p_ExternErrorChannel; }
			set { _p_ExternErrorChannel = value; }
		}
		/// <summary>
		/// The two Extern…State entries are uint16_t, while their matching channel entries are
		/// uint8_t. Neither of these four has IsPublicRead set.
		/// </summary>
		private parameter_enrtry _p_ExternErrorState = new parameter_enrtry
		{ Name = "ExternErrorState", Adresse = ParamAdress.UMSR_ADRESS_ERROR_EXTERNERRORSTATE, Desc = "?", DefaultValue = "0", Kategorie = "Error", Type = "uint16_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = false, Count = 1 };

		public parameter_enrtry ExternErrorState
		{
			get { return _p_ExternErrorState; }
			set { _p_ExternErrorState = value; }
		}
		private parameter_enrtry _p_ExternWarnChannel = new parameter_enrtry
		{ Name = "ExternWarnChannel", Adresse = ParamAdress.UMSR_ADRESS_ERROR_EXTERNWARNCHANNEL, Desc = "?", DefaultValue = "255", Kategorie = "Error", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = false, Count = 1 };

		public parameter_enrtry ExternWarnChannel
		{
			get { return _p_ExternWarnChannel; }
			set { _p_ExternWarnChannel = value; }
		}
		private parameter_enrtry _p_ExternWarnState = new parameter_enrtry
		{ Name = "ExternWarnState", Adresse = ParamAdress.UMSR_ADRESS_ERROR_EXTERNWARNSTATE, Desc = "?", DefaultValue = "0", Kategorie = "Error", Type = "uint16_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = false, Count = 1 };

		public parameter_enrtry ExternWarnState
		{
			get { return _p_ExternWarnState; }
			set { _p_ExternWarnState = value; }
		}
		/// <summary>
		/// Type "char" with Count 20 sets a text width of 20 elements, narrower than the 30 of
		/// BoardName. IsAdminParameter is true.
		/// </summary>
		private parameter_enrtry _p_FirmaWeb = new parameter_enrtry
		{ Name = "FirmaWeb", Adresse = ParamAdress.UMSR_ADRESS_SYSTEM_FIRMAWEB, Desc = "Kontakt Webadresse", DefaultValue = "www.vendor.example", Kategorie = "System", Type = "char", IsAdminParameter = true, IsReadOnly = false, IsPublicRead = true, Count = 20 };

		public parameter_enrtry FirmaWeb
		{
			get { return _p_FirmaWeb; }
			set { _p_FirmaWeb = value; }
		}
		/// <summary>
		/// Same 0.1 A unit as current_monitoring. The default 200 is 20.0 A, forty times the
		/// monitoring default.
		/// </summary>
		private parameter_enrtry _p_fuse_current = new parameter_enrtry
		{ Name = "fuse_current", Adresse = ParamAdress.UMSR_ADRESS_POWER_FUSE_CURRENT, Desc = "Auslösestrom der Sicherung in 0,1 A 0.. 255 -> 0 .. 25,5 A", DefaultValue = "200", Kategorie = "Power", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry fuse_current
		{
			get { return _p_fuse_current; }
			set { _p_fuse_current = value; }
		}
		/// <summary>
		/// Unlike the monitoring times, which are uint16_t seconds, this is a uint8_t in
		/// milliseconds. The range is 0..255 ms and the default is 150 ms.
		/// </summary>
		private parameter_enrtry _p_fuse_time = new parameter_enrtry
		{ Name = "fuse_time", Adresse = ParamAdress.UMSR_ADRESS_POWER_FUSE_TIME, Desc = "Auslösezeit in ms  0 .. 255 ms", DefaultValue = "150", Kategorie = "Power", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry fuse_time
		{
			get { return _p_fuse_time; }
			set { _p_fuse_time = value; }
		}
		/// <summary>
		/// Multi-element defaults are written as space-separated numbers, one per element. This one
		/// has four numbers for Count 4, the same layout as IPAdresse, SubNetMask and ServerIP.
		/// </summary>
		private parameter_enrtry _p_GtwAdresse = new parameter_enrtry
		{ Name = "GtwAdresse", Adresse = ParamAdress.UMSR_ADRESS_NET_GTWADRESSE, Desc = "Gateway Adresse", DefaultValue = "192 168 178 1", Kategorie = "Net", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 4 };

		public parameter_enrtry GtwAdresse
		{
			get { return _p_GtwAdresse; }
			set { _p_GtwAdresse = value; }
		}
		/// <summary>
		/// A read-only uint32_t with default 0. LastSwitchOffTime below has the same type and
		/// flags.
		/// </summary>
		private parameter_enrtry _p_InstallTime = new parameter_enrtry
		{ Name = "InstallTime", Adresse = ParamAdress.UMSR_ADRESS_SYSTEM_INSTALLTIME, Desc = "Zeitpunkt des letzten Firmwareupdate", DefaultValue = "0", Kategorie = "System", Type = "uint32_t", IsAdminParameter = false, IsReadOnly = true, IsPublicRead = true, Count = 1 };

		public parameter_enrtry InstallTime
		{
			get { return _p_InstallTime; }
			set { _p_InstallTime = value; }
		}
		/// <summary>
		/// One uint16_t gives 16 bits for the interfaces named in Desc. The default 0 leaves all of
		/// them clear.
		/// </summary>
		private parameter_enrtry _p_InterfacesEnable = new parameter_enrtry
		{ Name = "InterfacesEnable", Adresse = ParamAdress.UMSR_ADRESS_PORT_INTERFACESENABLE, Desc = "SPI/UART/I2C Schnittstellen ", DefaultValue = "0", Kategorie = "Port", Type = "uint16_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry InterfacesEnable
		{
			get { return _p_InterfacesEnable; }
			set { _p_InterfacesEnable = value; }
		}
		/// <summary>
		/// Four uint8_t elements, one per number in DefaultValue. Each element holds 0..255.
		/// </summary>
		private parameter_enrtry _p_IPAdresse = new parameter_enrtry
		{ Name = "IPAdresse", Adresse = ParamAdress.UMSR_ADRESS_NET_IPADRESSE, Desc = "IPAdresse ", DefaultValue = "192 168 178 80", Kategorie = "Net", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 4 };

		public parameter_enrtry IPAdresse
		{
			get { return _p_IPAdresse; }
			set { _p_IPAdresse = value; }
		}
		/// <summary>
		/// Per Desc the text is kept in Base64. The 30-element width therefore has to hold the
		/// encoded form, which is longer than the plain text: every 3 input bytes become 4
		/// characters, so at most 22 plain bytes fit.
		/// </summary>
		private parameter_enrtry _p_Kennung = new parameter_enrtry
		{ Name = "Kennung", Adresse = ParamAdress.UMSR_ADRESS_MAIL_KENNUNG, Desc = "Benutzerkennung im Base64-Format", DefaultValue = "leer", Kategorie = "Mail", Type = "char", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 30 };

		public parameter_enrtry Kennung
		{
			get { return _p_Kennung; }
			set { _p_Kennung = value; }
		}
		/// <summary>
		/// Read-only uint32_t, like InstallTime. Default 0.
		/// </summary>
		private parameter_enrtry _p_LastSwitchOffTime = new parameter_enrtry
		{ Name = "LastSwitchOffTime", Adresse = ParamAdress.UMSR_ADRESS_SYSTEM_LASTSWITCHOFFTIME, Desc = "Zeitpunkt des letzten Ausschalten", DefaultValue = "0", Kategorie = "System", Type = "uint32_t", IsAdminParameter = false, IsReadOnly = true, IsPublicRead = true, Count = 1 };

		public parameter_enrtry LastSwitchOffTime
		{
			get { return _p_LastSwitchOffTime; }
			set { _p_LastSwitchOffTime = value; }
		}
		/// <summary>
		/// A uint16_t counter per Desc, so it spans 0..65535. It starts at 1.
		/// </summary>
		private parameter_enrtry _p_LogFileNr = new parameter_enrtry
		{ Name = "LogFileNr", Adresse = ParamAdress.UMSR_ADRESS_LOG_LOGFILENR, Desc = "Fortlaufende Nummer für die Logdatei", DefaultValue = "1", Kategorie = "Log", Type = "uint16_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry LogFileNr
		{
			get { return _p_LogFileNr; }
			set { _p_LogFileNr = value; }
		}
		/// <summary>
		/// One uint8_t holding the log settings. Default 0.
		/// </summary>
		private parameter_enrtry _p_LogParam = new parameter_enrtry
		{ Name = "LogParam", Adresse = ParamAdress.UMSR_ADRESS_LOG_LOGPARAM, Desc = "Logeinstellungen", DefaultValue = "0", Kategorie = "Log", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry LogParam
		{
			get { return _p_LogParam; }
			set { _p_LogParam = value; }
		}
		/// <summary>
		/// Default 65535 is the uint16_t maximum, with all 16 bits set.
		/// </summary>
		private parameter_enrtry _p_LogStates = new parameter_enrtry
		{ Name = "LogStates", Adresse = ParamAdress.UMSR_ADRESS_LOG_LOGSTATES, Desc = "Zustände in denen geloggt werden soll", DefaultValue = "65535", Kategorie = "Log", Type = "uint16_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry LogStates
		{
			get { return _p_LogStates; }
			set { _p_LogStates = value; }
		}
		/// <summary>
		/// A uint8_t in seconds per Desc, so the interval is at most 255 s. The default is 10 s.
		/// </summary>
		private parameter_enrtry _p_LogTime = new parameter_enrtry
		{ Name = "LogTime", Adresse = ParamAdress.UMSR_ADRESS_LOG_LOGTIME, Desc = "Logintervall in s", DefaultValue = "10", Kategorie = "Log", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry LogTime
		{
			get { return _p_LogTime; }
			set { _p_LogTime = value; }
		}
		/// <summary>
		/// Six numbers for Count 6, one per uint8_t element. The entry is read-only.
		/// </summary>
		private parameter_enrtry _p_MacAdresse = new parameter_enrtry
		{ Name = "MacAdresse", Adresse = ParamAdress.UMSR_ADRESS_NET_MACADRESSE, Desc = "MAC Adresse", DefaultValue = "12 156 81 19 27 244", Kategorie = "Net", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = true, IsPublicRead = true, Count = 6 };

		public parameter_enrtry MacAdresse
		{
			get { return _p_MacAdresse; }
			set { _p_MacAdresse = value; }
		}
		/// <summary>
		/// Type "char" with Count 15. It is Base64 text per Desc, like Kennung, but in half the
		/// width. IsPublicRead is false, unlike the other Mail entries.
		/// </summary>
		private parameter_enrtry _p_MailPWD = new parameter_enrtry
		{ Name = "MailPWD", Adresse = ParamAdress.UMSR_ADRESS_MAIL_MAILPWD, Desc = "Mail-Passwort im Base 64 Format", DefaultValue = "leer", Kategorie = "Mail", Type = "char", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = false, Count = 15 };

		public parameter_enrtry MailPWD
		{
			get { return _p_MailPWD; }
			set { _p_MailPWD = value; }
		}
		/// <summary>
		/// uint16_t port number. The default 587 is the standard SMTP submission port.
		/// </summary>
		private parameter_enrtry _p_MailServerPort = new parameter_enrtry
		{ Name = "MailServerPort", Adresse = ParamAdress.UMSR_ADRESS_MAIL_MAILSERVERPORT, Desc = "Port des SMTP Servers", DefaultValue = "587", Kategorie = "Mail", Type = "uint16_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry MailServerPort
		{
			get { return _p_MailServerPort; }
			set { _p_MailServerPort = value; }
		}
		/// <summary>
		/// Read-only uint16_t with default 0.
		/// </summary>
		private parameter_enrtry _p_MemoryUse = new parameter_enrtry
		{ Name = "MemoryUse", Adresse = ParamAdress.UMSR_ADRESS_SYSTEM_MEMORYUSE, Desc = "Belegter Speicher", DefaultValue = "0", Kategorie = "System", Type = "uint16_t", IsAdminParameter = false, IsReadOnly = true, IsPublicRead = true, Count = 1 };

		public parameter_enrtry MemoryUse
		{
			get { return _p_MemoryUse; }
			set { _p_MemoryUse = value; }
		}
		/// <summary>
		/// Desc ties this value to PrescalerADCA. An oversampling of 64 with prescaler index 6
		/// takes about 2 ms per conversion.
		/// </summary>
		private parameter_enrtry _p_OversamplingADCA = new parameter_enrtry
		{ Name = "OversamplingADCA", Adresse = ParamAdress.UMSR_ADRESS_ADC_OVERSAMPLINGADCA, Desc = "Oversampling des ADC A;  64 und Pres. 6 entspricht ca 2 ms pro Wandlung", DefaultValue = "64", Kategorie = "ADC", Type = "uint16_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = false, Count = 1 };

		public parameter_enrtry OversamplingADCA
		{
			get { return _p_OversamplingADCA; }
			set { _p_OversamplingADCA = value; }
		}
		/// <summary>
		/// Same type and default as OversamplingADCA, for the second ADC.
		/// </summary>
		private parameter_enrtry _p_OversamplingADCB = new parameter_enrtry
		{ Name = "OversamplingADCB", Adresse = ParamAdress.UMSR_ADRESS_ADC_OVERSAMPLINGADCB, Desc = "Oversampling des ADC B", DefaultValue = "64", Kategorie = "ADC", Type = "uint16_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = false, Count = 1 };

		public parameter_enrtry OversamplingADCB
		{
			get { return _p_OversamplingADCB; }
			set { _p_OversamplingADCB = value; }
		}
		/// <summary>
		/// Bit flags per Desc. Bit1 means going to state 15 while an error is present. Bit2 means
		/// returning to the previous state once the error is cleared or acknowledged; without it,
		/// ErrorRetState is used. The default 0 sets neither.
		/// </summary>
		private parameter_enrtry _p_Parameter = new parameter_enrtry
		{ Name = "Parameter", Adresse = ParamAdress.UMSR_ADRESS_ERROR_PARAMETER, Desc = "Bit1: gehe in den Zustand 15, wenn ein Fehler anliegt, Bit2: gehe in den vorhergehenden Zustand, nachdem der Fehler beseitigt / Quittiert wurde, sonst in den Zustand: error_ret_state", DefaultValue = "0", Kategorie = "Error", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry Parameter
		{
			get { return _p_Parameter; }
			set { _p_Parameter = value; }
		}
		/// <summary>
		/// Per Desc, the number of a digital input channel that switches the load circuit off. The
		/// default 255 follows the channel convention described at ErrorOutChannel.
		/// </summary>
		private parameter_enrtry _p_PowerOffChannel = new parameter_enrtry
		{ Name = "PowerOffChannel", Adresse = ParamAdress.UMSR_ADRESS_POWER_POWEROFFCHANNEL, Desc = "Kanalnummer eines digitalen Eingangs zum Ausschalten des Lastkreises", DefaultValue = "255", Kategorie = "Power", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry PowerOffChannel
		{
			get { return _p_PowerOffChannel; }
			set { _p_PowerOffChannel = value; }
		}
		/// <summary>
		/// Bit-coded per Desc: each of the 16 bits marks one state in which the load circuit is
		/// switched off. For example, 5 (binary 101) selects the states at bit 0 and bit 2, and the
		/// default 0 selects none.
		/// </summary>
		private parameter_enrtry _p_PowerOffStates = new parameter_enrtry
		{ Name = "PowerOffStates", Adresse = ParamAdress.UMSR_ADRESS_POWER_POWEROFFSTATES, Desc = "Zustände in denen der Lastkreis ausgeschaltet werden soll (bitweise codiert)", DefaultValue = "0", Kategorie = "Power", Type = "uint16_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry PowerOffStates
		{
			get { return _p_PowerOffStates; }
			set { _p_PowerOffStates = value; }
		}
		/// <summary>
		/// Input channel counterpart to PowerOffChannel, with the same default of 255.
		/// </summary>
		private parameter_enrtry _p_PowerOnChannel = new parameter_enrtry
		{ Name = "PowerOnChannel", Adresse = ParamAdress.UMSR_ADRESS_POWER_POWERONCHANNEL, Desc = "Kanalnummer eines digitalen Eingangs zum Einschalten des Lastkreises", DefaultValue = "255", Kategorie = "Power", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry PowerOnChannel
		{
			get { return _p_PowerOnChannel; }
			set { _p_PowerOnChannel = value; }
		}
		/// <summary>
		/// Same bit coding as PowerOffStates, but for switching on. The default 0 selects no state.
		/// </summary>
		private parameter_enrtry _p_PowerOnStates = new parameter_enrtry
		{ Name = "PowerOnStates", Adresse = ParamAdress.UMSR_ADRESS_POWER_POWERONSTATES, Desc = "Zustände in denen der Lastkreis eingeschaltet werden soll (bitweise codiert)", DefaultValue = "0", Kategorie = "Power", Type = "uint16_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry PowerOnStates
		{
			get { return _p_PowerOnStates; }
			set { _p_PowerOnStates = value; }
		}
		/// <summary>
		/// Per Desc, an output channel that shows the load circuit state. Like the other channel
		/// entries it defaults to 255.
		/// </summary>
		private parameter_enrtry _p_PowerStateChannel = new parameter_enrtry
		{ Name = "PowerStateChannel", Adresse = ParamAdress.UMSR_ADRESS_POWER_POWERSTATECHANNEL, Desc = "Kanalnummer eines digitalen Ausgangs zum Anzeigen des Lastkreiszustands", DefaultValue = "255", Kategorie = "Power", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry PowerStateChannel
		{
			get { return _p_PowerStateChannel; }
			set { _p_PowerStateChannel = value; }
		}
		/// <summary>
		/// The value is an index into the divisor table in Desc, not the divisor itself. Index 0
		/// gives 4 and each step doubles it, so the default 6 gives clock/256 and 7 gives
		/// clock/512.
		/// </summary>
		private parameter_enrtry _p_PrescalerADCA = new parameter_enrtry
		{ Name = "PrescalerADCA", Adresse = ParamAdress.UMSR_ADRESS_ADC_PRESCALERADCA, Desc = "ADCA Takt = Takt / Wert; 0:4; 1:8; 2:16; 3:32; 4:64; 5:128; 6:256; 7: 512;", DefaultValue = "6", Kategorie = "ADC", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = false, Count = 1 };

		public parameter_enrtry PrescalerADCA
		{
			get { return _p_PrescalerADCA; }
			set { _p_PrescalerADCA = value; }
		}
		/// <summary>
		/// Same index table and default as PrescalerADCA, for ADC B.
		/// </summary>
		private parameter_enrtry _p_PrescalerADCB = new parameter_enrtry
		{ Name = "PrescalerADCB", Adresse = ParamAdress.UMSR_ADRESS_ADC_PRESCALERADCB, Desc = "ADCB Takt = Takt / Wert; 0:4; 1:8; 2:16; 3:32; 4:64; 5:128; 6:256; 7: 512;", DefaultValue = "6", Kategorie = "ADC", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = false, Count = 1 };

		public parameter_enrtry PrescalerADCB
		{
			get { return _p_PrescalerADCB; }
			set { _p_PrescalerADCB = value; }
		}
		/// <summary>
		/// Output channel that is set while no error is present, per Desc. Default 255.
		/// </summary>
		private parameter_enrtry _p_ReadyOutChannel = new parameter_enrtry
		{ Name = "ReadyOutChannel", Adresse = ParamAdress.UMSR_ADRESS_ERROR_READYOUTCHANNEL, Desc = "Ein Ausgangskanal, welcher gesetzt wird, wenn kein Fehler vorliegt", DefaultValue = "255", Kategorie = "Error", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry ReadyOutChannel
		{
			get { return _p_ReadyOutChannel; }
			set { _p_ReadyOutChannel = value; }
		}
		/// <summary>
		/// Three numbers for Count 3, one per uint8_t element. It is admin-only and not publicly
		/// readable.
		/// </summary>
		private parameter_enrtry _p_RetryTimeCountRegister = new parameter_enrtry
		{ Name = "RetryTimeCountRegister", Adresse = ParamAdress.UMSR_ADRESS_NET_RETRYTIMECOUNTREGISTER, Desc = "W5200 TimeOut Einstellungen", DefaultValue = "9 196 5", Kategorie = "Net", Type = "uint8_t", IsAdminParameter = true, IsReadOnly = false, IsPublicRead = false, Count = 3 };

		public parameter_enrtry RetryTimeCountRegister
		{
			get { return _p_RetryTimeCountRegister; }
			set { _p_RetryTimeCountRegister = value; }
		}
		/// <summary>
		/// One uint8_t whose default 255 has all 8 bits set.
		/// </summary>
		private parameter_enrtry _p_RunMode = new parameter_enrtry
		{ Name = "RunMode", Adresse = ParamAdress.UMSR_ADRESS_SYSTEM_RUNMODE, Desc = "Main Funktionen freischalten", DefaultValue = "255", Kategorie = "System", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = false, Count = 1 };

		public parameter_enrtry RunMode
		{
			get { return _p_RunMode; }
			set { _p_RunMode = value; }
		}
		/// <summary>
		/// Type "char" with Count 30 for the sender address.
		/// </summary>
		private parameter_enrtry _p_SendAddress = new parameter_enrtry
		{ Name = "SendAddress", Adresse = ParamAdress.UMSR_ADRESS_MAIL_SENDADDRESS, Desc = "Adresse des Sende-EMail-Kontos", DefaultValue = "leer", Kategorie = "Mail", Type = "char", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 30 };

		public parameter_enrtry SendAddress
		{
			get { return _p_SendAddress; }
			set { _p_SendAddress = value; }
		}
		/// <summary>
		/// uint32_t, so the serial number spans 0..4294967295. IsAdminParameter is true.
		/// </summary>
		private parameter_enrtry _p_Seriennummer = new parameter_enrtry
		{ Name = "Seriennummer", Adresse = ParamAdress.UMSR_ADRESS_SYSTEM_SERIENNUMMER, Desc = "System-Seriennummer", DefaultValue = "1", Kategorie = "System", Type = "uint32_t", IsAdminParameter = true, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry Seriennummer
		{
			get { return _p_Seriennummer; }
			set { _p_Seriennummer = value; }
		}
		/// <summary>
		/// Four uint8_t elements, like IPAdresse, with every element defaulting to 0.
		/// </summary>
		private parameter_enrtry _p_ServerIP = new parameter_enrtry
		{ Name = "ServerIP", Adresse = ParamAdress.UMSR_ADRESS_MAIL_SERVERIP, Desc = "IP Adresse eines SMTP Servers", DefaultValue = "0 0 0 0", Kategorie = "Mail", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 4 };

		public parameter_enrtry ServerIP
		{
			get { return _p_ServerIP; }
			set { _p_ServerIP = value; }
		}
		/// <summary>
		/// A raw control register byte for SPI A per Desc. It is uint8_t, so the range is 0..255,
		/// and it is admin-only.
		/// </summary>
		private parameter_enrtry _p_SPIA_Ctrl = new parameter_enrtry
		{ Name = "SPIA_Ctrl", Adresse = ParamAdress.UMSR_ADRESS_PORT_SPIA_CTRL, Desc = "Ctrl Register des SPI A (an Port F)", DefaultValue = "210", Kategorie = "Port", Type = "uint8_t", IsAdminParameter = true, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry SPIA_Ctrl
		{
			get { return _p_SPIA_Ctrl; }
			set { _p_SPIA_Ctrl = value; }
		}
		/// <summary>
		/// Four uint8_t elements, one per number in DefaultValue.
		/// </summary>
		private parameter_enrtry _p_SubNetMask = new parameter_enrtry
		{ Name = "SubNetMask", Adresse = ParamAdress.UMSR_ADRESS_NET_SUBNETMASK, Desc = "Subnet Maske", DefaultValue = "255 255 255 0", Kategorie = "Net", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 4 };

		public parameter_enrtry SubNetMask
		{
			get { return _p_SubNetMask; }
			set { _p_SubNetMask = value; }
		}
		/// <summary>
		/// Access code for the configuration level. Like AdminCode it is a uint16_t that is not
		/// publicly readable, but IsAdminParameter is false here.
		/// </summary>
		private parameter_enrtry _p_SystemCode = new parameter_enrtry
		{ Name = "SystemCode", Adresse = ParamAdress.UMSR_ADRESS_SYSTEM_SYSTEMCODE, Desc = "Zugriffscode für die Konfigurations-Ebene", DefaultValue = "222", Kategorie = "System", Type = "uint16_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = false, Count = 1 };

		public parameter_enrtry SystemCode
		{
			get { return _p_SystemCode; }
			set { _p_SystemCode = value; }
		}
		/// <summary>
		/// Double calibration values paired with Temperatur_Cal_n below. This one defaults to 1 and
		/// Temperatur_Cal_n defaults to 0.
		/// </summary>
		private parameter_enrtry _p_Temperatur_Cal_m = new parameter_enrtry
		{ Name = "Temperatur_Cal_m", Adresse = ParamAdress.UMSR_ADRESS_POWER_TEMPERATUR_CAL_M, Desc = "Temperaturkalibrierwert m", DefaultValue = "1", Kategorie = "Power", Type = "double", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = false, Count = 1 };

		public parameter_enrtry Temperatur_Cal_m
		{
			get { return _p_Temperatur_Cal_m; }
			set { _p_Temperatur_Cal_m = value; }
		}
		private parameter_enrtry _p_Temperatur_Cal_n = new parameter_enrtry
		{ Name = "Temperatur_Cal_n", Adresse = ParamAdress.UMSR_ADRESS_POWER_TEMPERATUR_CAL_N, Desc = "Temperaturkalibrierwert n", DefaultValue = "0", Kategorie = "Power", Type = "double", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = false, Count = 1 };

		public parameter_enrtry Temperatur_Cal_n
		{
			get { return _p_Temperatur_Cal_n; }
			set { _p_Temperatur_Cal_n = value; }
		}
		/// <summary>
		/// A uint8_t, so the threshold fits 0..255. The default is 55.
		/// </summary>
		private parameter_enrtry _p_TemperaturWarn = new parameter_enrtry
		{ Name = "TemperaturWarn", Adresse = ParamAdress.UMSR_ADRESS_POWER_TEMPERATURWARN, Desc = "Temperatur, bei der das Fehlerbit gesetzt wird", DefaultValue = "55", Kategorie = "Power", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry TemperaturWarn
		{
			get { return _p_TemperaturWarn; }
			set { _p_TemperaturWarn = value; }
		}
		/// <summary>
		/// Per Desc, the PWM top value for IO 14..17. It is uint16_t, so the default 32000 sits
		/// below the 65535 maximum.
		/// </summary>
		private parameter_enrtry _p_TOPVALT_C = new parameter_enrtry
		{ Name = "TOPVALT_C", Adresse = ParamAdress.UMSR_ADRESS_PWMOUT_TOPVALT_C, Desc = "PWM Topwert für IO 14 .. 17", DefaultValue = "32000", Kategorie = "PWMOUT", Type = "uint16_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = false, Count = 1 };

		public parameter_enrtry TOPVALT_C
		{
			get { return _p_TOPVALT_C; }
			set { _p_TOPVALT_C = value; }
		}
		/// <summary>
		/// Same as TOPVALT_C, for IO 22..25.
		/// </summary>
		private parameter_enrtry _p_TOPVALT_D = new parameter_enrtry
		{ Name = "TOPVALT_D", Adresse = ParamAdress.UMSR_ADRESS_PWMOUT_TOPVALT_D, Desc = "PWM Topwert für IO 22 .. 25", DefaultValue = "32000", Kategorie = "PWMOUT", Type = "uint16_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = false, Count = 1 };

		public parameter_enrtry TOPVALT_D
		{
			get { return _p_TOPVALT_D; }
			set { _p_TOPVALT_D = value; }
		}
		/// <summary>
		/// One uint8_t for the watchdog switch. It is admin-only and defaults to 0.
		/// </summary>
		private parameter_enrtry _p_UseWDT = new parameter_enrtry
		{ Name = "UseWDT", Adresse = ParamAdress.UMSR_ADRESS_SYSTEM_USEWDT, Desc = "Watchdog einschalten", DefaultValue = "0", Kategorie = "System", Type = "uint8_t", IsAdminParameter = true, IsReadOnly = false, IsPublicRead = false, Count = 1 };

		public parameter_enrtry UseWDT
		{
			get { return _p_UseWDT; }
			set { _p_UseWDT = value; }
		}
		/// <summary>
		/// Output channel that is set on a warning, per Desc. Default 255.
		/// </summary>
		private parameter_enrtry _p_WarnOutChannel = new parameter_enrtry
		{ Name = "WarnOutChannel", Adresse = ParamAdress.UMSR_ADRESS_ERROR_WARNOUTCHANNEL, Desc = "Ein Ausgangskanal, welcher im Fall einer Warnung gesetzt werden soll", DefaultValue = "255", Kategorie = "Error", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry WarnOutChannel
		{
			get { return _p_WarnOutChannel; }
			set { _p_WarnOutChannel = value; }
		}
		/// <summary>
		/// Input channel that acknowledges warnings, per Desc. Default 255.
		/// </summary>
		private parameter_enrtry _p_WarnQuitChannel = new parameter_enrtry
		{ Name = "WarnQuitChannel", Adresse = ParamAdress.UMSR_ADRESS_ERROR_WARNQUITCHANNEL, Desc = "Ein Eingangskanal, welcher Warnungen quittiert", DefaultValue = "255", Kategorie = "Error", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry WarnQuitChannel
		{
			get { return _p_WarnQuitChannel; }
			set { _p_WarnQuitChannel = value; }
		}
		/// <summary>
		/// uint32_t gives 32 bits for component states. Default 0.
		/// </summary>
		private parameter_enrtry _p_wControl = new parameter_enrtry
		{ Name = "wControl", Adresse = ParamAdress.UMSR_ADRESS_SYSTEM_WCONTROL, Desc = "Zustände einzelner Komponenten", DefaultValue = "0", Kategorie = "System", Type = "uint32_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry wControl
		{
			get { return _p_wControl; }
			set { _p_wControl = value; }
		}
		/// <summary>
		/// Admin-only double with default 1.11.
		/// </summary>
		private parameter_enrtry _p_wdBandgapVCC = new parameter_enrtry
		{ Name = "wdBandgapVCC", Adresse = ParamAdress.UMSR_ADRESS_ADC_WDBANDGAPVCC, Desc = "Bandgap Spannung", DefaultValue = "1.11", Kategorie = "ADC", Type = "double", IsAdminParameter = true, IsReadOnly = false, IsPublicRead = false, Count = 1 };

		public parameter_enrtry wdBandgapVCC
		{
			get { return _p_wdBandgapVCC; }
			set { _p_wdBandgapVCC = value; }
		}
		/// <summary>
		/// Gain for ADC A as a double. The default 1 is a factor of one.
		/// </summary>
		private parameter_enrtry _p_wdGainADCA = new parameter_enrtry
		{ Name = "wdGainADCA", Adresse = ParamAdress.UMSR_ADRESS_ADC_WDGAINADCA, Desc = "Verstärkung ADCA", DefaultValue = "1", Kategorie = "ADC", Type = "double", IsAdminParameter = true, IsReadOnly = false, IsPublicRead = false, Count = 1 };

		public parameter_enrtry wdGainADCA
		{
			get { return _p_wdGainADCA; }
			set { _p_wdGainADCA = value; }
		}
		private parameter_enrtry _p_wdGainADCB = new parameter_enrtry
		{ Name = "wdGainADCB", Adresse = ParamAdress.UMSR_ADRESS_ADC_WDGAINADCB, Desc = "Verstärkung ADCB", DefaultValue = "1", Kategorie = "ADC", Type = "double", IsAdminParameter = true, IsReadOnly = false, IsPublicRead = false, Count = 1 };

		public parameter_enrtry wdGainADCB
		{
			get { return _p_wdGainADCB; }
			set { _p_wdGainADCB = value; }
		}
		/// <summary>
		/// int16_t is the only signed type in this catalogue, so the range is -32768..32767. Per
		/// Desc one stored unit is a thousandth of a sample value, so 1500 means an offset of 1.5.
		/// </summary>
		private parameter_enrtry _p_wdOffsetADCA = new parameter_enrtry
		{ Name = "wdOffsetADCA", Adresse = ParamAdress.UMSR_ADRESS_ADC_WDOFFSETADCA, Desc = "Offset in SampleValue x 1000  ADCA", DefaultValue = "0", Kategorie = "ADC", Type = "int16_t", IsAdminParameter = true, IsReadOnly = false, IsPublicRead = false, Count = 1 };

		public parameter_enrtry wdOffsetADCA
		{
			get { return _p_wdOffsetADCA; }
			set { _p_wdOffsetADCA = value; }
		}
		/// <summary>
		/// Same scaling and range as wdOffsetADCA, for ADC B.
		/// </summary>
		private parameter_enrtry _p_wdOffsetADCB = new parameter_enrtry
		{ Name = "wdOffsetADCB", Adresse = ParamAdress.UMSR_ADRESS_ADC_WDOFFSETADCB, Desc = "Offset in SampleValue x 1000  ADCB", DefaultValue = "0", Kategorie = "ADC", Type = "int16_t", IsAdminParameter = true, IsReadOnly = false, IsPublicRead = false, Count = 1 };

		public parameter_enrtry wdOffsetADCB
		{
			get { return _p_wdOffsetADCB; }
			set { _p_wdOffsetADCB = value; }
		}
		/// <summary>
		/// A uint8_t with all bits set by default (255). Unlike xSettingsP, it is admin-only.
		/// </summary>
		private parameter_enrtry _p_xSettingsA = new parameter_enrtry
		{ Name = "xSettingsA", Adresse = ParamAdress.UMSR_ADRESS_SYSTEM_XSETTINGSA, Desc = "Erweiterte Einstellungen Global", DefaultValue = "255", Kategorie = "System", Type = "uint8_t", IsAdminParameter = true, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry xSettingsA
		{
			get { return _p_xSettingsA; }
			set { _p_xSettingsA = value; }
		}
		/// <summary>
		/// A uint8_t with default 255, and not admin-only.
		/// </summary>
		private parameter_enrtry _p_xSettingsP = new parameter_enrtry
		{ Name = "xSettingsP", Adresse = ParamAdress.UMSR_ADRESS_SYSTEM_XSETTINGSP, Desc = "Erweiterte Einstellungen TCP Ports", DefaultValue = "255", Kategorie = "System", Type = "uint8_t", IsAdminParameter = false, IsReadOnly = false, IsPublicRead = true, Count = 1 };

		public parameter_enrtry xSettingsP
		{
			get { return _p_xSettingsP; }
			set { _p_xSettingsP = value; }
		}

		/// <summary>
		/// A public field, not a property, that starts empty. Only InitListe fills it. The order it
		/// receives there is the order every bulk method uses to walk the entries.
		/// </summary>
		public ObservableCollection<parameter_enrtry> parameterliste = new ObservableCollection<parameter_enrtry>();

		/// <summary>
		/// Copies pmSys into each entry and then appends it, so every entry carries the system
		/// reference before any bulk method can reach it. The method does not clear the list first.
		/// A second call therefore appends all 71 entries again, and every bulk method would then
		/// visit each entry twice.
		/// </summary>
		public void InitListe()
		{
            // Each line sets pmSys and then calls Add. A new parameter needs its field, its
            // property and a line here; without the line no bulk method ever sees it.
            ADCVRef.pmSys = pmSys; parameterliste.Add(ADCVRef);
			AdminCode.pmSys = pmSys; parameterliste.Add(AdminCode);
			AVCC_DIV10.pmSys = pmSys; parameterliste.Add(AVCC_DIV10);
			BackUpExist.pmSys = pmSys; parameterliste.Add(BackUpExist);
			BoardID.pmSys = pmSys; parameterliste.Add(BoardID);
			BoardName.pmSys = pmSys; parameterliste.Add(BoardName);
			CLKSELTC.pmSys = pmSys; parameterliste.Add(CLKSELTC);
			CLKSELTD.pmSys = pmSys; parameterliste.Add(CLKSELTD);
			current_monitoring.pmSys = pmSys; parameterliste.Add(current_monitoring);
			current_monitoring_time.pmSys = pmSys; parameterliste.Add(current_monitoring_time);
			current_monitoring_warn.pmSys = pmSys; parameterliste.Add(current_monitoring_warn);
			current_monitoring_warn_time.pmSys = pmSys; parameterliste.Add(current_monitoring_warn_time);
			ErrorOutChannel.pmSys = pmSys; parameterliste.Add(ErrorOutChannel);
			ErrorQuitChannel.pmSys = pmSys; parameterliste.Add(ErrorQuitChannel);
			ErrorRetState.pmSys = pmSys; parameterliste.Add(ErrorRetState);
			ExternErrorChannel.pmSys = pmSys; parameterliste.Add(ExternErrorChannel);
			ExternErrorState.pmSys = pmSys; parameterliste.Add(ExternErrorState);
			ExternWarnChannel.pmSys = pmSys; parameterliste.Add(ExternWarnChannel);
			ExternWarnState.pmSys = pmSys; parameterliste.Add(ExternWarnState);
			FirmaWeb.pmSys = pmSys; parameterliste.Add(FirmaWeb);
			fuse_current.pmSys = pmSys; parameterliste.Add(fuse_current);
			fuse_time.pmSys = pmSys; parameterliste.Add(fuse_time);
			GtwAdresse.pmSys = pmSys; parameterliste.Add(GtwAdresse);
			InstallTime.pmSys = pmSys; parameterliste.Add(InstallTime);
			InterfacesEnable.pmSys = pmSys; parameterliste.Add(InterfacesEnable);
			IPAdresse.pmSys = pmSys; parameterliste.Add(IPAdresse);
			Kennung.pmSys = pmSys; parameterliste.Add(Kennung);
			LastSwitchOffTime.pmSys = pmSys; parameterliste.Add(LastSwitchOffTime);
			LogFileNr.pmSys = pmSys; parameterliste.Add(LogFileNr);
			LogParam.pmSys = pmSys; parameterliste.Add(LogParam);
			LogStates.pmSys = pmSys; parameterliste.Add(LogStates);
			LogTime.pmSys = pmSys; parameterliste.Add(LogTime);
			MacAdresse.pmSys = pmSys; parameterliste.Add(MacAdresse);
			MailPWD.pmSys = pmSys; parameterliste.Add(MailPWD);
			MailServerPort.pmSys = pmSys; parameterliste.Add(MailServerPort);
			MemoryUse.pmSys = pmSys; parameterliste.Add(MemoryUse);
			OversamplingADCA.pmSys = pmSys; parameterliste.Add(OversamplingADCA);
			OversamplingADCB.pmSys = pmSys; parameterliste.Add(OversamplingADCB);
			Parameter.pmSys = pmSys; parameterliste.Add(Parameter);
			PowerOffChannel.pmSys = pmSys; parameterliste.Add(PowerOffChannel);
			PowerOffStates.pmSys = pmSys; parameterliste.Add(PowerOffStates);
			PowerOnChannel.pmSys = pmSys; parameterliste.Add(PowerOnChannel);
			PowerOnStates.pmSys = pmSys; parameterliste.Add(PowerOnStates);
			PowerStateChannel.pmSys = pmSys; parameterliste.Add(PowerStateChannel);
			PrescalerADCA.pmSys = pmSys; parameterliste.Add(PrescalerADCA);
			PrescalerADCB.pmSys = pmSys; parameterliste.Add(PrescalerADCB);
			ReadyOutChannel.pmSys = pmSys; parameterliste.Add(ReadyOutChannel);
			RetryTimeCountRegister.pmSys = pmSys; parameterliste.Add(RetryTimeCountRegister);
			RunMode.pmSys = pmSys; parameterliste.Add(RunMode);
			SendAddress.pmSys = pmSys; parameterliste.Add(SendAddress);
			Seriennummer.pmSys = pmSys; parameterliste.Add(Seriennummer);
			ServerIP.pmSys = pmSys; parameterliste.Add(ServerIP);
			SPIA_Ctrl.pmSys = pmSys; parameterliste.Add(SPIA_Ctrl);
			SubNetMask.pmSys = pmSys; parameterliste.Add(SubNetMask);
			SystemCode.pmSys = pmSys; parameterliste.Add(SystemCode);
			Temperatur_Cal_m.pmSys = pmSys; parameterliste.Add(Temperatur_Cal_m);
			Temperatur_Cal_n.pmSys = pmSys; parameterliste.Add(Temperatur_Cal_n);
			TemperaturWarn.pmSys = pmSys; parameterliste.Add(TemperaturWarn);
			TOPVALT_C.pmSys = pmSys; parameterliste.Add(TOPVALT_C);
			TOPVALT_D.pmSys = pmSys; parameterliste.Add(TOPVALT_D);
			UseWDT.pmSys = pmSys; parameterliste.Add(UseWDT);
			WarnOutChannel.pmSys = pmSys; parameterliste.Add(WarnOutChannel);
			WarnQuitChannel.pmSys = pmSys; parameterliste.Add(WarnQuitChannel);
			wControl.pmSys = pmSys; parameterliste.Add(wControl);
			wdBandgapVCC.pmSys = pmSys; parameterliste.Add(wdBandgapVCC);
			wdGainADCA.pmSys = pmSys; parameterliste.Add(wdGainADCA);
			wdGainADCB.pmSys = pmSys; parameterliste.Add(wdGainADCB);
			wdOffsetADCA.pmSys = pmSys; parameterliste.Add(wdOffsetADCA);
			wdOffsetADCB.pmSys = pmSys; parameterliste.Add(wdOffsetADCB);
			xSettingsA.pmSys = pmSys; parameterliste.Add(xSettingsA);
			xSettingsP.pmSys = pmSys; parameterliste.Add(xSettingsP);
        }

        /// <summary>
        /// The reading counterpart of WriteAllParamToByteArray: every entry is handed the same
        /// buffer in list order, with no filtering. This method itself sends no command and raises
        /// no notification.
        /// </summary>
        public void UpdateAllParamFromByteArray(byte[] ba)
        {
          
            foreach (parameter_enrtry item in parameterliste)
            {
                item.ReadFromByteArray(ba);
            }
        }

        /// <summary>
        /// The order matters. pmSys must be set before InitListe, because InitListe copies the
        /// current pmSys into every entry; with the two lines swapped, every entry would receive
        /// null. A null sys is not rejected here either: it is copied into all entries, and
        /// WriteAllParam would then fail on pmSys.command.
        /// </summary>
        public pmParameter(pm.pmSystem sys)
        {
            pmSys = sys;
            InitListe();
        }
    }
}
