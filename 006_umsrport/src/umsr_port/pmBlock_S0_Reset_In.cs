/*
 * Models one configurable block of a remote device that takes up to four digital inputs and
 * exposes eleven numeric outputs plus a packed option byte, keeping a local copy of its
 * configuration in sync with the device. Configuration comes in either as a raw byte image through
 * InitParameter (from a constructor or from ReadParameter) or through property setters and
 * SetInToBlock, and goes back out through either WriteParameter overload. Channel setters raise
 * IsConfEdit when a value actually changes, and the read and write paths clear it again
 * afterwards. Live values are polled separately by UpdateValues, which asks the device for a fixed
 * list of value selectors and decodes the reply by byte offset. The selector numbers used in
 * UpdateValues, GetlOutValueByIndex and both IO description lists must stay aligned.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using umsr_port.pm;

namespace umsr_port
{
    public class pmBlock_S0_Reset_In : pmBlock
    {
        /// <summary>
        /// Input channel links, one byte each; the initial value 255 is also what SetDefault
        /// restores.
        /// </summary>
        private byte _s0ch1 = 255;
        private byte _s0ch2 = 255;
        private byte _s0ch3 = 255;
        private byte _s0ch4 = 255;
        /// <summary>
        /// Held locally and loaded from bytes 6 to 9 of the configuration image, but not included
        /// in the six bytes sent by WriteParameter().
        /// </summary>
        private uint _counter = 0;
        /// <summary>
        /// Bit masks into the inherited param byte: bit 0 Invertieren, bits 1-2 AutoImpuls, bit 3
        /// IsSet, bit 4 PrevState, bits 5-6 minImpTime, bit 7 WriteLog, so the masks together cover
        /// all eight bits with no overlap.
        /// </summary>
        private byte Invertieren_BM = 0x01;
        private byte AutoImpuls_BM = 0x06;
        private byte IsSet_BM = 0x08;
        private byte minImpTime_BM = 0x60;
        private byte WriteLog_BM = 0x80;
        private byte PrevState_BM = 0x10;

        public pmBlock_S0_Reset_In()
        {
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_S0_RESET_IN;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }

        /// <summary>
        /// Sets Id and the block function directly; the channel fields keep their initial 255
        /// values until configuration is loaded.
        /// </summary>
        public pmBlock_S0_Reset_In(byte id)
        {
            this.Id = id;
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_S0_RESET_IN;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }

        /// <summary>
        /// The block function is not set here, because InitParameter takes it from ba[0] of the
        /// configuration image.
        /// </summary>
        public pmBlock_S0_Reset_In(byte id, byte[] ba)
        {
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        /// <summary>
        /// pmSys must be assigned before any method that talks to the device, such as
        /// ReadParameter, WriteParameter() or UpdateValues, is called.
        /// </summary>
        public pmBlock_S0_Reset_In(pm.pmSystem sys, byte id, byte[] ba)
        {
            this.pmSys = sys;
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        public override BitmapImage Symbol
        {
            // Each read builds a new BitmapImage from the pack URI, so callers that show the
            // symbol often may want to keep the returned instance.
            get { return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/s0_e.png")); }
        }

        public byte s0ch1
        {
            get { return _s0ch1; }
            // The equality check means that assigning an unchanged link neither marks the
            // configuration as edited nor raises PropertyChanged; the same pattern is used by
            // s0ch2 to s0ch4 and counter.
            set
            {
                if (_s0ch1 == value)
                {
                    return;
                }
                IsConfEdit = true;
                _s0ch1 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("s0ch1"));
            }
        }

        public byte s0ch2
        {
            get { return _s0ch2; }
            set
            {
                if (_s0ch2 == value)
                {
                    return;
                }
                IsConfEdit = true;
                _s0ch2 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("s0ch2"));
            }
        }

        public byte s0ch3
        {
            get { return _s0ch3; }
            set
            {
                if (_s0ch3 == value)
                {
                    return;
                }
                IsConfEdit = true;
                _s0ch3 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("s0ch3"));
            }
        }

        public byte s0ch4
        {
            get { return _s0ch4; }
            set
            {
                if (_s0ch4 == value)
                {
                    return;
                }
                IsConfEdit = true;
                _s0ch4 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("s0ch4"));
            }
        }

        public uint counter
        {
            get { return _counter; }
            set
            {
                if (_counter == value)
                {
                    return;
                }
                IsConfEdit = true;
                _counter = value;
                OnPropertyChanged(new PropertyChangedEventArgs("counter"));
            }
        }

        /// <summary>
        /// Lists only the four single-bit flags (bits 0, 3, 7 and 4, in that order); the two-bit
        /// fields AutoImpuls and minImpTime are reached through their own properties.
        /// </summary>
        public override List<pmBlockParamDesc> GetParamOptionList()
        {
            return new List<pmBlockParamDesc>()
            {
                new pmBlockParamDesc() { BitPos = 0, BitCount = 1, Label = "Invertieren", Desc = "" },
                new pmBlockParamDesc() { BitPos = 3, BitCount = 1, Label = "IsSet", Desc = "" },
                new pmBlockParamDesc() { BitPos = 7, BitCount = 1, Label = "WriteLog", Desc = "" },
                new pmBlockParamDesc() { BitPos = 4, BitCount = 1, Label = "PrevState", Desc = "" }
            };
        }        

        public bool Invertieren
        {
            // Flag setters change param in place and raise PropertyChanged themselves; unlike the
            // channel setters, they do not touch IsConfEdit in this class.
            get { return (param & this.Invertieren_BM) != 0; }
            set { if (value) this.param |= this.Invertieren_BM; else this.param &= (byte)~this.Invertieren_BM; OnPropertyChanged(new PropertyChangedEventArgs("Invertieren")); }
        }

        public byte AutoImpuls
        {
            // Reads the two-bit field in bits 1-2, giving 0 to 3; for param 0x0D (binary 1101),
            // 0x0D & 0x06 = 0x04, and shifted right by 1 that gives 2.
            get
            {
                byte val = (byte)((param & this.AutoImpuls_BM) >> 1);
                return val;
            }
            set 
            { 
                // The new value is shifted into bit 1 and the old field is cleared before the OR,
                // so values 0 to 3 replace the field without changing the other bits; for example,
                // param 0x09 with value 2 becomes 0x09 | 0x04 = 0x0D.
                byte val = (byte)(value << 1);
                this.param &= (byte)~this.AutoImpuls_BM; 
                this.param |= val;
                OnPropertyChanged(new PropertyChangedEventArgs("AutoImpuls"));
            }
        }

        /// <summary>
        /// Overrides the base IsSet so that the flag is stored in bit 3 of param rather than
        /// anywhere else.
        /// </summary>
        public override bool IsSet
        {
            get { return (param & this.IsSet_BM) != 0; }
            set { 
                if (value) this.param |= this.IsSet_BM; 
                else this.param &= (byte)~this.IsSet_BM; 
                OnPropertyChanged(new PropertyChangedEventArgs("IsSet")); 
            }
        }

        public byte minImpTime
        {
            get
            {
                // Two-bit field in bits 5-6; for param 0x60, (0x60 & 0x60) >> 5 = 3.
                byte val = (byte)((param & this.minImpTime_BM) >> 5);
                return val;
            }
            set
            {
                // As with AutoImpuls, values 0 to 3 fit the mask; value 3 becomes 0x60 after the
                // shift, and the cleared bits 5-6 are then ORed with it.
                byte val = (byte)(value << 5);
                this.param &= (byte)~this.minImpTime_BM;
                this.param |= val;
                OnPropertyChanged(new PropertyChangedEventArgs("minImpTime"));
            }
        }

        public bool WriteLog
        {
            get { return (param & this.WriteLog_BM) != 0; }
            set { if (value) this.param |= this.WriteLog_BM; else this.param &= (byte)~this.WriteLog_BM; OnPropertyChanged(new PropertyChangedEventArgs("WriteLog")); }
        }

        public bool PrevState
        {
            get { return (param & this.PrevState_BM) != 0; }
            set { if (value) this.param |= this.PrevState_BM; else this.param &= (byte)~this.PrevState_BM; OnPropertyChanged(new PropertyChangedEventArgs("PrevState")); }
        }

        /// <summary>
        /// Loads a 10-byte configuration image: [0] block function, [1] option byte, [2..5] the
        /// four channel links, [6..9] counter as a UInt32 in the machine's byte order, so ba must
        /// hold at least 10 bytes or an exception is thrown.
        /// </summary>
        public override void InitParameter(byte id, byte[] ba)
        {
            if (ba == null || ba.Length < 10 || id < 0 || id > 255)
            {
                throw new Exception("Parameter error!");
            }
            this.Id = id;
            this.BlockFunction = (BLOCK_FUNCTION)ba[0];
            // param is assigned directly rather than through the flag setters, so the change
            // notifications for every property derived from it are raised by hand just below.
            this.param = ba[1];
            OnPropertyChanged(new PropertyChangedEventArgs("Invertieren"));
            OnPropertyChanged(new PropertyChangedEventArgs("AutoImpuls"));
            OnPropertyChanged(new PropertyChangedEventArgs("IsSet"));
            OnPropertyChanged(new PropertyChangedEventArgs("minImpTime"));
            OnPropertyChanged(new PropertyChangedEventArgs("WriteLog"));
            OnPropertyChanged(new PropertyChangedEventArgs("PrevState"));
            // Going through the setters means any link that differs from its current value sets
            // IsConfEdit; ReadParameter clears it again after this method returns.
            this.s0ch1 = ba[2];
            this.s0ch2 = ba[3];
            this.s0ch3 = ba[4];
            this.s0ch4 = ba[5];
            // Reads bytes 6 to 9, which the length check above guarantees are present.
            this.counter = BitConverter.ToUInt32(ba, 6);

            InitExtValues();
        }
        
        /// <summary>
        /// The extended parameter bytes are not parsed for this block; the only effect is to mark
        /// the configuration as unedited.
        /// </summary>
        public override void InitExtParameter(byte[] ba)
        {
            IsConfEdit = false;
        }
        
        /// <summary>
        /// Restores the links and counter to their initial values but leaves param unchanged, so
        /// the option flags keep their current settings.
        /// </summary>
        public override void SetDefault()
        {
            this.counter = 0;
            this.s0ch1 = 255;
            this.s0ch2 = 255;
            this.s0ch3 = 255;
            this.s0ch4 = 255;
        }

        /// <summary>
        /// Compares the id with all four links; because SetDefault sets every link to 255, a
        /// defaulted block returns true for id 255.
        /// </summary>
        public override bool IfChannelLinkTo(byte id)
        {
            if (s0ch1 == id)
                return true;
            if (s0ch2 == id)
                return true;
            if (s0ch3 == id)
                return true;
            if (s0ch4 == id)
                return true;
            return false;
        }

        /// <summary>
        /// The extension hook gets the first chance; if it reports that it handled the request,
        /// nothing is written here. wertauswahl is used only by that hook.
        /// </summary>
        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            if (SetInToBlock_Ext(indexin, blocknummer, wertauswahl) == true)
                return;
            // indexin 0 to 3 matches the InIndex values in the IO description lists. Any other
            // index changes no link, but WriteParameter still runs below.
            switch (indexin)
            {
                case 0:
                    s0ch1 = blocknummer;
                    break;
                case 1:
                    s0ch2 = blocknummer;
                    break;
                case 2:
                    s0ch3 = blocknummer;
                    break;
                case 3:
                    s0ch4 = blocknummer;
                    break;
            }
            // Every call that gets past the extension hook ends with a write to the device, so
            // pmSys must be set.
            WriteParameter();
        }

        public override List<pmBlockIODesc> IODescList
        {
            get
            {
                // An extension list, when present, fully replaces the list built below.
                List<pmBlockIODesc> l = Get_Ext_IODescList();
                if (l != null)
                    return l;
                l = new List<pmBlockIODesc>();
                // ChSel 201 marks these four entries as digital inputs, and their InIndex values
                // are the indexin that SetInToBlock expects for each channel.
                l.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = s0ch1, ChSel = 201, Label = "s0ch1", Desc = "", InIndex = 0 });
                l.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = s0ch2, ChSel = 201, Label = "s0ch2", Desc = "", InIndex = 1 });
                l.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = s0ch3, ChSel = 201, Label = "s0ch3", Desc = "", InIndex = 2 });
                l.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = s0ch4, ChSel = 201, Label = "s0ch4", Desc = "", InIndex = 3 });
                // The output ChSel values 0 to 8, 100 and 101 are the same selectors that
                // GetlOutValueByIndex switches on and that UpdateValues requests from the device.
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = "Wert", Desc = "Hauptwert, Wertauswahl 0", IsCodeVal = false });
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 1, Label = "akt Wert Kanal1", Desc = "", IsCodeVal = false });
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 2, Label = "akt Wert Kanal2", Desc = "", IsCodeVal = false });
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 3, Label = "akt Wert Kanal3", Desc = "", IsCodeVal = false });
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 4, Label = "akt Wert Kanal4", Desc = "", IsCodeVal = false });
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 5, Label = "prev Wert Kanal1", Desc = "", IsCodeVal = false });
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 6, Label = "prev Wert Kanal2", Desc = "", IsCodeVal = false });
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 7, Label = "prev Wert Kanal3", Desc = "", IsCodeVal = false });
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 8, Label = "prev Wert Kanal4", Desc = "", IsCodeVal = false });
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 100, Label = "Impuls Zeit", Desc = "", IsCodeVal = true});
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 101, Label = "Impuls Counter", Desc = "", IsCodeVal = false});
                return l;
            }
            // The setter ignores assignments because the list is always built on demand from the
            // current channel links.
            set { }		
        }
        
        public override void ReadParameter()
        {
            // Reads the full 10-byte image, counter included, from the address that pmBlockFactory
            // assigns to this Id.
            uint Addr = pmBlockFactory.GetConfigAddresFromId(Id);
            byte[] ba = pmSys.command.SystemBinReadConfig("1", Addr.ToString(), "10");
            InitParameter(Id, ba);
            // Cleared after InitParameter because its channel setters may have set the edited flag
            // while loading the image.
            IsConfEdit = false;
        }

        public override void WriteParameter()
        {
            // Only bytes 0 to 5 (function, options and the four links) are sent, so a counter
            // value set locally is not written by this overload.
            byte[] ba = new byte[6];
            ba[0] = (byte)BlockFunction;
            ba[1] = param;
            ba[2] = s0ch1;
            ba[3] = s0ch2;
            ba[4] = s0ch3;
            ba[5] = s0ch4;
            uint Addr = pmBlockFactory.GetConfigAddresFromId(Id);
            pmSys.command.SystemWriteConfig("1", Addr.ToString(), "6", ba);
            // IsConfEdit is cleared before the extended parameters are written and UpdateConfig
            // runs, so that the edit state reflects the write just done.
            IsConfEdit = false;
            WriteExtParameter();
            UpdateConfig();
        }

        public override void WriteParameter(byte[] destarray)
        {
            // Builds the same 10-byte layout that InitParameter reads, but with the counter bytes
            // 6 to 9 set to zero instead of the counter value.
            byte[] ba = new byte[10] { (byte)BlockFunction, param, s0ch1, s0ch2, s0ch3, s0ch4, 0, 0, 0, 0 };
            uint Addr = pmBlockFactory.GetConfigAddresFromId(Id);
            // destarray must have room for 10 bytes starting at this block's configuration
            // address; otherwise Buffer.BlockCopy throws, and no bytes are copied. Unlike the
            // other overload, this one does not call UpdateConfig.
            Buffer.BlockCopy(ba, 0, destarray, (int)Addr, 10);
            IsConfEdit = false;
            WriteExtParameter();
        }

        /// <summary>
        /// index is an output selector (ChSel), not a list position, so 100 and 101 are valid here;
        /// any selector that is not handled returns 0.
        /// </summary>
        public override double GetlOutValueByIndex(int index)
        {
            switch (index)
            {
                case(0):
                    return Wert;
                case(1):
                    return akt_Wert_Kanal1;
                case(2):
                    return akt_Wert_Kanal2;
                case(3):
                    return akt_Wert_Kanal3;
                case(4):
                    return akt_Wert_Kanal4;
                case(5):
                    return prev_Wert_Kanal1;
                case(6):
                    return prev_Wert_Kanal2;
                case(7):
                    return prev_Wert_Kanal3;
                case(8):
                    return prev_Wert_Kanal4;
                case (100):
                    return Impuls_Zeit;
                case (101):
                    return Impuls_Counter;
                default:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// The cached output values below are filled only by UpdateValues, and each one raises
        /// PropertyChanged only when its new value differs from the old one.
        /// </summary>
        private float _Wert = 0;
        public float Wert
        {
            get
            {
                return _Wert;
            }
            set
            {
                if (_Wert != value)
                {
                    _Wert = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Wert"));
                }
            }
        }

        private float _akt_Wert_Kanal1 = 0;
        public float akt_Wert_Kanal1
        {
            get
            {
                return _akt_Wert_Kanal1;
            }
            set
            {
                if (_akt_Wert_Kanal1 != value)
                {
                    _akt_Wert_Kanal1 = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("akt_Wert_Kanal1"));
                }
            }
        }

        private float _akt_Wert_Kanal2 = 0;
        public float akt_Wert_Kanal2
        {
            get
            {
                return _akt_Wert_Kanal2;
            }
            set
            {
                if (_akt_Wert_Kanal2 != value)
                {
                    _akt_Wert_Kanal2 = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("akt_Wert_Kanal2"));
                }
            }
        }

        private float _akt_Wert_Kanal3 = 0;
        public float akt_Wert_Kanal3
        {
            get
            {
                return _akt_Wert_Kanal3;
            }
            set
            {
                if (_akt_Wert_Kanal3 != value)
                {
                    _akt_Wert_Kanal3 = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("akt_Wert_Kanal3"));
                }
            }
        }

        private float _akt_Wert_Kanal4 = 0;
        public float akt_Wert_Kanal4
        {
            get
            {
                return _akt_Wert_Kanal4;
            }
            set
            {
                if (_akt_Wert_Kanal4 != value)
                {
                    _akt_Wert_Kanal4 = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("akt_Wert_Kanal4"));
                }
            }
        }

        private float _prev_Wert_Kanal1 = 0;
        public float prev_Wert_Kanal1
        {
            get
            {
                return _prev_Wert_Kanal1;
            }
            set
            {
                if (_prev_Wert_Kanal1 != value)
                {
                    _prev_Wert_Kanal1 = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("prev_Wert_Kanal1"));
                }
            }
        }

        private float _prev_Wert_Kanal2 = 0;
        public float prev_Wert_Kanal2
        {
            get
            {
                return _prev_Wert_Kanal2;
            }
            set
            {
                if (_prev_Wert_Kanal2 != value)
                {
                    _prev_Wert_Kanal2 = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("prev_Wert_Kanal2"));
                }
            }
        }

        private float _prev_Wert_Kanal3 = 0;
        public float prev_Wert_Kanal3
        {
            get
            {
                return _prev_Wert_Kanal3;
            }
            set
            {
                if (_prev_Wert_Kanal3 != value)
                {
                    _prev_Wert_Kanal3 = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("prev_Wert_Kanal3"));
                }
            }
        }

        private float _prev_Wert_Kanal4 = 0;
        public float prev_Wert_Kanal4
        {
            get
            {
                return _prev_Wert_Kanal4;
            }
            set
            {
                if (_prev_Wert_Kanal4 != value)
                {
                    _prev_Wert_Kanal4 = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("prev_Wert_Kanal4"));
                }
            }
        }

        /// <summary>
        /// Impuls_Zeit and Impuls_Counter are unsigned integers that are read from the reply as
        /// UInt32, not as float like the other nine outputs.
        /// </summary>
        private uint _Impuls_Zeit = 0;
        public uint Impuls_Zeit
        {
            get
            {
                return _Impuls_Zeit;
            }
            set
            {
                if (_Impuls_Zeit != value)
                {
                    _Impuls_Zeit = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Impuls_Zeit"));
                }
            }
        }

        private uint _Impuls_Counter = 0;
        public uint Impuls_Counter
        {
            get
            {
                return _Impuls_Counter;
            }
            set
            {
                if (_Impuls_Counter != value)
                {
                    _Impuls_Counter = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Impuls_Counter"));
                }
            }
        }

        public override void UpdateValues()
        {
            // Request layout: a 2-byte little-endian count of 12, followed by 12 (block Id,
            // selector) pairs, which gives 2 + 24 = 26 bytes, written here as 2 * 13.
            byte[] ba = new byte[2 * 13];
            UInt16 size = 12;
            ba[0] = (byte)size; ba[1] = (byte)(size >> 8);
            ba[2] = Id; ba[3] = 0;
            ba[4] = Id; ba[5] = 1;
            ba[6] = Id; ba[7] = 2;
            ba[8] = Id; ba[9] = 3;
            ba[10] = Id; ba[11] = 4;
            ba[12] = Id; ba[13] = 5;
            ba[14] = Id; ba[15] = 6;
            ba[16] = Id; ba[17] = 7;
            ba[18] = Id; ba[19] = 8;
            ba[20] = Id; ba[21] = 100;
            ba[22] = Id; ba[23] = 101;
            // Selector 200 is not an output; its one-byte answer carries the block's current
            // option byte, which is decoded at offset 44 below.
            ba[24] = Id; ba[25] = 200;

            // Expected reply length: eleven 4-byte values for selectors 0 to 8, 100 and 101, plus
            // one byte for selector 200, which is 4 * 11 + 1 = 45 bytes.
            byte[] bvalues = pmSys.command.SystemReadValues(ba, 4 * 11 + 1);
            if (bvalues == null || bvalues.Length < (4 * 11 + 1))
                throw new Exception("Fehlerhaftes Ergebnis bei UpdateValues");

            // Offsets follow the request order at 4 bytes each: selector n from 0 to 8 is at 4n,
            // selector 100 is at 36 and selector 101 is at 40.
            this.Wert = BitConverter.ToSingle(bvalues, 0);
            this.akt_Wert_Kanal1 = BitConverter.ToSingle(bvalues, 4);
            this.akt_Wert_Kanal2 = BitConverter.ToSingle(bvalues, 8);
            this.akt_Wert_Kanal3 = BitConverter.ToSingle(bvalues, 12);
            this.akt_Wert_Kanal4 = BitConverter.ToSingle(bvalues, 16);
            this.prev_Wert_Kanal1 = BitConverter.ToSingle(bvalues, 20);
            this.prev_Wert_Kanal2 = BitConverter.ToSingle(bvalues, 24);
            this.prev_Wert_Kanal3 = BitConverter.ToSingle(bvalues, 28);
            this.prev_Wert_Kanal4 = BitConverter.ToSingle(bvalues, 32);
            this.Impuls_Zeit = BitConverter.ToUInt32(bvalues, 36);
            this.Impuls_Counter = BitConverter.ToUInt32(bvalues, 40);

            // Applying the device's option byte goes through the flag setters, so the edited flag
            // is saved here and restored afterwards.
            bool edit = IsConfEdit;
            // This local shadows the param field; the setters below still write to this.param.
            byte param = bvalues[44];
            // Only the four single-bit flags are copied from the device byte; the AutoImpuls and
            // minImpTime bits in the field keep their current local values.
            this.Invertieren = ((param & this.Invertieren_BM) != 0);
            this.IsSet = ((param & this.IsSet_BM) != 0);
            this.WriteLog = ((param & this.WriteLog_BM) != 0);
            this.PrevState = ((param & this.PrevState_BM) != 0);
            IsConfEdit = edit;

            UpdateValuesExt();
        }

        /// <summary>
        /// Returns the same channel and selector layout as the fallback list in IODescList, except
        /// that the inputs use ChSel 250 with IsfullBlockSelect set, and labels and descriptions
        /// come from application resources. A key that is not found gives a null text, because the
        /// cast of a null resource result yields null.
        /// </summary>
        public override List<pmBlockIODesc> Get_Ext_IODescList()
        {
            return new List<pmBlockIODesc>()
            {
                new pmBlockIODesc() { IsfullBlockSelect = true, IsDigital = true, IsIn = true, Ch = s0ch1, ChSel = 250, Label = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_134741"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_134750"), InIndex = 0 },
                new pmBlockIODesc() { IsfullBlockSelect = true, IsDigital = true, IsIn = true, Ch = s0ch2, ChSel = 250, Label = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_134800"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_134810"), InIndex = 1 },
                new pmBlockIODesc() { IsfullBlockSelect = true, IsDigital = true, IsIn = true, Ch = s0ch3, ChSel = 250, Label = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_134819"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_134826"), InIndex = 2 },
                new pmBlockIODesc() { IsfullBlockSelect = true, IsDigital = true, IsIn = true, Ch = s0ch4, ChSel = 250, Label = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_134834"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_134841"), InIndex = 3 },

                new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_134850"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_134900") },
                new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 1, Label = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_134913"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_134921") },
                new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 2, Label = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_134930"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_134939") },
                new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 3, Label = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_134947"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_134955") },
                new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 4, Label = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_135004"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_135011") },
                new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 5, Label = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_135020"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_135028") },
                new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 6, Label = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_135039"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_135046") },
                new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 7, Label = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_135054"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_135103") },
                new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 8, Label = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_135112"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_135119") },
                new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 100, Label = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_135146"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_135155"), IsCodeVal = true },
                new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 101, Label = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_135202"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_S0_Reset_In_Ext_170416_135210"), IsCodeVal = false }
            };
        }
    }
}
