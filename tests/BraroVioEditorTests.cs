using System.Collections.Generic;
using umsr_port;
using Xunit;

namespace umsr.Tests
{
    /// <summary>
    /// The parts of 003's block editors that run without WPF.
    /// </summary>
    public class BraroVioEditorTests
    {
        /// <summary>
        /// The energy reset editor's "clear channel" button (QResetConfigControl.ClearChPropBtn_Click)
        /// calls SetDefaults: the channel goes back to an unused, unlinked one named after its
        /// input, the grid hears of it, and the values read from the device stay.
        /// </summary>
        [Fact]
        public void EnergyResetValue_SetDefaults_ClearsChannelKeepsValues()
        {
            EnergyResetValue ch = new EnergyResetValue(null, 2);
            ch.Use = true;
            ch.Name = "Halle 2";
            ch.Format = "F3";
            ch.Ch = 60;
            ch.ValSel = 4;
            ch.Scale = 0.3f;
            ch.CurPower = 1200;
            ch.PrevScaleEnergy = 7.25f;
            List<string> changed = new List<string>();
            ch.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            ch.SetDefaults();

            Assert.False(ch.Use);
            Assert.Equal(255, ch.Ch);
            Assert.Equal(0, ch.ValSel);
            Assert.Equal(1f, ch.Scale);
            Assert.Equal("F2", ch.Format);
            Assert.Equal("Kanal 3", ch.Name);
            Assert.Equal(1200f, ch.CurPower);
            Assert.Equal(7.25f, ch.PrevScaleEnergy);
            Assert.Contains("Use", changed);
            Assert.Contains("Name", changed);
        }
    }
}
