/*
 * Holds a numeric function block's settings and converts them to and from the device's 11-byte
 * configuration record. The block's fields are exposed as change-notifying properties.
 * InitParameter parses a record, which comes from a constructor or from ReadParameter. GetRecord
 * rebuilds the record for both WriteParameter overloads: one sends it to the device and the other
 * copies it into a caller's configuration image. One param byte carries four flag bits and the
 * sub-function nibble, and the sub-function decides which inputs IODescList offers. UpdateValues
 * polls the live value and the device's flag bits, then restores IsConfEdit as it found it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;
using umsr_port.pm;

namespace umsr_port
{
    /// <summary>
    /// Numeric function block (code 104). A function block with a sub-function like its sibling
    /// pmBlock_numerische_Sonderfunktionen, so its 11-byte record is the sibling's: byte 0
    /// block function, byte 1 param (flags in bits 0-3, sub-function in bits 4-7), byte 2
    /// chreset, bytes 3-4 ch1 and its value selector, bytes 5-6 ch2 and its value selector, bytes
    /// 7-10 the setpoint float.
    /// </summary>
    public class pmBlock_numerische_Funktion : pmBlock
    {
        /// <summary>
        /// The sub-function codes, in the order of BLOCK_NF_SUBFUNCTION (pmBlockFactory lists
        /// them in this order); stored in the upper nibble of param, so they stay within 0..15.
        /// </summary>
        public enum SubFuction : int
        {
            Addieren = 1,
            Subtrahieren = 2,
            Dividieren = 3,
            Multiplizieren = 4,
            Aufsummieren = 5,
            Delta = 6,
            Ableiten = 7,
            Integrieren = 8,
            Minimum = 9,
            Maximum = 10,
            Absolut = 11,
            Minimalwert_Grenze = 12,
            Maximalwert_Grenze = 13,
            Schleichmengen = 14,
            Mittelwert = 15,
            /// <summary>
            /// Function reads 0 when the upper nibble of param is empty; for this value
            /// ShortFunctText and FunctText return "", and neither Has2Values nor HasReset holds.
            /// </summary>
            keine = 0
        }

        /// <summary>
        /// The value selectors are stored in record bytes 4 and 6 next to their channels, set
        /// through SetInToBlock's wertauswahl and reported as ChSel in IODescList.
        /// </summary>
        byte _ch1_valsel = 0;
        byte _ch2_valsel = 0;
        /// <summary>
        /// The live output value is not part of the record: only UpdateValues sets it, and its
        /// setter does not touch IsConfEdit.
        /// </summary>
        float _Wert = 0f;
        /// <summary>
        /// These initial values are the same ones SetDefault restores.
        /// </summary>
        byte _chreset = 255;
        byte _ch1 = 255;
        byte _ch2 = 255;
        float _setpoint = 1.0f;

        /// <summary>
        /// Bit masks over param: bits 0 to 3 are single flags, and Function_BM (240, 0xF0) covers
        /// bits 4 to 7, which hold the sub-function.
        /// </summary>
        private byte Invertieren_BM = 1;
        private byte Interrupt_BM = 2;
        private byte RisingEdge_BM = 4;
        private byte IsSet_BM = 8;
        private byte Function_BM = 240;

        /// <summary>
        /// A new block starts from the field initializers, with param as the base leaves it, and
        /// takes the numeric function code directly.
        /// </summary>
        public pmBlock_numerische_Funktion(byte id) : base()
        {
            Id = id;
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_FUNKTION;
            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }

        /// <summary>
        /// BlockFunction is not set here. It is taken from ba[0] inside InitParameter.
        /// </summary>
        public pmBlock_numerische_Funktion(byte id, byte[] ba)
        {
            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
            // InitParameter runs last and throws on a record shorter than 11 bytes, so no block is
            // built from a short read.
            InitParameter(id, ba);
        }

        public pmBlock_numerische_Funktion(pm.pmSystem sys, byte id, byte[] ba)
        {
            // pmSys is what ReadParameter and WriteParameter send their commands through; this is
            // the only constructor here that assigns it.
            pmSys = sys;
            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        /// <summary>
        /// The icon of the sub-function, as pmBlockFactory names it; the generic function icon
        /// without one.
        /// </summary>
        public override BitmapImage Symbol
        {
            // Passing Function makes the icon follow the sub-function; the Function setter raises
            // "Symbol" so bound views reload it.
            get { return pmBlockFactory.GetBlockSymbol(BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_FUNKTION, Function); }
        }

        public byte chreset
        {
            get { return _chreset; }
            set
            {
                // Equal values return early, so neither IsConfEdit nor a notification changes;
                // InitParameter with an unchanged record therefore marks nothing as edited.
                if (_chreset == value) return;
                IsConfEdit = true;
                _chreset = value;
                OnPropertyChanged(new PropertyChangedEventArgs("chreset"));
            }
        }

        public byte ch1
        {
            get { return _ch1; }
            set
            {
                if (_ch1 == value) return;
                IsConfEdit = true;
                _ch1 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ch1"));
            }
        }

        public byte ch1_valsel
        {
            get { return _ch1_valsel; }
            set
            {
                if (_ch1_valsel == value) return;
                IsConfEdit = true;
                _ch1_valsel = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ch1_valsel"));
            }
        }

        public byte ch2
        {
            get { return _ch2; }
            set
            {
                if (_ch2 == value) return;
                IsConfEdit = true;
                _ch2 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ch2"));
            }
        }

        public byte ch2_valsel
        {
            get { return _ch2_valsel; }
            set
            {
                if (_ch2_valsel == value) return;
                IsConfEdit = true;
                _ch2_valsel = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ch2_valsel"));
            }
        }

        /// <summary>
        /// Limit or threshold of the limiting and creep-suppression functions.
        /// </summary>
        public float setpoint
        {
            get { return _setpoint; }
            set
            {
                if (_setpoint == value) return;
                IsConfEdit = true;
                _setpoint = value;
                OnPropertyChanged(new PropertyChangedEventArgs("setpoint"));
            }
        }

        /// <summary>
        /// Only the four flag bits are listed; the sub-function nibble (bits 4 to 7) is chosen
        /// through Function and GetSubFunction instead.
        /// </summary>
        public override List<pmBlockParamDesc> GetParamOptionList()
        {
            List<pmBlockParamDesc> ret = new List<pmBlockParamDesc>();
            ret.Add(new pmBlockParamDesc() { BitPos = 0, BitCount = 1, Label = "Invertieren", Desc = "" });
            ret.Add(new pmBlockParamDesc() { BitPos = 1, BitCount = 1, Label = "Interrupt", Desc = "" });
            ret.Add(new pmBlockParamDesc() { BitPos = 2, BitCount = 1, Label = "RisingEdge", Desc = "" });
            ret.Add(new pmBlockParamDesc() { BitPos = 3, BitCount = 1, Label = "IsSet", Desc = "" });
            return ret;
        }

        public bool Invertieren
        {
            get { return (param & Invertieren_BM) != 0; }
            // The flag setters change only their bit of param. For example, clearing Invertieren
            // on param 0x35 gives 0x35 & 0xFE = 0x34, and the sub-function nibble 3 stays as it
            // is.
            set { if (value) param |= Invertieren_BM; else param &= ((byte)(~Invertieren_BM)); OnPropertyChanged(new PropertyChangedEventArgs("Invertieren")); }
        }

        public bool Interrupt
        {
            get { return (param & Interrupt_BM) != 0; }
            set { if (value) param |= Interrupt_BM; else param &= ((byte)(~Interrupt_BM)); OnPropertyChanged(new PropertyChangedEventArgs("Interrupt")); }
        }

        public bool RisingEdge
        {
            get { return (param & RisingEdge_BM) != 0; }
            set { if (value) param |= RisingEdge_BM; else param &= ((byte)(~RisingEdge_BM)); OnPropertyChanged(new PropertyChangedEventArgs("RisingEdge")); }
        }

        public override bool IsSet
        {
            get { return (param & IsSet_BM) != 0; }
            set { if (value) param |= IsSet_BM; else param &= ((byte)(~IsSet_BM)); OnPropertyChanged(new PropertyChangedEventArgs("IsSet")); }
        }

        /// <summary>
        /// Funktionsauswahl für numerische Funktionen (upper nibble of param).
        /// </summary>
        public override byte Function
        {
            // Example: param 0x5B gives (0x5B & 0xF0) >> 4 = 5, Aufsummieren, with flag bits 0xB
            // (Invertieren, Interrupt and IsSet) left out of the result.
            get { return (byte)((param & Function_BM) >> 4); }
            set
            {
                // The shift is cut to a byte, so only the low four bits of value survive: 17
                // becomes 0x110, then 0x10, and reads back as 1. The old nibble is cleared before
                // the new one is ORed in.
                byte x = (byte)(value << 4);
                param &= (byte)(~Function_BM);
                param |= x;
                OnPropertyChanged(new PropertyChangedEventArgs("Function"));
                // Icon, texts, name and the set of inputs all derive from Function, so each is
                // notified for bound views.
                OnPropertyChanged(new PropertyChangedEventArgs("FunctText"));
                OnPropertyChanged(new PropertyChangedEventArgs("Symbol"));
                OnPropertyChanged(new PropertyChangedEventArgs("ShortFunctText"));
                OnPropertyChanged(new PropertyChangedEventArgs("NameIdText"));
                OnPropertyChanged(new PropertyChangedEventArgs("Has2Values"));
                OnPropertyChanged(new PropertyChangedEventArgs("HasReset"));
            }
        }

        public override void InitParameter(byte id, byte[] ba)
        {
            // The record must hold at least 11 bytes; any bytes beyond that are ignored.
            if (ba == null || ba.Length < 11)
                throw new System.Exception("Parameter error!");

            Id = id;
            // The block code comes from the record, so loading a record with another code changes
            // BlockFunction.
            BlockFunction = (BLOCK_FUNCTION)ba[0];
            param = ba[1];
            // The flag properties and Function read param, so they are notified here by name after
            // param is replaced.
            OnPropertyChanged(new PropertyChangedEventArgs("Invertieren"));
            OnPropertyChanged(new PropertyChangedEventArgs("Interrupt"));
            OnPropertyChanged(new PropertyChangedEventArgs("RisingEdge"));
            OnPropertyChanged(new PropertyChangedEventArgs("IsSet"));
            OnPropertyChanged(new PropertyChangedEventArgs("Function"));
            chreset = ba[2];
            ch1 = ba[3];
            ch1_valsel = ba[4];
            ch2 = ba[5];
            ch2_valsel = ba[6];
            // Bytes 7 to 10 hold the float in the byte order BitConverter uses, which matches how
            // GetRecord writes it.
            setpoint = System.BitConverter.ToSingle(ba, 7);
            InitExtValues();
        }

        public override void InitExtParameter(byte[] ba)
        {
            // The argument is not read; the only effect is clearing the edit flag.
            IsConfEdit = false;
        }

        /// <summary>
        /// param is left untouched, so the flags and the sub-function survive a reset of the links
        /// and the setpoint.
        /// </summary>
        public override void SetDefault()
        {
            chreset = 255;
            ch1 = 255;
            ch1_valsel = 0;
            ch2 = 255;
            ch2_valsel = 0;
            setpoint = 1.0f;
        }

        /// <summary>
        /// All three input links are checked whatever the sub-function, so a link in ch2 counts
        /// even when Has2Values is false.
        /// </summary>
        public override bool IfChannelLinkTo(byte id)
        {
            if (chreset == id) return true;
            if (ch1 == id) return true;
            if (ch2 == id) return true;
            return false;
        }

        /// <summary>
        /// Index 0 is the digital reset input, 1 and 2 are the numeric inputs.
        /// </summary>
        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            // When the extension handler claims the input, nothing is written here. Any indexin
            // other than 0, 1 or 2 changes nothing but still triggers WriteParameter.
            if (SetInToBlock_Ext(indexin, blocknummer, wertauswahl))
                return;
            switch (indexin)
            {
                case 0:
                    chreset = blocknummer;
                    break;
                case 1:
                    ch1 = blocknummer;
                    ch1_valsel = wertauswahl;
                    break;
                case 2:
                    ch2 = blocknummer;
                    ch2_valsel = wertauswahl;
                    break;
            }
            WriteParameter();
        }

        /// <summary>
        /// The inputs the sub-function uses: the first value always, the second for the
        /// two-value functions, the reset for the accumulating ones.
        /// </summary>
        public override List<pmBlockIODesc> IODescList
        {
            get
            {
                // A non-null extension list replaces the whole list built below.
                List<pmBlockIODesc> x = Get_Ext_IODescList();
                if (x != null)
                    return x;
                x = new List<pmBlockIODesc>();
                if (HasReset)
                    x.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = chreset, ChSel = 201, Label = "chreset", Desc = "", InIndex = 0 });
                x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch1, ChSel = ch1_valsel, Label = "ch1", Desc = "", InIndex = 1 });
                if (Has2Values)
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch2, ChSel = ch2_valsel, Label = "ch2", Desc = "", InIndex = 2 });
                x.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = "IsSet", Desc = "dig. Ausgang gesetzt" });
                x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = "Wert", Desc = "", IsCodeVal = false });
                return x;
            }
            set { }
        }

        public override void ReadParameter()
        {
            // The record is read from region "1" at the block's address, 11 bytes long, and parsed
            // in the same way as at construction.
            uint add = pmBlockFactory.GetConfigAddresFromId(Id);
            byte[] ba = pmSys.command.SystemBinReadConfig("1", add.ToString(), "11");
            InitParameter(Id, ba);
            // InitParameter's setters mark IsConfEdit wherever a value changed, so it is cleared
            // after loading what the device holds.
            IsConfEdit = false;
        }

        /// <summary>
        /// The record in the layout InitParameter reads.
        /// </summary>
        private byte[] GetRecord()
        {
            // Mirrors InitParameter's layout byte for byte, so a record written and read back
            // yields the same settings.
            byte[] ba = new byte[11];
            ba[0] = (byte)BlockFunction;
            ba[1] = param;
            ba[2] = chreset;
            ba[3] = ch1;
            ba[4] = ch1_valsel;
            ba[5] = ch2;
            ba[6] = ch2_valsel;
            // GetBytes gives four bytes in the same order ToSingle reads at offset 7.
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(setpoint), 0, ba, 7, 4);
            return ba;
        }

        public override void WriteParameter()
        {
            uint add = pmBlockFactory.GetConfigAddresFromId(Id);
            // The device write comes first; the edit flag is then cleared, the extension part is
            // written, and UpdateConfig runs.
            pmSys.command.SystemWriteConfig("1", add.ToString(), "11", GetRecord());
            IsConfEdit = false;
            WriteExtParameter();
            UpdateConfig();
        }

        public override void WriteParameter(byte[] destarray)
        {
            uint add = pmBlockFactory.GetConfigAddresFromId(Id);
            // The block address is used as the offset into destarray, which must hold add + 11
            // bytes or BlockCopy throws. Unlike the other overload, this one does not call
            // UpdateConfig.
            System.Buffer.BlockCopy(GetRecord(), 0, destarray, (int)add, 11);
            IsConfEdit = false;
            WriteExtParameter();
        }

        /// <summary>
        /// The keys equal the SubFuction values, which are stored in the Function nibble.
        /// </summary>
        public override Dictionary<byte, string> GetSubFunction()
        {
            // keine (0) is left out, so no sub-function is not offered as a choice. The labels for
            // 12 and 13 use spaces where the enum names use underscores.
            Dictionary<byte, string> sff_list = new Dictionary<byte, string>();
            sff_list.Add(1, "Addieren");
            sff_list.Add(2, "Subtrahieren");
            sff_list.Add(3, "Dividieren");
            sff_list.Add(4, "Multiplizieren");
            sff_list.Add(5, "Aufsummieren");
            sff_list.Add(6, "Delta");
            sff_list.Add(7, "Ableiten");
            sff_list.Add(8, "Integrieren");
            sff_list.Add(9, "Minimum");
            sff_list.Add(10, "Maximum");
            sff_list.Add(11, "Absolut");
            sff_list.Add(12, "Minimalwert Grenze");
            sff_list.Add(13, "Maximalwert Grenze");
            sff_list.Add(14, "Schleichmengen");
            sff_list.Add(15, "Mittelwert");
            return sff_list;
        }

        public override string ShortFunctText
        {
            get
            {
                // Function is at most 15, so every value maps to an enum member; 0 (keine) falls
                // through to "".
                switch ((SubFuction)Function)
                {
                    case SubFuction.Addieren: return "-Add";
                    case SubFuction.Subtrahieren: return "-Sub";
                    case SubFuction.Dividieren: return "-Div";
                    case SubFuction.Multiplizieren: return "-Mul";
                    case SubFuction.Aufsummieren: return "-Sum";
                    case SubFuction.Delta: return "-Dlt";
                    case SubFuction.Ableiten: return "-Abl";
                    case SubFuction.Integrieren: return "-Int";
                    case SubFuction.Minimum: return "-Min";
                    case SubFuction.Maximum: return "-Max";
                    case SubFuction.Absolut: return "-Abs";
                    case SubFuction.Minimalwert_Grenze: return "-MinG";
                    case SubFuction.Maximalwert_Grenze: return "-MaxG";
                    case SubFuction.Schleichmengen: return "-Sm";
                    case SubFuction.Mittelwert: return "-Mw";
                }
                return "";
            }
        }

        /// <summary>
        /// The description the block catalog shows for the sub-function
        /// (SubFuncDesc_KEY_104_&lt;name&gt;).
        /// </summary>
        public override string FunctText
        {
            get
            {
                // The resource key is built from the enum name; for example, Function 14 gives
                // "SubFuncDesc_KEY_104_Schleichmengen". TryFindResource returns null for an
                // unknown key, so the result can be null.
                if (Function == (byte)SubFuction.keine || !System.Enum.IsDefined(typeof(SubFuction), (int)Function)) return "";
                return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_104_" + ((SubFuction)Function).ToString());
            }
        }

        public override double GetlOutValueByIndex(int index)
        {
            switch (index)
            {
                case 0:
                    // Index 0 and index 201 are the ChSel values of the two output rows in
                    // IODescList; every other index yields 0.
                    return Wert;
                case 201:
                    return IsSet ? 1 : 0;
                default:
                    return 0;
            }
        }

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

        public string WertText
        {
            // Format and Unit come from the base block; the unit is appended after a space.
            get { return Wert.ToString(Format) + " " + Unit; }
        }

        /// <summary>
        /// The functions of two input values.
        /// </summary>
        public bool Has2Values
        {
            get
            {
                switch ((SubFuction)Function)
                {
                    case SubFuction.Addieren:
                    case SubFuction.Subtrahieren:
                    case SubFuction.Dividieren:
                    case SubFuction.Multiplizieren:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// The functions that accumulate over time and restart on the reset input.
        /// </summary>
        public bool HasReset
        {
            get
            {
                // Minimum and Maximum are in this group and not in Has2Values, so they take one
                // numeric input plus the reset.
                switch ((SubFuction)Function)
                {
                    case SubFuction.Aufsummieren:
                    case SubFuction.Delta:
                    case SubFuction.Integrieren:
                    case SubFuction.Minimum:
                    case SubFuction.Maximum:
                    case SubFuction.Mittelwert:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Requests the block's value (selector 0) and its param byte (selector 200); only the
        /// flag bits are taken over, and polling does not count as an edit.
        /// </summary>
        public override void UpdateValues()
        {
            // Five bytes come back: bytes 0 to 3 are the float value for selector 0, and byte 4 is
            // the param byte for selector 200.
            byte[] valarray = ReadValues(5, 0, 200);
            if (valarray == null)
                throw new System.Exception("Fehlerhaftes Ergebnis bei UpdateValues");
            Wert = System.BitConverter.ToSingle(valarray, 0);
            // IsConfEdit is saved before the flag setters change param and restored after them, so
            // a poll never leaves the block marked as edited. The sub-function nibble of the
            // device byte is not taken over.
            bool confedit = IsConfEdit;
            byte param_b = valarray[4];
            IsSet = (param_b & IsSet_BM) != 0;
            Invertieren = (param_b & Invertieren_BM) != 0;
            Interrupt = (param_b & Interrupt_BM) != 0;
            RisingEdge = (param_b & RisingEdge_BM) != 0;
            IsConfEdit = confedit;
            UpdateValuesExt();
        }
    }
}
