/*
 * Holds one snapshot of mean power readings for a meter block and fills it from two reads over an
 * external SPI bus. InitPower fetches 16 tab-separated raw values, then 8 more, parses each as a
 * 16-bit word, reinterprets it as signed and scales it into the properties in reply order. Any
 * short reply or unparsable token makes it return at once, so fields already set keep their new
 * values and later ones keep their old ones.
 */
using System;
using System.Linq;

namespace braroVio.iopropertycontrol.ATM90
{
    public class pdataentry
    {
        /// <summary>
        /// InitPower only ever sets this to true, after every field has parsed, and never clears
        /// it, so a failed call after a successful one leaves it true.
        /// </summary>
        public bool DataValid
        {
            get;
            set;
        }
        public double PmeanT { get; set; }
        public double PmeanA { get; set; }
        public double PmeanB { get; set; }
        public double PmeanC { get; set; }

        public double QmeanT { get; set; }
        public double QmeanA { get; set; }
        public double QmeanB { get; set; }
        public double QmeanC { get; set; }

        public double SmeanT { get; set; }
        public double SmeanA { get; set; }
        public double SmeanB { get; set; }
        public double SmeanC { get; set; }

        public double PFmeanT { get; set; }
        public double PFmeanA { get; set; }
        public double PFmeanB { get; set; }
        public double PFmeanC { get; set; }

        public double PmeanTF { get; set; }
        public double PmeanAF { get; set; }
        public double PmeanBF { get; set; }
        public double PmeanCF { get; set; }

        public double PmeanTH { get; set; }
        public double PmeanAH { get; set; }
        public double PmeanBH { get; set; }
        public double PmeanCH { get; set; }

        /// <summary>
        /// Stamped when the object is constructed, not when InitPower reads the values.
        /// </summary>
        public DateTime dt = DateTime.Now;

        /// <summary>
        /// Scaling depends on par.calcfactor, and par.Id picks the block addressed on the bus.
        /// </summary>
        public void InitPower(umsr_port.pmBlock_ATM90_In par)
        {
            string[] res = null;

            // Asks for 16 values from "176" and splits the reply on tabs; fewer than 16 tokens
            // abandons the whole read.
            res = par.pmSys.command.BlockGetValuesFromExtSPIBus(par.Id.ToString(), "176", "16").Split('\t');
            if (res.Count() < 16)
                return;
            ushort res1;
            // Casting to Int16 makes raw words above 32767 negative: token "65535" gives -1, so
            // with calcfactor 10 the total becomes -1 * 4 * 10 / 1000 = -0.04. Totals carry an
            // extra factor of 4 that the per-phase values below do not.
            if (ushort.TryParse(res[0], out res1))
                PmeanT = ((Int16)res1) * 4 * par.calcfactor / 1000d;
            else
                return;
            if (ushort.TryParse(res[1], out res1))
                PmeanA = ((Int16)res1) * par.calcfactor / 1000d;
            else
                return;
            if (ushort.TryParse(res[2], out res1))
                PmeanB = ((Int16)res1) * par.calcfactor / 1000d;
            else
                return;
            if (ushort.TryParse(res[3], out res1))
                PmeanC = ((Int16)res1) * par.calcfactor / 1000d;
            else
                return;

            if (ushort.TryParse(res[4], out res1))
                QmeanT = ((Int16)res1) * 4 * par.calcfactor / 1000d;
            else
                return;
            if (ushort.TryParse(res[5], out res1))
                QmeanA = ((Int16)res1) * par.calcfactor / 1000d;
            else
                return;
            if (ushort.TryParse(res[6], out res1))
                QmeanB = ((Int16)res1) * par.calcfactor / 1000d;
            else
                return;
            if (ushort.TryParse(res[7], out res1))
                QmeanC = ((Int16)res1) * par.calcfactor / 1000d;
            else
                return;

            if (ushort.TryParse(res[8], out res1))
                SmeanT = ((Int16)res1) * 4 * par.calcfactor / 1000d;
            else
                return;
            if (ushort.TryParse(res[9], out res1))
                SmeanA = ((Int16)res1) * par.calcfactor / 1000d;
            else
                return;
            if (ushort.TryParse(res[10], out res1))
                SmeanB = ((Int16)res1) * par.calcfactor / 1000d;
            else
                return;
            if (ushort.TryParse(res[11], out res1))
                SmeanC = ((Int16)res1) * par.calcfactor / 1000d;
            else
                return;

            // Power factors ignore calcfactor and use a fixed 0.001 step, so "1000" gives 1.0 and
            // "64536" gives -1.0.
            if (ushort.TryParse(res[12], out res1))
                PFmeanT = ((Int16)res1) * 0.001;
            else
                return;
            if (ushort.TryParse(res[13], out res1))
                PFmeanA = ((Int16)res1) * 0.001;
            else
                return;
            if (ushort.TryParse(res[14], out res1))
                PFmeanB = ((Int16)res1) * 0.001;
            else
                return;
            if (ushort.TryParse(res[15], out res1))
                PFmeanC = ((Int16)res1) * 0.001;
            else
                return;

            // Second read of 8 values from "208"; the first four fill the F set and the last four
            // the H set, scaled exactly like the first four P values.
            res = par.pmSys.command.BlockGetValuesFromExtSPIBus(par.Id.ToString(), "208", "8").Split('\t');
            if (res.Count() < 8)
                return;
            if (ushort.TryParse(res[0], out res1))
                PmeanTF = ((Int16)res1) * 4 * par.calcfactor / 1000d;
            else
                return;
            if (ushort.TryParse(res[1], out res1))
                PmeanAF = ((Int16)res1) * par.calcfactor / 1000d;
            else
                return;
            if (ushort.TryParse(res[2], out res1))
                PmeanBF = ((Int16)res1) * par.calcfactor / 1000d;
            else
                return;
            if (ushort.TryParse(res[3], out res1))
                PmeanCF = ((Int16)res1) * par.calcfactor / 1000d;
            else
                return;

            if (ushort.TryParse(res[4], out res1))
                PmeanTH = ((Int16)res1) * 4 * par.calcfactor / 1000d;
            else
                return;
            if (ushort.TryParse(res[5], out res1))
                PmeanAH = ((Int16)res1) * par.calcfactor / 1000d;
            else
                return;
            if (ushort.TryParse(res[6], out res1))
                PmeanBH = ((Int16)res1) * par.calcfactor / 1000d;
            else
                return;
            if (ushort.TryParse(res[7], out res1))
                PmeanCH = ((Int16)res1) * par.calcfactor / 1000d;
            else
                return;

            // Reached only when both replies were long enough and all 24 tokens parsed.
            DataValid = true;
        }
    }
}
