/*
 * Models one digital logic block of a pm system in the editor: a sub function such as AND, XOR,
 * NOT, an edge or a level, with up to four digital inputs and one digital output. Its whole
 * configuration is six bytes: block function, a param byte (four flags in the low bits, the sub
 * function in the high nibble) and the four input channel numbers. InitParameter decodes those
 * bytes, ReadParameter fetches them from the device, and both WriteParameter overloads pack them
 * in the same order. UpdateValues polls the live main value and flag bits, and the HasCh
 * properties decide which inputs the IO list offers for the current sub function.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;
using umsr_port.pm;

namespace umsr_port
{
    /// <summary>
    /// pmblock zum generierung von digitalen rechenfunktionen
    /// </summary>
    public class pmBlock_digitale_Grundfunktion : pmBlock
    {
        /// <summary>
        /// Sub function codes kept in the upper nibble of param and read back through Function, so
        /// only values 0 to 15 can be stored; the numbers match the keys of GetSubFunction.
        /// </summary>
        public enum SubFuction : int
        {
            /// <summary>
            /// Zero gets the generic block symbol and an empty short text.
            /// </summary>
            keine = 0,
            AND = 1,
            ANDWithFlank = 2,
            NAND = 3,
            NANDWithFlank = 4,
            OR = 5,
            NOR = 6,
            XOR = 7,
            NOT = 8,
            H_Flank = 9,
            L_Flank = 10,
            H_Pegel = 11,
            L_Pegel = 12,
        }


        /// <summary>
        /// Sets the block function to the digital basic function type directly; the constructors
        /// that take a byte array take it from ba[0] instead, through InitParameter.
        /// </summary>
        public pmBlock_digitale_Grundfunktion()
        {
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_GRUNDFUNKTION;
            HasDigitalValues = true;
            SetDefaultMetaInfo();
        }
        public pmBlock_digitale_Grundfunktion(byte id) : base()
        {
            Id = id;
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_GRUNDFUNKTION;
            HasDigitalValues = true;
            SetDefaultMetaInfo();
        }
        /// <summary>
        /// pmSys is not assigned here, so ReadParameter, WriteParameter and UpdateValues can only
        /// work once something else sets it.
        /// </summary>
        public pmBlock_digitale_Grundfunktion(byte id, byte[] ba) : base()
        {
            HasDigitalValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }
        /// <summary>
        /// pmSys is set before InitParameter so the block can talk to the device as soon as it is
        /// built.
        /// </summary>
        public pmBlock_digitale_Grundfunktion(pmSystem sys, byte id, byte[] ba) : base()
        {
            pmSys = sys;
            HasDigitalValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        /// <summary>
        /// A new image is created on every get; the Function setter raises a change for Symbol so
        /// bound views reload it.
        /// </summary>
        public override BitmapImage Symbol
        {
            get
            {
                // Function 0 has no enum case of its own and gets the generic image.
                if(Function == 0)
                {
                    return new BitmapImage(new Uri(@"pack://application:,,,/umsr_port;component/img_block/dg_alg.png"));
                }
                switch((SubFuction)Function)
                {
                    case SubFuction.AND:
                        return new BitmapImage(new Uri(@"pack://application:,,,/umsr_port;component/img_block/dg_and.png"));
                    case SubFuction.ANDWithFlank:
                        return new BitmapImage(new Uri(@"pack://application:,,,/umsr_port;component/img_block/dg_and_flank.png"));
                    case SubFuction.NAND:
                        return new BitmapImage(new Uri(@"pack://application:,,,/umsr_port;component/img_block/dg_nand.png"));
                    case SubFuction.NANDWithFlank:
                        return new BitmapImage(new Uri(@"pack://application:,,,/umsr_port;component/img_block/dg_nand_flank.png"));
                    case SubFuction.OR:
                        return new BitmapImage(new Uri(@"pack://application:,,,/umsr_port;component/img_block/dg_or.png"));
                    case SubFuction.NOR:
                        return new BitmapImage(new Uri(@"pack://application:,,,/umsr_port;component/img_block/dg_nor.png"));
                    case SubFuction.XOR:
                        return new BitmapImage(new Uri(@"pack://application:,,,/umsr_port;component/img_block/dg_xor.png"));
                    case SubFuction.NOT:
                        return new BitmapImage(new Uri(@"pack://application:,,,/umsr_port;component/img_block/dg_not.png"));
                    case SubFuction.H_Flank:
                        return new BitmapImage(new Uri(@"pack://application:,,,/umsr_port;component/img_block/dg_hi_flanke.png"));
                    case SubFuction.L_Flank:
                        return new BitmapImage(new Uri(@"pack://application:,,,/umsr_port;component/img_block/dg_low_flanke.png"));
                    case SubFuction.H_Pegel:
                        return new BitmapImage(new Uri(@"pack://application:,,,/umsr_port;component/img_block/dg_hi_pegel.png"));
                    case SubFuction.L_Pegel:
                        return new BitmapImage(new Uri(@"pack://application:,,,/umsr_port;component/img_block/dg_low_pegel.png"));
                    // Codes 13 to 15 fit in the nibble but have no image, so the symbol is null.
                    default:
                        return null;
                }

            }
        }

        /// <summary>
        /// Input channel numbers start at 255, the same value SetDefault restores and the IO list
        /// uses for the output entries.
        /// </summary>
        private byte _ch1 = 255;
        public byte ch1
        {
            get
            {
                return _ch1;
            }
            set
            {
                // An unchanged value returns early so that neither IsConfEdit nor a change
                // notification is raised; a real change marks the configuration as edited.
                if (_ch1 == value) return;
                IsConfEdit = true;
                _ch1 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ch1"));
            }
        }
        private byte _ch2 = 255;
        public byte ch2
        {
            get
            {
                return _ch2;
            }
            set
            {
                if (_ch2 == value) return;
                IsConfEdit = true;
                _ch2 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ch2"));
            }
        }
        private byte _ch3 = 255;
        public byte ch3
        {
            get
            {
                return _ch3;
            }
            set
            {
                if (_ch3 == value) return;
                IsConfEdit = true;
                _ch3 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ch3"));
            }
        }
        private byte _ch4 = 255;
        public byte ch4
        {
            get
            {
                return _ch4;
            }
            set
            {
                if (_ch4 == value) return;
                IsConfEdit = true;
                _ch4 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ch4"));
            }
        }


        #region Paramter

        /// <summary>
        /// Describes the low four bits of param for a generic option editor; the bit positions
        /// match the masks of the flag properties below.
        /// </summary>
        public override List<pmBlockParamDesc> GetParamOptionList()
        {
            return new List<pmBlockParamDesc>() {
            new pmBlockParamDesc(){BitPos=0,BitCount=1,Label="Invertieren",Desc=""},
            new pmBlockParamDesc(){BitPos=1,BitCount=1,Label="Interrupt",Desc=""},
            new pmBlockParamDesc(){BitPos=2,BitCount=1,Label="RisingEdge",Desc=""},
            new pmBlockParamDesc(){BitPos=3,BitCount=1,Label="IsSet",Desc=""},
        };
        }


        /// <summary>
        /// Invertieren
        /// </summary>

        byte Invertieren_BM = 0x01;
        /// <summary>
        /// Reads and writes bit 0 of param. The setter changes only param and raises its own
        /// change, and it does not touch IsConfEdit directly.
        /// </summary>
        public bool Invertieren
        {
            get
            {
                return (param & Invertieren_BM) != 0;
            }
            set
            {
                if (value)
                    param = (byte)(param | Invertieren_BM);
                else
                    param = (byte)(param & ~Invertieren_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("Invertieren"));
            }
        }
        /// <summary>
        /// Interrupt
        /// </summary>

        byte Interrupt_BM = 0x02;
        /// <summary>
        /// Bit 1 of param, handled the same way as Invertieren.
        /// </summary>
        public bool Interrupt
        {
            get
            {
                return (param & Interrupt_BM) != 0;
            }
            set
            {
                if (value)
                    param = (byte)(param | Interrupt_BM);
                else
                    param = (byte)(param & ~Interrupt_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("Interrupt"));
            }
        }
        /// <summary>
        /// RisingEdge
        /// </summary>

        byte RisingEdge_BM = 0x04;
        /// <summary>
        /// Bit 2 of param, handled the same way as Invertieren.
        /// </summary>
        public bool RisingEdge
        {
            get
            {
                return (param & RisingEdge_BM) != 0;
            }
            set
            {
                if (value)
                    param = (byte)(param | RisingEdge_BM);
                else
                    param = (byte)(param & ~RisingEdge_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("RisingEdge"));
            }
        }
        /// <summary>
        /// IsSet
        /// </summary>

        byte IsSet_BM = 0x08;
        /// <summary>
        /// Bit 3 of param. It is also the digital output value that GetlOutValueByIndex reports as
        /// 1 or 0 for index 201.
        /// </summary>
        public override bool IsSet
        {
            get
            {
                return (param & IsSet_BM) != 0;
            }
            set
            {
                if (value)
                    param = (byte)(param | IsSet_BM);
                else
                    param = (byte)(param & ~IsSet_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("IsSet"));
            }
        }
        /// <summary>
        /// Function mit PropertyChanged
        /// </summary>
        byte Function_BM = 0xF0;

        /// <summary>
        /// Sub function stored in the upper nibble of param. Example: param 0x5A gives Function 5
        /// (OR), with Interrupt and IsSet set and Invertieren and RisingEdge clear.
        /// </summary>
        public override byte Function
        {
            get
            {
                return (byte)((param & Function_BM) >> 4);
            }
            set
            {
                // The shift is cast to byte, so bits above the low nibble of value are lost: 17
                // becomes 0x110, truncated to 0x10, and is stored as 1.
                byte val1 = (byte)(value << 4);
                // Clearing the high nibble before the OR keeps the four flag bits and replaces
                // only the old function.
                param = (byte)(param & ~Function_BM);
                param = (byte)(param | val1);
                // Every text and image derived from Function is refreshed here, but HasCh1 to
                // HasCh4 are not; UpdateLabelText raises those.
                OnPropertyChanged(new PropertyChangedEventArgs("Function"));
                OnPropertyChanged(new PropertyChangedEventArgs("FunctText"));
                OnPropertyChanged(new PropertyChangedEventArgs("Symbol"));
                OnPropertyChanged(new PropertyChangedEventArgs("ShortFunctText"));
                OnPropertyChanged(new PropertyChangedEventArgs("NameIdText"));
            }
        }



        #endregion

        #region Parameter/IO

        public override void InitParameter(byte id, byte[] ba)
        {
            // Fewer than six bytes or a null array is rejected before any state changes.
            if (ba == null || ba.Length < 6 || id < 0 || id > 255) throw new Exception("Parameter error!");

            Id = id;

            // The block function comes from the data, so an array holding another block type code
            // is stored as given.
            BlockFunction = (BLOCK_FUNCTION)ba[0];

            param = ba[1];
            // param is assigned directly, so the flag and function properties are notified by hand
            // here.
            OnPropertyChanged(new PropertyChangedEventArgs("Invertieren"));
            OnPropertyChanged(new PropertyChangedEventArgs("Interrupt"));
            OnPropertyChanged(new PropertyChangedEventArgs("RisingEdge"));
            OnPropertyChanged(new PropertyChangedEventArgs("IsSet"));
            OnPropertyChanged(new PropertyChangedEventArgs("Function"));


            // The channel setters mark IsConfEdit when a value differs, so decoding can leave the
            // block flagged as edited; ReadParameter clears the flag afterwards.
            ch1 = ba[2];
            ch2 = ba[3];
            ch3 = ba[4];
            ch4 = ba[5];

            // Runs after the six base bytes are applied, so the extension sees the decoded
            // channels.
            InitExtValues();
        }

        /// <summary>
        /// The bytes are ignored; the call only clears IsConfEdit.
        /// </summary>
        public override void InitExtParameter(byte[] ba)
        {
            IsConfEdit = false;
        }

        /// <summary>
        /// Resets only the four inputs to 255; param, and with it the function and flags, keeps its
        /// value.
        /// </summary>
        public override void SetDefault()
        {
            ch1 = 255;
            ch2 = 255;
            ch3 = 255;
            ch4 = 255;
        }

        /// <summary>
        /// Reports whether any of the four inputs refers to the given block id. With the default
        /// 255 on every input, an id of 255 returns true.
        /// </summary>
        public override bool IfChannelLinkTo(byte id)
        {
            //hier alle Eingangskanäle
            if (ch1 == id) return true;
            if (ch2 == id) return true;
            if (ch3 == id) return true;
            if (ch4 == id) return true;
            return false;
        }

        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            // When the extension handles the request, it returns before the channels change and
            // before anything is written to the device.
            if (SetInToBlock_Ext(indexin, blocknummer, wertauswahl)) return;
            // indexin 0 to 3 selects ch1 to ch4, in the same order as InIndex in the IO lists.
            switch (indexin)
            {
                case 0:
                    ch1 = blocknummer;
                    break;
                case 1:
                    ch2 = blocknummer;
                    break;
                case 2:
                    ch3 = blocknummer;
                    break;
                case 3:
                    ch4 = blocknummer;
                    break;
            }
            // The configuration is written to the device after every call that reaches here,
            // including an indexin outside 0 to 3 that changed nothing.
            WriteParameter();
        }
        /// <summary>
        /// The extended list, which hides inputs the current sub function does not use, takes
        /// precedence. The fallback lists all four inputs, the IsSet output and the analog main
        /// value.
        /// </summary>
        public override List<pmBlockIODesc> IODescList
        {
            get
            {
                List<pmBlockIODesc> l_ExtIO = Get_Ext_IODescList();
                if (l_ExtIO != null) return l_ExtIO;

                List<pmBlockIODesc> l = new List<pmBlockIODesc>();
                //hier alle Eingangskanäle
                l.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch1, ChSel = (byte)201, Label = "ch1", Desc = "", InIndex = 0 });
                l.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch2, ChSel = (byte)201, Label = "ch2", Desc = "", InIndex = 1 });
                l.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch3, ChSel = (byte)201, Label = "ch3", Desc = "", InIndex = 2 });
                l.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch4, ChSel = (byte)201, Label = "ch4", Desc = "", InIndex = 3 });
                // hier alle virtuellen Ausgänge
                l.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = (byte)201, Label = "IsSet", Desc = @"dig. Ausgang gesetzt" });

                //einfach einen Wert zum abfragen
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = (byte)0, Label = @"Wert", Desc = @"Hauptwert, Wertauswahl 0", IsCodeVal = false });
                return l;
            }

            // The list is rebuilt on every get, so assigned values are discarded.
            set
            {
            }
        }

        /// <summary>
        /// Reads the six configuration bytes at the address derived from Id and decodes them.
        /// IsConfEdit is cleared last because decoding the channels can set it.
        /// </summary>
        public override void ReadParameter()
        {
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            byte[] ba = pmSys.command.SystemBinReadConfig("1", addr.ToString(), "6");

            InitParameter(Id, ba);
            IsConfEdit = false;
        }

        /// <summary>
        /// Packs the same six-byte layout that InitParameter reads, so the byte order of the two
        /// methods must stay in step.
        /// </summary>
        public override void WriteParameter()
        {
            byte[] ba = new byte[6];
            ba[0] = (byte)BlockFunction;
            ba[1] = param;
            ba[2] = ch1;
            ba[3] = ch2;
            ba[4] = ch3;
            ba[5] = ch4;
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            // The block data is sent first, then the extension data, and then UpdateConfig runs.
            pmSys.command.SystemWriteConfig("1", addr.ToString(), "6", ba);
            IsConfEdit = false;
            WriteExtParameter();
            UpdateConfig();
        }

        /// <summary>
        /// Writes into a caller-supplied config image instead of the device. destarray must hold at
        /// least addr plus six bytes, or Buffer.BlockCopy throws. Unlike the other overload,
        /// UpdateConfig is not called.
        /// </summary>
        public override void WriteParameter(byte[] destarray)
        {
            byte[] ba = new byte[6];
            ba[0] = (byte)BlockFunction;
            ba[1] = param;
            ba[2] = ch1;
            ba[3] = ch2;
            ba[4] = ch3;
            ba[5] = ch4;
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            Buffer.BlockCopy(ba, 0, destarray, (int)addr, 6);
            IsConfEdit = false;
            WriteExtParameter();
        }

        /// <summary>
        /// hinten steht die zugehörige FunctionID
        /// </summary>
        /// <returns></returns>
        public override Dictionary<byte, string> GetSubFunction()
        {
            // Keys 1 to 12 equal the SubFuction values, so a key chosen from this list can be
            // assigned to Function unchanged.
            return new Dictionary<byte, string>() {
                {1,"AND"}, {2,"ANDWithFlank"}, {3,"NAND"}, {4,"NANDWithFlank"},{5,"OR"},{6,"NOR"}, {7,"XOR"},
                {8,"NOT"},{9,"H-Flank"},{10,"L-Flank"}, {11,"H-Pegel"}, {12,"L-Pegel"} };
        }


        /// <summary>
        /// Short suffix per sub function for compact labels; 0 and the unused codes 13 to 15 give
        /// an empty string.
        /// </summary>
        public override string ShortFunctText
        {
            get
            {
                switch ((SubFuction)Function)
                {
                    case SubFuction.AND:
                        return @"-AND";
                    case SubFuction.ANDWithFlank:
                        return @"-fAND";
                    case SubFuction.NAND:
                        return @"-NAND";
                    case SubFuction.NANDWithFlank:
                        return @"-fNAND";
                    case SubFuction.OR:
                        return @"-OR";
                    case SubFuction.NOR:
                        return @"-NOR";
                    case SubFuction.XOR:
                        return @"-XOR";
                    case SubFuction.NOT:
                        return @"-NOT";
                    case SubFuction.H_Flank:
                        return @"-HF";
                    case SubFuction.L_Flank:
                        return @"-LF";
                    case SubFuction.H_Pegel:
                        return @"-HP";
                    case SubFuction.L_Pegel:
                        return @"-LP";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Looks up a localized description in the application resources. A missing key makes
        /// TryFindResource return null, so the result can be null, while unknown function codes
        /// give an empty string.
        /// </summary>
        public override string FunctText
        {
            get
            {
                switch ((SubFuction)Function)
                {
                    case SubFuction.AND:
                        return (string)Application.Current.TryFindResource(@"SubFuncDesc_KEY_102_AND");
                    case SubFuction.ANDWithFlank:
                        return (string)Application.Current.TryFindResource(@"SubFuncDesc_KEY_102_ANDWithFlank");
                    case SubFuction.NAND:
                        return (string)Application.Current.TryFindResource(@"SubFuncDesc_KEY_102_NAND");
                    case SubFuction.NANDWithFlank:
                        return (string)Application.Current.TryFindResource(@"SubFuncDesc_KEY_102_NANDWithFlank");
                    case SubFuction.OR:
                        return (string)Application.Current.TryFindResource(@"SubFuncDesc_KEY_102_OR");
                    case SubFuction.NOR:
                        return (string)Application.Current.TryFindResource(@"SubFuncDesc_KEY_102_NOR");
                    case SubFuction.XOR:
                        return (string)Application.Current.TryFindResource(@"SubFuncDesc_KEY_102_XOR");
                    case SubFuction.NOT:
                        return (string)Application.Current.TryFindResource(@"SubFuncDesc_KEY_102_NOT");
                    case SubFuction.H_Flank:
                        return (string)Application.Current.TryFindResource(@"SubFuncDesc_KEY_102_H_Flank");
                    case SubFuction.L_Flank:
                        return (string)Application.Current.TryFindResource(@"SubFuncDesc_KEY_102_L_Flank");
                    case SubFuction.H_Pegel:
                        return (string)Application.Current.TryFindResource(@"SubFuncDesc_KEY_102_H_Pegel");
                    case SubFuction.L_Pegel:
                        return (string)Application.Current.TryFindResource(@"SubFuncDesc_KEY_102_L_Pegel");
                    default:
                        return "";
                }
            }
        }


        // via Index Zugriff auf Wert
        public override double GetlOutValueByIndex(int index)
        {
            // Index 0 is the analog main value and 201 is the digital output; any other index
            // reads as 0.
            switch (index)
            {
                case 0: { return Wert; }
                case 201: { return IsSet ? 1 : 0; }
                default: { return 0; }
            }
        }


        /// <summary>
        /// Last main value received by UpdateValues.
        /// </summary>
        private float _Wert;
        public float Wert
        {
            get
            {
                return _Wert;
            }
            set
            {
                // Equal values are skipped to avoid redundant notifications; NaN never compares
                // equal, so a NaN assignment always notifies.
                if (_Wert == value) return;

                _Wert = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Wert"));
            }
        }

        #endregion

        public override void UpdateValues()
        {
            // The request starts with a 16-bit little-endian entry count (2, as bytes 2 and 0),
            // followed by one (block id, value selection) pair per entry.
            byte[] ba_d_request = new byte[6];
            ushort anz_req = 2;
            ba_d_request[0] = (byte)anz_req;
            ba_d_request[1] = (byte)(anz_req >> 8);
            ba_d_request[2] = Id;
            ba_d_request[3] = 0x00;
            // doppelt, weil der  erste Eintrag mit 0x00 offenbar abgeschnitten wird.
            ba_d_request[4] = Id;
            // Selection 200 is the entry whose five-byte answer is decoded below.
            ba_d_request[5] = 200;

            byte[] ba_d_ret = pmSys.command.SystemReadValues(ba_d_request, 5);
            // The reply must hold at least five bytes: a four-byte float followed by a param byte.
            if (ba_d_ret == null || ba_d_ret.Length < 5)
                throw new Exception(@"Fehlerhaftes Ergebnis bei UpdateValues");
            // The first four bytes are read as a float in the machine's byte order.
            Wert = (float)BitConverter.ToSingle(ba_d_ret, 0);

            // IsConfEdit is saved here and restored after the flags are set, so polling live
            // values leaves the edit state of the block as it was.
            bool temp_isconf = IsConfEdit;
            // Only the four flag bits are taken from the returned byte; the sub function nibble of
            // param is not changed.
            byte byte_param = ba_d_ret[4];

            //Setzen, ohne das übernehmen in die Konfiguration zu triggern
            IsSet = ((byte_param & IsSet_BM) != 0);
            Invertieren = ((byte_param & Invertieren_BM) != 0);
            Interrupt = ((byte_param & Interrupt_BM) != 0);
            RisingEdge = ((byte_param & RisingEdge_BM) != 0);
            IsSet = ((byte_param & IsSet_BM) != 0);

            IsConfEdit = temp_isconf;
            // Runs after the base values are applied.
            UpdateValuesExt();
        }

        /// <summary>
        /// Needed after Function changes, because the Function setter does not notify the HasCh
        /// properties that control which input labels are shown.
        /// </summary>
        public void UpdateLabelText()
        {
            OnPropertyChanged(new PropertyChangedEventArgs("HasCh1"));
            OnPropertyChanged(new PropertyChangedEventArgs("HasCh2"));
            OnPropertyChanged(new PropertyChangedEventArgs("HasCh3"));
            OnPropertyChanged(new PropertyChangedEventArgs("HasCh4"));
        }

        /// <summary>
        /// True for codes 1 to 10, so every gate, NOT and both edge functions use the first input,
        /// while H_Pegel, L_Pegel and 0 show none.
        /// </summary>
        public bool HasCh1
        {
            get
            {
                //hier wird gesteuert, ob der input angezeigt wird
                switch ((SubFuction)Function)
                {
                    case SubFuction.AND:
                    case SubFuction.ANDWithFlank:
                    case SubFuction.NAND:
                    case SubFuction.NANDWithFlank:
                    case SubFuction.OR:
                    case SubFuction.NOR:
                    case SubFuction.XOR:
                    case SubFuction.NOT:
                    case SubFuction.H_Flank:
                    case SubFuction.L_Flank:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// True only for the gate functions 1 to 7; NOT and the edge and level functions use at
        /// most ch1.
        /// </summary>
        public bool HasCh2
        {
            get
            {
                switch ((SubFuction)Function)
                {
                    case SubFuction.AND:
                    case SubFuction.ANDWithFlank:
                    case SubFuction.NAND:
                    case SubFuction.NANDWithFlank:
                    case SubFuction.OR:
                    case SubFuction.NOR:
                    case SubFuction.XOR:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Same set as HasCh2: only the gate functions 1 to 7 use the third input.
        /// </summary>
        public bool HasCh3
        {
            get
            {
                switch ((SubFuction)Function)
                {
                    case SubFuction.AND:
                    case SubFuction.ANDWithFlank:
                    case SubFuction.NAND:
                    case SubFuction.NANDWithFlank:
                    case SubFuction.OR:
                    case SubFuction.NOR:
                    case SubFuction.XOR:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Same set as HasCh2: only the gate functions 1 to 7 use the fourth input.
        /// </summary>
        public bool HasCh4
        {
            get
            {
                switch ((SubFuction)Function)
                {
                    case SubFuction.AND:
                    case SubFuction.ANDWithFlank:
                    case SubFuction.NAND:
                    case SubFuction.NANDWithFlank:
                    case SubFuction.OR:
                    case SubFuction.NOR:
                    case SubFuction.XOR:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Builds the IO list for the current sub function. Example: NOT yields the ch1 input and
        /// the output, and H_Pegel yields the output alone. Labels come from application resources,
        /// and InIndex keeps the SetInToBlock numbering even when inputs are skipped.
        /// </summary>
        public override List<pmBlockIODesc> Get_Ext_IODescList()
        {
            List<pmBlockIODesc> l = new List<pmBlockIODesc>();

            if (HasCh1)
                l.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch1, ChSel = (byte)201, Label = (string)Application.Current.TryFindResource(@"Text_pmBlock_digitale_Grundfunktion_Ext_170416_074006"), Desc = "", InIndex = 0 });
            if (HasCh2)
                l.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch2, ChSel = (byte)201, Label = (string)Application.Current.TryFindResource(@"Text_pmBlock_digitale_Grundfunktion_Ext_170416_074014"), Desc = "", InIndex = 1 });
            if (HasCh3)
                l.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch3, ChSel = (byte)201, Label = (string)Application.Current.TryFindResource(@"Text_pmBlock_digitale_Grundfunktion_Ext_170416_074025"), Desc = "", InIndex = 2 });
            if (HasCh4)
                l.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch4, ChSel = (byte)201, Label = (string)Application.Current.TryFindResource(@"Text_pmBlock_digitale_Grundfunktion_Ext_170416_074032"), Desc = "", InIndex = 3 });
            // The IsSet output with ChSel 201 is added for every function; this list has no Wert
            // entry, unlike the fallback in IODescList.
            l.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = (byte)201, Label = (string)Application.Current.TryFindResource(@"Text_pmBlock_digitale_Grundfunktion_Ext_170416_074040"), Desc = (string)Application.Current.TryFindResource(@"Text_pmBlock_digitale_Grundfunktion_Ext_170416_074053") });

            return l;
        }
    }
}
