/*
 * Models a PWM output block as a 16-byte configuration record. Byte 0 is the function, byte 1
 * holds the param bits (bit 0 Invertieren, bit 1 SetToNull), a0 and a1 are floats at 2 and 6, min
 * and max are shorts at 10 and 12, and bytes 14 and 15 hold the input channel and its value
 * selection. Raw values map to real ones as (raw − a0) / a1. The calibration members convert
 * between that form and the pair of real values at raw 0 and at the top value. Decoding ends in
 * InitExtValues so the calibration values follow the freshly read a0 and a1.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media.Imaging;
using umsr_port.pm;

namespace umsr_port
{
    public class pmBlock_PWM_Out : pmBlock
    {
        #region fields
        private float _a0;
        /// <summary>
        /// Defaults match SetDefault: a1 = 1 and max = 100, and ch_in = 255 means no input is set.
        /// </summary>
        private float _a1 = 1;
        private short _min;
        private short _max = 100;
        private byte _ch_in = 255;
        private byte _ch_in_valsel;
        private float _Wert;
        /// <summary>
        /// Calibration values held only in memory; they are never written to the record.
        /// </summary>
        float _kal0Val;
        float _kal100Val = 24;

        /// <summary>
        /// Bit masks into param; GetParamOptionList describes the same positions, 0 and 1.
        /// </summary>
        byte Invertieren_BM = 1;
        byte SetToNull_BM = 2;
        #endregion

        #region constructor

        public pmBlock_PWM_Out()
        {
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_PWM_OUT;            
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }

        public pmBlock_PWM_Out(byte id)
        {
            Id = id;
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_PWM_OUT;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }

        public pmBlock_PWM_Out(byte id, byte[] ba)
        {
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        public pmBlock_PWM_Out(pmSystem sys, byte id, byte[] ba)
        {
            pmSys = sys;
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }
        #endregion

        #region public properties

        public override BitmapImage Symbol { get { return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/pwm.png")); } }
        public float a0 { get { return _a0; } set { if (_a0 != value) { IsConfEdit = true; _a0 = value; OnPropertyChanged(new PropertyChangedEventArgs("a0")); } } }
        public float a1 { get { return _a1; } set { if (_a1 != value) { IsConfEdit = true; _a1 = value; OnPropertyChanged(new PropertyChangedEventArgs("a1")); } } }
        public short min { get { return _min; } set { if (_min != value) { IsConfEdit = true; _min = value; OnPropertyChanged(new PropertyChangedEventArgs("min")); } } }
        public short max { get { return _max; } set { if (_max != value) { IsConfEdit = true; _max = value; OnPropertyChanged(new PropertyChangedEventArgs("max")); } } }
        public byte ch_in { get { return _ch_in; } set { if (_ch_in != value) { IsConfEdit = true; _ch_in = value; OnPropertyChanged(new PropertyChangedEventArgs("ch_in")); } } }
        public byte ch_in_valsel { get { return _ch_in_valsel; } set { if (_ch_in_valsel != value) { IsConfEdit = true; _ch_in_valsel = value; OnPropertyChanged(new PropertyChangedEventArgs("ch_in_valsel")); } } }
        #endregion

        #region public methods

        public override List<pmBlockParamDesc> GetParamOptionList()
        {
            List<pmBlockParamDesc> result = new List<pmBlockParamDesc>();

            result.Add(new pmBlockParamDesc() { BitPos = 0, BitCount = 1, Label = "Invertieren", Desc = "" });
            result.Add(new pmBlockParamDesc() { BitPos = 1, BitCount = 1, Label = "SetToNull", Desc = "" });


            return result;
        }

        /// <summary>
        /// Changing this flag edits param but not IsConfEdit; the bit reaches the device on the
        /// next WriteParameter.
        /// </summary>
        public bool Invertieren
        {
            get
            {
                return ((param & Invertieren_BM) != 0);
            }
            set
            {
                if (value)
                {
                    param |= Invertieren_BM;
                }
                else
                {
                    param &= (byte)~Invertieren_BM;
                }
                OnPropertyChanged(new PropertyChangedEventArgs("Invertieren"));
            }
        }
        public bool SetToNull
        {
            get
            {
                return ((param & SetToNull_BM) != 0);
            }
            set
            {
                if (value)
                {
                    param |= SetToNull_BM;
                }
                else
                {
                    param &= (byte)~SetToNull_BM;
                }
                OnPropertyChanged(new PropertyChangedEventArgs("SetToNull"));
            }
        }
        #endregion

        #region pmBlock Implementation
        public override void InitParameter(byte id, byte[] ba)
        {
            // ba needs at least 16 bytes; bytes beyond index 15 are ignored.
            if ((ba == null) || (ba.Length < 16) || (id < 0) || (id > 255)) throw new Exception("Parameter error!");

            Id = id;
            BlockFunction = (BLOCK_FUNCTION)ba[0];
            param = ba[1];                        
            // Both flags are derived from param, so bound views are told to re-read them after
            // param is replaced.
            OnPropertyChanged(new PropertyChangedEventArgs("Invertieren"));
            OnPropertyChanged(new PropertyChangedEventArgs("SetToNull"));

            a0 = BitConverter.ToSingle(ba, 2);
            a1 = BitConverter.ToSingle(ba, 6);
            min = BitConverter.ToInt16(ba, 10);
            max = BitConverter.ToInt16(ba, 12);
            ch_in = ba[14];
            ch_in_valsel = ba[15];
            // Must run after a0 and a1 are set, because InitExtValues derives Kal0Val and
            // Kal100Val from them.
            InitExtValues();
        }
        public override void InitExtParameter(byte[] ba)
        {
            IsConfEdit = false;
        }
        public override void SetDefault()
        {
            a0 = 0;
            a1 = 1;
            min = 0;
            max = 100;
            ch_in = 255;
            ch_in_valsel = 0;
        }
        public override bool IfChannelLinkTo(byte id)
        {
            // Reports a link only when ch_in equals the given id.
            if (ch_in == id) return true;
            return false;
        }
        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            if (SetInToBlock_Ext(indexin, blocknummer, wertauswahl)) return;

            // Only input 0 exists; other indexes change nothing but the record is still rewritten
            // below.
            switch (indexin)
            {
                case 0:
                    ch_in = blocknummer;
                    ch_in_valsel = wertauswahl;
                    break;
                default:
                    break; 
            }
            WriteParameter();
        }

        public override List<pmBlockIODesc> IODescList
        {
            get
            {
                List<pmBlockIODesc> result = Get_Ext_IODescList();
                if (result != null) return result;
                result = new List<pmBlockIODesc>();
                result.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch_in, ChSel = ch_in_valsel, Label = "ch_in", Desc = "", InIndex = 0 });
                result.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = "Wert", Desc = "Hauptwert, Wertauswahl 0", IsCodeVal = false });
                return result;
            }
            set { }
        }

        public override void ReadParameter()
        {

            UInt32 addr = pmBlockFactory.GetConfigAddresFromId(Id);
            // Requests the 16 record bytes; a shorter reply makes InitParameter throw.
            byte[] ba = pmSys.command.SystemBinReadConfig("1", addr.ToString(), "16");
            InitParameter(Id, ba);
            IsConfEdit = false;
        }

        public override void WriteParameter()
        {
            // Encodes the same layout that InitParameter decodes.
            byte[] ba = new byte[16];
            ba[0] = (byte)BlockFunction;
            ba[1] = param;
            Buffer.BlockCopy(BitConverter.GetBytes(a0), 0, ba, 2, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(a1), 0, ba, 6, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(min), 0, ba, 10, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(max), 0, ba, 12, 2);
            ba[14] = ch_in;
            ba[15] = ch_in_valsel;

            UInt32 addr = pmBlockFactory.GetConfigAddresFromId(Id);
            pmSys.command.SystemWriteConfig("1", addr.ToString(), "16", ba);
            IsConfEdit = false;
            WriteExtParameter();
            UpdateConfig();
        }

        public override void WriteParameter(byte[] destarray)
        {
            byte[] ba = new byte[16];
            ba[0] = (byte)BlockFunction;
            ba[1] = param;
            Buffer.BlockCopy(BitConverter.GetBytes(a0), 0, ba, 2, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(a1), 0, ba, 6, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(min), 0, ba, 10, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(max), 0, ba, 12, 2);
            ba[14] = ch_in;
            ba[15] = ch_in_valsel;

            UInt32 addr = pmBlockFactory.GetConfigAddresFromId(Id);
            // destarray must hold at least addr + 16 bytes, or Buffer.BlockCopy throws before
            // IsConfEdit is cleared.
            Buffer.BlockCopy(ba, 0, destarray, (int)addr, 16);
            IsConfEdit = false;
            WriteExtParameter();
        }
        public override double GetlOutValueByIndex(int index)
        {
            if (index == 0) return Wert;
            return 0;
        }

        #region numerical values

        public float Wert { get { return _Wert; } set { if (_Wert != value) { _Wert = value; OnPropertyChanged(new PropertyChangedEventArgs("Wert")); } } }

        public override void UpdateValues()
        {
            // Bytes 0–1 hold command 2 low byte first, and byte 2 holds the block Id; bytes 4–5
            // are described by the comments below.
            byte[] tmp = new byte[6];
            UInt16 command = 2;
            tmp[0] = (byte)command;
            tmp[1] = (byte)(command >> 8);
            tmp[2] = Id;
            tmp[3] = 0x00;
            tmp[4] = Id; //Error-Code
            tmp[5] = 200; //Anforderung: Fehlercode

            byte[] res = pmSys.command.SystemReadValues(tmp, 5);
            // The reply must hold at least 5 bytes, of which the first four are read as the float
            // value.
            if (res == null || res.Length < 5) throw new Exception("Fehlerhaftes Ergebnis bei UpdateValues");
            Wert = BitConverter.ToSingle(res, 0);
            bool ie = IsConfEdit;
            byte b = res[4];
            IsConfEdit = ie;

            UpdateValuesExt();
        }

        
        public override void InitExtValues()
        {          
            // Converts raw 0 and the top value to real values; with a0 = −250 and a1 = 62.5 and a
            // top value of 1000, Kal0Val = 4 and Kal100Val = 20, rounded to three decimals.
            _kal0Val = (float)Math.Round(((0 - a0) / a1), 3);
            _kal100Val = (float)Math.Round(((TempCurrenntTopVal - a0) / a1), 3);
        }
        #region Kalibrierung
        /// <summary>
        /// Returns 1000 when no system is attached. Ids 14–17 read TOPVALT_C and others read
        /// TOPVALT_D. A failed float.TryParse sets the result to 0.
        /// </summary>
        public float TempCurrenntTopVal
        {
            get
            {
                float result = 1000;
                if (pmSys != null)
                {
                    if (Id >= 14 && Id <= 17)
                    { float.TryParse(pmSys.Parameter.TOPVALT_C.Value, out result); }
                    else
                    { float.TryParse(pmSys.Parameter.TOPVALT_D.Value, out result); }
                }
                return result;
            }
        }
        /// <summary>
        /// These setters skip the equality check and leave IsConfEdit untouched; they only take
        /// effect through UpdateKalibrierwerte.
        /// </summary>
        public float Kal0Val { get { return _kal0Val; } set { _kal0Val = value; OnPropertyChanged(new PropertyChangedEventArgs("Kal0Val")); } }
        public float Kal100Val { get { return _kal100Val; } set { _kal100Val = value; OnPropertyChanged(new PropertyChangedEventArgs("Kal100Val")); } }
        /// <summary>
        /// Solves a1 and a0 so that raw 0 maps to Kal0Val and the top value maps to Kal100Val. For
        /// example, a top of 1000 with Kal0Val = 4 and Kal100Val = 20 gives a1 = 1000 / 16 = 62.5
        /// and a0 = −62.5 × 4 = −250. Equal Kal values make the float division yield infinity
        /// rather than throw.
        /// </summary>
        public void UpdateKalibrierwerte()
        {
            a1 = TempCurrenntTopVal / (Kal100Val - Kal0Val);            
            a0 = 0 - (a1 * Kal0Val);
            // min and max are unchanged, but their real values depend on the new a0 and a1, so the
            // views are refreshed.
            OnPropertyChanged(new PropertyChangedEventArgs("RealMin"));
            OnPropertyChanged(new PropertyChangedEventArgs("RealMax"));
        }
        public double RealMin
        {
            get 
            {
                // With min = 100, a0 = −250 and a1 = 62.5 this is (100 + 250) / 62.5 = 5.6.
                return Math.Round(((min - a0) / a1), 3);
            }
            set
            {
                // Inverse of the getter; the short cast truncates toward zero, so 100.9 raw
                // becomes 100.
                min = (short)((value * a1) + a0);
                OnPropertyChanged(new PropertyChangedEventArgs("RealMin"));
            }
        }
        public double RealMax
        {
            get
            {
                return Math.Round(((max - a0) / a1), 3);
            }
            set
            {
                max = (short)((value * a1) + a0);
                OnPropertyChanged(new PropertyChangedEventArgs("RealMax"));
            }
        }
        #endregion

        /// <summary>
        /// A Format string that ToString rejects raises a FormatException, which is caught, so the
        /// text falls back to five decimals; Unit follows after a space.
        /// </summary>
        public string ValueText
        {
            get
            {
                string result = Wert.ToString("F5");
                if (Format != null && Format.Length > 0)
                {
                    try { result = Wert.ToString(Format); }
                    catch (Exception) { result = Wert.ToString("F5"); }
                }
                return result + " " + Unit;
            }
        }
        public void WriteWert()
        {
            // en-GB formatting gives a point as the decimal separator regardless of UI culture,
            // e.g. 12.5 is sent as "12.5", with the block Id as text and value index "0".
            pmSys.command.BlockSetValue("" + Id, "0", Wert.ToString(CultureInfo.CreateSpecificCulture("en-GB")));
        }
        #endregion

        #endregion

        /// <summary>
        /// Because this always returns a non-null list, IODescList returns it; input 0 mirrors
        /// ch_in and ch_in_valsel, and TryFindResource yields null for a missing key.
        /// </summary>
        public override List<pmBlockIODesc> Get_Ext_IODescList()
        {
            return new List<pmBlockIODesc>()
            {
                new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch_in, ChSel = ch_in_valsel, Label = (string)System.Windows.Application.Current.TryFindResource("Text_pmBlock_PWM_Out_Ext_170416_110614"), Desc = (string)System.Windows.Application.Current.TryFindResource("Text_pmBlock_PWM_Out_Ext_170416_110630"), InIndex = 0 },
                new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)System.Windows.Application.Current.TryFindResource("Text_pmBlock_PWM_Out_Ext_170416_110638"), Desc = (string)System.Windows.Application.Current.TryFindResource("Text_pmBlock_PWM_Out_Ext_170416_110648"), IsCodeVal = false },
            };
        }
    }
}
