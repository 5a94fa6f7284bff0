/*
 * Checks two round trips of the braroVio tools: designer layout XML bytes through
 * DataTools.Compress and Decompress, and calibration sets through the CalParamListe singleton's
 * Save and Load.
 */
using System.Linq;
using braroVio.tools;
using umsr_port.tools;
using Xunit;

namespace umsr.Tests
{
    public class BraroVioTests
    {
        [Fact]
        public void DiagramLayoutBytesComeBackAfterCompressAndDecompress()
        {
            // The 290 identical elements make the XML highly repetitive, so Compress must return
            // fewer bytes than it was given.
            byte[] layout = System.Text.Encoding.UTF8.GetBytes(
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><DesignerSettings>" + string.Concat(Enumerable.Repeat("<desB><sl>false</sl></desB>", 290)) + "</DesignerSettings>");

            byte[] packed = DataTools.Compress(layout);

            Assert.True(packed.Length < layout.Length);
            Assert.Equal(layout, DataTools.Decompress(packed));
        }

        [Fact]
        public void CalibrationSetsSavedAndLoadedAgainAreTheSame()
        {
            CalParamListe liste = CalParamListe.getInstance();
            // CalParamListe is a shared singleton, so it is emptied before the two sets are added,
            // and emptied again so that what is asserted can only have come from Load.
            liste.Clear();
            liste.Add(new CalParamSet { Name = "4 .. 20 mA Interface R= 100 Ohm", a0 = -2.5, a1 = 6.25, a2 = 0.0001 });
            liste.Add(new CalParamSet { Name = "PT100", a0 = -245.9, a1 = 2.36, a2 = 0.00099 });
            liste.Save();

            liste.Clear();
            liste.Load();

            Assert.Equal(new[] { "4 .. 20 mA Interface R= 100 Ohm", "PT100" }, liste.Select(c => c.Name));
            Assert.Equal(new[] { -2.5, -245.9 }, liste.Select(c => c.a0));
            Assert.Equal(new[] { 6.25, 2.36 }, liste.Select(c => c.a1));
            Assert.Equal(new[] { 0.0001, 0.00099 }, liste.Select(c => c.a2));
        }
    }
}
