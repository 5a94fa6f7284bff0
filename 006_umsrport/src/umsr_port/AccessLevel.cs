/*
 * Defines access levels with fixed numeric codes 0 to 3, plus No coded as 9.
 */
namespace umsr_port
{
    public enum AccessLevel
    {
        Work = 0,
        System = 1,
        Admin = 2,
        SuperUser = 3,
        No = 9
    }
}
