namespace umsr_port
{
    /// <summary>
    /// Sub-function codes of pmBlock_Frequenz_Out (the same codes as its SubFuction enum; 0 is none).
    /// </summary>
    public enum BLOCK_FREQ_SUBFUNCTION
    {
        BLOCK_FREQ_SUBFUNCTION_FREQ = 1,
        BLOCK_FREQ_SUBFUNCTION_COUNTER = 2,
        BLOCK_FREQ_SUBFUNCTION_COUNTER_STOP = 3,
    }

    /// <summary>
    /// Sub-function codes of pmBlock_digitale_Grundfunktion (the same codes as its SubFuction enum; 0 is none).
    /// </summary>
    public enum BLOCK_DG_SUBFUNCTION
    {
        BLOCK_DG_SUBFUNCTION_AND = 1,
        BLOCK_DG_SUBFUNCTION_ANDWithFlank = 2,
        BLOCK_DG_SUBFUNCTION_NAND = 3,
        BLOCK_DG_SUBFUNCTION_NANDWithFlank = 4,
        BLOCK_DG_SUBFUNCTION_OR = 5,
        BLOCK_DG_SUBFUNCTION_NOR = 6,
        BLOCK_DG_SUBFUNCTION_XOR = 7,
        BLOCK_DG_SUBFUNCTION_NOT = 8,
        BLOCK_DG_SUBFUNCTION_HIFlanke = 9,
        BLOCK_DG_SUBFUNCTION_LOWFlanke = 10,
        BLOCK_DG_SUBFUNCTION_HIPegel = 11,
        BLOCK_DG_SUBFUNCTION_LOWPegel = 12,
    }

    /// <summary>
    /// Sub-function codes of pmBlock_digitale_Sonderfunktionen (the same codes as its SubFuction enum; 0 is none).
    /// </summary>
    public enum BLOCK_KF_SUBFUNCTION
    {
        BLOCK_KF_SUBFUNCTION_EINSCHALTEN = 1,
        BLOCK_KF_SUBFUNCTION_AUSSCHALTEN = 2,
        BLOCK_KF_SUBFUNCTION_EIN_AUS = 3,
        BLOCK_KF_SUBFUNCTION_EINSPEICHERN = 4,
        BLOCK_KF_SUBFUNCTION_IMPULS = 5,
        BLOCK_KF_SUBFUNCTION_WIPER = 6,
        BLOCK_KF_SUBFUNCTION_CLOCK = 7,
        BLOCK_KF_SUBFUNCTION_RANDOM = 8,
        BLOCK_KF_SUBFUNCTION_SELFHOLD = 9,
        BLOCK_KF_SUBFUNCTION_BELL = 10,
        BLOCK_KF_SUBFUNCTION_OPERATINGHOURS = 11,
        BLOCK_KF_SUBFUNCTION_CLOCKSTAMP = 12,
        BLOCK_KF_SUBFUNCTION_DIVIDE_PULSE = 13,
        BLOCK_KF_SUBFUNCTION_CLOCKTIME = 14,
    }

    /// <summary>
    /// Sub-function codes of pmBlock_numerische_Funktion (the same codes as its SubFuction enum; 0 is none).
    /// </summary>
    public enum BLOCK_NF_SUBFUNCTION
    {
        BLOCK_NF_SUBFUNCTION_ADD = 1,
        BLOCK_NF_SUBFUNCTION_SUB = 2,
        BLOCK_NF_SUBFUNCTION_DIV = 3,
        BLOCK_NF_SUBFUNCTION_MUL = 4,
        BLOCK_NF_SUBFUNCTION_SUM = 5,
        BLOCK_NF_SUBFUNCTION_DELTA = 6,
        BLOCK_NF_SUBFUNCTION_ABL = 7,
        BLOCK_NF_SUBFUNCTION_INTEG = 8,
        BLOCK_NF_SUBFUNCTION_MIN = 9,
        BLOCK_NF_SUBFUNCTION_MAX = 10,
        BLOCK_NF_SUBFUNCTION_ABS = 11,
        BLOCK_NF_SUBFUNCTION_MINLIMIT = 12,
        BLOCK_NF_SUBFUNCTION_MAXLIMIT = 13,
        BLOCK_NF_SUBFUNCTION_NULL = 14,
        BLOCK_NF_SUBFUNCTION_MEAN = 15,
    }

    /// <summary>
    /// Sub-function codes of pmBlock_Systemfunktion (the same codes as its SubFuction enum; 0 is none).
    /// </summary>
    public enum BLOCK_SYS_SUBFUNCTION
    {
        BLOCK_SYS_SUBFUNCTION_SYSSTAT = 1,
        BLOCK_SYS_SUBFUNCTION_LASTSTROM = 2,
        BLOCK_SYS_SUBFUNCTION_BAORDTEM = 3,
        BLOCK_SYS_SUBFUNCTION_APU = 4,
        BLOCK_SYS_SUBFUNCTION_CTIME = 5,
        BLOCK_SYS_SUBFUNCTION_SERRC = 6,
        BLOCK_SYS_SUBFUNCTION_UERRC = 7,
        BLOCK_SYS_SUBFUNCTION_LASTSTAT = 8,
    }

    /// <summary>
    /// Sub-function codes of pmBlock_Alarm (the same codes as its SubFuction enum; 0 is none).
    /// </summary>
    public enum BLOCK_AL_SUBFUNCTION
    {
        BLOCK_AL_SUBFUNCTION_HOUR = 1,
        BLOCK_AL_SUBFUNCTION_DAY = 2,
        BLOCK_AL_SUBFUNCTION_WEEK = 3,
        BLOCK_AL_SUBFUNCTION_MONTH = 4,
        BLOCK_AL_SUBFUNCTION_YEAR = 5,
    }

    /// <summary>
    /// Sub-function codes of pmBlock_numerische_Sonderfunktionen (the same codes as its SubFuction enum; 0 is none).
    /// </summary>
    public enum BLOCK_NSF_SUBFUNCTION
    {
        BLOCK_NSF_SUBFUNCTION_RAMP = 1,
        BLOCK_NSF_SUBFUNCTION_MULTIPLEX = 2,
        BLOCK_NSF_SUBFUNCTION_ANALOGSURVEY = 3,
        BLOCK_NSF_SUBFUNCTION_COMPARATOR = 4,
        BLOCK_NSF_SUBFUNCTION_THRESHOLD = 5,
        BLOCK_NSF_SUBFUNCTION_SLOWPWM = 6,
        BLOCK_NSF_SUBFUNCTION_SPECIALIMPULS = 7,
        BLOCK_NSF_SUBFUNCTION_FILTER = 8,
        BLOCK_NSF_SUBFUNCTION_AUTOHOLD = 9,
        BLOCK_NSF_SUBFUNCTION_TIMEHOLD = 10,
        BLOCK_NSF_SUBFUNCTION_SAVEVALUE = 11,
        BLOCK_NSF_SUBFUNCTION_POW = 12,
        BLOCK_NSF_SUBFUNCTION_SCALE = 13,
        BLOCK_NSF_SUBFUNCTION_FILTERINTER = 14,
        BLOCK_NSF_SUBFUNCTION_MESSURE = 15,
    }

    /// <summary>
    /// Sub-function codes of pmBlock_Remote (the same codes as its SubFuction enum; 0 is none).
    /// </summary>
    public enum BLOCK_REMOTE_SUBFUNCTION
    {
        BLOCK_REMOTE_SUBFUNCTION_DIN = 1,
        BLOCK_REMOTE_SUBFUNCTION_DOUT = 2,
        BLOCK_REMOTE_SUBFUNCTION_AIN = 3,
        BLOCK_REMOTE_SUBFUNCTION_AOUT = 4,
        BLOCK_REMOTE_SUBFUNCTION_STATE = 5,
        BLOCK_REMOTE_SUBFUNCTION_SETSTATE = 6,
        BLOCK_REMOTE_SUBFUNCTION_SETSTATEFLANK = 7,
    }

    /// <summary>
    /// Sub-function codes of pmBlock_State (the same codes as its SubFuction enum; 0 is none).
    /// </summary>
    public enum BLOCK_STATE_SUBFUNCTION
    {
        BLOCK_STATE_SUBFUNCTION_SET_STATE = 1,
        BLOCK_STATE_SUBFUNCTION_SET_STATE_FLANK = 2,
        BLOCK_STATE_SUBFUNCTION_STATE_UP_FLANK = 3,
        BLOCK_STATE_SUBFUNCTION_STATE_DOWN_FLANK = 4,
        BLOCK_STATE_SUBFUNCTION_IS_STATE = 5,
        BLOCK_STATE_SUBFUNCTION_IS_STATE_PATTERN = 6,
        BLOCK_STATE_SUBFUNCTION_IS_STATE_AND = 7,
        BLOCK_STATE_SUBFUNCTION_IS_STATE_PATTERN_AND = 8,
        BLOCK_STATE_SUBFUNCTION_VALUE_LIST = 9,
        BLOCK_STATE_SUBFUNCTION_VALUE_LIST_EXT = 10,
    }

    /// <summary>
    /// Sub-function codes of pmBlock_plusMETER_System (the same codes as its SubFuction enum; 0 is none).
    /// </summary>
    public enum BLOCK_PM_SUBFUNCTION
    {
        BLOCK_PM_SUBFUNCTION_SENDTCP = 2,
        BLOCK_PM_SUBFUNCTION_ERROR_CODE = 3,
        BLOCK_PM_SUBFUNCTION_IS_EVENT_LOG = 4,
        BLOCK_PM_SUBFUNCTION_EVENT_LOG = 5,
        BLOCK_PM_SUBFUNCTION_IS_LAST = 6,
        BLOCK_PM_SUBFUNCTION_SET_LAST = 7,
        BLOCK_PM_SUBFUNCTION_QUIT_WARN = 8,
        BLOCK_PM_SUBFUNCTION_IS_USERERROR = 9,
        BLOCK_PM_SUBFUNCTION_IS_USERWARN = 10,
        BLOCK_PM_SUBFUNCTION_IS_SYSTEMERROR = 11,
        BLOCK_PM_SUBFUNCTION_IS_NETWORK_LOG = 12,
    }
}
