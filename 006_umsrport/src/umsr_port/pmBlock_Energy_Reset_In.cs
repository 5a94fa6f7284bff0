using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using umsr_port.pm;

namespace umsr_port
{
    /// <summary>
    /// Energy billing with a reset input (code 11): up to 16 channels, each the value of a source
    /// block priced per unit; a pulse on chreset closes the billing period. Its record follows
    /// its sibling pmBlock_S0_Reset_In (function, param, then the links): byte 0 function, byte
    /// 1 param, byte 2 chreset, byte 3 ch_count. The channel table does not fit the record and
    /// lives in the block's ext slot (region "6"): bytes 0..31 Ch and ValSel of channels 0..15,
    /// bytes 32..33 the Use bits, bytes 34..97 the 16 float prices.
    /// </summary>
    public class pmBlock_Energy_Reset_In : pmBlock
    {
        private const int MAX_CH_COUNT = 16;
        private const int EXT_LEN = 2 * MAX_CH_COUNT + 2 + 4 * MAX_CH_COUNT;

        private byte _chreset = 255;
        private int _ch_count = MAX_CH_COUNT;
        private uint _Impulsanzahl;
        private ObservableCollection<EnergyResetValue> _ChList = new ObservableCollection<EnergyResetValue>();
        /// <summary>
        /// The stored settings of all 16 channels; ChList shows the first ch_count of them.
        /// </summary>
        private EnergyResetValue[] channels = new EnergyResetValue[MAX_CH_COUNT];

        public pmBlock_Energy_Reset_In(byte id)
        {
            Id = id;
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_ENERGY_RESET_IN;
            HasNumericValues = true;
            CreateChannels();
            SetDefaultMetaInfo();
        }

        /// <summary>
        /// BlockFunction is not set here. InitParameter takes it from ba[0].
        /// </summary>
        public pmBlock_Energy_Reset_In(byte id, byte[] ba)
        {
            HasNumericValues = true;
            CreateChannels();
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        public pmBlock_Energy_Reset_In(pmSystem sys, byte id, byte[] ba)
        {
            pmSys = sys;
            HasNumericValues = true;
            CreateChannels();
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        private void CreateChannels()
        {
            for (int i = 0; i < MAX_CH_COUNT; i++)
                channels[i] = new EnergyResetValue(this, i);
            UpdateChList();
        }

        public override BitmapImage Symbol { get { return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/energie_abrechnung.png")); } }

        public byte chreset
        {
            get { return _chreset; }
            set
            {
                if (_chreset == value) return;
                IsConfEdit = true;
                _chreset = value;
                OnPropertyChanged(new PropertyChangedEventArgs("chreset"));
            }
        }

        /// <summary>
        /// Number of channels in use (1..16); UpdateChList makes ChList follow it.
        /// </summary>
        public int ch_count
        {
            get { return _ch_count; }
            set
            {
                if (_ch_count == value) return;
                IsConfEdit = true;
                _ch_count = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ch_count"));
            }
        }

        public ObservableCollection<EnergyResetValue> ChList
        {
            get { return _ChList; }
        }

        /// <summary>
        /// Reset pulses counted by the device; a change marks a new billing period.
        /// </summary>
        public uint Impulsanzahl
        {
            get { return _Impulsanzahl; }
            set { if (_Impulsanzahl != value) { _Impulsanzahl = value; OnPropertyChanged(new PropertyChangedEventArgs("Impulsanzahl")); } }
        }

        /// <summary>
        /// Makes ChList hold the first ch_count channels.
        /// </summary>
        public void UpdateChList()
        {
            int n = Math.Max(0, Math.Min(MAX_CH_COUNT, ch_count));
            while (_ChList.Count > n)
                _ChList.RemoveAt(_ChList.Count - 1);
            while (_ChList.Count < n)
                _ChList.Add(channels[_ChList.Count]);
            OnPropertyChanged(new PropertyChangedEventArgs("ChList"));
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
            if (ba == null || ba.Length < 4) throw new Exception("Parameter error!");
            Id = id;
            BlockFunction = (BLOCK_FUNCTION)ba[0];
            param = ba[1];
            OnPropertyChanged(new PropertyChangedEventArgs("IsSet"));
            chreset = ba[2];
            ch_count = ba[3];
            UpdateChList();
            InitExtValues();
        }

        /// <summary>
        /// Fills the channel table from the ext slot. Without a system (a block built from bytes
        /// alone) or on a short read the channels keep their settings.
        /// </summary>
        public override void InitExtValues()
        {
            if (pmSys == null) return;
            byte[] ba = ReadExtData(EXT_LEN);
            if (ba == null) return;
            SetChannelData(ba);
        }

        public override void WriteExtParameter()
        {
            if (pmSys == null) return;
            WriteExtData(GetChannelData());
        }

        /// <summary>
        /// The channel table in the ext-slot layout (see the class summary).
        /// </summary>
        private byte[] GetChannelData()
        {
            byte[] ba = new byte[EXT_LEN];
            ushort use = 0;
            for (int i = 0; i < MAX_CH_COUNT; i++)
            {
                ba[2 * i] = channels[i].Ch;
                ba[2 * i + 1] = channels[i].ValSel;
                if (channels[i].Use) use |= (ushort)(1 << i);
                Buffer.BlockCopy(BitConverter.GetBytes(channels[i].Scale), 0, ba, 2 * MAX_CH_COUNT + 2 + 4 * i, 4);
            }
            Buffer.BlockCopy(BitConverter.GetBytes(use), 0, ba, 2 * MAX_CH_COUNT, 2);
            return ba;
        }

        private void SetChannelData(byte[] ba)
        {
            ushort use = BitConverter.ToUInt16(ba, 2 * MAX_CH_COUNT);
            for (int i = 0; i < MAX_CH_COUNT; i++)
            {
                channels[i].Ch = ba[2 * i];
                channels[i].ValSel = ba[2 * i + 1];
                channels[i].Use = (use & (1 << i)) != 0;
                channels[i].Scale = BitConverter.ToSingle(ba, 2 * MAX_CH_COUNT + 2 + 4 * i);
            }
        }

        public override void InitExtParameter(byte[] ba)
        {
            IsConfEdit = false;
        }

        public override void SetDefault()
        {
            chreset = 255;
            ch_count = MAX_CH_COUNT;
            foreach (EnergyResetValue v in channels)
                v.SetDefaults();
            UpdateChList();
        }

        public override bool IfChannelLinkTo(byte id)
        {
            if (chreset == id) return true;
            for (int i = 0; i < ch_count && i < MAX_CH_COUNT; i++)
                if (channels[i].Ch == id) return true;
            return false;
        }

        /// <summary>
        /// Index 0 is the reset input, 1..16 the channels 0..15 (with their value selector).
        /// </summary>
        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            if (SetInToBlock_Ext(indexin, blocknummer, wertauswahl)) return;
            if (indexin == 0)
                chreset = blocknummer;
            else if (indexin >= 1 && indexin <= MAX_CH_COUNT)
            {
                channels[indexin - 1].Ch = blocknummer;
                channels[indexin - 1].ValSel = wertauswahl;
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
                l.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = chreset, ChSel = 201, Label = "chreset", Desc = "Abrechnungsimpuls", InIndex = 0 });
                for (int i = 0; i < ch_count && i < MAX_CH_COUNT; i++)
                    l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = channels[i].Ch, ChSel = channels[i].ValSel, Label = "Kanal" + (i + 1).ToString(), Desc = "", InIndex = (byte)(i + 1) });
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 100, Label = "Impulsanzahl", Desc = "", IsCodeVal = false });
                return l;
            }
            set { }
        }

        public override void ReadParameter()
        {
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            byte[] ba = pmSys.command.SystemBinReadConfig("1", addr.ToString(), "4");
            InitParameter(Id, ba);
            IsConfEdit = false;
        }

        private byte[] GetRecord()
        {
            return new byte[] { (byte)BlockFunction, param, chreset, (byte)ch_count };
        }

        public override void WriteParameter()
        {
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            pmSys.command.SystemWriteConfig("1", addr.ToString(), "4", GetRecord());
            IsConfEdit = false;
            WriteExtParameter();
            UpdateConfig();
        }

        public override void WriteParameter(byte[] destarray)
        {
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            Buffer.BlockCopy(GetRecord(), 0, destarray, (int)addr, 4);
            IsConfEdit = false;
            WriteExtParameter();
        }

        public override double GetlOutValueByIndex(int index)
        {
            if (index == 100) return Impulsanzahl;
            return 0;
        }

        /// <summary>
        /// Reads, per channel i of ch_count, its power (selector i), the cost since the last reset
        /// pulse (16 + i) and the cost of the previous period (32 + i), then Impulsanzahl (100).
        /// </summary>
        public void ReadChValues()
        {
            int n = Math.Max(0, Math.Min(MAX_CH_COUNT, ch_count));
            byte[] sel = new byte[3 * n + 1];
            for (int i = 0; i < n; i++)
            {
                sel[i] = (byte)i;
                sel[n + i] = (byte)(MAX_CH_COUNT + i);
                sel[2 * n + i] = (byte)(2 * MAX_CH_COUNT + i);
            }
            sel[3 * n] = 100;
            byte[] res = ReadValues(4 * sel.Length, sel);
            if (res == null) throw new Exception("Fehlerhaftes Ergebnis bei ReadChValues");
            for (int i = 0; i < n; i++)
            {
                channels[i].CurPower = BitConverter.ToSingle(res, 4 * i);
                channels[i].CurScaleEnergy = BitConverter.ToSingle(res, 4 * (n + i));
                channels[i].PrevScaleEnergy = BitConverter.ToSingle(res, 4 * (2 * n + i));
            }
            Impulsanzahl = BitConverter.ToUInt32(res, 4 * 3 * n);
        }

        public override void UpdateValues()
        {
            ReadChValues();
            UpdateValuesExt();
        }
    }
}
