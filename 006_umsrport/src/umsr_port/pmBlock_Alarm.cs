/*
 * Models a timer-switch block of the board configuration. It holds twelve configuration bytes: a
 * function code, a packed option byte, four on/off byte pairs and two input links, plus a
 * countdown value read at runtime. ReadParameter fetches the bytes from the config address of the
 * block Id and hands them to InitParameter. Both WriteParameter overloads pack the same layout
 * back, either to the board or into a caller's image. Changing a byte field sets IsConfEdit, which
 * the read and write paths clear once object and board agree, and UpdateValues overwrites the flag
 * bits of the option byte from the board's status byte.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media.Imaging;

namespace umsr_port
{
    public class pmBlock_Alarm : pmBlock
    {
        /// <summary>
        /// Codes 1–5 select the timer period and live in the 4-bit function field of param; 0 is
        /// the block with no sub-function.
        /// </summary>
        public enum SubFuction { Stundenschaltuhr = 1, Tagesschaltuhr = 2, Wochenschaltuhr = 3, Monatsschaltuhr = 4, Jahresschaltuhr = 5, keine=0 };

        public pmBlock_Alarm()
            : base()
        {
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_ALARM;
            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }

        public pmBlock_Alarm(byte id)
            : base()
        {
            Id = id;
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_ALARM;
            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }

        /// <summary>
        /// InitParameter takes the function code from ba[0] instead of a fixed constant, and pmSys
        /// must be set before ReadParameter, WriteParameter or UpdateValues, since those go through
        /// pmSys.command.
        /// </summary>
        public pmBlock_Alarm(byte id, byte[] ba)
            : base()
        {
            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        /// <summary>
        /// Binds the system before parsing, so the instance can talk to the board right away.
        /// </summary>
        public pmBlock_Alarm(pm.pmSystem sys, byte id, byte[] ba)
            : base()
        {
            pmSys = sys;

            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        public override BitmapImage Symbol
        {
            get
            {
                // Function 0 gets the generic timer image, codes 1–5 each get a period image, and
                // any other code (6–15 fit the 4-bit field) yields null; each get builds a new
                // BitmapImage.
                if (this.Function == 0)
                    return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/timer.png"));
                switch ((SubFuction)this.Function)
                {
                    case SubFuction.Stundenschaltuhr:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/tc_h.png"));
                    case SubFuction.Tagesschaltuhr:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/tc_d.png"));
                    case SubFuction.Wochenschaltuhr:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/tc_w.png"));
                    case SubFuction.Monatsschaltuhr:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/tc_m.png"));
                    case SubFuction.Jahresschaltuhr:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/tc_y.png"));
                }

                return null;
            }
        }

        //
        // Parameter (FIelds)
        //
        byte _val1_on = 0;
        /// <summary>
        /// Byte fields share one pattern: assigning the same value does nothing, while a change
        /// sets IsConfEdit and raises PropertyChanged. The four on/off pairs are stored and
        /// transferred as raw bytes at offsets 2–9, with no further meaning in this class.
        /// </summary>
        public byte val1_on
        {
            get { return _val1_on; }
            set
            {
                if (_val1_on == value) return;
                IsConfEdit = true;
                _val1_on = value;
                OnPropertyChanged(new PropertyChangedEventArgs("val1_on"));
            }
        }

        byte _val1_off = 0;
        public byte val1_off
        {
            get { return _val1_off; }
            set
            {
                if (_val1_off == value) return;
                IsConfEdit = true;
                _val1_off = value;
                OnPropertyChanged(new PropertyChangedEventArgs("val1_off"));
            }
        }

        byte _val2_on = 0;
        public byte val2_on
        {
            get { return _val2_on; }
            set
            {
                if (_val2_on == value) return;
                IsConfEdit = true;
                _val2_on = value;
                OnPropertyChanged(new PropertyChangedEventArgs("val2_on"));
            }
        }

        byte _val2_off = 0;
        public byte val2_off
        {
            get { return _val2_off; }
            set
            {
                if (_val2_off == value) return;
                IsConfEdit = true;
                _val2_off = value;
                OnPropertyChanged(new PropertyChangedEventArgs("val2_off"));
            }
        }

        byte _val3_on = 0;
        public byte val3_on
        {
            get { return _val3_on; }
            set
            {
                if (_val3_on == value) return;
                IsConfEdit = true;
                _val3_on = value;
                OnPropertyChanged(new PropertyChangedEventArgs("val3_on"));
            }
        }

        byte _val3_off = 0;
        public byte val3_off
        {
            get { return _val3_off; }
            set
            {
                if (_val3_off == value) return;
                IsConfEdit = true;
                _val3_off = value;
                OnPropertyChanged(new PropertyChangedEventArgs("val3_off"));
            }
        }

        byte _val4_on = 0;
        public byte val4_on
        {
            get { return _val4_on; }
            set
            {
                if (_val4_on == value) return;
                IsConfEdit = true;
                _val4_on = value;
                OnPropertyChanged(new PropertyChangedEventArgs("val4_on"));
            }
        }

        byte _val4_off = 0;
        public byte val4_off
        {
            get { return _val4_off; }
            set
            {
                if (_val4_off == value) return;
                IsConfEdit = true;
                _val4_off = value;
                OnPropertyChanged(new PropertyChangedEventArgs("val4_off"));
            }
        }

        /// <summary>
        /// Input link for enable, holding the id of the linked block as set through SetInToBlock
        /// index 0, transferred at offset 10; like reset it starts at 0xFF.
        /// </summary>
        byte _enable = 0xFF;
        public byte enable
        {
            get { return _enable; }
            set
            {
                if (_enable == value) return;
                IsConfEdit = true;
                _enable = value;
                OnPropertyChanged(new PropertyChangedEventArgs("enable"));
            }
        }

        byte _reset = 0xFF;
        public byte reset
        {
            get { return _reset; }
            set
            {
                if (_reset == value) return;
                IsConfEdit = true;
                _reset = value;
                OnPropertyChanged(new PropertyChangedEventArgs("reset"));
            }
        }

        /// <summary>
        /// The bit positions match the masks of the flag properties below; the function bits 4–7
        /// are not listed.
        /// </summary>
        public override List<pm.pmBlockParamDesc> GetParamOptionList()
        {
            List<pm.pmBlockParamDesc> lst = new List<pm.pmBlockParamDesc>();
            lst.Add(new pm.pmBlockParamDesc() { BitPos = 0, BitCount = 1, Label = "Invertieren", Desc = "" });
            lst.Add(new pm.pmBlockParamDesc() { BitPos = 1, BitCount = 1, Label = "Interrupt", Desc = "" });
            lst.Add(new pm.pmBlockParamDesc() { BitPos = 2, BitCount = 1, Label = "RisingEdge", Desc = "" });
            lst.Add(new pm.pmBlockParamDesc() { BitPos = 3, BitCount = 1, Label = "IsSet", Desc = "" });

            return lst;
        }

        //
        // Parameteroptionen
        //
        byte Invertieren_BM = (byte)(1 << 0);
        /// <summary>
        /// Flag setters rewrite only their own bit of param and do not set IsConfEdit here, unlike
        /// the byte fields.
        /// </summary>
        public Boolean Invertieren
        {
            get
            {
                return (param & Invertieren_BM) != 0;
            }
            set
            {
                if (value)
                    param |= Invertieren_BM;
                else
                    param &= (byte)(~Invertieren_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("Invertieren"));
            }
        }

        byte Interrupt_BM = (byte)(1 << 1);
        public Boolean Interrupt
        {
            get
            {
                return (param & Interrupt_BM) != 0;
            }
            set
            {
                if (value)
                    param |= Interrupt_BM;
                else
                    param &= (byte)(~Interrupt_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("Interrupt"));
            }
        }

        byte RisingEdge_BM = (byte)(1 << 2);
        public Boolean RisingEdge
        {
            get
            {
                return (param & RisingEdge_BM) != 0;
            }
            set
            {
                if (value)
                    param |= RisingEdge_BM;
                else
                    param &= (byte)(~RisingEdge_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("RisingEdge"));
            }
        }

        byte IsSet_BM = (byte)(1 << 3);
        public override Boolean IsSet
        {
            get
            {
                return (param & IsSet_BM) != 0;
            }
            set
            {
                if (value)
                    param |= IsSet_BM;
                else
                    param &= (byte)(~IsSet_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("IsSet"));
            }
        }

        byte Function_BM = 0xF0;
        public override byte Function
        {
            set
            {
                // Function = 3 on param 0x05 gives lv 0x30, the mask step leaves 0x05, and the
                // result is 0x35, so the low flag bits survive; a value above 15 loses its upper
                // bits in the byte cast.
                byte lv = (byte)(value << 4);
                param &= (byte)(~Function_BM);
                param |= lv;

                // Symbol, FunctText, ShortFunctText and NameIdText depend on the function code, so
                // their bindings are told to refresh as well.
                OnPropertyChanged(new PropertyChangedEventArgs("Function"));
                OnPropertyChanged(new PropertyChangedEventArgs("FunctText"));
                OnPropertyChanged(new PropertyChangedEventArgs("Symbol"));
                OnPropertyChanged(new PropertyChangedEventArgs("ShortFunctText"));
                OnPropertyChanged(new PropertyChangedEventArgs("NameIdText"));
            }
            get
            {
                // 0x35 reads back as (0x35 & 0xF0) >> 4 = 3.
                return (byte)((param & Function_BM) >> 4);
            }
        }

        //
        // Init and write
        //
        public override void InitParameter(byte id, byte[] ba)
        {
            // At least twelve bytes are required; bytes beyond the twelfth are ignored.
            if (ba == null || ba.Length < 12 || id < 0 || id > 255)
                throw new Exception("Parameter error!");

            Id = id;
            // The function code comes from the data, not from BLOCK_FUNCTION_ALARM.
            BlockFunction = (BLOCK_FUNCTION)ba[0];
            param = ba[1];
            // The flag and function properties are computed from param, so their bindings are
            // refreshed explicitly once param is replaced.
            OnPropertyChanged(new PropertyChangedEventArgs("Invertieren"));
            OnPropertyChanged(new PropertyChangedEventArgs("Interrupt"));
            OnPropertyChanged(new PropertyChangedEventArgs("RisingEdge"));
            OnPropertyChanged(new PropertyChangedEventArgs("IsSet"));
            OnPropertyChanged(new PropertyChangedEventArgs("Function"));

            // Each assignment goes through its setter, so any byte that differs sets IsConfEdit;
            // ReadParameter clears the flag afterwards.
            val1_on = ba[2];
            val1_off = ba[3];
            val2_on = ba[4];
            val2_off = ba[5];
            val3_on = ba[6];
            val3_off = ba[7];
            val4_on = ba[8];
            val4_off = ba[9];
            enable = ba[10];
            reset = ba[11];

            InitExtValues();
        }

        /// <summary>
        /// No extended bytes are parsed; the call only clears the edit flag.
        /// </summary>
        public override void InitExtParameter(byte[] ba)
        {
            IsConfEdit = false;
        }

        /// <summary>
        /// Restores the byte fields only; param, and with it the flags and function code, stays as
        /// it is, and any field that changes sets IsConfEdit.
        /// </summary>
        public override void SetDefault()
        {
            val1_on = 0;
            val1_off = 0;
            val2_on = 0;
            val2_off = 0;
            val3_on = 0;
            val3_off = 0;
            val4_on = 0;
            val4_off = 0;
            enable = 0xFF;
            reset = 0xFF;
        }

        //
        // Eingänge
        //

        public override bool IfChannelLinkTo(byte id)
        {
            // A block counts as linked if either input holds its id; with both inputs at the 0xFF
            // default, a query for 255 returns true.
            if (enable == id) return true;
            if (reset == id) return true;

            return false;
        }

        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            // An extended handler gets the first claim, and if it accepts the link nothing is
            // written here.
            if (SetInToBlock_Ext(indexin, blocknummer, wertauswahl)) return;

            // Index 0 links enable and index 1 links reset; any other index changes nothing but
            // still writes the configuration, and wertauswahl is not used by this switch.
            switch (indexin)
            {
                case 0: enable = blocknummer; break;
                case 1: reset = blocknummer; break;

            }
            // Writes at once, so the board configuration and UpdateConfig follow every link
            // change.
            WriteParameter();
        }

        public override List<pm.pmBlockIODesc> IODescList 
        {
            get
            {
                // A non-null extended list takes precedence over the built-in list below.
                List<pm.pmBlockIODesc> newlist = Get_Ext_IODescList();
                if (newlist != null) return newlist;

                newlist = new List<pm.pmBlockIODesc>();
                // ChSel 201 on the digital entries and 0 on the numeric entry are the indexes that
                // GetlOutValueByIndex maps to IsSet and coundown.
                newlist.Add(new pm.pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = enable, ChSel = 201, Label = "enable", Desc = "", InIndex = 0 });
                newlist.Add(new pm.pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = reset, ChSel = 201, Label = "reset", Desc = "", InIndex = 1 });
                newlist.Add(new pm.pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = "IsSet", Desc = "dig. Ausgang gesetzt" });
                newlist.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = "coundown", Desc = "", IsCodeVal = false });
                return newlist;

            }
            // Assignments are discarded, and each get rebuilds the list from the current inputs.
            set
            {
            }
        }

        public override void ReadParameter()
        {
            // The board address is derived from the block Id; the length of 12 matches the layout
            // that InitParameter parses.
            uint adr = pmBlockFactory.GetConfigAddresFromId(Id);
            byte[] ba = pmSys.command.SystemBinReadConfig("1", adr.ToString(), "12");
            InitParameter(Id, ba);
            // Cleared after parsing because the setters run by InitParameter set IsConfEdit for
            // every field that changed.
            IsConfEdit = false;
        }

        public override void WriteParameter()
        {
            // Uses the byte order InitParameter reads: 0 function, 1 param, 2–9 the four on/off
            // pairs, 10 enable, 11 reset.
            byte[] ba = new byte[12];
            ba[0] = (byte)this.BlockFunction;
            ba[1] = param;
            ba[2] = val1_on;
            ba[3] = val1_off;
            ba[4] = val2_on;
            ba[5] = val2_off;
            ba[6] = val3_on;
            ba[7] = val3_off;
            ba[8] = val4_on;
            ba[9] = val4_off;
            ba[10] = enable;
            ba[11] = reset;

            uint adr = pmBlockFactory.GetConfigAddresFromId(Id);
            pmSys.command.SystemWriteConfig("1", adr.ToString(), "12", ba);
            // Cleared only after SystemWriteConfig returns, so if the write throws, the edit flag
            // keeps its previous value.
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

           // The same twelve bytes as the board write, in the same order.
           byte[] ba = new byte[] {(byte)this.BlockFunction, 
                param,
                val1_on ,
                val1_off ,
                val2_on ,
                val2_off ,
                val3_on ,
                val3_off ,
                val4_on ,
                val4_off ,
                enable ,
                reset};

            // The config address doubles as the offset into destarray, so the array must reach adr
            // + 12 bytes or Buffer.BlockCopy throws; unlike the board write, this overload does
            // not call UpdateConfig.
            uint adr = pmBlockFactory.GetConfigAddresFromId(Id);
             
            Buffer.BlockCopy(ba, 0, destarray, (int)adr, ba.Length);
            IsConfEdit = false;

            WriteExtParameter();
        }

        /// <summary>
        /// Offers only codes 1–5; keine (0) is not among the choices.
        /// </summary>
        public override Dictionary<byte, string> GetSubFunction()
        {
            return new Dictionary<byte, string>() { {(byte)SubFuction.Stundenschaltuhr,     "Stundenschaltuhr"},
                                                        {(byte)SubFuction.Tagesschaltuhr,       "Tagesschaltuhr"},
                                                      {(byte)SubFuction.Wochenschaltuhr,      "Wochenschaltuhr"},
                                                      {(byte)SubFuction.Monatsschaltuhr,      "Monatsschaltuhr"},
                                                      {(byte)SubFuction.Jahresschaltuhr,      "Jahresschaltuhr"}};
        }

        public override string ShortFunctText
        {
            get
            {
                // Codes 0 and 6–15 give an empty suffix.
                switch ((SubFuction)this.Function)
                {
                    case SubFuction.Stundenschaltuhr:
                        return "-H";
                    case SubFuction.Tagesschaltuhr:
                        return "-D";
                    case SubFuction.Wochenschaltuhr:
                        return "-W";
                    case SubFuction.Monatsschaltuhr:
                        return "-M";
                    case SubFuction.Jahresschaltuhr:
                        return "-Y";
                }
                return "";
            }
        }

        public override string FunctText
        {
            get
            {
                // TryFindResource yields null for a missing key, and the as cast yields null for a
                // resource that is not a string, so this can return null; codes 0 and 6–15 return
                // an empty string.
                switch ((SubFuction)this.Function)
                {
                    case SubFuction.Stundenschaltuhr:
                        return System.Windows.Application.Current.TryFindResource("SubFuncDesc_KEY_107_Stundenschaltuhr") as string;
                    case SubFuction.Tagesschaltuhr:
                        return System.Windows.Application.Current.TryFindResource("SubFuncDesc_KEY_107_Tagesschaltuhr") as string;
                    case SubFuction.Wochenschaltuhr:
                        return System.Windows.Application.Current.TryFindResource("SubFuncDesc_KEY_107_Wochenschaltuhr") as string;
                    case SubFuction.Monatsschaltuhr:
                        return System.Windows.Application.Current.TryFindResource("SubFuncDesc_KEY_107_Monatsschaltuhr") as string;
                    case SubFuction.Jahresschaltuhr:
                        return System.Windows.Application.Current.TryFindResource("SubFuncDesc_KEY_107_Jahresschaltuhr") as string;
                }
                return "";
            }
        }

        /// <summary>
        /// Index 0 gives the countdown and 201 gives the IsSet flag as 1 or 0; any other index
        /// reads as 0.
        /// </summary>
        public override double GetlOutValueByIndex(int index)
        {
            switch (index)
            {
                case 0: return coundown;
                case 201: return IsSet ? 1 : 0;
            }
            return 0;
        }

        //
        // Laufzeitwerte vom Board
        //

        float _coundown = 0;
        /// <summary>
        /// Runtime value filled by UpdateValues; unlike the configuration fields, it never sets
        /// IsConfEdit.
        /// </summary>
        public float coundown
        {
            get { return _coundown; }
            set
            {
                if (_coundown == value) return;
                _coundown = value;
                OnPropertyChanged(new PropertyChangedEventArgs("coundown"));
            }
        }



        public override void UpdateValues()
        {
            // The request is a little-endian 16-bit count followed by (block id, value selector)
            // pairs: count 2 gives ba[0] = 2 and ba[1] = 0, then selector 0 asks for the countdown
            // and 200 for the status byte.
            byte[] ba = new byte[6];
            ushort anzahl = (ushort)2;
            ba[0] = (byte)anzahl;
            ba[1] = (byte)(anzahl >> 8);
            ba[2] = Id;
            ba[3] = 0;
            ba[4] = Id;
            ba[5] = 200;

            byte[] ret = pmSys.command.SystemReadValues(ba, 5);
            // The reply must hold at least five bytes, a float countdown in bytes 0–3 and the
            // status byte at 4; a shorter reply throws.
            if (ret == null || ret.Length < 5) throw new Exception("Fehlerhaftes Ergebnis bei UpdateValues");


            coundown = BitConverter.ToSingle(ret, 0);

            // The flag setters below rewrite param, so the edit flag is saved here and restored
            // afterwards, which keeps a runtime refresh from changing it.
            bool tmpedit = IsConfEdit;

            // The status byte uses the same bit layout as the flags in param: 0x09 sets IsSet and
            // Invertieren and clears Interrupt and RisingEdge, while bits 4–7 of param, the
            // function code, stay untouched.
            byte sysbyte = ret[4];
            IsSet = ((sysbyte & IsSet_BM) != 0);

            Invertieren = ((sysbyte & Invertieren_BM) != 0);
            Interrupt = ((sysbyte & Interrupt_BM) != 0);
            RisingEdge = ((sysbyte & RisingEdge_BM) != 0);

            IsSet = ((sysbyte & IsSet_BM) != 0);

            IsConfEdit = tmpedit;

            UpdateValuesExt();
        }

        /// <summary>
        /// Builds the same channels as the built-in list but with localized labels and
        /// descriptions, and it has no reset entry, so enable is the only input offered.
        /// </summary>
        public override List<pm.pmBlockIODesc> Get_Ext_IODescList()
        {
            List<pm.pmBlockIODesc> newlist = new List<pm.pmBlockIODesc>();
            newlist.Add(new pm.pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = enable, ChSel = 201, Label = ((string)System.Windows.Application.Current.TryFindResource("Text_pmBlock_Alarm_Ext_170415_152919")), Desc = ((string)System.Windows.Application.Current.TryFindResource("Text_pmBlock_Alarm_Ext_170415_152931")), InIndex = 0 });
            newlist.Add(new pm.pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = ((string)System.Windows.Application.Current.TryFindResource("Text_pmBlock_Alarm_Ext_170415_152942")), Desc = ((string)System.Windows.Application.Current.TryFindResource("Text_pmBlock_Alarm_Ext_170415_153007")) });
            newlist.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = ((string)System.Windows.Application.Current.TryFindResource("Text_pmBlock_Alarm_Ext_170415_153015")), Desc = ((string)System.Windows.Application.Current.TryFindResource("Text_pmBlock_Alarm_Ext_170415_153028")), IsCodeVal = false });
            return newlist;

        }
    }

}
