using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using umsr_port.pm;

namespace umsr_port
{
    /// <summary>
    /// S0 pulse input of an energy meter (code 9). Its 10-byte record follows its sibling
    /// pmBlock_S0_Reset_In: byte 0 function, byte 1 param, bytes 2-5 the float scale (value of
    /// one pulse; the sibling keeps its channel links there, which a pin input does not have),
    /// bytes 6-9 the main pulse counter. As in the sibling, WriteParameter() sends the record
    /// without the counter, which the device counts on. Live values: Wert (selector 0), the
    /// main counter (selector 100, cleared by ResetMainCounter) and the temporary counter
    /// (selector 101, cleared by BlockReset).
    /// </summary>
    public class pmBlock_S0_In : pmBlock
    {
        private float _scale = 1;
        private uint _counter = 0;
        private float _Wert = 0;
        private uint _Impuls_Counter = 0;
        private uint _temp_Impuls_Counter = 0;

        public pmBlock_S0_In(byte id)
        {
            this.Id = id;
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_S0_IN;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }

        /// <summary>
        /// BlockFunction is not set here. InitParameter takes it from ba[0].
        /// </summary>
        public pmBlock_S0_In(byte id, byte[] ba)
        {
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        public pmBlock_S0_In(pmSystem sys, byte id, byte[] ba)
        {
            this.pmSys = sys;
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        public override BitmapImage Symbol
        {
            get { return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/so.png")); }
        }

        /// <summary>
        /// Value of one pulse, e.g. 0.001 kWh for a meter with 1000 pulses per kWh.
        /// </summary>
        public float scale
        {
            get { return _scale; }
            set
            {
                if (_scale == value) return;
                IsConfEdit = true;
                _scale = value;
                OnPropertyChanged(new PropertyChangedEventArgs("scale"));
            }
        }

        /// <summary>
        /// Lives at offset 6..9 of the 10-byte configuration.
        /// </summary>
        public uint counter
        {
            get { return _counter; }
            set
            {
                if (_counter == value) return;
                IsConfEdit = true;
                _counter = value;
                OnPropertyChanged(new PropertyChangedEventArgs("counter"));
            }
        }

        public override List<pmBlockParamDesc> GetParamOptionList()
        {
            return new List<pmBlockParamDesc>()
            {
                new pmBlockParamDesc() { BitPos = 3, BitCount = 1, Label = "IsSet", Desc = "" },
            };
        }

        public override void InitParameter(byte id, byte[] ba)
        {
            if (ba == null || ba.Length < 10) throw new Exception("Parameter error!");
            this.Id = id;
            this.BlockFunction = (BLOCK_FUNCTION)ba[0];
            this.param = ba[1];
            OnPropertyChanged(new PropertyChangedEventArgs("IsSet"));
            this.scale = BitConverter.ToSingle(ba, 2);
            this.counter = BitConverter.ToUInt32(ba, 6);
            InitExtValues();
        }

        public override void InitExtParameter(byte[] ba)
        {
            IsConfEdit = false;
        }

        public override void SetDefault()
        {
            this.scale = 1;
            this.counter = 0;
        }

        public override bool IfChannelLinkTo(byte id)
        {
            return false;
        }

        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            // The pin is the block's only source: the unchanged record is written back.
            if (SetInToBlock_Ext(indexin, blocknummer, wertauswahl)) return;
            WriteParameter();
        }

        public override List<pmBlockIODesc> IODescList
        {
            get
            {
                List<pmBlockIODesc> l = Get_Ext_IODescList();
                if (l != null) return l;
                l = new List<pmBlockIODesc>();
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = "Wert", Desc = "Hauptwert, Wertauswahl 0", IsCodeVal = false });
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 100, Label = "Impuls Counter", Desc = "", IsCodeVal = false });
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 101, Label = "temp Impuls Counter", Desc = "", IsCodeVal = false });
                return l;
            }
            set { }
        }

        public override void ReadParameter()
        {
            uint Addr = pmBlockFactory.GetConfigAddresFromId(Id);
            byte[] ba = pmSys.command.SystemBinReadConfig("1", Addr.ToString(), "10");
            InitParameter(Id, ba);
            IsConfEdit = false;
        }

        /// <summary>
        /// The full record in the layout InitParameter reads.
        /// </summary>
        private byte[] GetRecord()
        {
            byte[] ba = new byte[10];
            ba[0] = (byte)BlockFunction;
            ba[1] = param;
            Buffer.BlockCopy(BitConverter.GetBytes(scale), 0, ba, 2, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(counter), 0, ba, 6, 4);
            return ba;
        }

        public override void WriteParameter()
        {
            // Only the first six bytes are sent, as in pmBlock_S0_Reset_In: the counter at
            // offsets 6 to 9 is the device's.
            byte[] ba = new byte[6];
            Buffer.BlockCopy(GetRecord(), 0, ba, 0, 6);
            uint Addr = pmBlockFactory.GetConfigAddresFromId(Id);
            pmSys.command.SystemWriteConfig("1", Addr.ToString(), "6", ba);
            IsConfEdit = false;
            WriteExtParameter();
            UpdateConfig();
        }

        public override void WriteParameter(byte[] destarray)
        {
            uint Addr = pmBlockFactory.GetConfigAddresFromId(Id);
            Buffer.BlockCopy(GetRecord(), 0, destarray, (int)Addr, 10);
            IsConfEdit = false;
            WriteExtParameter();
        }

        public override double GetlOutValueByIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return Wert;
                case 100:
                    return Impuls_Counter;
                case 101:
                    return temp_Impuls_Counter;
            }
            return 0;
        }

        public float Wert
        {
            get { return _Wert; }
            set { if (_Wert != value) { _Wert = value; OnPropertyChanged(new PropertyChangedEventArgs("Wert")); } }
        }

        /// <summary>
        /// Pulses since the main counter was last reset.
        /// </summary>
        public uint Impuls_Counter
        {
            get { return _Impuls_Counter; }
            set { if (_Impuls_Counter != value) { _Impuls_Counter = value; OnPropertyChanged(new PropertyChangedEventArgs("Impuls_Counter")); } }
        }

        /// <summary>
        /// Pulses since the last BlockReset.
        /// </summary>
        public uint temp_Impuls_Counter
        {
            get { return _temp_Impuls_Counter; }
            set { if (_temp_Impuls_Counter != value) { _temp_Impuls_Counter = value; OnPropertyChanged(new PropertyChangedEventArgs("temp_Impuls_Counter")); } }
        }

        public string WertText
        {
            get { return Wert.ToString(Format) + " " + Unit; }
        }

        /// <summary>
        /// The consumption since the main counter was reset: pulses times scale.
        /// </summary>
        public string consumText
        {
            get { return (Impuls_Counter * scale).ToString(Format) + " " + Unit; }
        }

        /// <summary>
        /// The consumption since the last BlockReset.
        /// </summary>
        public string tempconsumText
        {
            get { return (temp_Impuls_Counter * scale).ToString(Format) + " " + Unit; }
        }

        /// <summary>
        /// Sets the device's main pulse counter to 0.
        /// </summary>
        public void ResetMainCounter()
        {
            pmSys.command.BlockSetCounter(Id.ToString(), "0");
        }

        public override void UpdateValues()
        {
            // Reply: the float Wert, then the two uint32 counters.
            byte[] bvalues = ReadValues(12, 0, 100, 101);
            if (bvalues == null) throw new Exception("Fehlerhaftes Ergebnis bei UpdateValues");
            this.Wert = BitConverter.ToSingle(bvalues, 0);
            this.Impuls_Counter = BitConverter.ToUInt32(bvalues, 4);
            this.temp_Impuls_Counter = BitConverter.ToUInt32(bvalues, 8);
            UpdateValuesExt();
        }
    }
}
