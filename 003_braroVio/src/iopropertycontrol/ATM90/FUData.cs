namespace braroVio.iopropertycontrol.ATM90
{
    /// <summary>
    /// One bar of the harmonics chart: the value of one harmonic (Freq in Hz) of one phase.
    /// </summary>
    public class FUData
    {
        public double Freq { get; set; }
        public double Value { get; set; }
        public FourierLines FourierLines { get; set; }
    }
}
