/*
 * Models one ATM90 metering block for the editor. Its 3-byte configuration record is read from or
 * written to config region "1" at the address pmBlockFactory derives from Id. InitParameter parses
 * that record and GetRecord builds it in the same layout. The calcfactor setter marks the block as
 * edited, and ReadParameter and both WriteParameter overloads clear that mark once the record
 * matches the device or the image. UpdateValues polls six float values and a time code over the
 * block's system and publishes each through change notifications. GetCurrentCalParamSet merges the
 * ext-slot calibration data with calcfactor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using umsr_port.converter;
using umsr_port.pm;
using umsr_port.pmsystem;
using umsr_port.system;

namespace umsr_port
{
    /// <summary>
    /// Three-phase energy input on an ATM90E36 metering chip (code 12). The record is 3 bytes:
    /// byte 0 function, byte 1 param (bit 0 AutomaticReset, bit 3 IsSet), byte 2 calcfactor,
    /// the current factor by which the ATM90 views scale raw currents and powers. The chip's
    /// calibration set lives in the block's ext slot (region "6", 60 bytes, ATMCalibrationDS);
    /// its registers are read and written through RegisterList.
    /// </summary>
    public class pmBlock_ATM90_In : pmBlock
    {
        /// <summary>
        /// Starts at 1, so a block built from the id alone scales by one until a record supplies
        /// byte 2; SetDefault returns it to 1.
        /// </summary>
        private byte _calcfactor = 1;
        /// <summary>
        /// Masks into param that match the BitPos values in GetParamOptionList: bit 0 is 0x01 and
        /// bit 3 is 0x08. Bits 1 and 2 have no property here and pass through the record unchanged.
        /// </summary>
        private byte AutomaticReset_BM = 0x01;
        private byte IsSet_BM = 0x08;

        /// <summary>
        /// Last values returned by UpdateValues, cached for display and GetlOutValueByIndex; they
        /// are never written back to the device.
        /// </summary>
        private float _Wirkleistung_in_W;
        private float _Wirkenergiezaehler;
        private float _Blindenergiezaehler;
        private float _temp_Wirkenergie_zaehler;
        private float _temp_Blindenergie_zaehler;
        private float _MittlereLeistungInKW;
        private DateTime _temp_Startzeitpunkt;

        /// <summary>
        /// Builds an unconfigured block without touching the device: the function code is fixed,
        /// param is left as it is and calcfactor is 1.
        /// </summary>
        public pmBlock_ATM90_In(byte id)
        {
            Id = id;
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_ATM90_IN;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }

        /// <summary>
        /// The block function is taken from the record's first byte by InitParameter.
        /// </summary>
        public pmBlock_ATM90_In(byte id, byte[] ba)
        {
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        /// <summary>
        /// Only this overload binds a system. Blocks from the other two need pmSys assigned before
        /// ReadParameter, WriteParameter, ResetMainEnergy, RegisterList or UpdateValues, all of
        /// which go through it.
        /// </summary>
        public pmBlock_ATM90_In(pmSystem sys, byte id, byte[] ba)
        {
            pmSys = sys;
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        public override BitmapImage Symbol { get { return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/atm90.png")); } }

        /// <summary>
        /// Current factor of the connected sensor, e.g. 2 turns a raw 5000 mA reading into 10 A.
        /// </summary>
        public byte calcfactor
        {
            get { return _calcfactor; }
            set
            {
                // Writing the current value returns early, so neither the edit flag nor a
                // notification fires, e.g. when setting 2 while it is already 2.
                if (_calcfactor == value) return;
                IsConfEdit = true;
                _calcfactor = value;
                OnPropertyChanged(new PropertyChangedEventArgs("calcfactor"));
            }
        }

        /// <summary>
        /// The temporary energy counters restart by themselves.
        /// </summary>
        public bool AutomaticReset
        {
            // Reads the bit from param on each get, so it follows any change to param, including
            // the raw assignment in InitParameter.
            get { return (param & AutomaticReset_BM) != 0; }
            set { if (value) param |= AutomaticReset_BM; else param &= (byte)~AutomaticReset_BM; OnPropertyChanged(new PropertyChangedEventArgs("AutomaticReset")); }
        }

        public override bool IsSet
        {
            get { return (param & IsSet_BM) != 0; }
            set { if (value) param |= IsSet_BM; else param &= (byte)~IsSet_BM; OnPropertyChanged(new PropertyChangedEventArgs("IsSet")); }
        }

        /// <summary>
        /// The register table of the chip, reading and writing through this block's system.
        /// </summary>
        public RegisterList RegisterList
        {
            get
            {
                // Each read binds the instance from getInstance to this block's pmSys before
                // returning it, so register traffic goes to the system of the block that was asked
                // last.
                RegisterList l = RegisterList.getInstance();
                l.SetSystem(pmSys);
                return l;
            }
        }

        /// <summary>
        /// The calibration set stored in the block's ext slot, with calcfactor as its current
        /// factor; a set with the chip defaults when the slot cannot be read.
        /// </summary>
        public ATMCalibrationDS GetCurrentCalParamSet()
        {
            // ReadExtData is asked for exactly ATMCalibrationDS.ByteLength bytes; a null result
            // selects the parameterless constructor.
            byte[] ba = ReadExtData(ATMCalibrationDS.ByteLength);
            ATMCalibrationDS ds = (ba == null) ? new ATMCalibrationDS() : new ATMCalibrationDS(ba);
            // Any factor taken from the ext data is replaced by calcfactor, so the 3-byte record,
            // not the ext slot, decides the factor in the returned set.
            ds.currentfactor = calcfactor;
            return ds;
        }

        /// <summary>
        /// Sets the device's main energy counters to 0.
        /// </summary>
        public void ResetMainEnergy()
        {
            // The block number is sent as its decimal string, e.g. Id 12 becomes "12", together
            // with the new counter value "0".
            pmSys.command.BlockSetCounter(Id.ToString(), "0");
        }

        public override List<pmBlockParamDesc> GetParamOptionList()
        {
            List<pmBlockParamDesc> ret = new List<pmBlockParamDesc>();
            ret.Add(new pmBlockParamDesc() { BitPos = 0, BitCount = 1, Label = "AutomaticReset", Desc = "" });
            ret.Add(new pmBlockParamDesc() { BitPos = 3, BitCount = 1, Label = "IsSet", Desc = "" });
            return ret;
        }

        public override void InitParameter(byte id, byte[] ba)
        {
            // Needs at least the three record bytes and ignores any extra bytes. Null or shorter
            // input throws before any field changes.
            if (ba == null || ba.Length < 3) throw new Exception("Parameter error!");
            Id = id;
            BlockFunction = (BLOCK_FUNCTION)ba[0];
            param = ba[1];
            // param is assigned raw, so the two bit properties are announced here by hand.
            OnPropertyChanged(new PropertyChangedEventArgs("AutomaticReset"));
            OnPropertyChanged(new PropertyChangedEventArgs("IsSet"));
            // Goes through the setter, so a changed factor raises IsConfEdit; ReadParameter clears
            // it again afterwards.
            calcfactor = ba[2];
            InitExtValues();
        }

        public override void InitExtParameter(byte[] ba)
        {
            IsConfEdit = false;
        }

        /// <summary>
        /// Only the factor is reset; param, and with it AutomaticReset and IsSet, keeps its value.
        /// </summary>
        public override void SetDefault()
        {
            calcfactor = 1;
        }

        public override bool IfChannelLinkTo(byte id)
        {
            // The block has no input channels, so no block id ever counts as linked.
            return false;
        }

        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            // The chip is the block's only source: the unchanged record is written back.
            if (SetInToBlock_Ext(indexin, blocknummer, wertauswahl)) return;
            WriteParameter();
        }

        public override List<pmBlockIODesc> IODescList
        {
            get
            {
                // Descriptions from the ext part take precedence; the fixed list below is used
                // only when Get_Ext_IODescList returns null.
                List<pmBlockIODesc> l = Get_Ext_IODescList();
                if (l != null) return l;
                l = new List<pmBlockIODesc>();
                // Every entry is an output (Ch 255, IsIn false) whose ChSel is the value selector
                // used by UpdateValues. Selectors 0 to 5 also match the indexes of
                // GetlOutValueByIndex.
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = "Wirkleistung in W", Desc = "Hauptwert, Wertauswahl 0", IsCodeVal = false });
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 1, Label = "Wirkenergiezaehler", Desc = "", IsCodeVal = false });
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 2, Label = "Blindenergiezaehler", Desc = "", IsCodeVal = false });
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 3, Label = "temp Wirkenergie zaehler", Desc = "", IsCodeVal = false });
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 4, Label = "temp Blindenergie zaehler", Desc = "", IsCodeVal = false });
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 5, Label = "Mittlere Leistung in kW", Desc = "", IsCodeVal = false });
                // Selector 100 carries a time code (IsCodeVal), not a number; GetlOutValueByIndex
                // has no case for it and returns 0.
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 100, Label = "temp Startzeitpunkt", Desc = "", IsCodeVal = true });
                return l;
            }
            // The list is rebuilt on every get, so assignments through this empty setter have no
            // effect.
            set { }
        }

        public override void ReadParameter()
        {
            // Reads the 3 record bytes from config region "1" at the block's address and parses
            // them. The edit flag is cleared afterwards because the calcfactor setter may have
            // raised it while parsing.
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            byte[] ba = pmSys.command.SystemBinReadConfig("1", addr.ToString(), "3");
            InitParameter(Id, ba);
            IsConfEdit = false;
        }

        private byte[] GetRecord()
        {
            // The byte order matches InitParameter: function, param, calcfactor.
            return new byte[] { (byte)BlockFunction, param, calcfactor };
        }

        public override void WriteParameter()
        {
            // Writes the record and marks the block clean; WriteExtParameter and then UpdateConfig
            // run only after the record has been sent.
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            pmSys.command.SystemWriteConfig("1", addr.ToString(), "3", GetRecord());
            IsConfEdit = false;
            WriteExtParameter();
            UpdateConfig();
        }

        public override void WriteParameter(byte[] destarray)
        {
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            // destarray must hold at least addr + 3 bytes, or BlockCopy throws. Unlike the other
            // overload, nothing is sent to the device and UpdateConfig is not called.
            Buffer.BlockCopy(GetRecord(), 0, destarray, (int)addr, 3);
            IsConfEdit = false;
            WriteExtParameter();
        }

        public override double GetlOutValueByIndex(int index)
        {
            // Indexes 0 to 5 return the float values in the same order as the selectors of
            // UpdateValues; any other index, including 100, returns 0.
            switch (index)
            {
                case 0: return Wirkleistung_in_W;
                case 1: return Wirkenergiezaehler;
                case 2: return Blindenergiezaehler;
                case 3: return temp_Wirkenergie_zaehler;
                case 4: return temp_Blindenergie_zaehler;
                case 5: return MittlereLeistungInKW;
            }
            return 0;
        }

        public float Wirkleistung_in_W { get { return _Wirkleistung_in_W; } set { if (_Wirkleistung_in_W != value) { _Wirkleistung_in_W = value; OnPropertyChanged(new PropertyChangedEventArgs("Wirkleistung_in_W")); } } }
        public float Wirkenergiezaehler { get { return _Wirkenergiezaehler; } set { if (_Wirkenergiezaehler != value) { _Wirkenergiezaehler = value; OnPropertyChanged(new PropertyChangedEventArgs("Wirkenergiezaehler")); } } }
        public float Blindenergiezaehler { get { return _Blindenergiezaehler; } set { if (_Blindenergiezaehler != value) { _Blindenergiezaehler = value; OnPropertyChanged(new PropertyChangedEventArgs("Blindenergiezaehler")); } } }
        public float temp_Wirkenergie_zaehler { get { return _temp_Wirkenergie_zaehler; } set { if (_temp_Wirkenergie_zaehler != value) { _temp_Wirkenergie_zaehler = value; OnPropertyChanged(new PropertyChangedEventArgs("temp_Wirkenergie_zaehler")); } } }
        public float temp_Blindenergie_zaehler { get { return _temp_Blindenergie_zaehler; } set { if (_temp_Blindenergie_zaehler != value) { _temp_Blindenergie_zaehler = value; OnPropertyChanged(new PropertyChangedEventArgs("temp_Blindenergie_zaehler")); } } }
        public float MittlereLeistungInKW { get { return _MittlereLeistungInKW; } set { if (_MittlereLeistungInKW != value) { _MittlereLeistungInKW = value; OnPropertyChanged(new PropertyChangedEventArgs("MittlereLeistungInKW")); } } }
        /// <summary>
        /// Start of the temporary energy counters (the last BlockReset).
        /// </summary>
        public DateTime temp_Startzeitpunkt { get { return _temp_Startzeitpunkt; } set { if (_temp_Startzeitpunkt != value) { _temp_Startzeitpunkt = value; OnPropertyChanged(new PropertyChangedEventArgs("temp_Startzeitpunkt")); } } }

        /// <summary>
        /// Reads the power, the energy counters (selectors 0..5) and the start time code of the
        /// temporary counters (selector 100).
        /// </summary>
        public override void UpdateValues()
        {
            // Asks for 28 bytes: six 4-byte floats for selectors 0 to 5 at offsets 0, 4, …, 20,
            // then a 4-byte time code for selector 100 at offset 24.
            byte[] res = ReadValues(6 * 4 + 4, 0, 1, 2, 3, 4, 5, 100);
            if (res == null) throw new Exception("Fehlerhaftes Ergebnis bei UpdateValues");
            Wirkleistung_in_W = BitConverter.ToSingle(res, 0);
            Wirkenergiezaehler = BitConverter.ToSingle(res, 4);
            Blindenergiezaehler = BitConverter.ToSingle(res, 8);
            temp_Wirkenergie_zaehler = BitConverter.ToSingle(res, 12);
            temp_Blindenergie_zaehler = BitConverter.ToSingle(res, 16);
            MittlereLeistungInKW = BitConverter.ToSingle(res, 20);
            // uMSRTimeCodeConverter turns the raw uint at offset 24 into a DateTime; the property
            // raises a notification only when the result changes.
            temp_Startzeitpunkt = new uMSRTimeCodeConverter().GetDateTimeFromUMSRTimeCode(BitConverter.ToUInt32(res, 24));
            // Runs after all of the block's own values are set, so the ext values are refreshed
            // last.
            UpdateValuesExt();
        }
    }
}
