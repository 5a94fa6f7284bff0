/*
 * Defines three enums of fixed numeric codes: BLOCK_FUNCTION for the kind of function a block slot
 * holds, UMSRCOMMANDS for the command numbers, and ParamAdress for the address of each stored
 * parameter. The file has no logic. Every member carries an explicit value, so the numbers, not
 * the declaration order, are what count. Changing a value changes what other code gets when it
 * casts the member to an integer. The three sets are independent: BLOCK_FUNCTION_SPI is 14 and so
 * is UMSRCOMMAND_STATE_SET, but nothing links the two.
 */
using System.Text;

namespace umsr_port
{
    /// <summary>
    /// Members are declared out of numeric order, so read the values. 1 to 15 cover inputs and
    /// outputs such as analog, PWM, counter, encoder, S0, SPI and stepper. 100 to 120 cover
    /// internal functions such as PID control, markers, alarm, state machine and scope. 200 and 201
    /// are the supply and system functions, and 252 to 255 are selectors rather than functions.
    /// Enum.GetValues and ToString go by value, so the order here has no effect. A new member needs
    /// an unused number, because two names on one value make ToString ambiguous.
    /// </summary>
    public enum BLOCK_FUNCTION
    {
        BLOCK_FUNCTION_ANALOG_IN		 = 1,	//!< Analog Eingang
        BLOCK_FUNCTION_ANALOG_OUT        = 2,	//!< Analog Ausgang
        BLOCK_FUNCTION_FREQUENZ_OUT		 = 13,	//!< Frequenzausgang
        BLOCK_FUNCTION_PWM_IN			 = 3,	//!< PWM Einganng
        BLOCK_FUNCTION_PWM_OUT			 = 4,	//!< PWM Ausgang
        BLOCK_FUNCTION_COUNTER_IN		 = 5,	//!< Counter IN
        BLOCK_FUNCTION_DIGITAL_IN		 = 7,	//!< Digitaler Eingang
        BLOCK_FUNCTION_DIGITAL_OUT		 = 8,	//!< Digitaler Ausgang
        BLOCK_FUNCTION_S0_IN			 = 9,	//!< S0 Eingang
        BLOCK_FUNCTION_S0_RESET_IN		 = 10,	//!< S0 Resetttungseingang
        BLOCK_FUNCTION_ENERGY_RESET_IN	 = 11,	//!< Energycounter (kWh) Resetttungseingang
        BLOCK_FUNCTION_ATM90_IN			 = 12,	//!< ATM90 IN
        BLOCK_FUNCTION_PID_REGLER		 = 100,	//!< PID-Regler
        BLOCK_FUNCTION_DIGITALE_GRUNDFUNKTION = 102,	//!< Digitale Grundfunktionen
        BLOCK_FUNCTION_DIGITALE_SONDERFUNKTIONEN = 103,	//!< Digitale Sonderfunktionen
        BLOCK_FUNCTION_NUMERISCHE_FUNKTION = 104,	//!< Numerische Funktionen
        BLOCK_FUNCTION_BOOL_MERKER		 = 105,	//!< Booleansche Merker
        BLOCK_FUNCTION_NUM_MERKER		 = 106,	//!< Numerische Merker
        /// <summary>
        /// Zero is also default(BLOCK_FUNCTION), so a field or array element that is never assigned
        /// reads as an unwired slot.
        /// </summary>
        BLOCK_FUNCTION_KEINE_FUNKTION	 = 0,	//!< Kennung für Funktionslot unverdrahtet!
        BLOCK_FUNCTION_SPANNUNGSVERSORGUNG = 200,	//!< Spannungsversorgung
        BLOCK_FUNCTION_SYSTEMFUNKTION	 = 201,	//!< Systemfunktion
        BLOCK_FUNCTION_ALARM			 = 107,	//!< Alarmeinheit
        BLOCK_FUNCTION_SPI				 = 14,	//!< Datenein- bzw-ausgang via SPI
        BLOCK_FUNCTION_NUMERISCHE_SONDERFUNKTIONEN = 112,	//!< Numerische Sonderfunktionen
        BLOCK_FUNCTION_REMOTE			 = 113,	//!< Funktionen für externe Aufrufe
        BLOCK_FUNCTION_STATE			 = 114,	//!< Statemachine
        BLOCK_FUNCTION_PLUSMETER_SYSTEM  = 115,	//!< Funktionsblock Plusmetersystem
        BLOCK_FUNCTION_RFID             = 116,	//!< RFID-Leser
        BLOCK_FUNCTION_SCOPE			 = 117,	//!< Funktionsblock Scope
        BLOCK_FUNCTION_EXSPI			 = 118,	//!< Datenein- bzw-ausgang via externer SPI
        BLOCK_FUNCTION_THERMOCOUPLE    = 119,	//!< Temperatur auf Basis Thermocouple
        BLOCK_FUNCTION_BLOCKOPTION     = 120,	//!< Funktionsblock Optionen setzen
        BLOCK_FUNCTION_ENCODER			 = 6,	//!< endlos drehender Encoder über 2 digitale Eingänge
        BLOCK_FUNCTION_STEPPER			 = 15,	//!< Drehgeber Ausgang (NApout PWM)
        /// <summary>
        /// The top four values do not name a single function: 255 marks an unused placeholder,
        /// while 254, 253 and 252 select all blocks, all IO blocks and all internal blocks.
        /// </summary>
        BLOCK_UNUSED				     = 255,	//!< Platzhalter
        BLOCK_ALL						 = 254,	//!< alle Blöcke
        BLOCK_ALL_IO					 = 253,	//!< alle IO-Blöcke
        BLOCK_ALL_INTERN				 = 252,	//!< alle internen Blöcke

    };

    /// <summary>
    /// Command numbers fall into three bands. 1 to 40 run without gaps, with UMSRCOMMAND_N as 0, so
    /// the next free number in that band is 41. 101 to 110 follow UMSRCOMMAND_SYSTEM at 100, and
    /// 201 to 208 follow UMSRCOMMAND_ADMIN at 200. A new command must take a number no other member
    /// uses.
    /// </summary>
    public enum UMSRCOMMANDS
    {
        UMSRCOMMAND_N                                     =   0,
        /// <summary>
        /// 100 and 200 are ordinary members that sit just below their bands. A test such as value
        /// &gt; UMSRCOMMAND_SYSTEM &amp;&amp; value &lt; UMSRCOMMAND_ADMIN picks out exactly 101 to
        /// 110.
        /// </summary>
        UMSRCOMMAND_SYSTEM                                = 100,
        UMSRCOMMAND_ADMIN                                 = 200,
        UMSRCOMMAND_SYSTEM_GET_SHORT_INFO                 =   1,
        UMSRCOMMAND_POWER_LAST_ON                         =   2,
        UMSRCOMMAND_POWER_LAST_OFF                        =   3,
        UMSRCOMMAND_SYSTEM_GET_ACCESS_LEVEL               =   4,
        UMSRCOMMAND_POWER_IS_LAST_ON                      =   5,
        UMSRCOMMAND_FILE_GET_DIR_LIST                     =   6,       //!< ListLogDir
        UMSRCOMMAND_FILE_GET_FILE_LIST                    =   7,       //!< ListLogDateien
        UMSRCOMMAND_FILE_DELETE_FILE                      =   8,       //!< DeleteLogFile
        UMSRCOMMAND_ERROR_GET_SYSTEM_ERROR_CODE           =   9,
        UMSRCOMMAND_ERROR_CLEAR_SYSTEM_ERROR_BIT          =  10,
        UMSRCOMMAND_SYSTEM_RESET                          =  11,
        UMSRCOMMAND_ERROR_GET_USER_ERROR_CODE             =  12,
        UMSRCOMMAND_ERROR_CLEAR_USER_ERROR_BIT            =  13,
        UMSRCOMMAND_STATE_SET                             =  14,
        UMSRCOMMAND_STATE_GET                             =  15,
        UMSRCOMMAND_STATE_UP                              =  16,
        UMSRCOMMAND_STATE_DOWN                            =  17,
        UMSRCOMMAND_SYSTEM_GET_TIME_CODE                  =  18,
        UMSRCOMMAND_STATE_GET_VALUES                      =  19,
        UMSRCOMMAND_LOG_GET_LOG_STRING                    =  20,
        UMSRCOMMAND_SYSTEM_GETALLSYSTEMINFOS              =  21,
        UMSRCOMMAND_SYSTEM_SET_TIME_CODE                  =  22,
        UMSRCOMMAND_SYSTEM_GET_SOFTWARE_VERSION           =  23,
        UMSRCOMMAND_SYSTEM_READ_CONFIG                    =  24,
        UMSRCOMMAND_SYSTEM_UPDATE_CONFIG                  =  25,
        UMSRCOMMAND_BLOCK_GET_VALUES_BIN                  =  26,
        UMSRCOMMAND_BLOCK_RESET                           =  27,
        UMSRCOMMAND_BLOCK_SET                             =  28,
        UMSRCOMMAND_BLOCK_CLR                             =  29,
        UMSRCOMMAND_BLOCK_GET_VALUES_FROM_EXT_SPI_BUS     =  30,
        UMSRCOMMAND_BLOCK_SET_VALUES_TO_EXT_SPI_BUS       =  31,
        UMSRCOMMAND_BLOCK_GET_SINGLE_VALUE_FROM_EXT_SPI_BUS = 32,
        UMSRCOMMAND_BLOCK_SET_VALUE                       =  33,
        UMSRCOMMAND_BLOCK_SET_COUNTER                     =  34,
        UMSRCOMMAND_RTC_SETDATETIME                       =  35,
        UMSRCOMMAND_BLOCK_IS_SET                          =  36,
        UMSRCOMMAND_FILE_GET_FILE_SIZE                    =  37,
        UMSRCOMMAND_SYSTEM_GET_STATE_INFO                 =  38, //!< GetFullSystemInfoState
        UMSRCOMMAND_SCOPE_GET_LAST_SCOPE_BLOCK            =  39,
        UMSRCOMMAND_BLOCK_GET_NUMERIC_VALUE               =  40,
        UMSRCOMMAND_POWER_SET_FUSE                        = 101,   //!< SPI
        UMSRCOMMAND_POWER_SET_CURRENT_MONITOR             = 102,
        UMSRCOMMAND_POWER_UPDATE_FUSE_                    = 103,
        UMSRCOMMAND_POWER_TEMPERATUR_CALIBRATION          = 104,       //!< tmpSpi
        UMSRCOMMAND_STATE_RESET_VALUES                    = 105,
        UMSRCOMMAND_FILE_DELETE_DIR                       = 106,
        UMSRCOMMAND_SYSTEM_SET_WDT                        = 107,
        UMSRCOMMAND_SYSTEM_ERROR_MAIL_TEST                = 108,
        UMSRCOMMAND_FILE_WRITE_TEXT_TO_FILE               = 109,
        UMSRCOMMAND_FILE_READ_TEXT_FROM_FILE              = 110,
        UMSRCOMMAND_PARAMETER_SET_DEFAULTS                = 201,
        UMSRCOMMAND_SYSTEM_PROGRAMMODEENABLE              = 202,
        UMSRCOMMAND_SYSTEM_GET_FREE_MEM                   = 203,
        UMSRCOMMAND_FILE_PUT                              = 204,
        UMSRCOMMAND_FILE_CREATE_DIR                       = 205,
        UMSRCOMMAND_SYSTEM_WRITE_CONFIG                   = 206,
        UMSRCOMMAND_ADC_RELOAD_CALIBRATION_VALUES         = 207,
        UMSRCOMMAND_ADC_AUTO_CALIBRATION                  = 208,
    }

    /// <summary>
    /// Each member is the start address of one stored parameter, and its trailing comment names the
    /// Par.Stamm field stored there. Addresses rise from 0 to 262, so the distance from a member to
    /// the next one gives the extent of that field.
    /// </summary>
    public enum ParamAdress
    {
    	/// <summary>
    	/// From 0 to the next address, 4, leaves four units for the ADC reference value.
    	/// </summary>
    	UMSR_ADRESS_ADC_ADCVREF                         =   0,  // Par.Stamm.AdcVRef
		UMSR_ADRESS_SYSTEM_ADMINCODE                    =   4,  // Par.Stamm.AdmPassword
		UMSR_ADRESS_ADC_AVCC_DIV10                      =   6,  // Par.Stamm.AdcVccDiv10
		UMSR_ADRESS_SYSTEM_BACKUPEXIST                  =  10,  // Par.Stamm.BackupTrigger
		UMSR_ADRESS_SYSTEM_BOARDID                      =  11,  // Par.Stamm.Boardid
		/// <summary>
		/// The board name runs from 13 to the next address, 43, which is thirty units.
		/// </summary>
		UMSR_ADRESS_SYSTEM_BOARDNAME                    =  13,  // Par.Stamm.Boardname
		UMSR_ADRESS_PWMOUT_CLKSELTC                     =  43, // Par.Stamm.ClkSelTC
		UMSR_ADRESS_PWMOUT_CLKSELTD                     =  44, // Par.Stamm.ClkSelTD
		UMSR_ADRESS_POWER_CURRENT_MONITORING            =  45, // Par.Stamm.CurrentCheck
		UMSR_ADRESS_POWER_CURRENT_MONITORING_TIME       =  46, // Par.Stamm.CurrentCheckToff
		UMSR_ADRESS_POWER_CURRENT_MONITORING_WARN       =  48,  // Par.Stamm.CurrentWarnEnable
		UMSR_ADRESS_POWER_CURRENT_MONITORING_WARN_TIME  =  49,  // Par.Stamm.CurrentWarnTime
		UMSR_ADRESS_ERROR_ERROROUTCHANNEL               =  51, // Par.Stamm.ErrorOutChannel
		UMSR_ADRESS_ERROR_ERRORQUITCHANNEL              =  52, // Par.Stamm.ErrorQuitChannel
		UMSR_ADRESS_ERROR_ERRORRETSTATE                 =  53,  // Par.Stamm.ErrorRetState
		UMSR_ADRESS_ERROR_EXTERNERRORCHANNEL		    =  54,  // Par.Stamm.ExternErrorChannel
		UMSR_ADRESS_ERROR_EXTERNERRORSTATE           	=  55,  // Par.Stamm.ExternErrorState
		UMSR_ADRESS_ERROR_EXTERNWARNCHANNEL          	=  57,  // Par.Stamm.ExternWarnChannel
		UMSR_ADRESS_ERROR_EXTERNWARNSTATE			    =  58,  // Par.Stamm.ExternWarnState
		UMSR_ADRESS_SYSTEM_FIRMAWEB                  	=  60,  // Par.Stamm.FirmWeb
		UMSR_ADRESS_POWER_FUSE_CURRENT              	=  80, // Par.Stamm.FuseMax
		UMSR_ADRESS_POWER_FUSE_TIME       				=  81, // Par.Stamm.FuseMaxToff
		UMSR_ADRESS_NET_GTWADRESSE                      =  82, // Par.Stamm.GtwAdresse
		UMSR_ADRESS_SYSTEM_INSTALLTIME                  =  86, // Par.Stamm.InstallTime
		UMSR_ADRESS_PORT_INTERFACESENABLE               =  90, // Par.Stamm.InterfacesEnable    UMSRInterfaceFlags_t
		/// <summary>
		/// 92 to 96 is four units, the size of an IPv4 address in bytes. The gateway at 82 to 86,
		/// the server IP at 214 to 218 and the subnet mask at 219 to 223 have the same width.
		/// </summary>
		UMSR_ADRESS_NET_IPADRESSE                       =  92, // Par.Stamm.IpAdresse
		UMSR_ADRESS_MAIL_KENNUNG                        =  96, // Par.Stamm.MailConfigKennung
		UMSR_ADRESS_SYSTEM_LASTSWITCHOFFTIME            = 126, // Par.Stamm.LastSwitchOffTime
		UMSR_ADRESS_LOG_LOGFILENR                       = 130, // Par.Stamm.LogFileNr  
		UMSR_ADRESS_LOG_LOGPARAM                        = 132, // Par.Stamm.LogParam
		UMSR_ADRESS_LOG_LOGSTATES                       = 133, // Par.Stamm.LogStates
		UMSR_ADRESS_LOG_LOGTIME                         = 135, // Par.Stamm.LogTime
		/// <summary>
		/// 136 to 142 is six units, the size of a MAC address in bytes, which fits addresses that
		/// count bytes.
		/// </summary>
		UMSR_ADRESS_NET_MACADRESSE                      = 136, // Par.Stamm.MacAdresse
		/// <summary>
		/// The mail password spans 142 to 157, fifteen units.
		/// </summary>
		UMSR_ADRESS_MAIL_MAILPWD                        = 142, // Par.Stamm.MailPassword
		UMSR_ADRESS_MAIL_MAILSERVERPORT                 = 157, // Par.Stamm.MailServerport
		UMSR_ADRESS_SYSTEM_MEMORYUSE                    = 159, // Par.Stamm.MemoryUse   mamufactur -> BLOCK_FUNCTION_SYSTEMFUNKTION 
		UMSR_ADRESS_ADC_OVERSAMPLINGADCA                = 161, // Par.Stamm.OverSamplingADCA
		UMSR_ADRESS_ADC_OVERSAMPLINGADCB                = 163, // Par.Stamm.OverSamplingADCB
		UMSR_ADRESS_ERROR_PARAMETER                     = 165, // Par.Stamm.Parameter
		UMSR_ADRESS_POWER_POWEROFFCHANNEL               = 166, // Par.Stamm.PowerOffChannel
		UMSR_ADRESS_POWER_POWEROFFSTATES                = 167, // Par.Stamm.PowerOffStates
		UMSR_ADRESS_POWER_POWERONCHANNEL                = 169, // Par.Stamm.PowerOnChannel
		UMSR_ADRESS_POWER_POWERONSTATES                 = 170, // Par.Stamm.PowerOnStates
		UMSR_ADRESS_POWER_POWERSTATECHANNEL             = 172, // Par.Stamm.PowerStateChannel
		UMSR_ADRESS_ADC_PRESCALERADCA                   = 173, // Par.Stamm.PrescalerADCA
		UMSR_ADRESS_ADC_PRESCALERADCB                   = 174, // Par.Stamm.PrescalerADCB
		UMSR_ADRESS_ERROR_READYOUTCHANNEL               = 175, // Par.Stamm.ReadyOutChannel
		UMSR_ADRESS_NET_RETRYTIMECOUNTREGISTER          = 176, // Par.Stamm.RetryTimeCountRegister
		UMSR_ADRESS_SYSTEM_RUNMODE                      = 179, // Par.Stamm.RunMode
		/// <summary>
		/// This member has no field comment. Its extent is 180 to 210, thirty units.
		/// </summary>
		UMSR_ADRESS_MAIL_SENDADDRESS                    = 180,
		UMSR_ADRESS_SYSTEM_SERIENNUMMER                 = 210, // Par.Stamm.Serialnummer
		UMSR_ADRESS_MAIL_SERVERIP                       = 214, // Par.Stamm.ServerIp
		UMSR_ADRESS_PORT_SPIA_CTRL                      = 218, // Par.Stamm.SpiaCtrl
		UMSR_ADRESS_NET_SUBNETMASK                      = 219, // Par.Stamm.Subnetmask
		UMSR_ADRESS_SYSTEM_SYSTEMCODE                   = 223, // Par.Stamm.SystemCode
		/// <summary>
		/// Each calibration factor, m at 225 and n at 229, spans four units.
		/// </summary>
		UMSR_ADRESS_POWER_TEMPERATUR_CAL_M              = 225, // Par.Stamm.TemperaturCalib.sens_m
		UMSR_ADRESS_POWER_TEMPERATUR_CAL_N              = 229, // Par.Stamm.TemperaturCalib.sens_n
		UMSR_ADRESS_POWER_TEMPERATURWARN                = 233, // Par.Stamm.TemperaturWarn
		UMSR_ADRESS_PWMOUT_TOPVALT_C                    = 234, // Par.Stamm.TopValTC
		UMSR_ADRESS_PWMOUT_TOPVALT_D                    = 236, // Par.Stamm.TopValTD
		UMSR_ADRESS_SYSTEM_USEWDT                       = 238, // Par.Stamm.UseWdt
		UMSR_ADRESS_ERROR_WARNOUTCHANNEL                = 239, // Par.Stamm.WarnOutChannel
		UMSR_ADRESS_ERROR_WARNQUITCHANNEL               = 240, // Par.Stamm.WarnQuitChannel
		UMSR_ADRESS_SYSTEM_WCONTROL                     = 241, // Par.Stamm.WControl
		UMSR_ADRESS_ADC_WDBANDGAPVCC                    = 245, // Par.Stamm.WdBandGapVcc
		UMSR_ADRESS_ADC_WDGAINADCA                      = 249, // Par.Stamm.WdGainADCA
		UMSR_ADRESS_ADC_WDGAINADCB                      = 253, // Par.Stamm.WdGainADCB
		UMSR_ADRESS_ADC_WDOFFSETADCA                    = 257, // Par.Stamm.WdOffsetADCA
		UMSR_ADRESS_ADC_WDOFFSETADCB                    = 259, // Par.Stamm.WdOffsetADCB
		UMSR_ADRESS_SYSTEM_XSETTINGSA                   = 261, // Par.Stamm.XSettingsA
		/// <summary>
		/// As the last member, 262 has no following address, so this list does not fix its extent.
		/// </summary>
		UMSR_ADRESS_SYSTEM_XSETTINGSP                   = 262, // Par.Stamm.XSettingsP
    };

}
