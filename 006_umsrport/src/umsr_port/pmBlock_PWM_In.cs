/*
 * Models a PWM input block as a 14-byte configuration record. Byte 0 is the block function, byte 1
 * is param, and a0, a1 and a2 are 4-byte floats at offsets 2, 6 and 10. InitParameter decodes the
 * record, and the two WriteParameter overloads encode the same layout either to the device through
 * pmSys.command or into a caller's image array at the block's configuration address. ReadParameter
 * fetches the record and then clears IsConfEdit, which the property setters raise during decoding.
 * UpdateValues sends a 4-byte request and stores the returned float in Wert.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using umsr_port.pm;

namespace umsr_port
{
    public class pmBlock_PWM_In : pmBlock
    {
        #region fields
        /// <summary>
        /// Backing fields for a0, a1 and a2, which are kept in the record at offsets 2, 6 and 10.
        /// </summary>
        private float _a0;
        private float _a1;
        private float _a2;
        /// <summary>
        /// Live value filled by UpdateValues; it is not part of the configuration record.
        /// </summary>
        private float _Wert;
        #endregion

        #region constructor

        public pmBlock_PWM_In()
        {
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_PWM_IN;
            HasNumericValues = true;

            SetDefaultMetaInfo();

        }

        public pmBlock_PWM_In(byte id)
        {
            Id = id;
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_PWM_IN;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }

        /// <summary>
        /// BlockFunction is not fixed here; InitParameter takes it from ba[0].
        /// </summary>
        public pmBlock_PWM_In(byte id, byte[] ba)
        {
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        public pmBlock_PWM_In(pmSystem sys, byte id, byte[] ba)
        {
            pmSys = sys;
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }
        #endregion
        #region public properties

        public override BitmapImage Symbol { get { return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/pwm.png")); } }
        /// <summary>
        /// Each setter sets IsConfEdit and raises a change only when the value actually differs, so
        /// assigning an equal value leaves the edit flag untouched.
        /// </summary>
        public float a0 { get { return _a0; } set { if (_a0 != value) { IsConfEdit = true; _a0 = value; OnPropertyChanged(new PropertyChangedEventArgs("a0")); } } }
        public float a1 { get { return _a1; } set { if (_a1 != value) { IsConfEdit = true; _a1 = value; OnPropertyChanged(new PropertyChangedEventArgs("a1")); } } }
        public float a2 { get { return _a2; } set { if (_a2 != value) { IsConfEdit = true; _a2 = value; OnPropertyChanged(new PropertyChangedEventArgs("a2")); } } }
        #endregion

        /// <summary>
        /// No param bits are described for this block, so the list is empty.
        /// </summary>
        public override List<pmBlockParamDesc> GetParamOptionList()
        {
            List<pmBlockParamDesc> result = new List<pmBlockParamDesc>();

            return result;
        }

        #region pmBlock Implementation
        public override void InitParameter(byte id, byte[] ba)
        {
            // ba needs at least 14 bytes; bytes beyond index 13 are ignored.
            if ((ba == null) || (ba.Length < 14) || (id < 0) || (id > 255)) throw new Exception("Parameter error!");

            Id = id;
            BlockFunction = (BLOCK_FUNCTION)ba[0];
            param = ba[1];

            // These go through the setters, so any changed value sets IsConfEdit; ReadParameter
            // resets it afterwards.
            a0 = BitConverter.ToSingle(ba, 2);            
            a1 = BitConverter.ToSingle(ba, 6);            
            a2 = BitConverter.ToSingle(ba, 10);
            InitExtValues();
        }
        public override void InitExtParameter(byte[] ba)
        {
            IsConfEdit = false;
        }
        public override void SetDefault()
        {
            a0 = 0;
            a1 = 0;
            a2 = 0;
        }
        /// <summary>
        /// The block has no input channel, so no other block id can be linked into it.
        /// </summary>
        public override bool IfChannelLinkTo(byte id)
        {
            return false;
        }
        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            // If the extension handler accepts the link, nothing is written; otherwise there is no
            // input to set and the unchanged record is written back.
            if (SetInToBlock_Ext(indexin, blocknummer, wertauswahl)) return;
            WriteParameter();
        }
        public override List<pmBlockIODesc> IODescList
        {
            get
            {
                List<pmBlockIODesc> result = Get_Ext_IODescList();
                if (result != null) return result;
                result = new List<pmBlockIODesc>();
                result.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = "Wert", Desc = "Hauptwert, Wertauswahl 0", IsCodeVal = false });
                return result;
            }
            set { }
        }

        public override void ReadParameter()
        {
            UInt32 addr = pmBlockFactory.GetConfigAddresFromId(Id);
            // Requests exactly the 14 record bytes at the block's address; InitParameter throws if
            // fewer arrive.
            byte[] ba = pmSys.command.SystemBinReadConfig("1", addr.ToString(), "14");
            InitParameter(Id, ba);
            IsConfEdit = false;
        }

        public override void WriteParameter()
        {
            // Encodes the same layout that InitParameter decodes, so a read followed by a write
            // reproduces the record.
            byte[] ba = new byte[14];
            ba[0] = (byte)BlockFunction;
            ba[1] = param;
            Buffer.BlockCopy(BitConverter.GetBytes(a0), 0, ba, 2, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(a1), 0, ba, 6, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(a2), 0, ba, 10, 4);

            UInt32 addr = pmBlockFactory.GetConfigAddresFromId(Id);
            pmSys.command.SystemWriteConfig("1", addr.ToString(), "14", ba);
            // The edit flag is cleared only after SystemWriteConfig returns, so if the write
            // throws, the block stays marked as edited.
            IsConfEdit = false;
            WriteExtParameter();
            UpdateConfig();
        }

        public override void WriteParameter(byte[] destarray)
        {
            byte[] ba = new byte[14];
            ba[0] = (byte)BlockFunction;
            ba[1] = param;
            Buffer.BlockCopy(BitConverter.GetBytes(a0), 0, ba, 2, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(a1), 0, ba, 6, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(a2), 0, ba, 10, 4);

            UInt32 addr = pmBlockFactory.GetConfigAddresFromId(Id);
            // destarray must hold at least addr + 14 bytes, or Buffer.BlockCopy throws an
            // ArgumentException before IsConfEdit is cleared.
            Buffer.BlockCopy(ba, 0, destarray, (int)addr, 14);
            IsConfEdit = false;
            WriteExtParameter();
        }
        /// <summary>
        /// Only index 0 (Wert) exists; every other index yields 0.
        /// </summary>
        public override double GetlOutValueByIndex(int index)
        {
            if (index == 0) return Wert;
            return 0;
        }

        #region numerical values

        /// <summary>
        /// Unlike the configuration properties, this setter does not touch IsConfEdit because Wert
        /// is a measured value.
        /// </summary>
        public float Wert { get { return _Wert; } set { if (_Wert != value) { _Wert = value; OnPropertyChanged(new PropertyChangedEventArgs("Wert")); } } }

        public override void UpdateValues()
        {
            // Request layout: bytes 0–1 hold command 1 low byte first, byte 2 holds the block Id,
            // and byte 3 is zero.
            byte[] tmp = new byte[4];
            UInt16 command = 1;
            tmp[0] = (byte)command;
            tmp[1] = (byte)(command >> 8);
            tmp[2] = Id;
            tmp[3] = 0x00;

            byte[] res = pmSys.command.SystemReadValues(tmp, 4);
            if (res == null || res.Length < 4) throw new Exception("Fehlerhaftes Ergebnis bei UpdateValues");

            // The first four response bytes are read as the float value.
            Wert = BitConverter.ToSingle(res, 0);
            UpdateValuesExt();
        }
        #endregion
        #endregion

        /// <summary>
        /// Because this always returns a non-null list, IODescList returns it with labels from
        /// application resources; TryFindResource yields null for a missing key, which leaves Label
        /// or Desc null.
        /// </summary>
        public override List<pmBlockIODesc> Get_Ext_IODescList()
        {
            return new List<pmBlockIODesc>()
            {
                new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)System.Windows.Application.Current.TryFindResource("Text_pmBlock_PWM_In_Ext_170416_110013"), Desc = (string)System.Windows.Application.Current.TryFindResource("Text_pmBlock_PWM_In_Ext_170416_110024"), IsCodeVal = false },
            };
        }
    }
}
