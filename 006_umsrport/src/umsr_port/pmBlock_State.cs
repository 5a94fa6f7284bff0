/*
 * Models a state-machine block whose behaviour is chosen by a sub-function in the upper nibble of
 * param, with four flags in the lower nibble. The flag properties and Function read and write
 * param through bit masks. ch_in, state and statepattern are plain fields that mark IsConfEdit
 * when they change. InitParameter and GetRecord convert all of these to and from a 6-byte record,
 * which ReadParameter and the WriteParameter overloads move through configuration region "1".
 * ShortFunctText, FunctText and Symbol all derive from Function, so the Function setter announces
 * them together. UpdateValues polls the block's value and its live flags.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;
using umsr_port.pm;

namespace umsr_port
{
    /// <summary>
    /// State-machine block (code 114). Sub-functions 1..4 change the system state, 5..8 test it,
    /// 9 and 10 give a value per state. A function block with a sub-function like
    /// pmBlock_numerische_Sonderfunktionen, so byte 1 carries the flags in bits 0-3 and the
    /// sub-function in bits 4-7. Record: byte 0 function, byte 1 param, byte 2 ch_in (the
    /// digital input), byte 3 state (the state to set or compare), bytes 4-5 statepattern (one
    /// bit per state 0..15, for the pattern tests).
    /// </summary>
    public class pmBlock_State : pmBlock
    {
        /// <summary>
        /// The sub-function codes, in the order of BLOCK_STATE_SUBFUNCTION (pmBlockFactory lists
        /// them in this order).
        /// </summary>
        public enum SubFuction : int
        {
            /// <summary>
            /// These numbers are the values stored in the upper nibble of param. GetSubFunction and
            /// ShortFunctText use the same numbers, so a change here must be made in all three
            /// places.
            /// </summary>
            Set_State = 1,
            Set_State_By_Flank = 2,
            State_Up_By_Flank = 3,
            State_Down_By_Flank = 4,
            Is_State = 5,
            Is_State_By_Pattern = 6,
            Is_State_And = 7,
            Is_State_By_Pattern_And = 8,
            State_Value_List = 9,
            State_Value_List_Ext = 10,
            /// <summary>
            /// 0 means no sub-function. GetSubFunction does not offer it, and ShortFunctText and
            /// FunctText give empty text for it.
            /// </summary>
            keine = 0,
        }

        /// <summary>
        /// ch_in starts unlinked (255). SetDefault restores these same three defaults.
        /// </summary>
        private byte _ch_in = 255;
        private byte _state = 0;
        private ushort _statepattern = 0;
        /// <summary>
        /// Live value only: it is not part of the record and never marks an edit.
        /// </summary>
        private float _currentstate = 0;

        /// <summary>
        /// Masks over param: bits 0..3 are the flags, and 240 (0xF0) selects bits 4..7 for the
        /// sub-function.
        /// </summary>
        private byte Invertieren_BM = 1;
        private byte Interrupt_BM = 2;
        private byte RisingEdge_BM = 4;
        private byte IsSet_BM = 8;
        private byte Function_BM = 240;

        /// <summary>
        /// Builds a fresh block and sets BlockFunction, because no record is given. The block
        /// reports both a digital output (IsSet) and a numeric one (currentstate).
        /// </summary>
        public pmBlock_State(byte id) : base()
        {
            Id = id;
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_STATE;
            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }

        /// <summary>
        /// BlockFunction is not set here. It is taken from ba[0] inside InitParameter.
        /// </summary>
        public pmBlock_State(byte id, byte[] ba)
        {
            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        /// <summary>
        /// The only constructor that assigns pmSys, which ReadParameter, the parameterless
        /// WriteParameter and UpdateValues use.
        /// </summary>
        public pmBlock_State(pmSystem sys, byte id, byte[] ba)
        {
            pmSys = sys;
            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        /// <summary>
        /// The icon of the sub-function, as pmBlockFactory names it.
        /// </summary>
        public override BitmapImage Symbol
        {
            // A new image is fetched on each read, which is why the Function setter raises Symbol
            // to refresh the icon.
            get { return pmBlockFactory.GetBlockSymbol(BLOCK_FUNCTION.BLOCK_FUNCTION_STATE, Function); }
        }

        public byte ch_in
        {
            get { return _ch_in; }
            set
            {
                // An unchanged value returns early, so neither IsConfEdit nor PropertyChanged is
                // touched.
                if (_ch_in == value) return;
                IsConfEdit = true;
                _ch_in = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ch_in"));
            }
        }

        /// <summary>
        /// The state (0..15) the block sets or compares with.
        /// </summary>
        public byte state
        {
            get { return _state; }
            set
            {
                if (_state == value) return;
                IsConfEdit = true;
                _state = value;
                OnPropertyChanged(new PropertyChangedEventArgs("state"));
            }
        }

        /// <summary>
        /// Bit n set: state n matches the pattern tests.
        /// </summary>
        public ushort statepattern
        {
            get { return _statepattern; }
            set
            {
                if (_statepattern == value) return;
                IsConfEdit = true;
                _statepattern = value;
                OnPropertyChanged(new PropertyChangedEventArgs("statepattern"));
            }
        }

        /// <summary>
        /// Exposes the four flag bits 0..3. The sub-function bits 4..7 are edited through Function
        /// instead.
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
            // The flag setters notify even when the bit already had that value. They clear a bit
            // by ANDing with its complement; for example, param 0x0F with Invertieren = false
            // becomes 0x0E.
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
        /// Sub-function (upper nibble of param).
        /// </summary>
        public override byte Function
        {
            get { return (byte)((param & Function_BM) >> 4); }
            set
            {
                // Example: Function = 6 with param 0x0B gives x = 0x60. Clearing the nibble leaves
                // 0x0B, so param becomes 0x6B, which the getter reads back as (0x6B & 0xF0) >> 4 =
                // 6. Values above 15 lose their upper bits in the shift and byte cast.
                byte x = (byte)(value << 4);
                param &= (byte)(~Function_BM);
                param |= x;
                // FunctText, Symbol, ShortFunctText and NameIdText all depend on the sub-function,
                // so each is announced here.
                OnPropertyChanged(new PropertyChangedEventArgs("Function"));
                OnPropertyChanged(new PropertyChangedEventArgs("FunctText"));
                OnPropertyChanged(new PropertyChangedEventArgs("Symbol"));
                OnPropertyChanged(new PropertyChangedEventArgs("ShortFunctText"));
                OnPropertyChanged(new PropertyChangedEventArgs("NameIdText"));
            }
        }

        public override void InitParameter(byte id, byte[] ba)
        {
            // A record shorter than 6 bytes is refused. ReadParameter and GetRecord read and write
            // the same 6 bytes.
            if (ba == null || ba.Length < 6)
                throw new System.Exception("Parameter error!");
            Id = id;
            BlockFunction = (BLOCK_FUNCTION)ba[0];
            param = ba[1];
            // param is assigned directly, bypassing the flag and Function setters, so their
            // notifications are raised here by hand.
            OnPropertyChanged(new PropertyChangedEventArgs("Invertieren"));
            OnPropertyChanged(new PropertyChangedEventArgs("Interrupt"));
            OnPropertyChanged(new PropertyChangedEventArgs("RisingEdge"));
            OnPropertyChanged(new PropertyChangedEventArgs("IsSet"));
            OnPropertyChanged(new PropertyChangedEventArgs("Function"));
            ch_in = ba[2];
            state = ba[3];
            // Bytes 4-5 are read in host byte order, the same order BitConverter.GetBytes uses in
            // GetRecord. On a little-endian host, bytes 0x05 0x00 give 5, setting bits 0 and 2, so
            // states 0 and 2 match.
            statepattern = System.BitConverter.ToUInt16(ba, 4);
            InitExtValues();
        }

        public override void InitExtParameter(byte[] ba)
        {
            // This block has no extra record, so this only clears the edit flag.
            IsConfEdit = false;
        }

        public override void SetDefault()
        {
            ch_in = 255;
            state = 0;
            statepattern = 0;
        }

        public override bool IfChannelLinkTo(byte id)
        {
            // ch_in is the only linked input, so this is the sole comparison.
            return ch_in == id;
        }

        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            if (SetInToBlock_Ext(indexin, blocknummer, wertauswahl))
                return;
            // Only index 0 exists. Other indices change nothing but still write the record, and
            // the selector argument is not stored because the record has no byte for it.
            if (indexin == 0)
                ch_in = blocknummer;
            WriteParameter();
        }

        public override List<pmBlockIODesc> IODescList
        {
            get
            {
                List<pmBlockIODesc> x = Get_Ext_IODescList();
                if (x != null)
                    return x;
                x = new List<pmBlockIODesc>();
                x.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch_in, ChSel = 201, Label = "ch_in", Desc = "", InIndex = 0 });
                // The outputs use channel 255 and are addressed by selector: 201 for the digital
                // IsSet and 0 for currentstate, matching GetlOutValueByIndex.
                x.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = "IsSet", Desc = "dig. Ausgang gesetzt" });
                x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = "currentstate", Desc = "Hauptwert, Wertauswahl 0", IsCodeVal = false });
                return x;
            }
            // The list is rebuilt from the fields on each read, so assignments are ignored.
            set { }
        }

        public override void ReadParameter()
        {
            uint add = pmBlockFactory.GetConfigAddresFromId(Id);
            // Requests exactly 6 bytes from region "1" at the block's address. InitParameter marks
            // IsConfEdit for any field that differs, and the next lines clear it.
            byte[] ba = pmSys.command.SystemBinReadConfig("1", add.ToString(), "6");
            InitParameter(Id, ba);
            IsConfEdit = false;
        }

        /// <summary>
        /// The record in the layout InitParameter reads.
        /// </summary>
        private byte[] GetRecord()
        {
            byte[] ba = new byte[6];
            ba[0] = (byte)BlockFunction;
            ba[1] = param;
            ba[2] = ch_in;
            ba[3] = state;
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(statepattern), 0, ba, 4, 2);
            return ba;
        }

        public override void WriteParameter()
        {
            uint add = pmBlockFactory.GetConfigAddresFromId(Id);
            // Sends the record, clears the edit flag, then runs WriteExtParameter and
            // UpdateConfig.
            pmSys.command.SystemWriteConfig("1", add.ToString(), "6", GetRecord());
            IsConfEdit = false;
            WriteExtParameter();
            UpdateConfig();
        }

        public override void WriteParameter(byte[] destarray)
        {
            uint add = pmBlockFactory.GetConfigAddresFromId(Id);
            // Copies into a caller-owned image at the block's address. destarray must hold at
            // least add + 6 bytes or Buffer.BlockCopy throws, and UpdateConfig is not called on
            // this path.
            System.Buffer.BlockCopy(GetRecord(), 0, destarray, (int)add, 6);
            IsConfEdit = false;
            WriteExtParameter();
        }

        public override Dictionary<byte, string> GetSubFunction()
        {
            // Keys are the sub-function numbers of SubFuction, with 0 left out.
            Dictionary<byte, string> sff_list = new Dictionary<byte, string>();
            sff_list.Add(1, "Set State");
            sff_list.Add(2, "Set State By Flank");
            sff_list.Add(3, "State Up By Flank");
            sff_list.Add(4, "State Down By Flank");
            sff_list.Add(5, "Is State");
            sff_list.Add(6, "Is State By Pattern");
            sff_list.Add(7, "Is State And");
            sff_list.Add(8, "Is State By Pattern And");
            sff_list.Add(9, "State Value List");
            sff_list.Add(10, "State Value List Ext");
            return sff_list;
        }

        public override string ShortFunctText
        {
            get
            {
                switch ((SubFuction)Function)
                {
                    case SubFuction.Set_State: return "-SetS";
                    case SubFuction.Set_State_By_Flank: return "-SetSF";
                    case SubFuction.State_Up_By_Flank: return "-SUp";
                    case SubFuction.State_Down_By_Flank: return "-SDn";
                    case SubFuction.Is_State: return "-IsS";
                    case SubFuction.Is_State_By_Pattern: return "-IsSP";
                    case SubFuction.Is_State_And: return "-IsSA";
                    case SubFuction.Is_State_By_Pattern_And: return "-IsSPA";
                    case SubFuction.State_Value_List: return "-SVL";
                    case SubFuction.State_Value_List_Ext: return "-SVLE";
                }
                // Function 0 or 11..15 yields an empty text.
                return "";
            }
        }

        /// <summary>
        /// The description the block catalog shows for the sub-function
        /// (SubFuncDesc_KEY_114_&lt;name&gt;).
        /// </summary>
        public override string FunctText
        {
            get
            {
                if (Function < 1 || Function > 10) return "";
                // The key is built from the enum member name; for example, Function 6 looks up
                // SubFuncDesc_KEY_114_Is_State_By_Pattern. A key missing from the application
                // resources gives null from TryFindResource.
                return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_114_" + ((SubFuction)Function).ToString());
            }
        }

        public override double GetlOutValueByIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return currentstate;
                case 201:
                    return IsSet ? 1 : 0;
                default:
                    // Any other selector yields 0.
                    return 0;
            }
        }

        /// <summary>
        /// The block's value: the system state, or the state's value for the value lists.
        /// </summary>
        public float currentstate
        {
            get { return _currentstate; }
            set
            {
                if (_currentstate == value) return;
                _currentstate = value;
                OnPropertyChanged(new PropertyChangedEventArgs("currentstate"));
            }
        }

        /// <summary>
        /// Reads currentstate (selector 0) and the param byte (selector 200); only the flag bits
        /// are taken over, and polling does not count as an edit.
        /// </summary>
        public override void UpdateValues()
        {
            // Requests 5 bytes: the float for selector 0 in bytes 0-3 and the param byte for
            // selector 200 in byte 4.
            byte[] valarray = ReadValues(5, 0, 200);
            if (valarray == null)
                throw new System.Exception("Fehlerhaftes Ergebnis bei UpdateValues");
            currentstate = System.BitConverter.ToSingle(valarray, 0);
            // IsConfEdit is saved before the flag setters and restored after them, so any edit
            // mark they leave while writing param is undone. The sub-function nibble of the polled
            // byte is ignored.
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
