/*
 * Models an analog output block. It holds a linear calibration (a0, a1), raw limits min and max,
 * one input link (ch_in, ch_in_valsel) and a flag byte, and moves them to and from a fixed 16-byte
 * configuration record. InitParameter decodes that record. WriteParameter encodes the same layout
 * and either sends it to the device through pmSys.command or copies it into a caller's config
 * image. UpdateValues polls the current output value into Wert, and the KalVal members convert
 * between raw units (0 to 4095) and real units using raw = real * a1 + a0.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Media.Imaging;

using umsr_port.pm;

namespace umsr_port
{
    public class pmBlock_Analog_Out : pmBlock
    {

        #region params and ctor
        private short _min;
        private byte _ch_in_valsel;
        private float _Wert;
        private float _kal0Val;
        /// <summary>
        /// Calibration coefficients for raw = real * a1 + a0; these defaults match SetDefault.
        /// </summary>
        private float _a0 = 156;
        private float _a1 = 332;
        /// <summary>
        /// Raw limits. With the default a0 and a1, a raw max of 10 is (10 - 156) / 332 ≈ -0.44 in
        /// real units.
        /// </summary>
        private short _max = 10;
        /// <summary>
        /// Input link source and value selector; 255 is both the initial value and the one
        /// SetDefault restores.
        /// </summary>
        private byte _ch_in = 255;
        /// <summary>
        /// Bit 0 of param holds the SetToNull option, matching BitPos 0 in GetParamOptionList.
        /// </summary>
        private byte SetToNull_BM = 0x01;

        private float _kal100Val = 24;

        public pmBlock_Analog_Out()
        {
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_ANALOG_OUT;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }

        public pmBlock_Analog_Out(byte id)
        {
            Id = id;
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_ANALOG_OUT;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }

        /// <summary>
        /// Unlike the id-only constructors, BlockFunction here comes from ba[0] via InitParameter,
        /// and ba must hold at least 16 bytes or InitParameter throws.
        /// </summary>
        public pmBlock_Analog_Out(byte id, byte[] ba)
        {
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        /// <summary>
        /// pmSys is used by ReadParameter, WriteParameter, UpdateValues and WriteWert, which all go
        /// through pmSys.command.
        /// </summary>
        public pmBlock_Analog_Out(pm.pmSystem sys, byte id, byte[] ba)
        {
            pmSys = sys;
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }
        #endregion

        #region Symbol
        /// <summary>
        /// Builds a new BitmapImage from the packaged resource on every read.
        /// </summary>
        public override BitmapImage Symbol
        {
            get
            {
                return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/aout.png"));
            }
        }
        #endregion

        #region Config
        /// <summary>
        /// The config setters act only on a changed value; they then set IsConfEdit to mark unsaved
        /// edits and raise PropertyChanged.
        /// </summary>
        public float a0
        {
            get
            {
                return _a0;
            }
            set
            {
                if (_a0 == value)
                    return;
                IsConfEdit = true;
                _a0 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("a0"));
            }
        }

        public float a1
        {
            get
            {
                return _a1;
            }
            set
            {
                if (_a1 == value)
                    return;
                IsConfEdit = true;
                _a1 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("a1"));
            }
        }

        public short min
        {
            get
            {
                return _min;
            }
            set
            {
                if (_min == value)
                    return;
                IsConfEdit = true;
                _min = value;
                OnPropertyChanged(new PropertyChangedEventArgs("min"));
            }
        }

        public short max
        {
            get
            {
                return _max;
            }
            set
            {
                if (_max == value)
                    return;
                IsConfEdit = true;
                _max = value;
                OnPropertyChanged(new PropertyChangedEventArgs("max"));
            }
        }

        public byte ch_in
        {
            get
            {
                return _ch_in;
            }
            set
            {
                if (_ch_in == value)
                    return;
                IsConfEdit = true;
                _ch_in = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ch_in"));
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
                if (_ch_in_valsel == value)
                    return;
                IsConfEdit = true;
                _ch_in_valsel = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ch_in_valsel"));
            }
        }

        public override List<pmBlockParamDesc> GetParamOptionList()
        {
            return new List<pmBlockParamDesc>()
            {
                new pmBlockParamDesc() { BitPos=0,BitCount=1,Label="SetToNull",Desc="" }
            };
        }

        /// <summary>
        /// Unlike the other config setters, this one does not set IsConfEdit and raises
        /// PropertyChanged even when the bit is unchanged.
        /// </summary>
        public bool SetToNull
        {
            get
            {
                return ((param & SetToNull_BM) != 0);
            }
            set
            {
                if (value) param |= SetToNull_BM;
                else param &= (byte)(~SetToNull_BM);

                OnPropertyChanged(new PropertyChangedEventArgs("SetToNull"));


            }
        }
        #endregion
        #region ReadWrite
        /// <summary>
        /// Decodes the record in BitConverter's machine byte order: byte 0 is the function, byte 1
        /// the flags, bytes 2-5 are a0 and 6-9 are a1 as floats, 10-11 are min and 12-13 are max as
        /// Int16, 14 is ch_in and 15 is ch_in_valsel. Bytes past 16 are ignored.
        /// </summary>
        public override void InitParameter(byte id, byte[] ba)
        {
            if (ba == null || ba.Length < 16 || id < 0 || id > 255)
                throw new Exception("Parameter error!");

            Id = id;

            BlockFunction = (BLOCK_FUNCTION)ba[0];
            param = ba[1];
            // param is assigned directly rather than through SetToNull, so the binding is notified
            // here.
            OnPropertyChanged(new PropertyChangedEventArgs("SetToNull"));
            
            // Going through the setters sets IsConfEdit, which ReadParameter clears afterwards.
            a0 = BitConverter.ToSingle(ba,2);
            a1 = BitConverter.ToSingle(ba,6);
            min = BitConverter.ToInt16(ba, 10);
            max = BitConverter.ToInt16(ba, 12);
            ch_in = ba[14];
            ch_in_valsel = ba[15];

            // Recomputes Kal0Val and Kal100Val from the newly loaded a0 and a1.
            InitExtValues();
        }
        public override void InitExtParameter(byte[] ba)
        {
            

            // Reads nothing from ba; it only marks the configuration as not edited.
            IsConfEdit = false;
        }
        /// <summary>
        /// Restores the field initializer values; param and the Kal values are left unchanged.
        /// </summary>
        public override void SetDefault()
        {
            a0 = 156;
            a1 = 332;
            min = 0;
            max = 10;
            ch_in = 255;
            ch_in_valsel = 0;

        }
        #endregion

        #region Link

        public override bool IfChannelLinkTo(byte id)
        {
            if (ch_in == id)
                return true;
            return false;
        }

        /// <summary>
        /// If the extension handler returns true, it has taken the link and nothing is written.
        /// Otherwise only input index 0 is stored, but any index still triggers WriteParameter and
        /// a device write.
        /// </summary>
        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            if (SetInToBlock_Ext(indexin, blocknummer, wertauswahl))
                return;

            if (indexin == 0)
            {
                ch_in = blocknummer;
                ch_in_valsel = wertauswahl;
            }
            WriteParameter();
        }

        public override List<pmBlockIODesc> IODescList
        {
            get
            {
                // In this class Get_Ext_IODescList always returns a list, so callers get that
                // resource-labelled list.
                List<pmBlockIODesc> lret = Get_Ext_IODescList();
                if (lret != null)
                    return lret;

                lret = new List<pmBlockIODesc>();

                lret.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch_in, ChSel = ch_in_valsel, Label = "ch_in", Desc = "", InIndex = 0 });

                lret.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = "Wert", Desc = "Hauptwert, Wertauswahl 0",IsCodeVal=false }); 


                return lret;
            }
            set
            {

            }
        }

        #endregion

        #region R/W-Single Operation
        /// <summary>
        /// Reads the 16-byte record at the block's config address, decodes it, then clears the
        /// IsConfEdit flag that the decoding setters raised.
        /// </summary>
        public override void ReadParameter()
        {
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);

            byte[] retbytes = pmSys.command.SystemBinReadConfig("1", addr.ToString(), "16");

            InitParameter(Id, retbytes);

            IsConfEdit = false;
        }


        /// <summary>
        /// Encodes the same layout InitParameter reads, so change both together.
        /// </summary>
        public override void WriteParameter()
        {
            byte[] data = new byte[16];
            data[0] = (byte)BlockFunction;
            data[1] = param;

            Buffer.BlockCopy(BitConverter.GetBytes(a0), 0, data, 2, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(a1), 0, data, 6, 4);

            Buffer.BlockCopy(BitConverter.GetBytes(min), 0, data, 10, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(max), 0, data, 12, 2);
            data[14] = ch_in;
            data[15] = ch_in_valsel;


            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);

            // After the device write, the edit flag is cleared before extension parameters are
            // written and UpdateConfig runs.
            pmSys.command.SystemWriteConfig("1", addr.ToString(), "16", data);
            IsConfEdit = false;

            WriteExtParameter();

            UpdateConfig();
        }

        /// <summary>
        /// Uses the same encoding but copies it into destarray at the block's config address, so
        /// destarray needs at least address + 16 bytes. This overload makes no device call and
        /// skips UpdateConfig.
        /// </summary>
        public override void WriteParameter(byte[] destarray)
        {

            byte[] data = new byte[16];
            data[0] = (byte)BlockFunction;
            data[1] = param;


            Buffer.BlockCopy(BitConverter.GetBytes(a0), 0, data, 2, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(a1), 0, data, 6, 4);

            Buffer.BlockCopy(BitConverter.GetBytes(min), 0, data, 10, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(max), 0, data, 12, 2);
            data[14] = ch_in;
            data[15] = ch_in_valsel;


            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);

            Buffer.BlockCopy(data, 0, destarray, (int)addr, 16);
            IsConfEdit = false;

            WriteExtParameter();
        }

        /// <summary>
        /// Only output index 0 exists; any other index gives 0.
        /// </summary>
        public override double GetlOutValueByIndex(int index)
        {
            if (index == 0)
                return Wert;
            return 0;
        }



        #endregion


        #region Values
        public float Wert
        {
            get
            {
                return _Wert;
            }
            set
            {
                if (_Wert == value) return;
                _Wert = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Wert"));
            }
        }

        /// <summary>
        /// The 6-byte request holds the 16-bit value 2 low byte first, followed by Id, 0, Id and
        /// 200; SystemReadValues returns the block's current values.
        /// </summary>
        public override void UpdateValues()
        {

            byte[] DataList = new byte[6];
            UInt16 val16 = 2;
            DataList[0] = (byte)val16;
            DataList[1] = (byte)(val16 >> 8);

            DataList[2] = Id;
            DataList[3] = 0;
            DataList[4] = Id;
            DataList[5] = 200;


            byte[] retbytes = pmSys.command.SystemReadValues(DataList, 5);

            // At least 5 bytes are expected: the float at offset 0 becomes Wert and byte 4 is
            // read.
            if (retbytes == null || retbytes.Length < 5)
                throw new Exception("Fehlerhaftes Ergebnis bei UpdateValues");

            Wert = BitConverter.ToSingle(retbytes, 0);
            bool oldval = IsConfEdit;
            byte valform = retbytes[4];
            IsConfEdit = oldval;

            UpdateValuesExt();
        }
        #endregion

        #region KalVal

        /// <summary>
        /// Derives the real values at raw 0 and raw 4095, rounded to 3 decimals. With a0 = 156 and
        /// a1 = 332, (0 - 156) / 332 gives -0.47 and (4095 - 156) / 332 gives 11.864.
        /// </summary>
        public override void InitExtValues()
        {
            _kal0Val = (float)Math.Round((0 - a0) / a1,3);
            _kal100Val = (float)Math.Round((TempCurrenntTopVal - a0) / a1, 3);
        }

        /// <summary>
        /// Raw full-scale value, used as the upper clamp and as the top calibration point.
        /// </summary>
        public float TempCurrenntTopVal
        {
            get
            {
                return (float)4095;
            }
        }

        /// <summary>
        /// The Kal0Val and Kal100Val setters only store and notify; a0 and a1 change only when
        /// UpdateKalibrierwerte runs.
        /// </summary>
        public float Kal0Val
        {
            get
            {
                return _kal0Val;
            }
            set
            {
                _kal0Val = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Kal0Val"));
            }
        }

        public float Kal100Val
        {
            get
            {
                return _kal100Val;
            }
            set
            {
                _kal100Val = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Kal100Val"));
            }
        }

        /// <summary>
        /// Solves for the line through (Kal0Val, raw 0) and (Kal100Val, raw 4095). For Kal0Val 0
        /// and Kal100Val 10, a1 becomes 409.5 and a0 becomes 0. RealMin and RealMax are notified
        /// because they depend on a0 and a1.
        /// </summary>
        public void UpdateKalibrierwerte()
        {
            a1 = TempCurrenntTopVal / (Kal100Val - Kal0Val);
            a0 = 0 - a1 * Kal0Val;

            OnPropertyChanged(new PropertyChangedEventArgs("RealMin"));
            OnPropertyChanged(new PropertyChangedEventArgs("RealMax"));
        }

        /// <summary>
        /// The getter converts raw min to real units. The setter converts back, clamps to 0..4095
        /// and truncates to Int16. With default calibration, setting 5 gives 5 * 332 + 156 = 1816,
        /// which reads back as 5.
        /// </summary>
        public double RealMin
        {
            get
            {
                return Math.Round((min - a0) / a1, 3);
            }
            set
            {
                double temp = value * a1 + a0;
                if (temp < 0) temp = 0;
                if (temp > TempCurrenntTopVal) temp = TempCurrenntTopVal;
                min = (Int16)temp;
                OnPropertyChanged(new PropertyChangedEventArgs("RealMin"));
            }
        }

        /// <summary>
        /// Same conversion and clamping as RealMin, applied to max.
        /// </summary>
        public double RealMax
        {
            get
            {
                return Math.Round((max - a0) / a1, 3);
            }
            set
            {
                double temp = value * a1 + a0;
                if (temp < 0) temp = 0;
                if (temp > TempCurrenntTopVal) temp = TempCurrenntTopVal;
                max = (Int16)temp;
                OnPropertyChanged(new PropertyChangedEventArgs("RealMax"));
            }
        }
        #endregion

        #region ValueTexting

        /// <summary>
        /// Uses Format when it is set, falls back to five decimals if that format throws, and
        /// appends Unit.
        /// </summary>
        public string ValueText
        {
            get
            {
                string sRet = Wert.ToString("F5");

                if (Format != null && Format.Length > 0)
                {
                    try
                    {
                        sRet = Wert.ToString(Format);
                    }
                    catch (Exception)
                    {
                        sRet = Wert.ToString("F5");
                    }
                }
                return sRet + " " + Unit;
            }
        }

        /// <summary>
        /// Formats Wert with the en-GB culture so the decimal separator is a point whatever the UI
        /// culture, then sets value index 0 of this block.
        /// </summary>
        public void WriteWert()
        {
            string sVal = Wert.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-GB"));
            pmSys.command.BlockSetValue(Id.ToString(), "0", sVal);
        }

        #endregion
        #region EXT
        /// <summary>
        /// Holds the same two entries as the fallback list in IODescList, but labels and
        /// descriptions come from application resources; TryFindResource gives null for a missing
        /// key.
        /// </summary>
        public override List<pmBlockIODesc> Get_Ext_IODescList()
        {
            return new List<pmBlockIODesc>()
            {
                new pmBlockIODesc { IsDigital=false,IsIn=true,Ch=ch_in,ChSel=ch_in_valsel,Label=(string)Application.Current.TryFindResource("Text_pmBlock_Analog_Out_Ext_170415_194657"),Desc= (string)Application.Current.TryFindResource("Text_pmBlock_Analog_Out_Ext_170415_194731"),InIndex=0 }
                , new pmBlockIODesc { IsDigital=false,IsIn=false,Ch=255,ChSel=0,Label=(string)Application.Current.TryFindResource("Text_pmBlock_Analog_Out_Ext_170415_194753"),Desc= (string)Application.Current.TryFindResource("Text_pmBlock_Analog_Out_Ext_170415_194809"),IsCodeVal=false}
            };
        }
        #endregion

    }
}
