namespace umsr_port.system
{
    /// <summary>
    /// Every input function is 128 or higher, so bit 7 is set on all of them. Outputs, internal and
    /// bus functions all stay below 128.
    /// </summary>
    public enum PORTFUNCTION
    {
        PORTFUNC_ND              = 0,
        PORTFUNC_SYSTEM          = 1,
        PORTFUNC_DIGITAL_OUT     = 10,
        PORTFUNC_ANALOG_OUT      = 11,
        PORTFUNC_PWM_OUT         = 12,
        PORTFUNC_IMPULSE_OUT     = 13,
        PORTFUNC_ANALOG_IN       = 20,
        PORTFUNC_MARKER          = 30,
        PORTFUNC_FUNCTION_BLOCK  = 31,
        PORTFUNC_NUMVAL          = 32,
        PORTFUNC_IOPORT          = 33,
        PORTFUNC_REG             = 34,
        PORTFUNC_REG_1P          = 35,
        PORTFUNC_REG_2P          = 36,
        PORTFUNC_REG_3P          = 37,
        PORTFUNC_REG_PID         = 38,
        /// <summary>
        /// Each RESERVE value (39 to 43) pairs with one of the codes 31, 33, 30, 34 and 32.
        /// </summary>
        PORTFUNC_FUNCTION_BLOCK_RESERVE = 39,
        PORTFUNC_IOPORT_RESERVE  = 40,
        PORTFUNC_MARKER_RESERVE  = 41,
        PORTFUNC_REG_RESERVE     = 42,
        PORTFUNC_NUMVAL_RESERVE  = 43,
        PORTFUNC_SPI             = 50,
        PORTFUNC_I2C             = 51,
        PORTFUNC_USART			 = 52,
		PORTFUNC_ATM90			 = 53,
        PORTFUNC_DIGITAL_IN      = 128,
        PORTFUNC_COUNTER_IN      = 129,
        PORTFUNC_FREQUENC_IN     = 130,
        PORTFUNC_PULSLENGTH_IN   = 131,
        PORTFUNC_S0_IN           = 132,
        PORTFUNC_S0_RESET_IN     = 133,
        PORTFUNC_Q_RESET_IN      = 134,
        PORTFUNC_USERDEF         = 200,
        PORTFUNC_VCC             = 201
    };

    public enum PORTMODUL
    {
        MODUL_ND                        =  0,
        MODUL_DIGITAL_OK_OUT            = 10,   //!< digital out 0V/24v
        MODUL_DIGITAL_OK_OUT_GND        = 11,   //!< digital out 0v/GND ggf GND schalten
        MODUL_DIGITAL_OK_OUT_24V        = 12,   //!< digital out GND/24v
		MODUL_DIGITAL_ITS4142_OUT       = 13,   //!< digitaler oc 0/12v
		MODUL_DIGITAL_BTS6143_OUT       = 14,   //!< digitaler oc 0/24
        MODUL_AANALOG_300MA24V_OUT      = 15,	//!< analog out 0/24v 300 mA
		MODUL_AANALOG_300MA10V_OUT      = 16,	//!< analog out 0/10v 300 mA
		MODUL_AANALOG_1MA10V_OUT        = 17,   //!< analog out 0/10v 1 mA
		MODUL_AANALOG_1MA24V_OUT        = 18,	//!< analog out 0/24v 1 mA
        MODUL_DIGITAL_OK_IN             = 20,	//!< digital in 0/24v
        MODUL_DIGITAL_OK_IN_GROUND      = 21,   //!< digital in 0/Gnd optbldg, bltinput
        MODUL_ANALOG_24V_IN             = 22,	//!< analog in 0/24v
        MODUL_ANALOG_10V_IN             = 23,	//!< analog in 0/10v
		MODUL_ANALOG_5V_IN              = 24,	//!< analog in 0/5v
        MODUL_ANALOG_1V_IN              = 25,	//!< analog in 0/1v
        MODUL_ANALOG_100mV_IN			= 26,	//!< analog in 0/100mv
        MODUL_ANALOG_100Ohm_IN			= 27,	//!< analog in Pt100
        MODUL_ANALOG_500Ohm_IN			= 28,	//!< analog in Pt500
        MODUL_ANALOG_1kOhm_IN			= 29,	//!< analog in Pt1000
        MODUL_ANALOG_20MAHS_IN			= 30,	//!< analog in/out 0/20-24ma high side
        MODUL_ANALOG_20MALS_IN			= 31,	//!< analog in/out 0/20-24ma low side
        MODUL_ATM_3X3P_V21_R94			= 40,	//!< analog in current Atmel adc
		MMODUL_ATM_3P_V12_R20			= 41,	//!< analog in current Atmel adc
		MODUL_DIGITAL_5V_OUT			= 42,	//!< digitaler out 5V HS
		MODUL_DIGITAL_3V_OUT			= 43,	//!< digitaler out 3V HS
		MODUL_USER_DEF                  = 200,	//!< if != 0  user defined string setzen
		MODUL_VCC_GND_24V               = 201,
        MODUL_VCC_GND_12V               = 202,
        MODUL_VCC_GND_5V                = 203,
        MODUL_VCC_GND_GND               = 204,
        MODUL_VCC_24V_24V               = 205,
        MODUL_ANALOG_120V_IN            = 206,	//!< ^<=> BLOCK_FUNC_ANALOG_70V_IN
        PORTMODUL_INVALID               = 255,	//!< kein gültiges Modul (z.B. aus einer Portliste eingelesene Ports)
    };
    
    /// <summary>
    /// ID ranges are inclusive. Ports cover 0 to 63 (64 IDs), function blocks, markers and numeric
    /// values cover 40 IDs each, and registers cover 184 to 203 (20 IDs). The IDs 204 to 239 are
    /// not assigned.
    /// </summary>
    public enum PortTypIdPos
    {
        FIRST_PORT_ID     = 0,
        LAST_PORT_ID      = 63,
        FIRST_FB_ID       = 64,
        LAST_FB_ID        = 103,
        FIRST_MARKER_ID   = 104,
        LAST_MARKER_ID    = 143,
        FIRST_NUMVAL_ID   = 144,
        LAST_NUMVAL_ID    = 183,
        FIRST_REG_ID      = 184,
        /// <summary>
        /// The name is spelled LAST_RG_ID, not LAST_REG_ID. Refer to it exactly like this.
        /// </summary>
        LAST_RG_ID        = 203,
        /// <summary>
        /// The system ID range 240 to 246 matches SYSTEM_PORT_CODES value for value.
        /// </summary>
        FIRST_SYSTEM_ID   = 240,
        LAST_SYSTEM_ID    = 246
    };

    public enum FBOperator
    {
        keine       = 0,
        Addieren    = 1,
        Subtrahieren= 2,
        Dividieren  = 3,
        Multipizieren = 4,
        Aufsummieren  = 5,
        /// <summary>
        /// The delta is taken against the first value in the cycle.
        /// </summary>
        Delta         = 6,     //Differenz zwischen dem 1.Wert im Zyclus
        Zeitableitung = 7,
        Zeitintegral  = 8,
        MINIMUM   = 9,
        MAXIMUM   = 10,
        ABSOLUT     = 11
    };

    /// <summary>
    /// Zero leaves the output unchanged, so a default value never alters a digital output.
    /// </summary>
    public enum DOUTOPTIONS
    {
        unverändert = 0,
        setzen      = 1,
        löschen     = 2,
        negieren    = 3
    };

    public enum ErrorTyp
    {
        Warnung = 0,
        Fehler = 1
    };



    /// <summary>
    /// These codes lie inside the PortTypIdPos system range of 240 to 246. Keep both in step.
    /// </summary>
    public enum SYSTEM_PORT_CODES
    {
        SYSTEM_CODE_USERERRORCODE	= 240,
        SYSTEM_CODE_SYSTEMERRORCODE	= 241,
        SYSTEM_CODE_CPU_USE			= 242,
        SYSTEM_CODE_LASTCURRENT		= 243,
        SYSTEM_CODE_LASTSTATE		= 244,
        SYSTEM_CODE_BOARDTEMP		= 245,
        SYSTEM_CODE_STATE			= 246
    };

	/// <summary>
	/// Every member is a single bit, so a code can carry several errors at once. The enum has no
	/// Flags attribute, so test each error with a bitwise AND rather than with ToString or
	/// equality.
	/// </summary>
	public enum SYSERRORS					//!< fehler error for system out 61 = 2^n
	{
		FS_MOUNT_ERROR			= (1 <<	0),		//!< 0x00000001
		FS_OPEN_ERROR			= (1 <<	1),		//!< 0x00000002
		FS_SEEK_ERROR			= (1 <<	2),		//!< 0x00000004
		FS_READ_ERROR			= (1 <<	3),		//!< 0x00000008
		FS_WRITE_ERROR			= (1 <<	4),		//!< 0x00000010
		FS_CLOSE_ERROR			= (1 <<	5),		//!< 0x00000020
		OUT_OFF_MEMORY			= (1 <<	6),		//!< 0x00000040
		POWER_OVERTEMPERATUR	= (1 <<	7),		//!< 0x00000080
		POWER_OVERCURRENT		= (1 <<	8),		//!< 0x00000100
		POWER_OVERCURRENT_WARN	= (1 <<	9),		//!< 0x00000200
		ERROR_READCONFIG		= (1 <<	10),	//!< 0x00000400
		/// <summary>
		/// Bits 11 and 12 are summary flags for "is error" and "is warning", and they can be set
		/// together with the specific cause bits.
		/// </summary>
		ERROR_ISERROR			= (1 <<	11),	//!< 0x00000800
		ERROR_ISWARN			= (1 <<	12),	//!< 0x00001000
		POWER_FUSE              = (1 <<	13),     //!< 0x00002000, udefinierte Errormeldung, bislang nicht verwendet
    };

}
