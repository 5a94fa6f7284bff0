/*
 * Models a block whose whole configuration is a two-byte record (block function, then param) plus
 * one float live value. Records enter through InitParameter, either from a constructor's byte
 * array or from ReadParameter, which reads two bytes at the address pmBlockFactory derives from
 * Id. The two WriteParameter overloads rebuild the same two bytes, one for the device and one for
 * a caller's configuration image. UpdateValues decodes a four-byte reply into Wert, which
 * GetlOutValueByIndex reports on index 0.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using umsr_port.pm;

namespace umsr_port
{
    /// <summary>
    /// Data input or output over the SPI bus (code 14). Its record is the 2-byte one
    /// of pmBlock_Systemfunktion (byte 0 function, byte 1 param); the one live value is the
    /// float read with value selector 0.
    /// </summary>
    public class pmBlock_SPI : pmBlock
    {
        /// <summary>
        /// Backing field for the live value; it is changed only through the Wert setter and never
        /// written to the configuration record.
        /// </summary>
        private float _Wert;

        /// <summary>
        /// BlockFunction is fixed here and param keeps its default value. pmSys is not assigned
        /// here, yet ReadParameter and WriteParameter() reach the device through it.
        /// </summary>
        public pmBlock_SPI(byte id)
        {
            Id = id;
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_SPI;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }

        /// <summary>
        /// The block function is taken from the record's first byte by InitParameter.
        /// </summary>
        public pmBlock_SPI(byte id, byte[] ba)
        {
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        /// <summary>
        /// The only constructor in this class that sets pmSys, which the device-facing members use
        /// through pmSys.command.
        /// </summary>
        public pmBlock_SPI(pmSystem sys, byte id, byte[] ba)
        {
            pmSys = sys;
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        /// <summary>
        /// A new BitmapImage is created from the pack URI on every read.
        /// </summary>
        public override BitmapImage Symbol { get { return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/spi.png")); } }

        public override List<pmBlockParamDesc> GetParamOptionList()
        {
            // The param byte is not split into editable bit options for this block, so the list is
            // always empty.
            return new List<pmBlockParamDesc>();
        }

        public override void InitParameter(byte id, byte[] ba)
        {
            // Arrays longer than two bytes are accepted, and the extra bytes are ignored.
            if (ba == null || ba.Length < 2) throw new Exception("Parameter error!");
            Id = id;
            BlockFunction = (BLOCK_FUNCTION)ba[0];
            param = ba[1];
            OnPropertyChanged(new PropertyChangedEventArgs("IsSet"));
            InitExtValues();
        }

        public override void InitExtParameter(byte[] ba)
        {
            IsConfEdit = false;
        }

        public override void SetDefault()
        {
        }

        public override bool IfChannelLinkTo(byte id)
        {
            return false;
        }

        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            // The block has no input of its own: the unchanged record is written back.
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
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            // A null or short reply makes InitParameter throw before IsConfEdit is cleared, so the
            // flag keeps its earlier value.
            byte[] ba = pmSys.command.SystemBinReadConfig("1", addr.ToString(), "2");
            InitParameter(Id, ba);
            IsConfEdit = false;
        }

        public override void WriteParameter()
        {
            // Layout as in InitParameter: byte 0 function, byte 1 param.
            byte[] ba = new byte[] { (byte)BlockFunction, param };
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            pmSys.command.SystemWriteConfig("1", addr.ToString(), "2", ba);
            IsConfEdit = false;
            WriteExtParameter();
            UpdateConfig();
        }

        /// <summary>
        /// Copies the record into a full configuration image at the block's config address.
        /// </summary>
        public override void WriteParameter(byte[] destarray)
        {
            byte[] ba = new byte[] { (byte)BlockFunction, param };
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            // destarray must hold at least addr + 2 bytes. Nothing is sent to the device, and
            // UpdateConfig is not called here.
            Buffer.BlockCopy(ba, 0, destarray, (int)addr, 2);
            IsConfEdit = false;
            WriteExtParameter();
        }

        public override double GetlOutValueByIndex(int index)
        {
            // Every index other than 0 gives 0, and the float is widened to double.
            if (index == 0) return Wert;
            return 0;
        }

        /// <summary>
        /// Live data only: it notifies on a change and never sets IsConfEdit.
        /// </summary>
        public float Wert { get { return _Wert; } set { if (_Wert != value) { _Wert = value; OnPropertyChanged(new PropertyChangedEventArgs("Wert")); } } }

        public override void UpdateValues()
        {
            byte[] res = ReadValues(4, 0);
            if (res == null) throw new Exception("Fehlerhaftes Ergebnis bei UpdateValues");
            // Reply bytes 0..3 are read as a host-order float, and a reply shorter than four bytes
            // makes ToSingle throw.
            Wert = BitConverter.ToSingle(res, 0);
            UpdateValuesExt();
        }
    }
}
