using umsr_port.system;

namespace umsr_port
{
    /// <summary>
    /// The system error bits that ErrorClearSystemErrorBit clears, as the masks of SYSERRORS (the
    /// command takes a mask, as pmSystem.QuitSystemErrors sends it).
    /// </summary>
    public enum ERROR_BITS
    {
        TEMPERATURE_ERROR = SYSERRORS.POWER_OVERTEMPERATUR,
        POWER_EXTREME_CURRENT_ERROR = SYSERRORS.POWER_OVERCURRENT,
        POWER_CURRENT_WARGNING = SYSERRORS.POWER_OVERCURRENT_WARN,
        POWER_FUSE_FALL = SYSERRORS.POWER_FUSE,
    }
}
