/*
 * Fetches two blocks of raw readings over an external SPI bus through the command object of the
 * block passed in, and turns them into scaled voltages, currents, THD, frequency, angles and
 * temperature held in this object's properties. Each reply is a tab-separated string of unsigned
 * 16-bit values. Line-to-line voltages are then derived from the phase voltages and voltage
 * angles. A short or unparsable reply ends the call early, so the properties can be left
 * half-updated while DataValid is not set.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using umsr_port;

namespace braroVio.iopropertycontrol.ATM90
{
    /// <summary>
    /// Holds the most recent set of readings; every property is written only by InitPower.
    /// </summary>
    public class ndataentry
    {

        /// <summary>
        /// The two requests run one after the other with a 20 ms blocking pause between them; the
        /// third argument of each request matches the field count checked right after it.
        /// </summary>
        public void InitPower(pmBlock_ATM90_In par)
        {
            string line;
            line = par.pmSys.command.BlockGetValuesFromExtSPIBus(par.Id.ToString(), "216", "8");
            string[] blines = line.Split('\t');

            // A short first reply returns before any property is touched.
            if (blines.Count() < 8)
            {
                return;
            }

            UInt16 val;

            // In this first block a field that fails to parse is skipped and keeps its old value.
            // For example, raw 1234 with calcfactor 10 gives 1234 * 0.001 * 10 = 12.34.
            if (UInt16.TryParse(blines[0], out val))
            {
                this.IrmsN = val * 0.001 * par.calcfactor;
            }


            if (UInt16.TryParse(blines[1], out val))
            {
                // Raw voltages are in hundredths, so 23012 becomes 230.12.
                this.UrmsA = val * 0.01;
            }

            if (UInt16.TryParse(blines[2], out val))
            {
                this.UrmsB = val * 0.01;
            }
            if (UInt16.TryParse(blines[3], out val))
            {
                this.UrmsC = val * 0.01;
            }

            if (UInt16.TryParse(blines[4], out val))
            {
                this.IrmsNC = val * 0.001 * par.calcfactor;
            }

            if (UInt16.TryParse(blines[5], out val))
            {
                this.IrmsA = val * 0.001 * par.calcfactor;
            }

            if (UInt16.TryParse(blines[6], out val))
            {
                this.IrmsB = val * 0.001 * par.calcfactor;
            }
            if (UInt16.TryParse(blines[7], out val))
            {
                this.IrmsC = val * 0.001 * par.calcfactor;
            }



            Thread.Sleep(20);

            line = par.pmSys.command.BlockGetValuesFromExtSPIBus(par.Id.ToString(), "241", "15");
            blines = line.Split('\t');

            // Fifteen fields are required, but index 3 is never read.
            if (blines.Count() < 15)
            {
                return;
            }


            // From here on, a failed parse returns at once, leaving later fields, the line
            // voltages and DataValid as they were.
            if (UInt16.TryParse(blines[0], out val))
            {
                this.THDNUA = val * 0.01;
            } else
            {
                return;
            }

            if (UInt16.TryParse(blines[1], out val))
            {
                this.THDNUB = val * 0.01;
            }
            else
            {
                return;
            }

            if (UInt16.TryParse(blines[2], out val))
            {
                this.THDNUC = val * 0.01;
            }
            else
            {
                return;
            }

            if (UInt16.TryParse(blines[4], out val))
            {
                this.THDNIA = (val * 0.01);
            }
            else
            {
                return;
            }

            if (UInt16.TryParse(blines[5], out val))
            {
                this.THDNIB = (val * 0.01);
            }
            else
            {
                return;
            }

            if (UInt16.TryParse(blines[6], out val))
            {
                this.THDNIC = (val * 0.01);
            }
            else
            {
                return;
            }

            if (UInt16.TryParse(blines[7], out val))
            {
                this.Freq = (val * 0.01);
            }
            else
            {
                return;
            }

            if (UInt16.TryParse(blines[8], out val))
            {
                // The cast reads the raw 16-bit value as signed, so raw 65436 becomes -100 and
                // then -10.0.
                this.PAngleA = ((Int16)val * 0.1);
            }
            else
            {
                return;
            }

            if (UInt16.TryParse(blines[9], out val))
            {
                this.PAngleB = ((Int16)val * 0.1);
            }
            else
            {
                return;
            }

            if (UInt16.TryParse(blines[10], out val))
            {
                this.PAngleC = ((Int16)val * 0.1);
            }
            else
            {
                return;
            }

            // Temperature is kept unscaled, and a failed parse here does not abort.
            if (UInt16.TryParse(blines[11], out val))
            {
                this.Temp = ((Int16)val);
            }

            if (UInt16.TryParse(blines[12], out val))
            {
                this.UAngleA = ((Int16)val * 0.1);
            }
            else
            {
                return;
            }

            if (UInt16.TryParse(blines[13], out val))
            {
                this.UAngleB = ((Int16)val * 0.1);
            }
            else
            {
                return;
            }

            if (UInt16.TryParse(blines[14], out val))
            {
                this.UAngleC = ((Int16)val * 0.1);
            }
            else
            {
                return;
            }

            // The law of cosines uses the angle between two phases. With UrmsA = UrmsB = 230 and
            // |UAngleB| = 120, the result is sqrt(3 * 52900) ≈ 398.37, rounded to two decimals.
            // UAngleA is not used.
            this.UrmsAB = Math.Round(Math.Sqrt(Math.Pow(UrmsA, 2) + Math.Pow(UrmsB, 2) - 2 * UrmsA * UrmsB * Math.Cos(Math.Abs(UAngleB) * Math.PI / 180)), 2);
            this.UrmsCA = Math.Round(Math.Sqrt(Math.Pow(UrmsC, 2) + Math.Pow(UrmsA, 2) - 2 * UrmsC * UrmsA * Math.Cos(Math.Abs(UAngleC) * Math.PI / 180)), 2);
            // The B–C angle is 360 minus both absolute angles. With B and C both at 120, that
            // gives 120.
            this.UrmsBC = Math.Round(Math.Sqrt(Math.Pow(UrmsB, 2) + Math.Pow(UrmsC, 2) - 2 * UrmsB * UrmsC * Math.Cos((360 - Math.Abs(UAngleB) - Math.Abs(UAngleC)) * Math.PI / 180)), 2);

            // Reached only when both replies were long enough and every field that can abort
            // parsed.
            DataValid = true;
        }

        



        /// <summary>
        /// Only ever set to true in InitPower, so an earlier true stays after a later call that
        /// returns early.
        /// </summary>
        public Boolean DataValid { get; set; }



        //Messwerte
        //Spannungen
        public double UrmsA { get; set; }
        public double UrmsB { get; set; }
        public double UrmsC { get; set; }
        /// <summary>
        /// Derived in InitPower rather than read from the bus.
        /// </summary>
        public double UrmsAB { get; set; }
        public double UrmsBC { get; set; }
        public double UrmsCA { get; set; }
        //Ströme
        public double IrmsA { get; set; }
        public double IrmsB { get; set; }
        public double IrmsC { get; set; }
        public double IrmsN { get; set; }
        /// <summary>
        /// Taken from the fifth field of the first reply and scaled like the other currents.
        /// </summary>
        public double IrmsNC { get; set; }

        //THD N%
        public double THDNUA { get; set; }
        public double THDNUB { get; set; }
        public double THDNUC { get; set; }
        public double THDNIA { get; set; }
        public double THDNIB { get; set; }
        public double THDNIC { get; set; }

        //Frequenz
        public double Freq { get; set; }

        //Phasenwinkel
        public double PAngleA { get; set; }
        public double PAngleB { get; set; }
        public double PAngleC { get; set; }

        //Interne Temperatur
        public double Temp { get; set; }

        //Spannungswinkel
        public double UAngleA { get; set; }
        public double UAngleB { get; set; }
        public double UAngleC { get; set; }

        /// <summary>
        /// Set when the object is created and not refreshed by InitPower.
        /// </summary>
        public DateTime dt = DateTime.Now;
      

    }
}
