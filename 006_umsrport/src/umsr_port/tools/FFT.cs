using System;
using System.Numerics;
using MathNet.Numerics.IntegralTransforms;

namespace umsr_port.tools
{
    /// <summary>
    /// Spectrum of a real time series (MathNet.Numerics). Execute returns the single-sided
    /// spectrum, bins 0..N/2, scaled so that a bin's magnitude is the amplitude of its sine and
    /// bin 0 the mean of the series. FrequencySpan gives each bin's frequency.
    /// </summary>
    public class FFT
    {
        private uint length;

        /// <summary>
        /// n samples per series, followed by zeroPadding zeros.
        /// </summary>
        public void Initialize(uint n, uint zeroPadding)
        {
            length = n + zeroPadding;
        }

        public Complex[] Execute(double[] timeSeries)
        {
            Complex[] data = new Complex[length];
            for (int i = 0; i < timeSeries.Length && i < length; i++)
                data[i] = new Complex(timeSeries[i], 0);

            Fourier.Forward(data, FourierOptions.Matlab);

            Complex[] res = new Complex[length / 2 + 1];
            for (int i = 0; i < res.Length; i++)
                res[i] = data[i] * ((i == 0 || 2 * i == length ? 1.0 : 2.0) / length);
            return res;
        }

        /// <summary>
        /// Frequency of each bin of Execute's result, for the given sample rate in Hz.
        /// </summary>
        public double[] FrequencySpan(double samplingFrequencyHz)
        {
            double[] res = new double[length / 2 + 1];
            for (int i = 0; i < res.Length; i++)
                res[i] = i * samplingFrequencyHz / length;
            return res;
        }
    }
}
