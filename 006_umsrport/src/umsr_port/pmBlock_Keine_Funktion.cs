using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using umsr_port.pm;

namespace umsr_port
{
    /// <summary>
    /// An unwired function slot (code 0). The factory also builds it for a function code it does
    /// not know, and the block list uses it as a placeholder. Its record is the 2-byte one of
    /// pmBlock_Systemfunktion: byte 0 function, byte 1 param. It has no inputs and no values.
    /// </summary>
    public class pmBlock_Keine_Funktion : pmBlock
    {
        public pmBlock_Keine_Funktion(byte id)
        {
            Id = id;
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION;
            SetDefaultMetaInfo();
        }

        /// <summary>
        /// The block function is taken from the record's first byte, so an unknown code is kept
        /// and written back unchanged.
        /// </summary>
        public pmBlock_Keine_Funktion(byte id, byte[] ba)
        {
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        public pmBlock_Keine_Funktion(pmSystem sys, byte id, byte[] ba)
        {
            pmSys = sys;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        public override BitmapImage Symbol { get { return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/no2.png")); } }

        public override List<pmBlockParamDesc> GetParamOptionList()
        {
            return new List<pmBlockParamDesc>();
        }

        public override void InitParameter(byte id, byte[] ba)
        {
            if (ba == null || ba.Length < 2) throw new Exception("Parameter error!");
            Id = id;
            BlockFunction = (BLOCK_FUNCTION)ba[0];
            param = ba[1];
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
            if (SetInToBlock_Ext(indexin, blocknummer, wertauswahl)) return;
            WriteParameter();
        }

        public override List<pmBlockIODesc> IODescList
        {
            get
            {
                List<pmBlockIODesc> result = Get_Ext_IODescList();
                if (result != null) return result;
                return new List<pmBlockIODesc>();
            }
            set { }
        }

        public override void ReadParameter()
        {
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            byte[] ba = pmSys.command.SystemBinReadConfig("1", addr.ToString(), "2");
            InitParameter(Id, ba);
            IsConfEdit = false;
        }

        public override void WriteParameter()
        {
            byte[] ba = new byte[] { (byte)BlockFunction, param };
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            pmSys.command.SystemWriteConfig("1", addr.ToString(), "2", ba);
            IsConfEdit = false;
            WriteExtParameter();
            UpdateConfig();
        }

        public override void WriteParameter(byte[] destarray)
        {
            byte[] ba = new byte[] { (byte)BlockFunction, param };
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            Buffer.BlockCopy(ba, 0, destarray, (int)addr, 2);
            IsConfEdit = false;
            WriteExtParameter();
        }

        public override double GetlOutValueByIndex(int index)
        {
            return 0;
        }

        /// <summary>
        /// A slot without a function has no values on the device, so nothing is read.
        /// </summary>
        public override void UpdateValues()
        {
            UpdateValuesExt();
        }
    }
}
