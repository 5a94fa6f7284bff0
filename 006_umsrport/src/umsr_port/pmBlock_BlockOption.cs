/*
 * Models a block-option block as a 4-byte configuration record: ba[0] is the block function, ba[1]
 * the option byte held in the inherited param, ba[2] the linked block ch and ba[3] bitpos.
 * InitParameter or ReadParameter fill the fields from such a record. The WriteParameter overloads
 * serialise the fields back, either to the device through pmSys.command or into a caller's image
 * array. UpdateValues polls live data, storing a float in Wert and copying status bits into param.
 * The bool properties are views onto single bits of param, while the ch and bitpos setters set
 * IsConfEdit so the block counts as edited until a read or write clears it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using umsr_port.pm;

namespace umsr_port
{
    /// <summary>
    /// Derives from pmBlock, which supplies param, Id, BlockFunction, IsConfEdit and the device
    /// link pmSys used throughout.
    /// </summary>
    public class pmBlock_BlockOption : pmBlock
    {
        /// <summary>
        /// Stored at offset 3 of the configuration record; SetDefault resets it to 0.
        /// </summary>
        private byte _bitpos;
        /// <summary>
        /// Live float taken from the first four bytes of the UpdateValues reply and reported as
        /// output index 0.
        /// </summary>
        private float _Wert;
        /// <summary>
        /// Number of the linked input block; 255 is the value SetDefault restores, and
        /// IfChannelLinkTo compares against it.
        /// </summary>
        private byte _ch = 255;
        /// <summary>
        /// Masks for the eight bits of param from bit 0 upward, in the same order as the BitPos
        /// entries of GetParamOptionList; for example param 0x0A has Interrupt (2) and IsSet (8)
        /// set.
        /// </summary>
        private byte Invert_BM = 1;
        private byte Interrupt_BM = 2;
        private byte AutoInterrupt_BM = 4;
        private byte IsSet_BM = 8;
        private byte e1_BM = 16;
        private byte e2_BM = 32;
        private byte e3_BM = 64;
        private byte e4_BM = 128;

        /// <summary>
        /// Creates a block with the fixed function code; Id keeps its default until assigned.
        /// </summary>
        public pmBlock_BlockOption()
        {
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_BLOCKOPTION;
            HasDigitalValues = true;
            SetDefaultMetaInfo();
        }

        public pmBlock_BlockOption(byte id)
        {
            this.Id = id;
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_BLOCKOPTION;
            HasDigitalValues = true;
            SetDefaultMetaInfo();
        }
        /// <summary>
        /// Builds the block from a stored record. InitParameter takes BlockFunction from ba[0]
        /// rather than the fixed code, and a record shorter than 4 bytes throws.
        /// </summary>
        public pmBlock_BlockOption(byte id, byte[] ba)
        {
            HasDigitalValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }
        /// <summary>
        /// Keeps the system reference first, because ReadParameter, WriteParameter and UpdateValues
        /// reach the device through it.
        /// </summary>
        public pmBlock_BlockOption(pmSystem sys, byte id, byte[] ba)
        {
            pmSys = sys;
            HasDigitalValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }


        /// <summary>
        /// Each read creates a new BitmapImage from the packed application resource.
        /// </summary>
        public override BitmapImage Symbol
        {
            get
            {
                return new System.Windows.Media.Imaging.BitmapImage(
                    new System.Uri("pack://application:,,,/umsr_port;component/img_block/paramoption.png")
                    );
            }
        }

        public byte ch
        {
            get { return _ch; }
            // Assigning the current value does nothing; a real change marks the configuration
            // edited before notifying.
            set
            {
                if (_ch == value)
                    return;
                IsConfEdit = true;
                _ch = value; OnPropertyChanged(new PropertyChangedEventArgs("ch"));
            }
        }
        public byte bitpos
        {
            get { return _bitpos; }
            set
            {
                if (_bitpos == value)
                    return;
                IsConfEdit = true;
                _bitpos = value; OnPropertyChanged(new PropertyChangedEventArgs("bitpos"));
            }
        }


        /// <summary>
        /// Describes each option bit for editors as a single-bit field at the same position as the
        /// masks above.
        /// </summary>
        public override List<pmBlockParamDesc> GetParamOptionList()
        {
            return new List<pmBlockParamDesc>()
            {
                new pmBlockParamDesc(){ BitPos=0,BitCount=1, Label="Invert",Desc="", },
                new pmBlockParamDesc(){ BitPos=1,BitCount=1, Label="Interrupt",Desc="", },
                new pmBlockParamDesc(){ BitPos=2,BitCount=1, Label="AutoInterrupt",Desc="", },
                new pmBlockParamDesc(){ BitPos=3,BitCount=1, Label="IsSet",Desc="", },
                new pmBlockParamDesc(){ BitPos=4,BitCount=1, Label="e1",Desc="", },
                new pmBlockParamDesc(){ BitPos=5,BitCount=1, Label="e2",Desc="", },
                new pmBlockParamDesc(){ BitPos=6,BitCount=1, Label="e3",Desc="", },
                new pmBlockParamDesc(){ BitPos=7,BitCount=1, Label="e4",Desc="", },
            };
        }

        /// <summary>
        /// Reads and writes bit 0 of param. The setter notifies even when the bit already had that
        /// state.
        /// </summary>
        public bool Invert
        {
            get
            {
                return (param & Invert_BM) > 0;
            }
            set
            {
                if (value) param |= Invert_BM;
                else param &= (byte)(~Invert_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("Invert"));
            }
        }
        public bool Interrupt
        {
            get
            {
                return (param & Interrupt_BM) > 0;
            }
            set
            {
                if (value) param |= Interrupt_BM;
                else param &= (byte)(~Interrupt_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("Interrupt"));
            }
        }
        public bool AutoInterrupt
        {
            get
            {
                return (param & AutoInterrupt_BM) > 0;
            }
            set
            {
                if (value) param |= AutoInterrupt_BM;
                else param &= (byte)(~AutoInterrupt_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("AutoInterrupt"));
            }
        }
        /// <summary>
        /// Overrides the base IsSet with bit 3 of param, so the output state and the option byte
        /// share storage; UpdateValues overwrites it from the device.
        /// </summary>
        public override bool IsSet
        {
            get
            {
                return (param & IsSet_BM) > 0;
            }
            set
            {
                if (value) param |= IsSet_BM;
                else param &= (byte)(~IsSet_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("IsSet"));
            }
        }
        public bool e1
        {
            get
            {
                return (param & e1_BM) > 0;
            }
            set
            {
                if (value) param |= e1_BM;
                else param &= (byte)(~e1_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("e1"));
            }
        }
        public bool e2
        {
            get
            {
                return (param & e2_BM) > 0;
            }
            set
            {
                if (value) param |= e2_BM;
                else param &= (byte)(~e2_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("e2"));
            }
        }
        public bool e3
        {
            get
            {
                return (param & e3_BM) > 0;
            }
            set
            {
                if (value) param |= e3_BM;
                else param &= (byte)(~e3_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("e3"));
            }
        }
        public bool e4
        {
            get
            {
                return (param & e4_BM) > 0;
            }
            set
            {
                if (value) param |= e4_BM;
                else param &= (byte)(~e4_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("e4"));
            }
        }

        /// <summary>
        /// Validates and loads a 4-byte record. param is assigned directly, so the change
        /// notifications for every bit property are raised by hand. ch and bitpos go through their
        /// setters, which mark the block edited when the values differ, so callers loading a fresh
        /// record clear IsConfEdit afterwards, as ReadParameter does.
        /// </summary>
        public override void InitParameter(byte id, byte[] ba)
        {
            if (ba == null || ba.Length < 4 || id < 0 || id > 255)
                throw new Exception("Parameter error!");
            Id = id;
            BlockFunction = (BLOCK_FUNCTION)ba[0];
            param = ba[1];
            OnPropertyChanged(new PropertyChangedEventArgs("Invert"));
            OnPropertyChanged(new PropertyChangedEventArgs("Interrupt"));
            OnPropertyChanged(new PropertyChangedEventArgs("AutoInterrupt"));
            OnPropertyChanged(new PropertyChangedEventArgs("IsSet"));
            OnPropertyChanged(new PropertyChangedEventArgs("e1"));
            OnPropertyChanged(new PropertyChangedEventArgs("e2"));
            OnPropertyChanged(new PropertyChangedEventArgs("e3"));
            OnPropertyChanged(new PropertyChangedEventArgs("e4"));
            ch = (ba[2]);
            bitpos = (ba[3]);
            InitExtValues();
        }
        /// <summary>
        /// Only clears the edited flag; nothing is read from ba.
        /// </summary>
        public override void InitExtParameter(byte[] ba)
        {
            this.IsConfEdit = false;
        }
        /// <summary>
        /// Resets only the link and the bit position; param and Id are kept.
        /// </summary>
        public override void SetDefault()
        {
            ch = 255;
            bitpos = 0;
        }

        /// <summary>
        /// True when the block takes its input from block id; while ch is 255, only id 255 matches.
        /// </summary>
        public override bool IfChannelLinkTo(byte id)
        {
            if (ch == id) return true;
            return false;
        }
        /// <summary>
        /// The extension handler may claim the input first. Otherwise index 0 relinks ch, and every
        /// index that reaches the switch, known or not, ends in WriteParameter, which pushes the
        /// whole record to the device.
        /// </summary>
        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            if (SetInToBlock_Ext(indexin, blocknummer, wertauswahl))
                return;
            switch (indexin)
            {
                case 0:
                    ch = blocknummer;
                    break;
            }
            WriteParameter();
        }
        /// <summary>
        /// Returns the list from Get_Ext_IODescList whenever that is not null; the setter discards
        /// assignments.
        /// </summary>
        public override List<pmBlockIODesc> IODescList
        {
            get
            {
                List<pmBlockIODesc> b = Get_Ext_IODescList();
                if (b != null) return b;

                b = new List<pmBlockIODesc>();
                b.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch, ChSel = 201, InIndex = 0, Label = "ch", Desc = "Block dessen Parameter ausgewertet werden soll" });
                b.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = "IsSet", Desc = "dig. Ausgang gesetzt" });
                b.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = "Wert", Desc = "", IsCodeVal = false });
                return b;
            }
            set { }
        }

        /// <summary>
        /// Reads the 4 bytes at this block's configuration address and loads them. IsConfEdit is
        /// cleared last because the setters in InitParameter may have set it.
        /// </summary>
        public override void ReadParameter()
        {
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);

            byte[] ar = pmSys.command.SystemBinReadConfig("1", addr.ToString(), "4");
            InitParameter(Id, ar);
            IsConfEdit = false;
        }

        /// <summary>
        /// Serialises the record in the layout InitParameter reads, writes it at the block's
        /// address and clears the edited flag before handing on to WriteExtParameter and
        /// UpdateConfig.
        /// </summary>
        public override void WriteParameter()
        {
            byte[] ar = new byte[4];
            ar[0] = (byte)BlockFunction;
            ar[1] = param;
            ar[2] = ch;
            ar[3] = bitpos;
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            pmSys.command.SystemWriteConfig("1", addr.ToString(), "4", ar);
            IsConfEdit = false;
            WriteExtParameter();
            UpdateConfig();
        }
        /// <summary>
        /// Copies the same four bytes into a caller's configuration image at the block's address
        /// instead of sending them. destarray must hold addr + 4 bytes or Buffer.BlockCopy throws,
        /// and UpdateConfig is not called.
        /// </summary>
        public override void WriteParameter(byte[] destarray)
        {
            byte[] ar = new byte[] { (byte)BlockFunction, param, ch, bitpos };
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            Buffer.BlockCopy(ar, 0, destarray, (int)addr, 4);
            IsConfEdit = false;
            WriteExtParameter();
        }
        /// <summary>
        /// Maps output selectors to values: 0 gives Wert, 201 (the ChSel of the IsSet output) gives
        /// 1 or 0, and any other index gives 0.
        /// </summary>
        public override double GetlOutValueByIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return Wert;
                case 201:
                    return IsSet ? 1 : 0;
            }
            return 0;
        }

        /// <summary>
        /// Notifies only on a real change and, being a live value, does not mark the configuration
        /// edited.
        /// </summary>
        public float Wert
        {
            get { return _Wert; }
            set
            {
                if (_Wert == value)
                    return;
                _Wert = value; OnPropertyChanged(new PropertyChangedEventArgs("Wert"));
            }
        }
        /// <summary>
        /// Builds a 6-byte request: a 16-bit count of 2, low byte first, then the pairs (Id, 0) and
        /// (Id, 200). The reply must have at least 5 bytes. Bytes 0 to 3 are read as a float into
        /// Wert, and byte 4 supplies the status bits.
        /// </summary>
        public override void UpdateValues()
        {
            byte[] ar = new byte[6];
            UInt16 ech = 2;
            ar[0] = (byte)(ech);
            ar[1] = (byte)(ech >> 8);
            ar[2] = this.Id;
            ar[3] = 0;
            ar[4] = this.Id;
            ar[5] = 200;
            byte[] ba = pmSys.command.SystemReadValues(ar, 5);
            if (ba == null || ba.Length < 5)
                throw new Exception("Fehlerhaftes Ergebnis bei UpdateValues");
            Wert = BitConverter.ToSingle(ba, 0);

            // Copying status bits writes param, so the edited flag is saved here and restored
            // afterwards; a live refresh therefore leaves the edit state as it was.
            bool bm = IsConfEdit;
            // Example: bits 0x18 sets IsSet and e1 and clears Interrupt, e2, e3 and e4.
            byte bits = ba[4];
            IsSet = (bits & IsSet_BM) > 0;
            Interrupt = (bits & Interrupt_BM) > 0;
            IsSet = (bits & IsSet_BM) > 0;
            e1 = (bits & e1_BM) > 0;
            e2 = (bits & e2_BM) > 0;
            e3 = (bits & e3_BM) > 0;
            e4 = (bits & e4_BM) > 0;

            IsConfEdit = bm;
            UpdateValuesExt();
        }

        /// <summary>
        /// Describes the ch input, at InIndex 0 as SetInToBlock expects, and the IsSet digital
        /// output with selector 201.
        /// </summary>
        public override List<pmBlockIODesc> Get_Ext_IODescList()
        {
            return new List<pmBlockIODesc>()
            {
                new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch, ChSel = 201, InIndex = 0, Label = "ch", Desc = "Block dessen Parameter ausgewertet werden soll" },
                new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = "IsSet", Desc = "dig. Ausgang gesetzt" },
            };
        }
    }
}
