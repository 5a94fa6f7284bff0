using System;
using System.Linq;
using umsr_port;
using umsr_port.system;
using Xunit;

namespace umsr.Tests
{
    /// <summary>
    /// The library's device model: block records and meta slots, the parameter image. (The user
    /// error mask is not tested here: pmErrorCodeList.UpdateErrorEntry calls
    /// pmUserErrorConfig.DescText, which uses WPF's Application.)
    /// </summary>
    public class ModelTests
    {
        private static byte[] AnalogInRecord()
        {
            byte[] rec = new byte[20];
            rec[0] = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_ANALOG_IN;
            rec[1] = 0x2D;
            Buffer.BlockCopy(BitConverter.GetBytes(1.5f), 0, rec, 2, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(-2.25f), 0, rec, 6, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(0.125f), 0, rec, 10, 4);
            rec[14] = 7;
            return rec;
        }

        [Fact]
        public void BlockRecord_DecodedByFactory_IsWrittenBackUnchanged()
        {
            byte[] rec = AnalogInRecord();
            pmBlock block = pmBlockFactory.GetBlock(null, 3, rec);

            Assert.IsType<pmBlock_Analog_In>(block);
            Assert.True(block.IsSet);
            byte[] image = new byte[3412];
            block.WriteParameter(image);

            int addr = (int)pmBlockFactory.GetConfigAddresFromId(3);
            Assert.Equal(rec.Take(15), image.Skip(addr).Take(15));
        }

        [Fact]
        public void MetaSlot_WrittenIntoImage_IsReadBackByAnotherBlock()
        {
            pmBlock block = pmBlockFactory.GetBlock(null, 7, AnalogInRecord());
            block.Label = "Vorlauf Süd";
            block.Unit = "°C";
            block.Format = "F2";
            block.Kategory = "Heizung";
            block.Desc = "Temperatur am Vorlauf";
            block.Modul = PORTMODUL.MODUL_ANALOG_10V_IN;
            byte[] meta = new byte[62500];
            block.WriteMetaParameter(meta);

            pmBlock other = pmBlockFactory.GetBlock(7, BLOCK_FUNCTION.BLOCK_FUNCTION_ANALOG_IN);
            other.InitMetaDate(meta.Skip(7 * 250).Take(250).ToArray());

            Assert.Equal("Vorlauf Süd", other.Label);
            Assert.Equal("°C", other.Unit);
            Assert.Equal("F2", other.Format);
            Assert.Equal("Heizung", other.Kategory);
            Assert.Equal("Temperatur am Vorlauf", other.Desc);
            Assert.Equal(PORTMODUL.MODUL_ANALOG_10V_IN, other.Modul);
        }

        [Fact]
        public void ParameterImage_WrittenByOneList_IsReadByAnother()
        {
            pmParameter p1 = new pmParameter(null);
            p1.ADCVRef.Value = "2.75";
            p1.BoardName.Value = "Linie 1";
            p1.IPAdresse.Value = "10_0_0_7";
            p1.AdminCode.Value = "4711";
            byte[] image = new byte[8100];
            p1.WriteAllParamToByteArray(image);

            pmParameter p2 = new pmParameter(null);
            p2.UpdateAllParamFromByteArray(image);

            Assert.Equal("2.75", p2.ADCVRef.Value);
            Assert.Equal("Linie 1", p2.BoardName.Value);
            Assert.Equal("10_0_0_7", p2.IPAdresse.Value);
            Assert.Equal("4711", p2.AdminCode.Value);
            Assert.False(p2.IPAdresse.IsValEdit);
        }

        [Fact]
        public void DefaultParameterImage_TakesSpaceSeparatedDefaults()
        {
            pmParameter p1 = new pmParameter(null);
            byte[] image = new byte[8100];
            p1.WriteAllDefaultParamToByteArray(image);

            pmParameter p2 = new pmParameter(null);
            p2.UpdateAllParamFromByteArray(image);

            Assert.Equal("192_168_178_80", p2.IPAdresse.Value);
            Assert.Equal("pmDevice", p2.BoardName.Value);
            Assert.Equal("2.5", p2.ADCVRef.Value);
        }
    }
}
