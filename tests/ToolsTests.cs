/*
 * Tests the FFT and StatData helpers against inputs whose answers can be worked out by hand. The
 * FFT test expects Execute's magnitudes to be scaled to signal amplitude, so the sine's peak reads
 * 2 and bin 0 reads the DC offset. It also expects FrequencySpan to give one frequency per
 * coefficient.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using umsr_port.Controls;
using umsr_port.tools;
using Xunit;

namespace umsr.Tests
{
    public class ToolsTests
    {
        [Fact]
        public void FftOfSampledSinePeaksAtItsFrequency()
        {
            // 2 V at 50 Hz plus 0.5 V DC, sampled at 1 kHz for 200 samples (as the scope window does).
            const double fs = 1000, f = 50;
            // Bin spacing is 1000 / 200 = 5 Hz, so 50 Hz falls exactly on bin 10 and its energy
            // does not spread into neighbouring bins.
            double[] x = Enumerable.Range(0, 200).Select(i => 0.5 + 2 * Math.Sin(2 * Math.PI * f * i / fs)).ToArray();

            var ft = new FFT();
            ft.Initialize((uint)x.Length, 0);
            var c = ft.Execute(x);
            double[] w = ft.FrequencySpan(fs);

            Assert.Equal(c.Length, w.Length);
            // The search starts at index 1 so that the DC bin is skipped.
            int peak = Enumerable.Range(1, c.Length - 1).OrderByDescending(i => c[i].Magnitude).First();
            Assert.Equal(f, w[peak], 6);
            Assert.Equal(2.0, c[peak].Magnitude, 6);
            Assert.Equal(0.5, c[0].Magnitude, 6);
        }

        [Fact]
        public void StatDataGivesMinMaxMeanAndSpread()
        {
            var s = new StatData();
            // Mean 20 / 5 = 4 and delta 10 - 1 = 9. The squared deviations 9 + 4 + 1 + 0 + 36 =
            // 50, divided by 5, give the expected variance of 10.
            s.SetData(new List<double> { 1, 2, 3, 4, 10 }, 8);

            Assert.Equal(1, s.min);
            Assert.Equal(10, s.max);
            Assert.Equal(4, s.mean);
            Assert.Equal(9, s.delta);
            Assert.Equal(10, s.varianz);
        }
    }
}
