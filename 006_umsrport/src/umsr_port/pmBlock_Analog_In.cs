/*
 * Models an analog input block. Its 15-byte configuration holds a function code, an option byte
 * carrying filter type and width, three float values a0–a2 and an update time span, and the
 * measured value Wert is read at runtime. ReadParameter loads the bytes from the block's config
 * address through InitParameter, and the two WriteParameter overloads pack the same layout either
 * to the board or into a caller's image. The value setters set IsConfEdit, and the read and write
 * paths clear it. The block has no inputs and one numeric output, which WertText formats with
 * Format and Unit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Media.Imaging;

namespace umsr_port
{
    public class pmBlock_Analog_In : pmBlock
    {

        public pmBlock_Analog_In()
            : base()
        {
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_ANALOG_IN;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }

        public pmBlock_Analog_In(byte id)
            : base()
        {
            Id = id;
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_ANALOG_IN;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }

        /// <summary>
        /// InitParameter takes the function code from ba[0].
        /// </summary>
        public pmBlock_Analog_In(byte id, byte[] ba)
            : base()
        {
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        public pmBlock_Analog_In(pm.pmSystem sys, byte id, byte[] ba)
            : base()
        {
            pmSys = sys;

            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        public override BitmapImage Symbol
        {
            get
            {
                return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/sensor.png"));
            }
        }

        //
        // Parameter (FIelds)
        //
        float _a0;
        public float a0
        {
            get { return _a0; }
            set
            {
                if (_a0 == value) return;
                IsConfEdit = true;
                _a0 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("a0"));
            }
        }

        /// <summary>
        /// a1 starts at 1 while a0 and a2 start at 0, and SetDefault restores the same values.
        /// </summary>
        float _a1 = 1;
        public float a1
        {
            get { return _a1; }
            set
            {
                if (_a1 == value) return;
                IsConfEdit = true;
                _a1 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("a1"));
            }
        }

        float _a2;
        public float a2
        {
            get { return _a2; }
            set
            {
                if (_a2 == value) return;
                IsConfEdit = true;
                _a2 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("a2"));
            }
        }

        byte _updatetimespan;
        public byte updatetimespan
        {
            get { return _updatetimespan; }
            set
            {
                if (_updatetimespan == value) return;
                IsConfEdit = true;
                _updatetimespan = value;
                OnPropertyChanged(new PropertyChangedEventArgs("updatetimespan"));
            }
        }

        /// <summary>
        /// Returns no single-bit options; the option byte is read through FilterType and
        /// FilterWidth instead.
        /// </summary>
        public override List<pm.pmBlockParamDesc> GetParamOptionList()
        {
            return new List<pm.pmBlockParamDesc>();
        }

        //
        // Parameteroptionen
        //
        byte FilterType_BM = 0x07;
        /// <summary>
        /// Occupies bits 0–2 of param. The value is ORed in without masking, so it must stay within
        /// 0–7 to leave FilterWidth intact; for example, param 0x2D with type 2 becomes (0x2D &amp;
        /// 0xF8) | 0x02 = 0x2A.
        /// </summary>
        public byte FilterType
        {
            get
            {
                return (byte)(param & FilterType_BM);
            }
            set
            {
                byte lv = value;
                param &= (byte)(~FilterType_BM);
                param |= lv;

                OnPropertyChanged(new PropertyChangedEventArgs("FilterType"));
            }
        }
        
        byte FilterWidth_BM = 0x38;
        /// <summary>
        /// Occupies bits 3–5: 0x2A reads as (0x2A &amp; 0x38) &gt;&gt; 3 = 5, and setting 3 stores
        /// 0x18 in those bits. Values above 7 shift into bits 6 and 7.
        /// </summary>
        public byte FilterWidth
        {
            get
            {
                return (byte)((param & FilterWidth_BM) >> 3);
            }
            set
            {
                byte lv = (byte)(value << 3);
                param &= (byte)(~FilterWidth_BM);
                param |= lv;

                OnPropertyChanged(new PropertyChangedEventArgs("FilterWidth"));
            }
        }

        //
        // Init and write
        //
        public override void InitParameter(byte id, byte[] ba)
        {

            // Fifteen bytes are needed: 0 function, 1 param, 2–5 a0, 6–9 a1, 10–13 a2, 14
            // updatetimespan.
            if (ba == null || ba.Length < 15 || id < 0 || id > 255)
                throw new Exception("Parameter error!");

            Id = id;
            BlockFunction = (BLOCK_FUNCTION)ba[0];
            param = ba[1];
            OnPropertyChanged(new PropertyChangedEventArgs("FilterType"));
            OnPropertyChanged(new PropertyChangedEventArgs("FilterWidth"));

            // BitConverter decodes in the machine's byte order, and WriteParameter encodes in the
            // same order.
            a0 = BitConverter.ToSingle(ba, 2);
            a1 = BitConverter.ToSingle(ba, 6);
            a2 = BitConverter.ToSingle(ba, 10);
            updatetimespan = ba[14];

            InitExtValues();
        }

        public override void InitExtParameter(byte[] ba)
        {
            IsConfEdit = false;
        }

        /// <summary>
        /// Resets the stored values only, leaving param, and with it filter type and width,
        /// unchanged.
        /// </summary>
        public override void SetDefault()
        {
            a0 = 0;
            a1 = 1;
            a2 = 0;
            updatetimespan = 0;
        }

        //
        // Eingänge
        //

        public override bool IfChannelLinkTo(byte id)
        {
            // The block has no inputs, so no block is ever reported as linked to it.
            return false;
        }

        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            // There is no input to assign here; unless an extended handler claims the link, the
            // configuration is simply written again.
            if (SetInToBlock_Ext(indexin, blocknummer, wertauswahl)) return;
            WriteParameter();
        }

        public override List<pm.pmBlockIODesc> IODescList 
        {
            get
            {
                List<pm.pmBlockIODesc> newlist = Get_Ext_IODescList();
                if (newlist != null) return newlist;
                newlist = new List<pm.pmBlockIODesc>();
                newlist.Add(new pm.pmBlockIODesc() { IsDigital =false, IsIn = false, Ch = 0xFF, ChSel = 0, Label = "Wert", Desc = "Hauptwert, Wertauswahl 0", IsCodeVal = false });
                return newlist;

            }
            set
            {
            }
        }

        public override void ReadParameter()
        {
            uint adr = pmBlockFactory.GetConfigAddresFromId(Id);
            // Reads the 15 bytes InitParameter requires, and the edit flag is cleared after the
            // setters have marked their changes.
            byte[] ba = pmSys.command.SystemBinReadConfig("1", adr.ToString(), "15");
            InitParameter(Id, ba);
            IsConfEdit = false;
        }

        public override void WriteParameter()
        {
            byte[] ba = new byte[15];
            ba[0] = (byte)this.BlockFunction;
            ba[1] = param;
            Buffer.BlockCopy(BitConverter.GetBytes(a0), 0, ba, 2, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(a1), 0, ba, 6, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(a2), 0, ba, 10, 4);
            ba[14] = updatetimespan;

            uint adr = pmBlockFactory.GetConfigAddresFromId(Id);
            pmSys.command.SystemWriteConfig("1", adr.ToString(), "15", ba);
            IsConfEdit = false;

            WriteExtParameter();

            UpdateConfig();
        }

        /// <summary>
        /// Schreibt die Parameter in einen Speicher.
        /// </summary>
        /// <param name="destarray"></param>
        public override void WriteParameter(byte[] destarray)
        {

            byte[] ba = new byte[15];
            ba[0] = (byte)this.BlockFunction;
            ba[1] = param;
            Buffer.BlockCopy(BitConverter.GetBytes(a0), 0, ba, 2, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(a1), 0, ba, 6, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(a2), 0, ba, 10, 4);
            ba[14] = updatetimespan;

            uint adr = pmBlockFactory.GetConfigAddresFromId(Id);
            // destarray must reach adr + 15 bytes or Buffer.BlockCopy throws; this overload does
            // not call UpdateConfig.
            Buffer.BlockCopy(ba, 0, destarray, (int)adr, ba.Length);
            
            IsConfEdit = false;

            WriteExtParameter();
        }

        public override double GetlOutValueByIndex(int index)
        {
            switch (index)
            {
                // Only index 0, the main value, is defined; other indexes read as 0.
                case 0: return Wert;
            }
            return 0;
        }

        //
        // Laufzeitwerte vom Board
        //

        float _Wert = 0;
        public float Wert
        {
            get { return _Wert; }
            set
            {
                if (_Wert == value) return;
                _Wert = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Wert"));
            }
        }

        public override void UpdateValues()
        {
            // The request is count 1 as a little-endian ushort followed by one (Id, selector 0)
            // pair, and the first four bytes of the reply are the float value.
            byte[] ba = new byte[4];
            ushort anzahl = (ushort)1;
            ba[0] = (byte)anzahl;
            ba[1] = (byte)(anzahl >> 8);
            ba[2] = Id;
            ba[3] = 0;

            byte[] ret = pmSys.command.SystemReadValues(ba, 4);
            if (ret == null || ret.Length < 4) throw new Exception("Fehlerhaftes Ergebnis bei UpdateValues");
            
            Wert = BitConverter.ToSingle(ret, 0);
            
            UpdateValuesExt();
        }

        /// <summary>
        /// WertText is computed from Wert, so its binding is refreshed after each value update.
        /// </summary>
        public override void UpdateValuesExt()
        {
            // Ableitung WertText. 
            OnPropertyChanged(new PropertyChangedEventArgs("WertText"));
        }

        public string WertText
        {
            get
            {
                // A null or empty Format is replaced by F5 on the instance itself, so later reads
                // keep it. Formatting uses the current culture: Wert 1.5 with Unit V gives 1.50000
                // V under an English culture.
                if (Format == null || Format.Length < 1) Format = "F5";
                return Wert.ToString(Format) + " " + Unit;
            }
        }

        public override List<pm.pmBlockIODesc> Get_Ext_IODescList()
        {
            List<pm.pmBlockIODesc> newlist = new List<pm.pmBlockIODesc>();
            newlist.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = ((string)System.Windows.Application.Current.TryFindResource("Text_pmBlock_Analog_In_Ext_170415_193402")), Desc = ((string)System.Windows.Application.Current.TryFindResource("Text_pmBlock_Analog_In_Ext_170415_193422")), IsCodeVal = false });
            return newlist;

        }
    }

}
