/*
 * Enumerates PhaseA, PhaseB and PhaseC with the values 0 to 2.
 */
namespace braroVio.iopropertycontrol.ATM90
{
    public enum FourierLines { PhaseA = 0, PhaseB = 1, PhaseC = 2 }
}
