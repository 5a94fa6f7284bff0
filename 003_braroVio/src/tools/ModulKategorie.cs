/*
 * Enumerates two categories: Analogin as 0 and AnalogOut as 1.
 */
namespace braroVio.tools
{
    public enum ModulKategorie { Analogin = 0, AnalogOut = 1 }
}
