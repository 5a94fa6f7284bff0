/*
 * Models a thermocouple input block whose ten-byte configuration holds the function code, a
 * parameter byte of eight status and error flags, and four 16-bit values: min, max, errordefault
 * and offset. InitParameter decodes that layout, ReadParameter fetches it from the block's
 * configuration address, and both WriteParameter overloads encode it the same way for the
 * controller or for a configuration image. Changing min, max, errordefault or offset marks the
 * block as edited, and every write or ReadParameter clears that mark again. UpdateValues requests
 * three values in one call and stores two temperatures and the flag byte. GetlOutValueByIndex and
 * IODescList expose these values under indices 0, 1 and 201.
 */
using System;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using umsr_port.pm;

namespace umsr_port {
    /// <summary>
    /// Block Thermoelement
    /// </summary>
    public class pmBlock_Thermocouple : pmBlock {

        /// <summary>
        /// Stored with the limits at bytes 8..9 of the configuration.
        /// </summary>
        private Int16 _offset;

        // measured values
        private float _Temperatur = 0;
        /// <summary>
        /// Second measured value, read from bytes 4..7 of the UpdateValues reply and exposed at
        /// index 1.
        /// </summary>
        private float _KontaktTemperatur = 0;

        /// <summary>
        /// Initial limits, the same numbers SetDefault restores; they are raw Int16 values exactly
        /// as written to the controller.
        /// </summary>
        private Int16 _min = -1200;
        private Int16 _max = 8000;
        private Int16 _errordefault = 8000;

        /// <summary>
        /// One mask per bit of param, bit 0 through bit 7; the order matches GetParamOptionList and
        /// the flag byte decoded in UpdateValues.
        /// </summary>
        private byte e1_BM = 1;
        private byte e2_BM = 2;
        private byte e3_BM = 4;
        private byte IsSet_BM = 8;
        private byte OverLimit_BM = 16;
        private byte LowerLimit_BM = 32;
        private byte Error_BM = 64;
        private byte NotExist_BM = 128;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public pmBlock_Thermocouple() {
            this.BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE;
            this.HasDigitalValues = true;
            this.HasNumericValues = true;
            this.SetDefaultMetaInfo();
        }

        /// <summary>
        /// Konstruktor mit id
        /// </summary>
        public pmBlock_Thermocouple(byte id) {
            this.Id = id;
            this.BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE;
            this.HasDigitalValues = true;
            this.HasNumericValues = true;
            this.SetDefaultMetaInfo();
        }

        /// <summary>
        /// Konstruktor mit id und Initbytes
        /// </summary>
        public pmBlock_Thermocouple(byte id, byte[] ba) {
            // BlockFunction comes from ba[0] in InitParameter, so ba must start with the function
            // code.
            this.HasDigitalValues = true;
            this.HasNumericValues = true;
            this.SetDefaultMetaInfo();
            this.InitParameter(id, ba);
        }

        /// <summary>
        /// Konstruktor mit pmsystem, id und Initbytes
        /// </summary>
        public pmBlock_Thermocouple(pmSystem sys, byte id, byte[] ba) {
            // pmSys must be set before ReadParameter, WriteParameter or UpdateValues, which all go
            // through pmSys.command.
            this.pmSys = sys;
            this.HasDigitalValues = true;
            this.HasNumericValues = true;
            this.SetDefaultMetaInfo();
            this.InitParameter(id, ba);
        }

        /// <summary>
        /// Bild vom Block
        /// </summary>
        public override BitmapImage Symbol {
            get {
                return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/thermoelement.png"));
            }
        }

        /// <summary>
        /// Minwert
        /// </summary>
        public Int16 min {
            get { return _min; }
            set {
                if (_min == value) return;
                // Only a real change sets IsConfEdit; assigning the same value leaves the flag
                // alone, and max, errordefault and offset follow the same pattern.
                IsConfEdit = true;
                _min = value;
                this.OnPropertyChanged("min");
            }
        }

        /// <summary>
        /// Maxwert
        /// </summary>
        public Int16 max {
            get { return _max; }
            set {
                if (_max == value) return;
                IsConfEdit = true;
                _max = value;
                this.OnPropertyChanged("max");
            }
        }

        /// <summary>
        /// errordefault
        /// </summary>
        public Int16 errordefault {
            get { return _errordefault; }
            set {
                if (_errordefault == value) return;
                IsConfEdit = true;
                _errordefault = value;
                this.OnPropertyChanged("errordefault");
            }
        }

        /// <summary>
        /// Offset
        /// </summary>
        public Int16 offset {
            get { return _offset; }
            set {
                if (_offset == value) return;
                IsConfEdit = true;
                _offset = value;
                this.OnPropertyChanged("offset");
            }
        }


        /// <summary>
        /// get optionlist
        /// </summary>
        public override List<pmBlockParamDesc> GetParamOptionList() {
            // BitPos values line up with the masks above; for example, BitPos 4 is OverLimit_BM =
            // 16.
            return new List<pmBlockParamDesc>() {
                new pmBlockParamDesc { BitPos = 0, BitCount = 1, Label = "e1", Desc = "short-circuited to VCC"},
                new pmBlockParamDesc { BitPos = 1, BitCount = 1, Label = "e2", Desc = "short-circuited to GND"},
                new pmBlockParamDesc { BitPos = 2, BitCount = 1, Label = "e3", Desc = "open (no connections)"},
                new pmBlockParamDesc { BitPos = 3, BitCount = 1, Label = "IsSet", Desc = "im Intervall"},
                new pmBlockParamDesc { BitPos = 4, BitCount = 1, Label = "OverLimit", Desc = "over limit"},
                new pmBlockParamDesc { BitPos = 5, BitCount = 1, Label = "LowerLimit", Desc = "lower limit"},
                new pmBlockParamDesc { BitPos = 6, BitCount = 1, Label = "Error", Desc = "Error"},
                new pmBlockParamDesc { BitPos = 7, BitCount = 1, Label = "NotExist", Desc = "non existent"},
            };
        }

        /// <summary>
        /// e1
        /// </summary>
        public bool e1 {
            // The flag properties read and write single bits of param without touching the other
            // bits and, unlike the limits, do not set IsConfEdit.
            get { return (param & e1_BM) != 0; }
            set {
                if (value) param |= e1_BM;
                else param &= (byte)(~e1_BM);
                this.OnPropertyChanged("e1");
            }
        }

        /// <summary>
        /// e2
        /// </summary>
        public bool e2 {
            get { return (param & e2_BM) != 0; }
            set {
                if (value) param |= e2_BM;
                else param &= (byte)(~e2_BM);
                this.OnPropertyChanged("e2");
            }
        }

        /// <summary>
        /// e3
        /// </summary>
        public bool e3 {
            get { return (param & e3_BM) != 0; }
            set {
                if (value) param |= e3_BM;
                else param &= (byte)(~e3_BM);
                this.OnPropertyChanged("e3");
            }
        }

        /// <summary>
        /// IsSet
        /// </summary>
        public override bool IsSet {
            // Overrides the base IsSet with bit 3 of param; GetlOutValueByIndex reports it as 1 or
            // 0 at index 201.
            get { return (param & IsSet_BM) != 0; }
            set {
                if (value) param |= IsSet_BM;
                else param &= (byte)(~IsSet_BM);
                this.OnPropertyChanged("IsSet");
            }
        }

        /// <summary>
        /// OverLimit
        /// </summary>
        public bool OverLimit {
            get { return (param & OverLimit_BM) != 0; }
            set {
                if (value) param |= OverLimit_BM;
                else param &= (byte)(~OverLimit_BM);
                this.OnPropertyChanged("OverLimit");
            }
        }

        /// <summary>
        /// LowerLimit
        /// </summary>
        public bool LowerLimit {
            get { return (param & LowerLimit_BM) != 0; }
            set {
                if (value) param |= LowerLimit_BM;
                else param &= (byte)(~LowerLimit_BM);
                this.OnPropertyChanged("LowerLimit");
            }
        }

        /// <summary>
        /// Error
        /// </summary>
        public bool Error {
            get { return (param & Error_BM) != 0; }
            set {
                if (value) param |= Error_BM;
                else param &= (byte)(~Error_BM);
                this.OnPropertyChanged("Error");
            }
        }

        /// <summary>
        /// NotExist
        /// </summary>
        public bool NotExist {
            get { return (param & NotExist_BM) != 0; }
            set {
                if (value) param |= NotExist_BM;
                else param &= (byte)(~NotExist_BM);
                this.OnPropertyChanged("NotExist");
            }
        }

        /// <summary>
        /// Initialisiert die Blockparameter aus einem Bytearray.
        /// </summary>
        public override void InitParameter(byte id, byte[] ba) {
            // Ten bytes are required: function code, parameter byte, then four Int16 values at
            // offsets 2, 4, 6 and 8.
            if (ba == null || ba.Length < 10 || id < 0 || id > 255) throw new Exception("Parameter error!");
            this.Id = id;
            // byte[0] ist function
            BlockFunction = (BLOCK_FUNCTION)ba[0];
            param = ba[1];
            //propertychanged auslösen für betroffene Elemente
            OnPropertyChanged("e1");
            OnPropertyChanged("e2");
            OnPropertyChanged("e3");
            OnPropertyChanged("IsSet");
            OnPropertyChanged("OverLimit");
            OnPropertyChanged("LowerLimit");
            OnPropertyChanged("Error");
            OnPropertyChanged("NotExist");
            // The setters raise notifications but also set IsConfEdit whenever a value differs;
            // ReadParameter clears that flag afterwards.
            min = BitConverter.ToInt16(ba, 2);
            max = BitConverter.ToInt16(ba, 4);
            errordefault = BitConverter.ToInt16(ba, 6);
            offset = BitConverter.ToInt16(ba, 8);
            InitExtValues();
        }

        /// <summary>
        /// Initialisiert Extended Parameter
        /// </summary>
        public override void InitExtParameter(byte[] ba) {
            // Nothing beyond the ten bytes is decoded; only the edit flag is cleared.
            IsConfEdit = false;
        }

        /// <summary>
        /// Default
        /// </summary>
        public override void SetDefault() {
            // Restores the field initial values; each setter that changes a value sets IsConfEdit,
            // so the defaults count as edits until they are written.
            min = -1200;
            max = 8000;
            errordefault = 8000;
            offset = 0;
        }

        /// <summary>
        /// Testet ob der Eingang mit einem anderen Block verkoppelt ist.
        /// </summary>
        public override bool IfChannelLinkTo(byte id) {
            return false;
        }

        /// <summary>
        /// setzt  einen pinkcout wert
        /// </summary>
        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl) {
            // A link handled by the extension hook ends here; otherwise the full configuration is
            // written to the controller.
            if(SetInToBlock_Ext(indexin,blocknummer,wertauswahl)) return;
            WriteParameter();
        }

        /// <summary>
        /// Signal IO Liste
        /// </summary>
        public override List<pmBlockIODesc> IODescList {
            get {
                // The built-in list is used only when the extension hook returns null.
                List<pmBlockIODesc> eList = Get_Ext_IODescList();
                if (eList != null) return eList;
                eList = new List<pmBlockIODesc>();
                // ChSel 201, 0 and 1 are the indices that GetlOutValueByIndex answers, so changing
                // one of them means changing the other too.
                eList.Add(new pmBlockIODesc { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = "IsSet", Desc = "dig. Ausgang gesetzt" });
                eList.Add(new pmBlockIODesc { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = "Temperatur", Desc = "", IsCodeVal = false });
                eList.Add(new pmBlockIODesc { IsDigital = false, IsIn = false, Ch = 255, ChSel = 1, Label = "KontaktTemperatur", Desc = "", IsCodeVal = false });
                return eList;
            }
            set { }
        }

        /// <summary>
        /// Lese die Blockdaten vom Controller
        /// </summary>
        public override void ReadParameter() {
            uint confadr = pmBlockFactory.GetConfigAddresFromId(Id);
            // Ten bytes match the layout InitParameter needs; a null or shorter reply makes it
            // throw.
            byte[] ba = pmSys.command.SystemBinReadConfig("1", confadr.ToString(), "10");
            InitParameter(Id, ba);
            // Cleared after InitParameter, because its limit setters may have set the edit flag.
            IsConfEdit = false;
        }

        /// <summary>
        /// Schreibe die Blockdaten auf den Controller
        /// </summary>
        public override void WriteParameter() {
            // Example with the defaults on a little-endian host: min -1200 is 0xFB50 and goes to
            // bytes 2..3 as 0x50, 0xFB; max 8000 is 0x1F40 and goes to bytes 4..5 as 0x40, 0x1F.
            byte[] ba = new byte[10];
            // byte[0] ist function
            ba[0] = (byte)BlockFunction;
            ba[1] = param;
            Buffer.BlockCopy(BitConverter.GetBytes(min), 0, ba, 2, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(max), 0, ba, 4, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(errordefault), 0, ba, 6, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(offset), 0, ba, 8, 2);


            uint confadr = pmBlockFactory.GetConfigAddresFromId(Id);
            pmSys.command.SystemWriteConfig("1", confadr.ToString(), "10",ba );
            IsConfEdit = false;
            WriteExtParameter();
            // Only the device write calls UpdateConfig; the image overload below does not.
            UpdateConfig();
        }


        /// <summary>
        /// schreibt die Parameter in ein Array
        /// </summary>
        /// <param name="destarray">Zielarray</param>
        public override void WriteParameter(byte[] destarray) {
            // Builds the same ten bytes as the device write.
            byte[] ba = new byte[10];
            // byte[0] ist function
            ba[0] = (byte)BlockFunction;
            ba[1] = param;
            Buffer.BlockCopy(BitConverter.GetBytes(min), 0, ba, 2, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(max), 0, ba, 4, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(errordefault), 0, ba, 6, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(offset), 0, ba, 8, 2);

            uint blockstart = pmBlockFactory.GetConfigAddresFromId(Id);
            // destarray needs room for blockstart + 10 bytes, otherwise Buffer.BlockCopy throws.
            Buffer.BlockCopy(ba, 0, destarray, (int)blockstart, 10);
            IsConfEdit = false;
            WriteExtParameter();
        }

        /// <summary>
        /// liefert den Wert mit dem angegebenen Index
        /// </summary>
        public override double GetlOutValueByIndex(int index) {
            switch (index) {
                case 0: return Temperatur;
                case 1: return KontaktTemperatur;
                // IsSet becomes 1 or 0 to fit the double return type; unknown indices give 0.
                case 201: return IsSet?1:0;
            }
            return 0;
        }


        /// <summary>
        /// Temperatur
        /// </summary>
        public float Temperatur {
            get { return _Temperatur; }
            set {
                if (_Temperatur == value) return;
                _Temperatur = value;
                this.OnPropertyChanged("Temperatur");
            }
        }

        /// <summary>
        /// KontaktTemperatur
        /// </summary>
        public float KontaktTemperatur {
            get { return _KontaktTemperatur; }
            set {
                if (_KontaktTemperatur == value) return;
                _KontaktTemperatur = value;
                this.OnPropertyChanged("KontaktTemperatur");
            }
        }

        /// <summary>
        /// Lese die aktuellen Parameter
        /// </summary>
        public override void UpdateValues() {
            // Parameter
            // msg_id     'force_update'
            // 0..1       Systemadresse
            // 2          blocknummmer
            // 3          wertauswahl, Bit7:1  ReadOnly, 0: direct access
            // 4 struct   id dig read
            // 5 struct   value selection 1 Temperatur
            // 6 struct   id float read
            // 7 struct   value selection 200 IsSet

            byte[] param = new byte[8];
            // Bytes 0..1 get the 16-bit value 3, low byte first; the header above names this slot
            // the system address.
            UInt16 tempval = 3;

            param[0] = (byte)tempval;
            param[1] = (byte)(tempval >> 8);
            //DSET Prop_read
            param[2] = Id;
            // Three (block number, value selection) pairs are sent: (Id, 0), (Id, 1) and (Id,
            // 200); the reply is read as a float at 0, a float at 4 and a flag byte at 8, nine
            // bytes in total.
            param[3] = 0x00;
            // zweiter Wert Temperatur
            param[4] = Id;
            param[5] = 1;
            param[6] = Id;
            param[7] = 200;

            byte[] argres = pmSys.command.SystemReadValues(param, 9);

            // No reply, or fewer than nine bytes, throws before any stored value changes.
            if (argres == null || argres.Length < 9) throw new Exception("Fehlerhaftes Ergebnis bei UpdateValues");
            Temperatur = BitConverter.ToSingle(argres, 0);
            KontaktTemperatur = BitConverter.ToSingle(argres, 4);

            // The edit flag is saved and restored so that copying live flags into param does not
            // change whether the block counts as edited.
            bool tIsConfEdit = IsConfEdit;
            // Example: flag byte 0x48 = 64 + 8 sets IsSet and Error and clears the other six
            // flags.
            byte tb = argres[8];
            IsSet = ((tb & IsSet_BM) != 0);
            e1 = ((tb & e1_BM) != 0);
            e2 = ((tb & e2_BM) != 0);
            e3 = ((tb & e3_BM) != 0);
            IsSet = ((tb & IsSet_BM) != 0);
            OverLimit = ((tb & OverLimit_BM) != 0);
            LowerLimit = ((tb & LowerLimit_BM) != 0);
            Error = ((tb & Error_BM) != 0);
            NotExist = ((tb & NotExist_BM) != 0);
            IsConfEdit = tIsConfEdit;

            // Called last so that any extension logic sees the freshly stored values.
            UpdateValuesExt();
        }

    } // class

} // namespace
