/*
 * Keeps the editor's copy of a digital output block. InitParameter parses its 8-byte record from
 * region "1", GetRecord rebuilds it for the WriteParameter overloads, and ReadParameter reads it
 * back. Four bit properties are views onto param; the channel and counter setters mark the block
 * as edited, and reading or writing the record clears that mark. SetInToBlock rewires ch_in or
 * chreset and writes the record immediately. UpdateValues polls Count and a state byte whose bits
 * are copied into param with the same masks, leaving the edit flag as it was.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using umsr_port.pm;

namespace umsr_port
{
    /// <summary>
    /// Digital output pin (code 8), driven by the digital block wired to ch_in. The editor
    /// shows it beside pmBlock_bool_Merker, so its 8-byte record is the one of that sibling:
    /// byte 0 function, byte 1 param bits, byte 2 ch_in, bytes 3-6 counter, byte 7 chreset.
    /// Live values: Count (value selector 0) and the state bits (selector 200).
    /// </summary>
    public class pmBlock_Digital_Out : pmBlock
    {
        /// <summary>
        /// Configuration counter stored in bytes 3 to 6 of the record. It is separate from Count,
        /// the live value read by UpdateValues.
        /// </summary>
        private UInt32 _counter;
        /// <summary>
        /// Live value from selector 0, held as a float and never written back.
        /// </summary>
        private float _Count;
        /// <summary>
        /// 255 marks an unconnected input.
        /// </summary>
        private byte _ch_in = 255;
        /// <summary>
        /// Reset input channel; like ch_in, it is 255 when unconnected.
        /// </summary>
        private byte _chreset = 255;
        /// <summary>
        /// Bit masks into param, as in pmBlock_bool_Merker; each equals 1 shifted by the BitPos
        /// listed in GetParamOptionList.
        /// </summary>
        private byte Invertieren_BM = 1;
        private byte Interrupt_BM = 2;
        private byte RisingEdge_BM = 4;
        private byte IsSet_BM = 8;

        /// <summary>
        /// Builds an unconfigured block with both inputs at 255, counter at 0 and param left as it
        /// is.
        /// </summary>
        public pmBlock_Digital_Out(byte id)
        {
            Id = id;
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITAL_OUT;
            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }

        /// <summary>
        /// The function code comes from ba[0] through InitParameter.
        /// </summary>
        public pmBlock_Digital_Out(byte id, byte[] ba)
        {
            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        /// <summary>
        /// pmSys is set before InitParameter. The other constructors leave pmSys to be assigned
        /// before any device read or write.
        /// </summary>
        public pmBlock_Digital_Out(pmSystem sys, byte id, byte[] ba)
        {
            pmSys = sys;
            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        public override BitmapImage Symbol
        {
            get { return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/dout_red.png")); }
        }

        public byte ch_in
        {
            get { return _ch_in; }
            set
            {
                // Writes of the current value return early, so IsConfEdit and the notification
                // fire only on a change; counter and chreset follow the same rule.
                if (_ch_in == value) return;
                IsConfEdit = true;
                _ch_in = value; OnPropertyChanged(new PropertyChangedEventArgs("ch_in"));
            }
        }
        public UInt32 counter
        {
            get { return _counter; }
            set
            {
                if (_counter == value) return;
                IsConfEdit = true;
                _counter = value; OnPropertyChanged(new PropertyChangedEventArgs("counter"));
            }
        }
        public byte chreset
        {
            get { return _chreset; }
            set
            {
                if (_chreset == value) return;
                IsConfEdit = true;
                _chreset = value; OnPropertyChanged(new PropertyChangedEventArgs("chreset"));
            }
        }

        public override List<pmBlockParamDesc> GetParamOptionList()
        {
            List<pmBlockParamDesc> ret = new List<pmBlockParamDesc>();
            ret.Add(new pmBlockParamDesc() { BitPos = 0, BitCount = 1, Label = "Invertieren", Desc = "" });
            ret.Add(new pmBlockParamDesc() { BitPos = 1, BitCount = 1, Label = "Interrupt", Desc = "" });
            ret.Add(new pmBlockParamDesc() { BitPos = 2, BitCount = 1, Label = "RisingEdge", Desc = "" });
            ret.Add(new pmBlockParamDesc() { BitPos = 3, BitCount = 1, Label = "IsSet", Desc = "" });
            return ret;
        }

        public bool Invertieren
        {
            get { return (param & Invertieren_BM) != 0; }
            // Each bit setter changes one bit of param and always notifies, even when the bit
            // already held the new value.
            set { if (value) param |= Invertieren_BM; else param &= (byte)~Invertieren_BM; OnPropertyChanged(new PropertyChangedEventArgs("Invertieren")); }
        }
        public bool Interrupt
        {
            get { return (param & Interrupt_BM) != 0; }
            set { if (value) param |= Interrupt_BM; else param &= (byte)~Interrupt_BM; OnPropertyChanged(new PropertyChangedEventArgs("Interrupt")); }
        }
        public bool RisingEdge
        {
            get { return (param & RisingEdge_BM) != 0; }
            set { if (value) param |= RisingEdge_BM; else param &= (byte)~RisingEdge_BM; OnPropertyChanged(new PropertyChangedEventArgs("RisingEdge")); }
        }
        public override bool IsSet
        {
            get { return (param & IsSet_BM) != 0; }
            set { if (value) param |= IsSet_BM; else param &= (byte)~IsSet_BM; OnPropertyChanged(new PropertyChangedEventArgs("IsSet")); }
        }

        public override void InitParameter(byte id, byte[] ba)
        {
            // Needs at least the 8 record bytes; null or shorter input throws before any field
            // changes.
            if (ba == null || ba.Length < 8) throw new Exception("Parameter error!");
            Id = id;
            BlockFunction = (BLOCK_FUNCTION)ba[0];
            // param is assigned directly, so the bit properties are raised by hand.
            param = ba[1];
            OnPropertyChanged(new PropertyChangedEventArgs("Invertieren"));
            OnPropertyChanged(new PropertyChangedEventArgs("Interrupt"));
            OnPropertyChanged(new PropertyChangedEventArgs("RisingEdge"));
            OnPropertyChanged(new PropertyChangedEventArgs("IsSet"));
            // These go through the setters, so changed values raise IsConfEdit; ReadParameter
            // clears it afterwards.
            ch_in = ba[2];
            // Bytes 3 to 6 form the counter, e.g. 0x10 0x27 0x00 0x00 gives 10000 on a
            // little-endian host.
            counter = BitConverter.ToUInt32(ba, 3);
            chreset = ba[7];
            InitExtValues();
        }
        public override void InitExtParameter(byte[] ba)
        {
            IsConfEdit = false;
        }
        public override void SetDefault()
        {
            // Disconnects both inputs by setting them to 255 and zeroes the counter; the param
            // bits keep their values.
            ch_in = 255;
            counter = 0;
            chreset = 255;
        }
        public override bool IfChannelLinkTo(byte id)
        {
            // True when either input is wired to id. Because unconnected inputs hold 255, id 255
            // also matches them.
            if (ch_in == id) return true;
            if (chreset == id) return true;
            return false;
        }
        /// <summary>
        /// Index 0 wires ch_in and index 1 the reset input; the record is written at once.
        /// </summary>
        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            if (SetInToBlock_Ext(indexin, blocknummer, wertauswahl)) return;
            // Other indexes change nothing but still rewrite the record. For example,
            // SetInToBlock(1, 12, 0) sets chreset to 12 and writes all 8 bytes. wertauswahl is
            // only passed to SetInToBlock_Ext.
            switch (indexin)
            {
                case 0:
                    ch_in = blocknummer;
                    break;
                case 1:
                    chreset = blocknummer;
                    break;
            }
            WriteParameter();
        }
        public override List<pmBlockIODesc> IODescList
        {
            get
            {
                List<pmBlockIODesc> b = Get_Ext_IODescList();
                if (b != null) return b;
                b = new List<pmBlockIODesc>();
                // The inputs carry InIndex 0 and 1, the indexes SetInToBlock expects; Ch shows the
                // wired block or 255.
                b.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch_in, ChSel = 201, InIndex = 0, Label = "ch_in", Desc = "Kanalnummer der boolschen Quelle" });
                b.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = chreset, ChSel = 201, InIndex = 1, Label = "chreset", Desc = "" });
                // The IsSet output uses selector 201, the index at which GetlOutValueByIndex
                // returns 1 or 0.
                b.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = "IsSet", Desc = "dig. Ausgang gesetzt" });
                b.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = "Count", Desc = "Hauptwert, Wertauswahl 0", IsCodeVal = false });
                return b;
            }
            set { }
        }

        public override void ReadParameter()
        {
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            // The edit flag is cleared after parsing because the channel and counter setters may
            // have raised it.
            byte[] ar = pmSys.command.SystemBinReadConfig("1", addr.ToString(), "8");
            InitParameter(Id, ar);
            IsConfEdit = false;
        }

        /// <summary>
        /// The record in the layout InitParameter reads.
        /// </summary>
        private byte[] GetRecord()
        {
            byte[] ar = new byte[8];
            ar[0] = (byte)BlockFunction;
            ar[1] = param;
            ar[2] = ch_in;
            // counter is written in BitConverter's byte order, the same order ToUInt32 reads in
            // InitParameter.
            Buffer.BlockCopy(BitConverter.GetBytes(counter), 0, ar, 3, 4);
            ar[7] = chreset;
            return ar;
        }

        public override void WriteParameter()
        {
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            // Writes the record to region "1" at the block's address; WriteExtParameter and then
            // UpdateConfig follow.
            pmSys.command.SystemWriteConfig("1", addr.ToString(), "8", GetRecord());
            IsConfEdit = false;
            WriteExtParameter();
            UpdateConfig();
        }

        /// <summary>
        /// Copies the record into a full configuration image at the block's address.
        /// </summary>
        public override void WriteParameter(byte[] destarray)
        {
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            // destarray must hold at least addr + 8 bytes, or BlockCopy throws; nothing is sent to
            // the device.
            Buffer.BlockCopy(GetRecord(), 0, destarray, (int)addr, 8);
            IsConfEdit = false;
            WriteExtParameter();
        }

        public override double GetlOutValueByIndex(int index)
        {
            switch (index)
            {
                // Index 0 returns Count and index 201 maps IsSet to 1 or 0; every other index
                // returns 0.
                case 0:
                    return Count;
                case 201:
                    return IsSet ? 1 : 0;
            }
            return 0;
        }

        public float Count
        {
            get { return _Count; }
            set
            {
                if (_Count == value) return;
                _Count = value; OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            }
        }

        /// <summary>
        /// Reads Count (selector 0) and the live state bits (selector 200); the refresh does not
        /// count as an edit.
        /// </summary>
        public override void UpdateValues()
        {
            // Asks for 5 bytes: the 4-byte Count for selector 0 at offset 0, then one state byte
            // for selector 200 at offset 4.
            byte[] ba = ReadValues(5, 0, 200);
            if (ba == null) throw new Exception("Fehlerhaftes Ergebnis bei UpdateValues");
            Count = BitConverter.ToSingle(ba, 0);
            // IsConfEdit is saved here and restored after the four bit assignments, so the flag
            // ends as it was before the refresh, whatever those assignments change.
            bool bm = IsConfEdit;
            byte bits = ba[4];
            // The state byte uses the param masks. For example, 0x09 sets IsSet and Invertieren
            // and clears Interrupt and RisingEdge.
            IsSet = (bits & IsSet_BM) > 0;
            Interrupt = (bits & Interrupt_BM) > 0;
            RisingEdge = (bits & RisingEdge_BM) > 0;
            Invertieren = (bits & Invertieren_BM) > 0;
            IsConfEdit = bm;
            UpdateValuesExt();
        }
    }
}
