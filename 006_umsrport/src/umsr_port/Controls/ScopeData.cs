using System;
using System.Collections.Generic;
using System.Linq;

namespace umsr_port.Controls
{
    /// <summary>
    /// One scope sample: its number, its offset in µs from the first sample, its time and the
    /// values of the three channels.
    /// </summary>
    public class ScopeData
    {
        public int nr { get; set; }
        public uint utime { get; set; }
        public DateTime dt { get; set; }
        public double v1 { get; set; }
        public double v2 { get; set; }
        public double v3 { get; set; }
    }

    /// <summary>
    /// One FFT bin: its frequency and the magnitude of each channel.
    /// </summary>
    public class FFTData
    {
        public double f { get; set; }
        public double c1 { get; set; }
        public double c2 { get; set; }
        public double c3 { get; set; }
    }

    /// <summary>
    /// Statistics of one channel: min, max, mean, delta (max - min) and variance; meanfft is the
    /// DC part of the channel's spectrum.
    /// </summary>
    public class StatData
    {
        public string Name { get; set; }
        public string Format { get; set; }
        public string Unit { get; set; }
        public double min { get; set; }
        public double max { get; set; }
        public double mean { get; set; }
        public double delta { get; set; }
        public double varianz { get; set; }
        public double meanfft { get; set; }

        /// <summary>
        /// Computes the statistics of values, each rounded to digits decimal places. An empty
        /// list leaves them at 0.
        /// </summary>
        public void SetData(List<double> values, int digits)
        {
            if (values == null || values.Count == 0)
                return;
            double m = values.Average();
            min = Math.Round(values.Min(), digits);
            max = Math.Round(values.Max(), digits);
            mean = Math.Round(m, digits);
            delta = Math.Round(values.Max() - values.Min(), digits);
            varianz = Math.Round(values.Sum(v => (v - m) * (v - m)) / values.Count, digits);
        }
    }
}
