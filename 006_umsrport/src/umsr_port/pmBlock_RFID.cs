/*
 * Models one RFID function block of a device configuration and translates between its 11-byte
 * configuration record and bindable properties. ReadParameter fetches the record from the system
 * and InitParameter decodes it. WriteParameter encodes the properties the same way and sends them
 * or copies them into a configuration image. The single param byte holds the flag bits and, in its
 * upper nibble, the sub-function, which decides the symbol, the texts and the input/output list.
 * UpdateValues reads the live counter, code and status values. Each property change raises
 * PropertyChanged for data binding.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using umsr_port.pm;

namespace umsr_port
{
    public class pmBlock_RFID : pmBlock
    {

        /// <summary>
        /// Leaves Id at whatever the base class sets and fixes BlockFunction to the RFID type.
        /// </summary>
        public pmBlock_RFID()
    :base() { 
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_RFID;
            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo(); 
        }
        public pmBlock_RFID(byte id)
        :base(){
            this.Id = id;
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_RFID;
            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }

        /// <summary>
        /// Does not set BlockFunction itself; InitParameter takes it from ba[0]. pmSys stays unset,
        /// so ReadParameter, WriteParameter() and UpdateValues need it assigned before use.
        /// </summary>
        public pmBlock_RFID(byte id, byte[] ba)
        :base()
        {
            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        /// <summary>
        /// pmSys is assigned first so that later reads and writes through pmSys.command have a
        /// system to talk to.
        /// </summary>
        public pmBlock_RFID(umsr_port.pm.pmSystem sys,byte id, byte[] ba)
        :base()
        {
            pmSys = sys;
            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        /// <summary>
        /// Unterfunktionen:
        /// 1 = Karte_vorhanden
        /// 2 = RFID_Code
        /// 3 = RFID_And
        /// 4 = RFID_Or
        /// 5 = RFID_RS_FlipFlop
        /// 6 = RFID_Code_List
        /// </summary>
        public enum SubFuction
        {
            keine = 0,
            Karte_vorhanden,
            RFID_Code,
            RFID_And,
            RFID_Or,
            RFID_RS_FlipFlop,
            RFID_Code_List,

        }

        /// <summary>
        /// Backing fields for the configuration values stored in the record and for the live values
        /// filled by UpdateValues.
        /// </summary>
        private uint _code;
        private uint _time;
        private float _Counter;
        private uint _RFIDCode;
        private uint _TimeCode;
        /// <summary>
        /// 255 is the same value SetDefault restores and that the output descriptors use for Ch.
        /// </summary>
        private byte _ch = 255;
        /// <summary>
        /// Bit masks within param: bit 0 Invertieren, bit 1 reserve1, bit 2 UseFlank, bit 3 IsSet,
        /// bits 4 to 7 the sub-function (240 = 0xF0).
        /// </summary>
        private byte Invertieren_BM = 1;
        private byte reserve1_BM = 2;
        private byte UseFlank_BM = 4;
        private byte IsSet_BM = 8;
        private byte Function_BM = 240;

        /// <summary>
        /// Blocksymbol
        /// </summary>
        public override BitmapImage Symbol
        {
            get 
            {
                // Sub-function 0 shows the generic RFID image. Values 1 to 6 get their own image,
                // and any other nibble value (7 to 15) falls to default and yields null.
                if (Function == 0) {
                    return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/rfid.png"));
                }
                else {
                    switch ((SubFuction)Function){
                        case SubFuction.Karte_vorhanden: return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/rfid_karte_vorhanden.png"));
                        case SubFuction.RFID_Code: return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/rfid_code.png"));
                        case SubFuction.RFID_And: return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/rfid_code_and.png"));
                        case SubFuction.RFID_Or: return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/rfid_code_or.png"));
                        case SubFuction.RFID_RS_FlipFlop: return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/rfid_flipflop.png"));
                        case SubFuction.RFID_Code_List: return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/rfid_list.png"));
                        default: return null;
                    }
                }                    
            }            
        }

        public uint code {
            get { return _code; }
            set {
                // Setting the same value returns early, so neither the edit flag nor a
                // notification fires.
                if (_code == value) return;
                // Marks the configuration as changed locally; ReadParameter, WriteParameter and
                // InitExtParameter clear it again.
                IsConfEdit = true;
                _code = value;
                OnPropertyChanged(new PropertyChangedEventArgs("code"));
            }
        }

        public byte ch {
            get { return _ch; }
            set {
                if (_ch == value) return;
                IsConfEdit = true;
                _ch = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ch"));
            }
        }

        public uint time {
            get { return _time; }
            set {
                if (_time == value) return;
                IsConfEdit = true;
                _time = value;
                OnPropertyChanged(new PropertyChangedEventArgs("time"));
            }
        }

        /// <summary>
        /// Erzeugt Liste mit den Beschreibungen zu den Bitmasken zu der Eigenschaft Param
        /// </summary>
        /// <returns></returns>
        public override List<pmBlockParamDesc> GetParamOptionList()
        {
            // Bit positions match the masks above. The sub-function nibble is not listed here
            // because it is edited through Function.
            return new List<pmBlockParamDesc>(){
                new pmBlockParamDesc(){BitPos=0,BitCount=1,Label="Invertieren",Desc=""},
                new pmBlockParamDesc(){BitPos=1,BitCount=1,Label="reserve1",Desc=""},
                new pmBlockParamDesc(){BitPos=2,BitCount=1,Label="UseFlank",Desc=""},
                new pmBlockParamDesc(){BitPos=3,BitCount=1,Label="IsSet",Desc=""}
             };
        }

        public bool Invertieren {
            // Each flag getter masks param, so param 0x38 reads Invertieren false, UseFlank false
            // and IsSet true.
            get { return (param & Invertieren_BM) != 0; }
            set{
                // Clearing uses the inverted mask cast back to byte, for example ~1 becomes 0xFE,
                // which clears bit 0 and keeps the other seven bits.
                if (value) param |= Invertieren_BM;
                else param &= (byte)~(Invertieren_BM);
                // Unlike code, ch and time, these flag setters notify even when the bit did not
                // change.
                OnPropertyChanged(new PropertyChangedEventArgs("Invertieren"));
            }                
        }

        public bool reserve1 {
            get { return (param & reserve1_BM) != 0; }
            set{
                if (value) param |= reserve1_BM;
                else param &= (byte)~(reserve1_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("reserve1"));
            }                
        }

        public bool UseFlank {
            get { return (param & UseFlank_BM) != 0; }
            set{
                if (value) param |= UseFlank_BM;
                else param &= (byte)~(UseFlank_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("UseFlank"));
            }                
        }

        public override bool IsSet {
            get { return (param & IsSet_BM) != 0; }
            set{
                if (value) param |= IsSet_BM;
                else param &= (byte)~(IsSet_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("IsSet"));
            }                
        }

        public override byte Function {
            // Upper nibble of param, for example param 0x38 gives (0x38 & 0xF0) >> 4 = 3, which is
            // RFID_And.
            get {return (byte)((param & Function_BM ) >> 4);}
            set {
                // The shift is truncated to a byte, so only the low four bits of value survive.
                // Value 6 becomes 0x60, and value 17 would store 1.
                byte v = (byte)(value << 4);
                // Clears the old nibble first so bits of the previous sub-function cannot mix with
                // the new one. The low four flag bits stay as they are.
                param &= (byte)~(Function_BM);
                param |= v;
                OnPropertyChanged(new PropertyChangedEventArgs("Function"));
                // Symbol, the texts and the name are derived from Function, so bound views are
                // told to refresh them as well.
                OnPropertyChanged(new PropertyChangedEventArgs("FunctText"));
                OnPropertyChanged(new PropertyChangedEventArgs("Symbol"));
                OnPropertyChanged(new PropertyChangedEventArgs("ShortFunctText"));
                OnPropertyChanged(new PropertyChangedEventArgs("NameIdText"));
            }                
        }

        /// <summary>
        /// initialisiert den Block aus Bytes
        /// </summary>
        /// <param name="id">Blockid</param>
        /// <param name="ba">zu interpretierende Bytes</param>
        public override void InitParameter(byte id, byte[] ba)
        {
            // Records shorter than 11 bytes are rejected because fields are read up to index 10.
            if (ba == null || ba.Length < 11 || id < 0 || id > 255) throw new Exception("Parameter error!");
            this.Id = id;
            // The record itself decides BlockFunction, so the constructors that decode bytes take
            // the block type from ba[0].
            this.BlockFunction = (BLOCK_FUNCTION)ba[(0)];
            // param is assigned directly, so the flag and Function notifications below are raised
            // by hand.
            this.param = ba[1];
            OnPropertyChanged(new PropertyChangedEventArgs("Invertieren"));
            OnPropertyChanged(new PropertyChangedEventArgs("reserve1"));
            OnPropertyChanged(new PropertyChangedEventArgs("UseFlank"));
            OnPropertyChanged(new PropertyChangedEventArgs("IsSet"));
            OnPropertyChanged(new PropertyChangedEventArgs("Function"));
            // Bytes 2 to 5 hold code in the machine byte order of BitConverter. On little-endian
            // hardware, bytes 01 00 00 00 give 1.
            this.code = BitConverter.ToUInt32(ba, 2);
            this.ch = ba[6];
            // Going through the setters marks IsConfEdit when a value differs. ReadParameter
            // clears that flag after this call returns.
            this.time = BitConverter.ToUInt32(ba, 7);
            InitExtValues();
        }

        public override void InitExtParameter(byte[] ba)
        {            
            // The passed bytes are not read. Only the edit flag is reset.
            IsConfEdit = false;
        }

        public override void SetDefault()
        {
            // Resets the three record fields through their setters, so each one that changes marks
            // the block as edited. param is left untouched.
            this.code = 0;
            this.ch = 255;
            this.time = 0;
        }

        /// <summary>
        /// prüft ob der block (durch den channel) mit der channelId verbunden ist
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public override bool IfChannelLinkTo(byte id)
        {
            // With ch at its default of 255, a call with id 255 also returns true.
            if (ch == id) return true;
            return false;
        }

        /// <summary>
        /// setzt einen eingang auf eine wertenummer
        /// </summary>
        /// <param name="indexin"></param>
        /// <param name="blocknummer"></param>
        /// <param name="wertauswahl"></param>
        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            // The extension handler gets the first chance. If it reports the input as handled,
            // nothing here runs and nothing is written.
            if (SetInToBlock_Ext(indexin, blocknummer, wertauswahl)) return;
            // Only input 0 exists and it maps to ch. wertauswahl is not used, and other indexes
            // still lead to a write of the unchanged record.
            if (indexin == 0) this.ch = blocknummer;
            // Every call that is not handled by the extension sends the whole record to the system
            // at once.
            WriteParameter();
        }

        /// <summary>
        /// Liste mit Beschreibung zu den Ein und Ausgängen des Blokcs
        /// </summary>
        public override List<pmBlockIODesc> IODescList
        {
            get
            {
                // The override of Get_Ext_IODescList in this class always returns a list, so with
                // it the generic list below is not reached.
                List<pmBlockIODesc> res = Get_Ext_IODescList();
                if (res != null) return res;
                res = new List<pmBlockIODesc>();
                // ChSel values 0, 100, 101 and 201 are the same indexes that GetlOutValueByIndex
                // answers.
                res.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch, ChSel = 201, Label = "ch", Desc = "", InIndex = 0 });
                res.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = "IsSet", Desc = "dig. Ausgang gesetzt" });
                res.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = "Counter", Desc = "", IsCodeVal = false });
                res.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 100, Label = "RFIDCode", Desc = "", IsCodeVal = true });
                res.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 101, Label = "TimeCode", Desc = "", IsCodeVal = true });
                return res;
            }
            // Assignments are ignored because the list is always rebuilt from the current ch and
            // Function.
            set
            {
            }
        }

        /// <summary>
        /// Liest die Daten des Block aus dem System
        /// </summary>
        public override void ReadParameter()
        {
            // The block's position in the configuration memory is derived from its Id by the
            // factory.
            uint adr = pmBlockFactory.GetConfigAddresFromId(Id);
            // Asks for 11 bytes, the size InitParameter needs. A shorter or null answer makes
            // InitParameter throw.
            byte[] ba = pmSys.command.SystemBinReadConfig("1", adr.ToString(), "11");
            InitParameter(Id, ba);
            // Cleared after decoding because the setters inside InitParameter may have set the
            // edit flag.
            IsConfEdit = false;
        }
        /// <summary>
        /// Schreibt die Informationen des Blocks in das System
        /// </summary>
        public override void WriteParameter()
        {
            // Layout mirrors InitParameter: [0] function, [1] param, [2..5] code, [6] ch, [7..10]
            // time.
            byte[] ba = new byte[11];
            ba[0] = (byte)this.BlockFunction;
            ba[1] = this.param;
            Buffer.BlockCopy(BitConverter.GetBytes(this.code), 0, ba, 2, 4);
            ba[6] = this.ch;
            Buffer.BlockCopy(BitConverter.GetBytes(this.time), 0, ba, 7, 4);
            uint adr = pmBlockFactory.GetConfigAddresFromId(Id);
            pmSys.command.SystemWriteConfig("1", adr.ToString(), "11", ba);
            // The edit flag is cleared before the extension parameters are written and the
            // configuration is refreshed.
            IsConfEdit = false;
            WriteExtParameter();
            UpdateConfig();
        }

        /// <summary>
        /// schreibt die konfiguration in destarray
        /// </summary>
        /// <param name="destarray"></param>
        public override void WriteParameter(byte[] destarray)
        {
            // Same encoding as WriteParameter(), but the target is a local configuration image and
            // not the system.
            byte[] ba = new byte[11];
            ba[0] = (byte)this.BlockFunction;
            ba[1] = this.param;
            Buffer.BlockCopy(BitConverter.GetBytes(this.code), 0, ba, 2, 4);
            ba[6] = this.ch;
            Buffer.BlockCopy(BitConverter.GetBytes(this.time), 0, ba, 7, 4);
            uint adr = pmBlockFactory.GetConfigAddresFromId(Id);
            // destarray must hold at least adr + 11 bytes, otherwise Buffer.BlockCopy throws.
            // Unlike the other overload, UpdateConfig is not called here.
            Buffer.BlockCopy(ba, 0, destarray, (int)adr, 11);
            IsConfEdit = false;
            WriteExtParameter();
        }

        /// <summary>
        /// Liefert eine Key->Value Liste mit den möglichen Submfunktionen
        /// </summary>
        /// <returns></returns>
        public override Dictionary<byte, string> GetSubFunction()
        {
            // Keys 1 to 6 only; the value keine (0) is not offered as a choice.
            return new Dictionary<byte, string>() {
                { (byte)SubFuction.Karte_vorhanden , "Karte vorhanden"},
                { (byte)SubFuction.RFID_Code , "RFID Code"},
                { (byte)SubFuction.RFID_And , "RFID And"},
                { (byte)SubFuction.RFID_Or ,"RFID Or"},
                { (byte)SubFuction.RFID_RS_FlipFlop , "RFID RS FlipFlop"},
                { (byte)SubFuction.RFID_Code_List , "RFID Code List"}
            };
        }

        public override string ShortFunctText
        {
            get
            {
                switch ((SubFuction)Function)
                {
                    case SubFuction.Karte_vorhanden: return "-S";
                    case SubFuction.RFID_Code: return "-C";
                    case SubFuction.RFID_And: return "-CA";
                    case SubFuction.RFID_Or: return "-CO";
                    case SubFuction.RFID_RS_FlipFlop: return "-RS";
                    case SubFuction.RFID_Code_List: return "-L";
                    // Sub-function 0 and the unused values 7 to 15 give an empty suffix.
                    default: return "";
                }
            }
        }

        public override string FunctText
        {
            get
            {
                switch ((SubFuction)Function)
                {
                    // Text comes from the WPF application resources. TryFindResource returns null
                    // for a missing key, so the result can be null.
                    case SubFuction.Karte_vorhanden: return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_116_Karte_vorhanden");
                    case SubFuction.RFID_Code: return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_116_RFID_Code");
                    case SubFuction.RFID_And: return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_116_RFID_And");
                    case SubFuction.RFID_Or: return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_116_RFID_Or");
                    case SubFuction.RFID_RS_FlipFlop: return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_116_RFID_RS_FlipFlop");
                    case SubFuction.RFID_Code_List: return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_116_RFID_Code_List");
                    default: return "";
                }
            }
        }

        public override double GetlOutValueByIndex(int index)
        {
            // Maps the output selectors of the IO descriptors to the live values. Any other index
            // returns 0.
            switch (index)
            {
                case 0: return (double)Counter;
                case 100: return (double)RFIDCode;
                case 101: return (double)TimeCode;
                // The digital output is reported as 1 or 0 from the IsSet bit of param.
                case 201: return IsSet ? 1 : 0;
            }
            return 0;
        }

        public float Counter {
            get { return _Counter; }
            set
            {
                // Exact float comparison. Only a value that differs in any bit raises a
                // notification.
                if (_Counter == value) return;
                _Counter = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Counter"));
            }

        }

        public uint RFIDCode {
            get { return _RFIDCode; }
            set
            {
                if (_RFIDCode == value) return;
                _RFIDCode = value;
                OnPropertyChanged(new PropertyChangedEventArgs("RFIDCode"));
            }

        }

        public uint TimeCode {
            get { return _TimeCode; }
            set
            {
                if (_TimeCode == value) return;
                _TimeCode = value;
                OnPropertyChanged(new PropertyChangedEventArgs("TimeCode"));
            }

        }



        public override void UpdateValues()
        {
            // The request is a 16-bit count followed by that many pairs of block Id and value
            // selector, so 4 pairs take 2 + 4 × 2 = 10 bytes.
            byte[] ba = new byte[10];
            ushort blockcnt = 4;
            // Count 4 is written low byte first: 0x04, 0x00.
            ba[0] = (byte)blockcnt;
            ba[1] = (byte)(blockcnt >> 8);
            ba[2] = Id;
            ba[3] = 0;
            ba[4] = Id;
            // Selectors 0, 100 and 101 match the Counter, RFIDCode and TimeCode outputs. Selector
            // 200 returns the status byte read at res[12].
            ba[5] = 100;
            ba[6] = Id;
            ba[7] = 101;
            ba[8] = Id;
            ba[9] = 200;
            // The answer must hold 13 bytes: a 4-byte float, two 4-byte unsigned codes and 1
            // status byte.
            byte[] res = pmSys.command.SystemReadValues(ba, 13);
            if (res == null || res.Length < 13) throw new Exception("Fehlerhaftes Ergebnis bei UpdateValues");
            // Offsets follow the request order: counter at 0, RFID code at 4, time code at 8.
            Counter = BitConverter.ToSingle(res, 0);
            RFIDCode = BitConverter.ToUInt32(res, 4);
            TimeCode = BitConverter.ToUInt32(res, 8);
            // The status byte is copied into param through the flag setters. Saving and restoring
            // IsConfEdit keeps these live updates from changing the edit state the user sees.
            bool issaved = IsConfEdit;  //alten zustand der IsConfEdit sichern            
            byte _param = res[12];
            // Only the four flag bits are taken from the status byte. The sub-function nibble of
            // param stays as configured.
            if ((_param & IsSet_BM) != 0) IsSet = true;
                else IsSet = false;
            if ((_param & Invertieren_BM) != 0) Invertieren = true;
                else Invertieren = false;

            if ((_param & reserve1_BM) != 0) reserve1 = true;
                else reserve1 = false;

            if ((_param & UseFlank_BM) != 0) UseFlank = true;
                else UseFlank = false;

            if ((_param & IsSet_BM) != 0) IsSet = true;
                else IsSet = false;


            IsConfEdit = issaved;   //den gesicherten alten zustand wieder setzen
            // Lets the extension part refresh its own live values after the base values are set.
            UpdateValuesExt();
        }

        public override List<pmBlockIODesc> Get_Ext_IODescList()
        {
            List<pmBlockIODesc> res = new List<pmBlockIODesc>();
            // The output set depends on the sub-function. And, Or and RS flip-flop also get a
            // digital input bound to ch as input 0, matching SetInToBlock.
            switch ((SubFuction)Function)
            {                
                case SubFuction.Karte_vorhanden:    //Karte_vorhanden
                    res.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133237"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133248") });
                    res.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133255"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133306") });
                    break;
                case SubFuction.RFID_Code:    //RFID_Code
                    res.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133314"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133323") });
                    res.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133332"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133340") });
                    break;
                case SubFuction.RFID_And:    //RFID_And
                case SubFuction.RFID_Or:    //RFID_Or
                    res.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch, ChSel = 201, Label = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133353"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133405"), InIndex = 0 });
                    res.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133416"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133424") });
                    res.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133435"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133449") });
                    break;
                case SubFuction.RFID_RS_FlipFlop:    //RFID_RS_FlipFlop
                    res.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch, ChSel = 201, Label = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133458"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133509") , InIndex=0});
                    res.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133518"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133527") });
                    res.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133537"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133545") });
                    break;
                case SubFuction.RFID_Code_List:    //RFID_Code_List
                    res.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133554"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133605") });
                    res.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133615"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133624") });
                    break;
            }
            // The two code outputs are added for every sub-function. Sub-function 0 and unknown
            // values therefore get only these two entries.
            res.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 100, Label = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133633"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133641"), IsCodeVal=true});
            res.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 101, Label = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133650"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_RFID_Ext_170416_133700"), IsCodeVal=true });
            return res;
        }
    } //pmBlock_RFID
} //umsr_port
