/*
 * Models one PID-controller function block of a connected device as change-notifying properties
 * for data binding: its 9-byte configuration record, a 32-byte extended parameter record and the
 * live values it reports. Configuration arrives as a byte array through the constructors,
 * InitParameter or ReadParameter. It is split into a flag byte and channel links, and
 * InitParameter then pulls the extended record through InitExtValues. Edits through the channel
 * and tuning setters raise IsConfEdit; WriteParameter packs the same 9-byte layout back, sends it
 * and the extended record to the device, and clears the flag. UpdateValues polls ten selectors in
 * one request and caches the results, which GetlOutValueByIndex, the formatted strings and the
 * state properties then read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using System.Windows;

namespace umsr_port
{
    /// <summary>
    /// Relies on members of pmBlock such as param, Id, pmSys, IsConfEdit, Format and Unit, which
    /// this class reads and writes but does not declare.
    /// </summary>
    public class pmBlock_PID_Regler : pmBlock
    {
        #region Constructors
        /// <summary>
        /// Leaves Id as the base class sets it and loads no configuration, so the channel links
        /// keep their field defaults of 255.
        /// </summary>
        public pmBlock_PID_Regler()
        {
            this.BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_PID_REGLER;
            this.HasNumericValues = true;
            this.SetDefaultMetaInfo();
        }

        /// <summary>
        /// Same as the parameterless constructor but assigns the block id, which ReadParameter,
        /// WriteParameter, UpdateValues and InitExtValues use to address this block on the device.
        /// </summary>
        public pmBlock_PID_Regler(byte id)
        {
            this.Id = id;
            this.BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_PID_REGLER;
            this.HasNumericValues = true;
            this.SetDefaultMetaInfo();
        }

        /// <summary>
        /// Loads the configuration from a record of at least 9 bytes; BlockFunction here comes from
        /// ba[0] rather than being fixed, and InitParameter also fetches the extended parameters
        /// through pmSys.
        /// </summary>
        public pmBlock_PID_Regler(byte id, byte[] ba)
        {
            this.HasNumericValues = true;
            this.SetDefaultMetaInfo();

            this.InitParameter(id, ba);
        }

        /// <summary>
        /// pmSys is set before InitParameter because InitParameter calls InitExtValues, which reads
        /// pmSys.IsInInitProcess and may read from the device through pmSys.command.
        /// </summary>
        public pmBlock_PID_Regler(umsr_port.pm.pmSystem sys, byte id, byte[] ba)
        {
            this.pmSys = sys;
            this.HasNumericValues = true;
            this.SetDefaultMetaInfo();

            this.InitParameter(id, ba);
        }

        #endregion Constructors

        /// <summary>
        /// Channel links for the actual value, output, setpoint and run input, stored in config
        /// bytes 2, 4, 5 and 7; each starts at 255, the same value SetDefault restores.
        /// </summary>
        private byte _ch_in = 255;
        private byte _ch_out = 255;
        private byte _ch_set = 255;
        private byte _ch_run = 255;

        /// <summary>
        /// Value selectors that go with ch_in, ch_set and ch_out, stored in config bytes 3, 6 and
        /// 8; ch_run has no selector of its own.
        /// </summary>
        private byte _ch_in_valsel;
        private byte _ch_set_valsel;
        private byte _ch_out_valsel;


        /// <summary>
        /// Builds a new BitmapImage from the pack URI on every read, so callers get a fresh
        /// instance each time.
        /// </summary>
        public override BitmapImage Symbol
        {
            get
            {
                BitmapImage _bmpimg = new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/reg2.png"));
                return _bmpimg;
            }
        }


        #region Config Parameter
        /// <summary>
        /// Each channel setter below ignores an assignment of the current value; otherwise it marks
        /// the configuration as edited before storing and notifying, which is why loading a record
        /// through InitParameter can leave IsConfEdit set until the caller clears it.
        /// </summary>
        public byte ch_in
        {
            get
            {
                return _ch_in;
            }
            set
            {
                if (_ch_in != value)
                {
                    IsConfEdit = true;
                    _ch_in = value;                    
                    OnPropertyChanged(new PropertyChangedEventArgs("ch_in"));
                }
            }
        }

        public byte ch_in_valsel
        {
            get
            {
                return _ch_in_valsel;
            }
            set
            {
                if (_ch_in_valsel != value)
                {
                    IsConfEdit = true;
                    _ch_in_valsel = value;                    
                    OnPropertyChanged(new PropertyChangedEventArgs("ch_in_valsel"));
                }
            }
        }

        public byte ch_out
        {
            get
            {
                return _ch_out;
            }
            set
            {
                if (_ch_out != value)
                {
                    IsConfEdit = true;
                    _ch_out = value;                    
                    OnPropertyChanged(new PropertyChangedEventArgs("ch_out"));
                }
            }
        }
      
        public byte ch_set
        {
            get
            {
                return _ch_set;
            }
            set
            {
                if (_ch_set != value)
                {
                    IsConfEdit = true;
                    _ch_set = value;                    
                    OnPropertyChanged(new PropertyChangedEventArgs("ch_set"));
                }
            }
        }
       
        public byte ch_set_valsel
        {
            get
            {
                return _ch_set_valsel;
            }
            set
            {
                if (_ch_set_valsel != value)
                {
                    IsConfEdit = true;
                    _ch_set_valsel = value;                    
                    OnPropertyChanged(new PropertyChangedEventArgs("ch_set_valsel"));
                }
            }
        }
       
        public byte ch_run
        {
            get
            {
                return _ch_run;
            }
            set
            {
                if (_ch_run != value)
                {
                    IsConfEdit = true;
                    _ch_run = value;                    
                    OnPropertyChanged(new PropertyChangedEventArgs("ch_run"));
                }
            }
        }

        public byte ch_out_valsel
        {
            get
            {
                return _ch_out_valsel;
            }
            set
            {
                if (_ch_out_valsel != value)
                {
                    IsConfEdit = true;
                    _ch_out_valsel = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("ch_out_valsel"));
                }
            }
        }
        #endregion Config Parameter


        /// <summary>
        /// Describes the bits of the param flag byte for an options editor: each entry is one bit
        /// wide and its BitPos matches the mask fields below, so bit 0 is 0x01 (IsRun) and bit 7 is
        /// 0x80 (IsILimit).
        /// </summary>
        public override List<pm.pmBlockParamDesc> GetParamOptionList()
        {
            List<pm.pmBlockParamDesc> l = new List<pm.pmBlockParamDesc>();
            l.Add(new pm.pmBlockParamDesc() { BitPos = 0, BitCount = 1, Label = "IsRun", Desc = "" });
            l.Add(new pm.pmBlockParamDesc() { BitPos = 1, BitCount = 1, Label = "Use Hold Back", Desc = "" });
            l.Add(new pm.pmBlockParamDesc() { BitPos = 2, BitCount = 1, Label = "Use Ramp", Desc = "" });
            l.Add(new pm.pmBlockParamDesc() { BitPos = 3, BitCount = 1, Label = "Use I Limit", Desc = "" });
            l.Add(new pm.pmBlockParamDesc() { BitPos = 4, BitCount = 1, Label = "Is Ramp Up", Desc = "" });
            l.Add(new pm.pmBlockParamDesc() { BitPos = 5, BitCount = 1, Label = "Is Ramp Down", Desc = "" });
            l.Add(new pm.pmBlockParamDesc() { BitPos = 6, BitCount = 1, Label = "Is Hold Back", Desc = "" });
            l.Add(new pm.pmBlockParamDesc() { BitPos = 7, BitCount = 1, Label = "Is I Limit", Desc = "" });

            return l;
        }

        //IsRun;UseHoldBack;UseRamp;UseILimit;IsRampUp;IsRampDown;IsHoldBack;IsILimit

        byte IsRun_BM = 0x01;
        /// <summary>
        /// Masks for the param byte and for the low byte of Regler_State. UpdateValues overwrites
        /// IsRun and the upper four bits from the device's status byte, while UseHoldBack, UseRamp
        /// and UseILimit keep their configured values.
        /// </summary>
        byte UseHoldBack_BM = 0x02;
        byte UseRamp_BM = 0x04;
        byte UseILimit_BM = 0x08;
        byte IsRampUp_BM = 0x10;
        byte IsRampDown_BM = 0x20;
        byte IsHoldBack_BM = 0x40;
        byte IsILimit_BM = 0x80;

        /// <summary>
        /// Each flag property reads or changes one bit of param in place and notifies every time,
        /// even when the bit is unchanged; unlike the channel setters it does not touch IsConfEdit.
        /// Example: with param 0x05, setting IsRun to false computes 0x05 &amp; ~0x01 = 0x04.
        /// </summary>
        public bool IsRun
        {
            get
            {
                return (param & IsRun_BM) != 0;
            }
            set
            {
                if (value == true)
                {
                    param |= IsRun_BM;
                }
                else
                {
                    // The cast back to byte is needed because ~ on a byte yields an int (~0x01 is
                    // -2, 0xFFFFFFFE); the cast keeps the low eight bits, 0xFE.
                    param &= (byte)~(IsRun_BM);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("IsRun"));
            }
        }

        public bool UseHoldBack
        {
            get
            {
                return (param & UseHoldBack_BM) != 0;
            }
            set
            {
                if (value == true)
                {
                    param |= UseHoldBack_BM;
                }
                else
                {
                    param &= (byte)~(UseHoldBack_BM);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("UseHoldBack"));
            }
        }

        public bool UseRamp
        {
            get
            {
                return (param & UseRamp_BM) != 0;
            }
            set
            {
                if (value == true)
                {
                    param |= UseRamp_BM;
                }
                else
                {
                    param &= (byte)~(UseRamp_BM);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("UseRamp"));
            }
        }

        public bool UseILimit
        {
            get
            {
                return (param & UseILimit_BM) != 0;
            }
            set
            {
                if (value == true)
                {
                    param |= UseILimit_BM;
                }
                else
                {
                    param &= (byte)~(UseILimit_BM);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("UseILimit"));
            }
        }

        public bool IsRampUp
        {
            get
            {
                return (param & IsRampUp_BM) != 0;
            }
            set
            {
                if (value == true)
                {
                    param |= IsRampUp_BM;
                }
                else
                {
                    param &= (byte)~(IsRampUp_BM);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("IsRampUp"));
            }
        }

        public bool IsRampDown
        {
            get
            {
                return (param & IsRampDown_BM) != 0;
            }
            set
            {
                if (value == true)
                {
                    param |= IsRampDown_BM;
                }
                else
                {
                    param &= (byte)~(IsRampDown_BM);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("IsRampDown"));
            }
        }

        public bool IsHoldBack
        {
            get
            {
                return (param & IsHoldBack_BM) != 0;
            }
            set
            {
                if (value == true)
                {
                    param |= IsHoldBack_BM;
                }
                else
                {
                    param &= (byte)~(IsHoldBack_BM);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("IsHoldBack"));
            }
        }

        public bool IsILimit
        {
            get
            {
                return (param & IsILimit_BM) != 0;
            }
            set
            {
                if (value == true)
                {
                    param |= IsILimit_BM;
                }
                else
                {
                    param &= (byte)~(IsILimit_BM);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("IsILimit"));
            }
        }

        /// <summary>
        /// Precondition: ba holds at least 9 bytes in the layout WriteParameter produces; otherwise
        /// a generic Exception is thrown before any field changes.
        /// </summary>
        public override void InitParameter(byte id, byte[] ba)
        {
            if (ba == null || ba.Length < 9 || id < 0 || id > 255)
            {
                throw new Exception("Parameter error!");
            }

            this.Id = id;
            this.BlockFunction = (BLOCK_FUNCTION)ba[0];

            // The flag byte is assigned directly to param, bypassing the flag setters, so the
            // eight notifications below are raised by hand to refresh bindings.
            this.param = ba[1];
            OnPropertyChanged(new PropertyChangedEventArgs("IsRun"));
            OnPropertyChanged(new PropertyChangedEventArgs("UseHoldBack"));
            OnPropertyChanged(new PropertyChangedEventArgs("UseRamp"));
            OnPropertyChanged(new PropertyChangedEventArgs("UseILimit"));
            OnPropertyChanged(new PropertyChangedEventArgs("IsRampUp"));
            OnPropertyChanged(new PropertyChangedEventArgs("IsRampDown"));
            OnPropertyChanged(new PropertyChangedEventArgs("IsHoldBack"));
            OnPropertyChanged(new PropertyChangedEventArgs("IsILimit"));


            // These go through the setters, so any byte that differs from the current value marks
            // the configuration as edited and raises its own notification.
            this.ch_in = ba[2];
            this.ch_in_valsel = ba[3];


            this.ch_out = ba[4];

            this.ch_set = ba[5];
            this.ch_set_valsel = ba[6];

            this.ch_run = ba[7];

            this.ch_out_valsel = ba[8];

            // Loading the 9-byte record always goes on to the 32-byte extended record; if that
            // read returns nothing or too little, the extended values stay as they were.
            this.InitExtValues();
        } 

        /// <summary>
        /// The extended record is not decoded here; ba is ignored and only the edit flag is
        /// cleared.
        /// </summary>
        public override void InitExtParameter(byte[] ba)
        {
            this.IsConfEdit = false;
        }

        /// <summary>
        /// Resets only the channel links and selectors and writes nothing to the device; the param
        /// flags and extended tuning values keep their values. Because the setters are used, any
        /// actual change marks the configuration as edited.
        /// </summary>
        public override void SetDefault()
        {
            this.ch_in = 255;
            this.ch_in_valsel = 0;

            this.ch_out = 255;

            this.ch_set = 255;
            this.ch_set_valsel = 0;

            this.ch_run = 255;

            this.ch_out_valsel = 0;
        }

        /// <summary>
        /// Reports whether any of the four channel links equals id, checked in the order ch_in,
        /// ch_out, ch_set, ch_run and returning on the first match; value selectors are not
        /// compared.
        /// </summary>
        public override bool IfChannelLinkTo(byte id)
        {
            if (this.ch_in == id)
            {
                return true;
            }

            if (this.ch_out == id)
            {
                return true;
            }

            if (this.ch_set == id)
            {
                return true;
            }

            if (this.ch_run == id)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Connects input indexin to block blocknummer with value selector wertauswahl and writes
        /// the whole configuration to the device straight away. If SetInToBlock_Ext reports that it
        /// handled the request, nothing here changes and nothing is written.
        /// </summary>
        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            if (this.SetInToBlock_Ext(indexin, blocknummer, wertauswahl) == true)
            {
                return;
            }

            switch (indexin)
            {
                // Index mapping: 0 actual value, 1 output, 2 setpoint, 3 run input; the run input
                // has no selector, so wertauswahl is dropped for index 3. Any other index changes
                // nothing but still falls through to WriteParameter.
                case 0:
                    this.ch_in = blocknummer;
                    this.ch_in_valsel = wertauswahl;
                    break;
                case 1:
                    this.ch_out = blocknummer;
                    this.ch_out_valsel = wertauswahl;
                    break;

                case 2:
                    this.ch_set = blocknummer;
                    this.ch_set_valsel = wertauswahl;
                    break;
                case 3:
                    this.ch_run = blocknummer;                    
                    break;
            }

            this.WriteParameter();
        }

        /// <summary>
        /// A non-null list from Get_Ext_IODescList takes precedence over the list built here. The
        /// ChSel values of the output entries are the same selectors UpdateValues requests and
        /// GetlOutValueByIndex maps, so the three must change together.
        /// </summary>
        public override List<pm.pmBlockIODesc> IODescList
        {
            get
            {
                List<pm.pmBlockIODesc> iodescList = Get_Ext_IODescList();
                if (iodescList != null)
                {
                    return iodescList;
                }


                iodescList = new List<pm.pmBlockIODesc>();
                // ch_out is described as an input (IsIn true) with InIndex 1, matching case 1 of
                // SetInToBlock.
                iodescList.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = this.ch_in, ChSel = this.ch_in_valsel, Label = "ch_in", Desc = "Istwert Kanal", InIndex = 0 });
                iodescList.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = this.ch_out, ChSel = this.ch_out_valsel, Label = "ch_out", Desc = "Ausgangskanal", InIndex = 1 });

                iodescList.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = this.ch_set, ChSel = this.ch_set_valsel, Label = "ch_set", Desc = "Setpoint Kanal", InIndex = 2 });
                // The run input is the only digital entry; its ChSel is fixed rather than taken
                // from a selector field.
                iodescList.Add(new pm.pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = this.ch_run, ChSel = 201, Label = "ch_run", Desc = "", InIndex = 3 });


                // Output entries use Ch 255 and identify the value only through ChSel; IsCodeVal
                // is set only for the state word at selector 100.
                iodescList.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = "Stellwert", Desc = "Hauptwert, Wertauswahl 0", IsCodeVal = false });
                iodescList.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 1, Label = "Istwert", Desc = "Istwert", IsCodeVal = false });
                iodescList.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 2, Label = "Prozess Soll Wert", Desc = "Prozess Sollwert", IsCodeVal = false });
                iodescList.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 3, Label = "E Sum", Desc = "Summe Fehler", IsCodeVal = false });
                iodescList.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 4, Label = "Sollwert", Desc = "Sollwert", IsCodeVal = false });
                iodescList.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 100, Label = "Regler State", Desc = "Reglerzustand / Paramwert", IsCodeVal = true });
                iodescList.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 5, Label = "P_Anteil", Desc = "", IsCodeVal = false });
                iodescList.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 6, Label = "I_Anteil", Desc = "", IsCodeVal = false });
                iodescList.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 7, Label = "D_Anteil", Desc = "", IsCodeVal = false });



                return iodescList;
            }
            // The setter is empty, so assignments to IODescList are discarded and the list is
            // rebuilt on every read.
            set
            {

            }
        }

        /// <summary>
        /// Reads 9 bytes from area "1" at the address derived from Id, then InitParameter decodes
        /// them and reloads the extended record. IsConfEdit is cleared last because the setters
        /// used during decoding may have set it.
        /// </summary>
        public override void ReadParameter()
        {
            uint addrconfig = pmBlockFactory.GetConfigAddresFromId(this.Id);
            byte[] ba = this.pmSys.command.SystemBinReadConfig("1",addrconfig.ToString(), "9");
            this.InitParameter(Id, ba);
            this.IsConfEdit = false;
        }

        /// <summary>
        /// Serialises the configuration into the same 9-byte layout InitParameter reads and writes
        /// it to area "1". param is written as it stands, including any status bits that
        /// UpdateValues last copied into it. After the write, IsConfEdit is cleared, the 32-byte
        /// extended record is written, and UpdateConfig runs.
        /// </summary>
        public override void WriteParameter()
        {           
            byte[] ba = new byte[9];

            ba[0] = (byte)BlockFunction;
            ba[1] = param;

            ba[2] = ch_in;
            ba[3] = ch_in_valsel;

            ba[4] = ch_out;

            ba[5] = ch_set;
            ba[6] = ch_set_valsel;

            ba[7] = ch_run;

            ba[8] = ch_out_valsel;

            // The config address comes from the block id through pmBlockFactory, the same mapping
            // ReadParameter uses, so a block written here is read back from the same place.
            uint addrconfig = pmBlockFactory.GetConfigAddresFromId(this.Id);
            this.pmSys.command.SystemWriteConfig("1", addrconfig.ToString(), "9", ba);
            this.IsConfEdit = false;

            this.WriteExtParameter();

            this.UpdateConfig();

        }

        /// <summary>
        /// Builds the same 9-byte record but copies it into destarray at the config address instead
        /// of sending it, so destarray must reach at least that address plus 9 bytes or BlockCopy
        /// throws. The extended record is still written to the device through WriteExtParameter,
        /// and UpdateConfig is not called.
        /// </summary>
        public override void WriteParameter(byte[] destarray)
        {
            byte[] ba = new byte[9];

            ba[0] = (byte)BlockFunction;
            ba[1] = param;

            ba[2] = ch_in;
            ba[3] = ch_in_valsel;

            ba[4] = ch_out;

            ba[5] = ch_set;
            ba[6] = ch_set_valsel;

            ba[7] = ch_run;

            ba[8] = ch_out_valsel;

            uint addrconfig = pmBlockFactory.GetConfigAddresFromId(this.Id);
            System.Buffer.BlockCopy(ba, 0, destarray, (int)addrconfig, 9);

            this.IsConfEdit = false;

            this.WriteExtParameter();

        }

        /// <summary>
        /// Maps an output selector to the value cached by the last UpdateValues call and does not
        /// query the device. Selector 100 returns the raw state word converted to double, and any
        /// unknown selector returns 0.0.
        /// </summary>
        public override double GetlOutValueByIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return this.Stellwert;
                case 1:
                    return this.Istwert;
                case 2:
                    return this.Prozess_Soll_Wert;
                case 3:
                    return this.E_Sum;
                case 4:
                    return this.Sollwert;
                case 100:
                    return this.Regler_State;
                case 5:
                    return this.P_Anteil;
                case 6:
                    return this.I_Anteil;
                case 7:
                    return this.D_Anteil;

                default:
                    return 0.0;
            }
        }

        #region values
        /// <summary>
        /// Cached live values, filled only by UpdateValues; their order matches the response
        /// offsets 0, 4, 8, 12, 16 and 20 read there.
        /// </summary>
        private float _Stellwert;
        private float _Istwert;
        private float _Prozess_Soll_Wert;
        private float _E_Sum;
        private float _Sollwert;
        private UInt32 _Regler_State;



        /// <summary>
        /// The value setters skip exact-equal assignments and, unlike the configuration setters,
        /// never touch IsConfEdit, so polling does not mark the block as edited. A NaN compares
        /// unequal to itself and so notifies on every poll.
        /// </summary>
        public float Stellwert
        {
            get
            {
                return _Stellwert;
            }
            set
            {
                if (_Stellwert == value)
                {
                    return;
                }

                _Stellwert = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Stellwert"));
            }
        }

        public float Istwert
        {
            get
            {
                return _Istwert;
            }
            set
            {
                if (_Istwert == value)
                {
                    return;
                }

                _Istwert = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Istwert"));
            }
        }

        public float Prozess_Soll_Wert
        {
            get
            {
                return _Prozess_Soll_Wert;
            }
            set
            {
                if (_Prozess_Soll_Wert == value)
                {
                    return;
                }

                _Prozess_Soll_Wert = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Prozess_Soll_Wert"));
            }
        }

        public float E_Sum
        {
            get
            {
                return _E_Sum;
            }
            set
            {
                if (_E_Sum == value)
                {
                    return;
                }

                _E_Sum = value;
                OnPropertyChanged(new PropertyChangedEventArgs("E_Sum"));
            }
        }

        public float Sollwert
        {
            get
            {
                return _Sollwert;
            }
            set
            {
                if (_Sollwert == value)
                {
                    return;
                }

                _Sollwert = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Sollwert"));
            }
        }

        public UInt32 Regler_State
        {
            get
            {
                return _Regler_State;
            }
            set
            {
                if (_Regler_State == value)
                {
                    return;
                }

                _Regler_State = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Regler_State"));
            }
        }

        private float _P_Anteil;
        private float _I_Anteil;
        private float _D_Anteil;


        public float P_Anteil
        {
            get
            {
                return _P_Anteil;
            }
            set
            {
                if (_P_Anteil == value)
                {
                    return;
                }

                _P_Anteil = value;
                OnPropertyChanged(new PropertyChangedEventArgs("P_Anteil"));
            }
        }

        public float I_Anteil
        {
            get
            {
                return _I_Anteil;
            }
            set
            {
                if (_I_Anteil == value)
                {
                    return;
                }

                _I_Anteil = value;
                OnPropertyChanged(new PropertyChangedEventArgs("I_Anteil"));
            }
        }

        public float D_Anteil
        {
            get
            {
                return _D_Anteil;
            }
            set
            {
                if (_D_Anteil == value)
                {
                    return;
                }

                _D_Anteil = value;
                OnPropertyChanged(new PropertyChangedEventArgs("D_Anteil"));
            }
        }
        #endregion values

        /// <summary>
        /// Polls all live values in one request. The request starts with a little-endian 16-bit
        /// count of 10 (w[0]=10, w[1]=0) followed by ten (Id, selector) pairs, 2 + 10 × 2 = 22
        /// bytes. The reply is decoded as nine 4-byte values for selectors 0 to 4, 100 and 5 to 7,
        /// plus one status byte for selector 200, so it must hold 9 × 4 + 1 = 37 bytes.
        /// </summary>
        public override void UpdateValues()
        {
            byte[] w = new byte[22];
            ushort len = 10;

            w[0] = (byte)len;
            w[1] = (byte)(len >> 8);

            w[2] = this.Id;
            w[3] = 0;

            w[4] = this.Id;
            w[5] = 1;

            w[6] = this.Id;
            w[7] = 2;

            w[8] = this.Id;
            w[9] = 3;

            w[10] = this.Id;
            w[11] = 4;

            w[12] = this.Id;
            w[13] = 100;

            w[14] = this.Id;
            w[15] = 5;

            w[16] = this.Id;
            w[17] = 6;

            w[18] = this.Id;
            w[19] = 7;

            w[20] = this.Id;
            w[21] = 200; //  Alle Zustaende abragen

            // A null or short reply throws before any cached value changes, so the previous values
            // stay in place.
            byte[] ba = this.pmSys.command.SystemReadValues(w, 1 + (4 * 9));
            if (ba == null || ba.Length < (1 + (4 * 9)))
            {
                throw new Exception("Fehlerhaftes Ergebnis bei UpdateValues");
            }

            // Values are decoded in request order with BitConverter, which uses the machine's byte
            // order; the state word at offset 20 is read as UInt32 rather than float.
            this.Stellwert = BitConverter.ToSingle(ba, 0);
            this.Istwert = BitConverter.ToSingle(ba, 4);
            this.Prozess_Soll_Wert = BitConverter.ToSingle(ba, 8);
            this.E_Sum = BitConverter.ToSingle(ba, 12);
            this.Sollwert = BitConverter.ToSingle(ba, 16);
            this.Regler_State = BitConverter.ToUInt32(ba, 20);

            this.P_Anteil = BitConverter.ToSingle(ba, 24);
            this.I_Anteil = BitConverter.ToSingle(ba, 28);
            this.D_Anteil = BitConverter.ToSingle(ba, 32);


            // The status byte is written into param through the flag setters; IsConfEdit is saved
            // and restored around this so the status refresh leaves the edit flag as it was.
            bool isconfedit = this.IsConfEdit;

            // Only IsRun and the four upper status bits are taken from the device; UseHoldBack,
            // UseRamp and UseILimit keep their current bits in param.
            byte b = ba[36];

            this.IsRun = (b & IsRun_BM) != 0;
            this.IsRampUp = (b & IsRampUp_BM) != 0;
            this.IsRampDown = (b & IsRampDown_BM) != 0;
            this.IsHoldBack = (b & IsHoldBack_BM) != 0;
            this.IsILimit = (b & IsILimit_BM) != 0;

            this.IsConfEdit = isconfedit;

            this.UpdateValuesExt();


        }


        #region extended Parameter
        /// <summary>
        /// Extended tuning parameters, stored in the 32-byte record at 100 × Id in area "6";
        /// EsumMin and EsumMax start at -10 and 10 until a record is loaded.
        /// </summary>
        private float _pParameter;
        private float _iParameter;
        private float _dParameter;
        private float _rampvalue;
        private float _holdbackvalue;
        private float _esummin = -10.0F;
        private float _esumax = 10.0F;
        private float _reglerinterval = 1.0F; // Nyquist Kriterium beachten

        /// <summary>
        /// These setters mark the configuration as edited on any real change, so decoding the
        /// extended record in InitExtValues also sets IsConfEdit when values differ.
        /// </summary>
        public float P_Parameter
        {
            get
            {
                return _pParameter;
            }
            set
            {
                if (_pParameter == value)
                {
                    return;
                }

                IsConfEdit = true;
                _pParameter = value;
                OnPropertyChanged(new PropertyChangedEventArgs("P_Parameter"));
            }
        }

        public float I_Parameter
        {
            get
            {
                return _iParameter;
            }
            set
            {
                if (_iParameter == value)
                {
                    return;
                }

                IsConfEdit = true;
                _iParameter = value;
                OnPropertyChanged(new PropertyChangedEventArgs("I_Parameter"));
            }
        }

        public float D_Parameter
        {
            get
            {
                return _dParameter;
            }
            set
            {
                if (_dParameter == value)
                {
                    return;
                }

                IsConfEdit = true;
                _dParameter = value;
                OnPropertyChanged(new PropertyChangedEventArgs("D_Parameter"));
            }
        }

        public float RampValue
        {
            get
            {
                return _rampvalue;
            }
            set
            {
                if (_rampvalue == value)
                {
                    return;
                }

                IsConfEdit = true;
                _rampvalue = value;
                OnPropertyChanged(new PropertyChangedEventArgs("RampValue"));
            }
        }

        public float HoldBackValue
        {
            get
            {
                return _holdbackvalue;
            }
            set
            {
                if (_holdbackvalue == value)
                {
                    return;
                }

                IsConfEdit = true;
                _holdbackvalue = value;
                OnPropertyChanged(new PropertyChangedEventArgs("HoldBackValue"));
            }
        }

        public float EsumMin
        {
            get
            {
                return _esummin;
            }
            set
            {
                if (_esummin == value)
                {
                    return;
                }

                IsConfEdit = true;
                _esummin = value;
                OnPropertyChanged(new PropertyChangedEventArgs("EsumMin"));
            }
        }


        public float EsumMax
        {
            get
            {
                return _esumax;
            }
            set
            {
                if (_esumax == value)
                {
                    return;
                }

                IsConfEdit = true;
                _esumax = value;
                OnPropertyChanged(new PropertyChangedEventArgs("EsumMax"));
            }
        }


        /// <summary>
        /// Reglerinterval in Sekunden
        /// </summary>
        public float Reglerinterval
        {
            get
            {
                return _reglerinterval;
            }
            // The device record holds this as a UInt32 count of microseconds; InitExtValues and
            // WriteExtParameter convert between the two.
            set
            {
                if (_reglerinterval == value)
                {
                    return;
                }

                IsConfEdit = true;
                _reglerinterval = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Reglerinterval"));
            }
        }
        #endregion extended Parameter

        /// <summary>
        /// The computed properties below have no setters and so raise no notifications of their
        /// own; this method raises them all so bound views re-read Regler_State and the formatted
        /// values. It fetches nothing and only reflects what UpdateValues last cached.
        /// </summary>
        public void UpdateExtValues()
        {
            OnPropertyChanged(new PropertyChangedEventArgs("IsReglerRun"));
            OnPropertyChanged(new PropertyChangedEventArgs("IsReglerStop"));

            OnPropertyChanged(new PropertyChangedEventArgs("IsRampUpState"));
            OnPropertyChanged(new PropertyChangedEventArgs("IsRampDownState"));
            OnPropertyChanged(new PropertyChangedEventArgs("IsHoldBackState"));
            OnPropertyChanged(new PropertyChangedEventArgs("IsILimitState"));

            OnPropertyChanged(new PropertyChangedEventArgs("SolltWertFormated"));
            OnPropertyChanged(new PropertyChangedEventArgs("PVFormated")); // Stellwert
            OnPropertyChanged(new PropertyChangedEventArgs("IstWertFormated"));
        }

        /// <summary>
        /// Formats Prozess_Soll_Wert (not Sollwert) with Format if one is set, falling back to "F5"
        /// when Format is null or empty or throws, and appends a space and Unit. Example: value 2.5
        /// with no Format and Unit "bar" gives "2.50000 bar" under a culture using a decimal point.
        /// </summary>
        public string SolltWertFormated
        {
            get
            {
                string val = this.Prozess_Soll_Wert.ToString("F5");
                if (this.Format != null && this.Format.Length > 0)
                {
                    try
                    {
                        val = this.Prozess_Soll_Wert.ToString(this.Format);
                    }
                    catch (Exception)
                    {
                        val = this.Prozess_Soll_Wert.ToString("F5");
                    }

                }

                return val + " " + this.Unit;
            }
        }

        /// <summary>
        /// Same formatting applied to Stellwert, but without the unit suffix.
        /// </summary>
        public string PVFormated
        {
            get
            {
                string val = this.Stellwert.ToString("F5");
                if (this.Format != null && this.Format.Length > 0)
                {
                    try
                    {
                        val = this.Stellwert.ToString(this.Format);
                    }
                    catch (Exception)
                    {
                        val = this.Stellwert.ToString("F5");
                    }

                }

                return val;
            }
        }

        /// <summary>
        /// Same formatting applied to Istwert, with the unit appended.
        /// </summary>
        public string IstWertFormated
        {
            get
            {
                string val = this.Istwert.ToString("F5");
                if (this.Format != null && this.Format.Length > 0)
                {
                    try
                    {
                        val = this.Istwert.ToString(this.Format);
                    }
                    catch (Exception)
                    {
                        val = this.Istwert.ToString("F5");
                    }

                }

                return val + " " + this.Unit;
            }
        }

        /// <summary>
        /// The state properties test the cached Regler_State word with the same masks used for
        /// param, so only its low eight bits are consulted; IsReglerStop is always the negation of
        /// IsReglerRun.
        /// </summary>
        public bool IsReglerRun
        {
            get
            {
                return (Regler_State & IsRun_BM) != 0;
            }
        }

        public bool IsReglerStop
        {
            get
            {
                return (Regler_State & IsRun_BM) == 0;
            }
        }

        public bool IsRampUpState
        {
            get
            {
                return (Regler_State & IsRampUp_BM) != 0;
            }
        }

        public bool IsRampDownState
        {
            get
            {
                return (Regler_State & IsRampDown_BM) != 0;
            }
        }

        public bool IsHoldBackState
        {
            get
            {
                return (Regler_State & IsHoldBack_BM) != 0;
            }
        }

        public bool IsILimitState
        {
            get
            {
                return (Regler_State & IsILimit_BM) != 0;
            }
        }

        /// <summary>
        /// Loads the 32-byte extended record for this block, which lives at offset 100 × Id, e.g.
        /// bytes 300 to 331 for Id 3. During system initialisation it is sliced from the preloaded
        /// pmSys.binExtReadData buffer instead of being read from the device.
        /// </summary>
        public override void InitExtValues()
        {
            byte[] ba = null;
            int rlen = 32;


            if (this.pmSys.IsInInitProcess == true && this.pmSys.binExtReadData != null)
            {
                ba = new byte[rlen];
                // BlockCopy throws if binExtReadData is shorter than 100 × Id + 32 bytes.
                Buffer.BlockCopy(this.pmSys.binExtReadData, 100 * this.Id, ba, 0, rlen);
            }
            else
            {
                // Outside initialisation, or when no preloaded buffer exists, the record is read
                // from area "6" with the same offset and length.
                ba = this.pmSys.command.SystemBinReadConfig("6", (100 * this.Id).ToString(), rlen.ToString());
            }

            // A null or short result leaves all extended values unchanged and raises no error.
            if (ba == null || ba.Length < rlen)
            {
                return;
            }

            this.P_Parameter = BitConverter.ToSingle(ba, 0);
            this.I_Parameter = BitConverter.ToSingle(ba, 4);
            this.D_Parameter = BitConverter.ToSingle(ba, 8);


            // The interval is read as a raw UInt32 and converted last; offsets 12 to 15 hold
            // microseconds, so 250000 becomes 0.25 seconds.
            UInt32 ri = BitConverter.ToUInt32(ba, 12);
            this.RampValue = BitConverter.ToSingle(ba, 16);
            this.HoldBackValue = BitConverter.ToSingle(ba, 20);

            this.EsumMin = BitConverter.ToSingle(ba, 24);
            this.EsumMax = BitConverter.ToSingle(ba, 28);

            this.Reglerinterval = (float)(ri / 1000000.0);
        }


        /// <summary>
        /// Packs the extended values into the layout InitExtValues reads and always sends them to
        /// the device, whichever WriteParameter overload called it.
        /// </summary>
        public override void WriteExtParameter()
        {
            byte[] ba = new byte[32];

            Buffer.BlockCopy(BitConverter.GetBytes(this.P_Parameter), 0, ba, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(this.I_Parameter), 0, ba, 4, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(this.D_Parameter), 0, ba, 8, 4);

            // Seconds are scaled to microseconds and cast to UInt32, which drops any fraction:
            // 0.25 s gives 250000.
            Buffer.BlockCopy(BitConverter.GetBytes((UInt32)(this.Reglerinterval * 1000000)), 0, ba, 12, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(this.RampValue), 0, ba, 16, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(this.HoldBackValue), 0, ba, 20, 4);

            Buffer.BlockCopy(BitConverter.GetBytes(this.EsumMin), 0, ba, 24, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(this.EsumMax), 0, ba, 28, 4);


            // All 32 bytes are written: P, I, D, cycle time, ramp, hold-back and the integral
            // limits at offsets 24..31, which InitExtValues reads back.
            this.pmSys.command.SystemWriteConfig("6", (100 * this.Id).ToString(), (32).ToString(), ba);
        }

        /// <summary>
        /// Localised variant of the I/O description: labels and descriptions are looked up as
        /// application resources, so they are null when a key is not found. It lists only the
        /// inputs with indexes 0, 2 and 3, omitting the output channel, and places selector 100
        /// after selector 7.
        /// </summary>
        public override List<pm.pmBlockIODesc> Get_Ext_IODescList()
        {
            List<pm.pmBlockIODesc> iodescList = new List<pm.pmBlockIODesc>();
            iodescList.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = this.ch_in, ChSel = this.ch_in_valsel, Label = (string)Application.Current.TryFindResource("Text_pmBlock_PID_Regler_Ext_170416_083809"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_PID_Regler_Ext_170416_083817"), InIndex = 0 });
           iodescList.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = this.ch_set, ChSel = this.ch_set_valsel, Label = (string)Application.Current.TryFindResource("Text_pmBlock_PID_Regler_Ext_170416_083844"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_PID_Regler_Ext_170416_083850"), InIndex = 2 });
           iodescList.Add(new pm.pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = this.ch_run, ChSel = 201, Label = (string)Application.Current.TryFindResource("Text_pmBlock_PID_Regler_Ext_170416_083859"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_PID_Regler_Ext_170416_083908"), InIndex = 3 });
            
            iodescList.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)Application.Current.TryFindResource("Text_pmBlock_PID_Regler_Ext_170416_083914"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_PID_Regler_Ext_170416_083921"), IsCodeVal = false });
            iodescList.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 1, Label = (string)Application.Current.TryFindResource("Text_pmBlock_PID_Regler_Ext_170416_083930"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_PID_Regler_Ext_170416_083953"), IsCodeVal = false });
            iodescList.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 2, Label = (string)Application.Current.TryFindResource("Text_pmBlock_PID_Regler_Ext_170416_084002"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_PID_Regler_Ext_170416_084011"), IsCodeVal = false });
            iodescList.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 3, Label = (string)Application.Current.TryFindResource("Text_pmBlock_PID_Regler_Ext_170416_084020"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_PID_Regler_Ext_170416_084028"), IsCodeVal = false });
            iodescList.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 4, Label = (string)Application.Current.TryFindResource("Text_pmBlock_PID_Regler_Ext_170416_084037"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_PID_Regler_Ext_170416_084046"), IsCodeVal = false });
            iodescList.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 5, Label = "P-Anteil", Desc = "", IsCodeVal = false });
            iodescList.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 6, Label = "I-Anteil", Desc = "", IsCodeVal = false });
            iodescList.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 7, Label = "D-Anteil", Desc = "", IsCodeVal = false });
            iodescList.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 100, Label = (string)Application.Current.TryFindResource("Text_pmBlock_PID_Regler_Ext_170416_084053"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_PID_Regler_Ext_170416_084100"), IsCodeVal = true });

            return iodescList;
        }    

    }
}
