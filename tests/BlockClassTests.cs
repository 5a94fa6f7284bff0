using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using umsr_port;
using umsr_port.pm;
using umsr_port.pmsystem;
using umsr_port.system;
using Xunit;

namespace umsr.Tests
{
    /// <summary>
    /// The block classes the factory creates for a device configuration, the ATM90
    /// register table and calibration sets.
    /// </summary>
    public class BlockClassTests
    {
        /// <summary>
        /// Decodes the record through the factory, writes the block into a configuration image
        /// and returns the bytes at the block's config address.
        /// </summary>
        private static byte[] RoundTrip<T>(byte id, byte[] rec) where T : pmBlock
        {
            // A null system is enough for decoding and writing these records.
            pmBlock block = pmBlockFactory.GetBlock(null, id, rec);
            Assert.IsType<T>(block);
            // The image reaches only BEGIN_EXT_PARAMETER_ADDR. For a block configured beyond it,
            // Skip/Take would return fewer bytes and the comparison would fail.
            byte[] image = new byte[pmBlockFactory.BEGIN_EXT_PARAMETER_ADDR];
            block.WriteParameter(image);
            int addr = (int)pmBlockFactory.GetConfigAddresFromId(id);
            // Only rec.Length bytes are compared, so anything the block writes past its record
            // goes unchecked.
            return image.Skip(addr).Take(rec.Length).ToArray();
        }

        [Fact]
        public void S0Input_Record_IsWrittenBackUnchanged()
        {
            byte[] rec = new byte[10];
            rec[0] = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_S0_IN;
            rec[1] = 0x08;
            // BitConverter uses the machine's byte order. The expected record is therefore
            // little-endian on the usual platforms.
            Buffer.BlockCopy(BitConverter.GetBytes(0.001f), 0, rec, 2, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(123456u), 0, rec, 6, 4);

            Assert.Equal(rec, RoundTrip<pmBlock_S0_In>(12, rec));
            var s0 = (pmBlock_S0_In)pmBlockFactory.GetBlock(null, 12, rec);
            Assert.Equal(0.001f, s0.scale);
            Assert.Equal(123456u, s0.counter);
        }

        [Fact]
        public void NumericFunction_Record_KeepsSubFunctionAndFlags()
        {
            byte[] rec = new byte[11];
            rec[0] = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_FUNKTION;
            // The subfunction sits in the high nibble. Low nibble 0x09 sets two flag bits, which
            // are read back below as IsSet and Invertieren.
            rec[1] = (byte)(((byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_SUM << 4) | 0x09);
            rec[2] = 77; rec[3] = 60; rec[4] = 1; rec[5] = 61; rec[6] = 2;
            Buffer.BlockCopy(BitConverter.GetBytes(2.5f), 0, rec, 7, 4);

            Assert.Equal(rec, RoundTrip<pmBlock_numerische_Funktion>(80, rec));
            var nf = (pmBlock_numerische_Funktion)pmBlockFactory.GetBlock(null, 80, rec);
            Assert.Equal((byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_SUM, nf.Function);
            Assert.True(nf.IsSet);
            Assert.True(nf.Invertieren);
        }

        [Fact]
        public void StateBlock_Record_IsWrittenBackUnchanged()
        {
            // The last two bytes form the pattern low byte first: 0x21, 0x80 gives 0x8021.
            byte[] rec = new byte[] { (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_STATE, (byte)((byte)BLOCK_STATE_SUBFUNCTION.BLOCK_STATE_SUBFUNCTION_IS_STATE_PATTERN << 4), 33, 5, 0x21, 0x80 };

            Assert.Equal(rec, RoundTrip<pmBlock_State>(120, rec));
            var st = (pmBlock_State)pmBlockFactory.GetBlock(null, 120, rec);
            Assert.Equal(33, st.ch_in);
            Assert.Equal(0x8021, st.statepattern);
            Assert.Equal((byte)pmBlock_State.SubFuction.Is_State_By_Pattern, st.Function);
        }

        [Fact]
        public void Factory_GivesTheClassOfEachCode_AndKeineFunktionForAnUnknownOne()
        {
            // One 20-byte buffer serves every call. Only rec[0] changes, and it must be long
            // enough for the longest record checked.
            byte[] rec = new byte[20];
            Type ClassOf(BLOCK_FUNCTION fc, byte id)
            {
                rec[0] = (byte)fc;
                return pmBlockFactory.GetBlock(null, id, rec).GetType();
            }
            Assert.Equal(typeof(pmBlock_Counter_In), ClassOf(BLOCK_FUNCTION.BLOCK_FUNCTION_COUNTER_IN, 1));
            Assert.Equal(typeof(pmBlock_Encoder), ClassOf(BLOCK_FUNCTION.BLOCK_FUNCTION_ENCODER, 2));
            Assert.Equal(typeof(pmBlock_Digital_In), ClassOf(BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITAL_IN, 3));
            Assert.Equal(typeof(pmBlock_Digital_Out), ClassOf(BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITAL_OUT, 4));
            Assert.Equal(typeof(pmBlock_ATM90_In), ClassOf(BLOCK_FUNCTION.BLOCK_FUNCTION_ATM90_IN, 33));
            Assert.Equal(typeof(pmBlock_SPI), ClassOf(BLOCK_FUNCTION.BLOCK_FUNCTION_SPI, 5));
            Assert.Equal(typeof(pmBlock_Stepper), ClassOf(BLOCK_FUNCTION.BLOCK_FUNCTION_STEPPER, 6));
            Assert.Equal(typeof(pmBlock_exSPI), ClassOf(BLOCK_FUNCTION.BLOCK_FUNCTION_EXSPI, 36));
            Assert.Equal(typeof(pmBlock_Energy_Reset_In), ClassOf(BLOCK_FUNCTION.BLOCK_FUNCTION_ENERGY_RESET_IN, 60));
            Assert.Equal(typeof(pmBlock_Scope), ClassOf(BLOCK_FUNCTION.BLOCK_FUNCTION_SCOPE, 61));
            Assert.Equal(typeof(pmBlock_Spannungsversorgung), ClassOf(BLOCK_FUNCTION.BLOCK_FUNCTION_SPANNUNGSVERSORGUNG, 62));
            Assert.Equal(typeof(pmBlock_Keine_Funktion), ClassOf(BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION, 63));
            // Code 99 is not a known function, so it falls back to the Keine_Funktion class.
            Assert.Equal(typeof(pmBlock_Keine_Funktion), ClassOf((BLOCK_FUNCTION)99, 64));
            // The unknown code is kept when the slot is written back.
            Assert.Equal(new byte[] { 99, 0x04 }, RoundTrip<pmBlock_Keine_Funktion>(70, new byte[] { 99, 0x04 }));
        }

        [Fact]
        public void NumericFunction_OffersSecondValueAndReset_OnlyWhereTheFunctionUsesThem()
        {
            var nf = new pmBlock_numerische_Funktion(90);
            nf.Function = (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_SUB;
            // SUB offers inputs 1 and 2, while INTEG offers 0 and 1. The offered indexes follow
            // the function set last.
            Assert.Equal(new byte[] { 1, 2 }, nf.IODescList.Where(d => d.IsIn).Select(d => d.InIndex));
            nf.Function = (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_INTEG;
            Assert.Equal(new byte[] { 0, 1 }, nf.IODescList.Where(d => d.IsIn).Select(d => d.InIndex));
        }

        private static pmBlock_Frequenz_Out FrequencyOut(pmSystem sys, byte subFunction)
        {
            byte[] rec = new byte[19];
            rec[0] = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_FREQUENZ_OUT;
            // The subfunction occupies the top three bits of byte 1.
            rec[1] = (byte)(subFunction << 5);
            rec[6] = rec[8] = rec[11] = rec[17] = 255;
            rec[16] = 4;
            return (pmBlock_Frequenz_Out)pmBlockFactory.GetBlock(sys, 7, rec);
        }

        [Fact]
        public void FrequencyOut_LimitsBeyondTheTimerRange_StopAt65535Ticks()
        {
            pmBlock_Frequenz_Out fo = FrequencyOut(null, 1);

            // At 2 MHz, 10 Hz would need 199999 ticks and 50 ms 99999.
            fo.RealMax = 10;
            fo.RealMaxT = 50000;

            Assert.Equal(65535, fo.min);
            Assert.Equal(65535, fo.max);
        }

        [Fact]
        public void FrequencyOutWithCounterStop_ConnectsEachInputToItsOwnChannel()
        {
            // The interface's constructor needs WPF's Application; the bare base interface sends
            // nothing.
            pmSystem sys = new pmSystem();
            // GetUninitializedObject runs no constructor, so every field of the interface is zero
            // or null.
            sys.command = new pmCommand((pmInterface)RuntimeHelpers.GetUninitializedObject(typeof(pmInterface)));
            pmBlock_Frequenz_Out fo = FrequencyOut(sys, 3);

            // Each input gets the next channel, starting at 60, so a shared channel would show up
            // as a repeated number.
            byte source = 60;
            foreach (pmBlockIODesc d in fo.IODescList.Where(d => d.IsIn))
                fo.SetInToBlock(d.InIndex, source++, 0);

            Assert.Equal(new byte[] { 60, 61, 62, 63 }, fo.IODescList.Where(d => d.IsIn).Select(d => d.Ch));
        }

        [Fact]
        public void StepperSim_RampsUpRunsAndRampsDown_OverAllSteps()
        {
            var st = new pmBlock_Stepper(6) { steps = 2000, accel = 200, decel = 200, speed = 1000 };
            var sim = st.StepperSim();

            Assert.Equal(2000, sim.Count);
            Assert.Equal(2000u, st.SimStat.step_count);
            // Every step falls in exactly one phase: acceleration, run or deceleration.
            Assert.Equal(2000, st.SimStat.accel_count + st.SimStat.run_count + st.SimStat.decel_count);
            Assert.True(st.SimStat.run_count > 0);
            // Faster (shorter delay) up to full speed, slower again at the end.
            Assert.True(sim[1].new_step_delay < sim[0].new_step_delay);
            Assert.True(sim[1999].new_step_delay > sim[1000].new_step_delay);
            // Time must rise strictly from each step to the next.
            Assert.True(sim.Zip(sim.Skip(1), (p, q) => q.time_in_s > p.time_in_s).All(x => x));
        }

        [Fact]
        public void CalibrationSet_Image_HasTheGainsFirst_AndReadsBack()
        {
            var ds = new ATMCalibrationDS() { atm90_Gain_UA = 0x1111, atm90_Gain_IN = 0x2222, atm90_PhiC_4CH = 0x3333, atm90_Offset_IN = 0x4444 };
            byte[] img = ds.GetBytes();

            // 60 bytes is thirty 16-bit words. Gain_UA is the first word and Gain_IN the seventh,
            // at byte 12.
            Assert.Equal(60, img.Length);
            Assert.Equal(0x1111, BitConverter.ToUInt16(img, 0));
            Assert.Equal(0x2222, BitConverter.ToUInt16(img, 12));
            var back = new ATMCalibrationDS(img);
            Assert.Equal(img, back.GetBytes());
            Assert.Equal(0x3333, back.atm90_PhiC_4CH);
            // Gain_UB was never set, so 0xCE40 is the value the object starts with and keeps
            // through the image.
            Assert.Equal(0xCE40, back.atm90_Gain_UB);
        }

        [Fact]
        public void CalibrationList_SavedAndLoaded_KeepsItsSets()
        {
            // A fresh file name per run keeps parallel tests apart, and finally removes the file
            // even when an assertion fails.
            string path = Path.Combine(Path.GetTempPath(), "h2cal_" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                var l = new ATMCalibrationDataList();
                l.dadalist.Add(new ATMCalibrationDS() { Titel = "100A", currentfactor = 4, atm90_Gain_IA = 31250 });
                l.Save(path);
                var back = ATMCalibrationDataList.Load(path);
                Assert.Single(back.dadalist);
                Assert.Equal("100A", back.dadalist[0].Titel);
                Assert.Equal(4, back.dadalist[0].CurrentFactor);
                Assert.Equal(31250, back.dadalist[0].atm90_Gain_IA);
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void RegisterTable_ScalesAndSigns_TheRawRegister()
        {
            RegisterList l = RegisterList.CreateDefault();
            ICRegDesc urms = l.register.Single(r => r.name == "UrmsA");
            ICRegDesc angle = l.register.Single(r => r.name == "PAngleA");
            ICRegDesc mmode = l.register.Single(r => r.name == "MMode1");

            Assert.Equal(0xD9, urms.adresse);
            urms.RawValue = 23012;
            Assert.Equal("230.12 V", urms.WertEinheitformat);
            angle.RawValue = 0xFF9C;
            Assert.Equal("-10", angle.Wert);
            Assert.Equal((ushort)0xFF9C, angle.ParseValue("-10"));
            Assert.Equal((ushort)0x0201, mmode.ParseValue("0x0201"));
            // 700 / 0.01 = 70000, which exceeds the 16-bit maximum of 65535.
            Assert.Throws<OverflowException>(() => urms.ParseValue("700"));
        }

        [Fact]
        public void RegisterTable_SavedAndLoaded_KeepsItsEdits()
        {
            string path = Path.Combine(Path.GetTempPath(), "h2reg_" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                RegisterList l = RegisterList.CreateDefault();
                l.register.Single(r => r.name == "UgainA").kommentar = "kalibriert";
                l.Save(path);
                RegisterList back = RegisterList.Load(path);
                Assert.Equal(l.Count, back.Count);
                Assert.Equal("kalibriert", back.register.Single(r => r.name == "UgainA").kommentar);
                // The scale is stored in the file as well, not just the edited comment.
                Assert.Equal(0.01, back.register.Single(r => r.name == "UrmsA").scale);
            }
            finally { File.Delete(path); }
        }
    }
}
