/*
 * Keeps the editor's copy of a counter input block. InitParameter parses the 14-byte record read
 * from region "1", and GetRecord rebuilds it in the same layout for both WriteParameter overloads.
 * The coefficient setters mark the block as edited, and reading or writing the record clears that
 * mark. UpdateValues polls the single float value, which is the block's only output.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using umsr_port.pm;

namespace umsr_port
{
    /// <summary>
    /// Counter input (code 5). Its record is the 14-byte one of its sibling pmBlock_PWM_In: byte 0
    /// function, byte 1 param, then the float coefficients a0, a1, a2 at offsets 2, 6 and 10.
    /// The live value Wert is the float read with value selector 0; BlockReset (from the editor)
    /// resets it.
    /// </summary>
    public class pmBlock_Counter_In : pmBlock
    {
        #region fields
        /// <summary>
        /// The coefficients are only stored in the record; this class reads and writes them but
        /// does no arithmetic with them.
        /// </summary>
        private float _a0;
        private float _a1;
        private float _a2;
        /// <summary>
        /// Last value from UpdateValues, kept for display and GetlOutValueByIndex.
        /// </summary>
        private float _Wert;
        #endregion

        #region constructor

        /// <summary>
        /// Builds an unconfigured block with all coefficients at 0, param left as it is and no
        /// system bound.
        /// </summary>
        public pmBlock_Counter_In(byte id)
        {
            Id = id;
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_COUNTER_IN;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }

        public pmBlock_Counter_In(byte id, byte[] ba)
        {
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        /// <summary>
        /// pmSys is set before InitParameter. Blocks from the other constructors need pmSys
        /// assigned before any device read or write.
        /// </summary>
        public pmBlock_Counter_In(pmSystem sys, byte id, byte[] ba)
        {
            pmSys = sys;
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }
        #endregion
        #region public properties

        public override BitmapImage Symbol { get { return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/counter.png")); } }
        /// <summary>
        /// Each coefficient setter raises IsConfEdit only when the value actually changes;
        /// assigning the current value does nothing.
        /// </summary>
        public float a0 { get { return _a0; } set { if (_a0 != value) { IsConfEdit = true; _a0 = value; OnPropertyChanged(new PropertyChangedEventArgs("a0")); } } }
        public float a1 { get { return _a1; } set { if (_a1 != value) { IsConfEdit = true; _a1 = value; OnPropertyChanged(new PropertyChangedEventArgs("a1")); } } }
        public float a2 { get { return _a2; } set { if (_a2 != value) { IsConfEdit = true; _a2 = value; OnPropertyChanged(new PropertyChangedEventArgs("a2")); } } }
        #endregion

        public override List<pmBlockParamDesc> GetParamOptionList()
        {
            // No param bits are offered for editing, but byte 1 is still carried through the
            // record unchanged.
            return new List<pmBlockParamDesc>();
        }

        #region pmBlock Implementation
        public override void InitParameter(byte id, byte[] ba)
        {
            // The record must hold at least 14 bytes; a shorter or null array throws before any
            // field changes.
            if (ba == null || ba.Length < 14) throw new Exception("Parameter error!");

            Id = id;
            BlockFunction = (BLOCK_FUNCTION)ba[0];
            param = ba[1];
            // Each coefficient takes 4 bytes after the two header bytes, hence offsets 2, 6 and
            // 10. Any value that differs from the current one raises IsConfEdit.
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
            // Zeroing goes through the setters, so the block counts as edited only if a
            // coefficient was not already 0.
            a0 = 0;
            a1 = 0;
            a2 = 0;
        }
        public override bool IfChannelLinkTo(byte id)
        {
            // The block has no input channel, so no block id ever counts as linked.
            return false;
        }
        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            // The block has no input channel of its own: the unchanged record is written back.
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
                // The only output uses selector 0, which matches index 0 of GetlOutValueByIndex
                // and the selector read by UpdateValues.
                result.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = "Wert", Desc = "Hauptwert, Wertauswahl 0", IsCodeVal = false });
                return result;
            }
            set { }
        }

        public override void ReadParameter()
        {
            UInt32 addr = pmBlockFactory.GetConfigAddresFromId(Id);
            // The edit flag is cleared after parsing because the coefficient setters raise it for
            // changed values.
            byte[] ba = pmSys.command.SystemBinReadConfig("1", addr.ToString(), "14");
            InitParameter(Id, ba);
            IsConfEdit = false;
        }

        /// <summary>
        /// The record in the layout InitParameter reads.
        /// </summary>
        private byte[] GetRecord()
        {
            byte[] ba = new byte[14];
            ba[0] = (byte)BlockFunction;
            ba[1] = param;
            Buffer.BlockCopy(BitConverter.GetBytes(a0), 0, ba, 2, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(a1), 0, ba, 6, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(a2), 0, ba, 10, 4);
            return ba;
        }

        public override void WriteParameter()
        {
            UInt32 addr = pmBlockFactory.GetConfigAddresFromId(Id);
            // The record goes to region "1" at the block's address; WriteExtParameter and then
            // UpdateConfig follow.
            pmSys.command.SystemWriteConfig("1", addr.ToString(), "14", GetRecord());
            IsConfEdit = false;
            WriteExtParameter();
            UpdateConfig();
        }

        /// <summary>
        /// Copies the record into a full configuration image at the block's config address.
        /// </summary>
        public override void WriteParameter(byte[] destarray)
        {
            UInt32 addr = pmBlockFactory.GetConfigAddresFromId(Id);
            // destarray must hold at least addr + 14 bytes, or BlockCopy throws; nothing is sent
            // to the device here.
            Buffer.BlockCopy(GetRecord(), 0, destarray, (int)addr, 14);
            IsConfEdit = false;
            WriteExtParameter();
        }
        public override double GetlOutValueByIndex(int index)
        {
            // Any index other than 0 returns 0.
            if (index == 0) return Wert;
            return 0;
        }

        #region numerical values

        public float Wert { get { return _Wert; } set { if (_Wert != value) { _Wert = value; OnPropertyChanged(new PropertyChangedEventArgs("Wert")); } } }

        public override void UpdateValues()
        {
            // Asks for 4 bytes, one float for selector 0. A null reply throws and Wert keeps its
            // old value.
            byte[] res = ReadValues(4, 0);
            if (res == null) throw new Exception("Fehlerhaftes Ergebnis bei UpdateValues");
            Wert = BitConverter.ToSingle(res, 0);
            UpdateValuesExt();
        }
        #endregion
        #endregion
    }
}
