/*
 * Keeps the configuration of a scope block that records up to three inputs on a trigger, and
 * converts it to and from a 9-byte record. InitParameter decodes a record into the properties
 * through their setters, and GetRecord encodes them back in the same order. ReadParameter and both
 * WriteParameter overloads move that record between the block and configuration region "1".
 * SetInToBlock rewires one input and writes the record at once. IODescList exposes the inputs and
 * the two live values for linking, and UpdateValues polls those live values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using umsr_port.pm;

namespace umsr_port
{
    /// <summary>
    /// Scope block (code 117): on a rising edge of chtrigger the device records up to three
    /// values into its sample memory (region "2", 16 bytes per sample), which ScopeWindow reads.
    /// Its record keeps each input with its value selector, as the function block
    /// pmBlock_numerische_Sonderfunktionen does: byte 0 function, byte 1 param, bytes 2-3 ch1
    /// and ch1_valsel, 4-5 ch2 and ch2_valsel, 6-7 ch3 and ch3_valsel, byte 8 chtrigger. A
    /// channel of 0xFF is unused. Live values: TrgTime, the time code of the last trigger
    /// (selector 100), and MessValueCount, the samples recorded (selector 101).
    /// </summary>
    public class pmBlock_Scope : pmBlock
    {
        /// <summary>
        /// Inputs start unlinked (0xFF) with selector 0. SetDefault restores the same values, so a
        /// new block and a reset block encode the same record.
        /// </summary>
        private byte _ch1 = 0xFF;
        private byte _ch1_valsel = 0;
        private byte _ch2 = 0xFF;
        private byte _ch2_valsel = 0;
        private byte _ch3 = 0xFF;
        private byte _ch3_valsel = 0;
        private byte _chtrigger = 0xFF;
        private UInt32 _TrgTime;
        private int _MessValueCount;

        /// <summary>
        /// Builds a fresh block. Unlike the record constructors, it sets BlockFunction itself
        /// because there is no record byte 0 to take it from.
        /// </summary>
        public pmBlock_Scope(byte id)
        {
            Id = id;
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_SCOPE;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }

        /// <summary>
        /// Id and BlockFunction come from InitParameter, which throws on a record shorter than 9
        /// bytes. This overload does not assign pmSys, which ReadParameter, the parameterless
        /// WriteParameter and UpdateValues use; the next overload does.
        /// </summary>
        public pmBlock_Scope(byte id, byte[] ba)
        {
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        public pmBlock_Scope(pmSystem sys, byte id, byte[] ba)
        {
            pmSys = sys;
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        public override BitmapImage Symbol { get { return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/scope.png")); } }

        /// <summary>
        /// Each input setter marks IsConfEdit only when the value changes, so assigning the same
        /// channel again neither flags an edit nor raises PropertyChanged.
        /// </summary>
        public byte ch1 { get { return _ch1; } set { if (_ch1 != value) { IsConfEdit = true; _ch1 = value; OnPropertyChanged(new PropertyChangedEventArgs("ch1")); } } }
        public byte ch1_valsel { get { return _ch1_valsel; } set { if (_ch1_valsel != value) { IsConfEdit = true; _ch1_valsel = value; OnPropertyChanged(new PropertyChangedEventArgs("ch1_valsel")); } } }
        public byte ch2 { get { return _ch2; } set { if (_ch2 != value) { IsConfEdit = true; _ch2 = value; OnPropertyChanged(new PropertyChangedEventArgs("ch2")); } } }
        public byte ch2_valsel { get { return _ch2_valsel; } set { if (_ch2_valsel != value) { IsConfEdit = true; _ch2_valsel = value; OnPropertyChanged(new PropertyChangedEventArgs("ch2_valsel")); } } }
        public byte ch3 { get { return _ch3; } set { if (_ch3 != value) { IsConfEdit = true; _ch3 = value; OnPropertyChanged(new PropertyChangedEventArgs("ch3")); } } }
        public byte ch3_valsel { get { return _ch3_valsel; } set { if (_ch3_valsel != value) { IsConfEdit = true; _ch3_valsel = value; OnPropertyChanged(new PropertyChangedEventArgs("ch3_valsel")); } } }
        public byte chtrigger { get { return _chtrigger; } set { if (_chtrigger != value) { IsConfEdit = true; _chtrigger = value; OnPropertyChanged(new PropertyChangedEventArgs("chtrigger")); } } }

        /// <summary>
        /// Time code of the last trigger.
        /// </summary>
        public UInt32 TrgTime { get { return _TrgTime; } set { if (_TrgTime != value) { _TrgTime = value; OnPropertyChanged(new PropertyChangedEventArgs("TrgTime")); } } }
        /// <summary>
        /// Number of samples recorded since the last trigger.
        /// </summary>
        public int MessValueCount { get { return _MessValueCount; } set { if (_MessValueCount != value) { _MessValueCount = value; OnPropertyChanged(new PropertyChangedEventArgs("MessValueCount")); } } }

        /// <summary>
        /// Only bit 3 of param (IsSet) is offered as an option for this block.
        /// </summary>
        public override List<pmBlockParamDesc> GetParamOptionList()
        {
            return new List<pmBlockParamDesc>()
            {
                new pmBlockParamDesc() { BitPos = 3, BitCount = 1, Label = "IsSet", Desc = "" },
            };
        }

        public override void InitParameter(byte id, byte[] ba)
        {
            // The 9-byte minimum matches the record that GetRecord builds and ReadParameter
            // requests. Longer arrays are accepted and their extra bytes are ignored.
            if (ba == null || ba.Length < 9) throw new Exception("Parameter error!");
            Id = id;
            BlockFunction = (BLOCK_FUNCTION)ba[0];
            param = ba[1];
            // param is assigned directly, so the IsSet notification is raised by hand to refresh
            // anything bound to it.
            OnPropertyChanged(new PropertyChangedEventArgs("IsSet"));
            // The inputs go through their setters, so any byte that differs from the current value
            // sets IsConfEdit. ReadParameter clears it again afterwards.
            ch1 = ba[2];
            ch1_valsel = ba[3];
            ch2 = ba[4];
            ch2_valsel = ba[5];
            ch3 = ba[6];
            ch3_valsel = ba[7];
            chtrigger = ba[8];
            InitExtValues();
        }

        public override void InitExtParameter(byte[] ba)
        {
            // The scope has no extra record to parse, so this only clears the edit flag.
            IsConfEdit = false;
        }

        public override void SetDefault()
        {
            ch1 = 0xFF;
            ch1_valsel = 0;
            ch2 = 0xFF;
            ch2_valsel = 0;
            ch3 = 0xFF;
            ch3_valsel = 0;
            chtrigger = 0xFF;
        }

        /// <summary>
        /// Only block numbers are compared, not the value selectors, so an input linked with any
        /// selector counts as linked.
        /// </summary>
        public override bool IfChannelLinkTo(byte id)
        {
            if (ch1 == id) return true;
            if (ch2 == id) return true;
            if (ch3 == id) return true;
            if (chtrigger == id) return true;
            return false;
        }

        /// <summary>
        /// Index 0 is the trigger input, 1..3 the recorded channels (with their value selector).
        /// </summary>
        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            // When SetInToBlock_Ext handles the index, nothing below runs and no record is written
            // here.
            if (SetInToBlock_Ext(indexin, blocknummer, wertauswahl)) return;
            // An index outside 0..3 leaves every input as it was, yet the record is still written
            // below. For the trigger the selector argument is dropped, since the record has no
            // selector byte for it.
            switch (indexin)
            {
                case 0:
                    chtrigger = blocknummer;
                    break;
                case 1:
                    ch1 = blocknummer;
                    ch1_valsel = wertauswahl;
                    break;
                case 2:
                    ch2 = blocknummer;
                    ch2_valsel = wertauswahl;
                    break;
                case 3:
                    ch3 = blocknummer;
                    ch3_valsel = wertauswahl;
                    break;
            }
            WriteParameter();
        }

        public override List<pmBlockIODesc> IODescList
        {
            get
            {
                List<pmBlockIODesc> l = Get_Ext_IODescList();
                if (l != null) return l;
                l = new List<pmBlockIODesc>();
                // The trigger is a digital input using selector 201. The outputs use channel 255
                // and are addressed only by selectors 100 and 101, the same numbers
                // GetlOutValueByIndex and UpdateValues use.
                l.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = chtrigger, ChSel = 201, Label = "chtrigger", Desc = "Trigger", InIndex = 0 });
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch1, ChSel = ch1_valsel, Label = "ch1", Desc = "", InIndex = 1 });
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch2, ChSel = ch2_valsel, Label = "ch2", Desc = "", InIndex = 2 });
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch3, ChSel = ch3_valsel, Label = "ch3", Desc = "", InIndex = 3 });
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 100, Label = "TrgTime", Desc = "", IsCodeVal = true });
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 101, Label = "MessValueCount", Desc = "", IsCodeVal = false });
                return l;
            }
            // The list is rebuilt from the fields on every read, so assignments are discarded.
            set { }
        }

        public override void ReadParameter()
        {
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            // Reads exactly 9 bytes from region "1" at the block's configuration address.
            byte[] ba = pmSys.command.SystemBinReadConfig("1", addr.ToString(), "9");
            InitParameter(Id, ba);
            IsConfEdit = false;
        }

        private byte[] GetRecord()
        {
            // This byte order must stay the same as the one InitParameter reads; otherwise a write
            // followed by a read would shift every field.
            return new byte[] { (byte)BlockFunction, param, ch1, ch1_valsel, ch2, ch2_valsel, ch3, ch3_valsel, chtrigger };
        }

        public override void WriteParameter()
        {
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            // Sends the record, then clears the edit flag before WriteExtParameter and
            // UpdateConfig run.
            pmSys.command.SystemWriteConfig("1", addr.ToString(), "9", GetRecord());
            IsConfEdit = false;
            WriteExtParameter();
            UpdateConfig();
        }

        public override void WriteParameter(byte[] destarray)
        {
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            // Copies into a caller-owned configuration image at the block's address instead of
            // sending to the device. destarray must reach at least addr + 9 bytes, or
            // Buffer.BlockCopy throws. UpdateConfig is not called on this path.
            Buffer.BlockCopy(GetRecord(), 0, destarray, (int)addr, 9);
            IsConfEdit = false;
            WriteExtParameter();
        }

        public override double GetlOutValueByIndex(int index)
        {
            switch (index)
            {
                case 100: return TrgTime;
                case 101: return MessValueCount;
            }
            // Any other index, including 0, yields 0.
            return 0;
        }

        public override void UpdateValues()
        {
            // Requests 8 bytes for selectors 100 and 101. Bytes 0-3 hold the trigger time code and
            // bytes 4-7 the sample count.
            byte[] res = ReadValues(8, 100, 101);
            if (res == null) throw new Exception("Fehlerhaftes Ergebnis bei UpdateValues");
            TrgTime = BitConverter.ToUInt32(res, 0);
            // The count arrives as an unsigned 32-bit value and is stored through a cast to int.
            MessValueCount = (int)BitConverter.ToUInt32(res, 4);
            UpdateValuesExt();
        }
    }
}
