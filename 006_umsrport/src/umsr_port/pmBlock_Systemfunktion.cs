/*
 * Models a controller block that reports one system quantity, chosen by a subfunction number kept
 * in the low four bits of the parameter byte. Its configuration is two bytes, the function code
 * and then the parameter byte. Those bytes are read from and written to the block's configuration
 * address through pmSys.command, or copied into a caller's configuration image. The subfunction
 * drives the symbol image, the short and long texts and the subfunction dictionary, and the
 * Function setter raises change notifications for all of them. UpdateValues fetches the live value
 * as a four-byte float into Wert, and UpdateValuesExt then refreshes WertText.
 */
using System;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
namespace umsr_port {
    /// <summary>
    /// Block Systemfunktion
    /// </summary>
    public class pmBlock_Systemfunktion : pmBlock {
        /// <summary>
        /// Function 201 subfunctions
        /// </summary>
        public enum SubFuction {
            /// <summary>
            /// none
            /// </summary>
            keine = 0,
            /// <summary>
            /// Zustand
            /// </summary>
            Zustand = 1,
            /// <summary>
            /// Laststrom
            /// </summary>
            Laststrom = 2,
            /// <summary>
            /// Boardtemperatur
            /// </summary>
            Boardtemperatur = 3,
            /// <summary>
            /// Prozessorauslastung
            /// </summary>
            Prozessorauslastung = 4,
            /// <summary>
            /// Zykluszeit
            /// </summary>
            Zykluszeit = 5,
            /// <summary>
            /// Systemfehlercode
            /// </summary>
            Systemfehlercode = 6,
            /// <summary>
            /// Benutzerfehlercode
            /// </summary>
            Benutzerfehlercode = 7,
            /// <summary>
            /// Lastzustand
            /// </summary>
            Lastzustand = 8
        }


        /// <summary>
        /// Last live value stored by UpdateValues; it stays 0 until the first successful read.
        /// </summary>
        private float _Wert = 0;

        /// <summary>
        /// Mask for the low nibble of param, which holds the subfunction number 0..15; Function
        /// leaves the upper four bits of param as they are.
        /// </summary>
        private byte Function_BM = 15;       // 00001111


        /// <summary>
        /// Konstruktor
        /// </summary>
        public pmBlock_Systemfunktion() {
            this.BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_SYSTEMFUNKTION;
            this.HasNumericValues = true;
            this.SetDefaultMetaInfo();
        }

        /// <summary>
        /// Konstruktor mit id
        /// </summary>
        public pmBlock_Systemfunktion(byte id) {
            this.Id = id;
            this.BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_SYSTEMFUNKTION;
            this.HasNumericValues = true;
            this.SetDefaultMetaInfo();
        }

        /// <summary>
        /// Konstruktor mit id und Initbytes
        /// </summary>
        public pmBlock_Systemfunktion(byte id, byte[] ba) {
            // BlockFunction is not set here; InitParameter takes it from ba[0], so ba must start
            // with the function code.
            this.HasNumericValues = true;
            this.SetDefaultMetaInfo();
            this.InitParameter(id, ba);
        }

        /// <summary>
        /// Konstruktor mit pmsystem, id und Initbytes
        /// </summary>
        public pmBlock_Systemfunktion(pm.pmSystem sys, byte id, byte[] ba) {
            // pmSys must be set before ReadParameter, WriteParameter or UpdateValues, since all of
            // them call pmSys.command.
            this.pmSys = sys;
            this.HasNumericValues = true;
            this.SetDefaultMetaInfo();
            this.InitParameter(id, ba);
        }

        /// <summary>
        /// Bild vom Block
        /// </summary>
        public override BitmapImage Symbol {
            get {
                // Function 0 means no subfunction is chosen and shows a generic chip image; values
                // 9..15 fit the mask but match no case and return null.
                if (Function == 0) return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/chip2.png"));
                switch ((SubFuction)Function) {
                    case SubFuction.Zustand:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/sys_zustand.png"));
                    case SubFuction.Laststrom:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/sys_laststrom.png"));
                    case SubFuction.Boardtemperatur:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/sys_boardtemperatur.png"));
                    case SubFuction.Prozessorauslastung:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/sys_prozessorauslastung.png"));
                    case SubFuction.Zykluszeit:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/sys_zykluszeit.png"));
                    case SubFuction.Systemfehlercode:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/sys_systemfehlercode.png"));
                    case SubFuction.Benutzerfehlercode:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/sys_benutzerfehlercode.png"));
                    case SubFuction.Lastzustand:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/sys_lastzustand.png"));
                }
                return null;
            }
        }

        /// <summary>
        /// get optionlist
        /// </summary>
        public override List<pm.pmBlockParamDesc> GetParamOptionList() {
            // Returns an empty list, so no per-bit options are described for this block.
            return new List<pm.pmBlockParamDesc>();
        }

        /// <summary>
        /// Subfunction
        /// </summary>
        public override byte Function {
            // Example: param 0x23 gives 0x23 & 0x0F = 3, which is Boardtemperatur, the symbol
            // sys_boardtemperatur and the short text "-BT".
            get { return (byte)((param & Function_BM)); }
            set {
                byte tb = value;
                // The low nibble is cleared first so the old subfunction bits don't mix with the
                // new ones; with param 0xA5 and value 3 the result is 0xA0 | 0x03 = 0xA3, and the
                // upper bits are kept.
                param &= (byte)(~Function_BM);
                param |= (tb);
                // Symbol and all texts derive from Function, so each dependent property is
                // notified here.
                this.OnPropertyChanged("Function");
                this.OnPropertyChanged("FunctText");
                this.OnPropertyChanged("Symbol");
                this.OnPropertyChanged("ShortFunctText");
                this.OnPropertyChanged("NameIdText");
            }
        }

        /// <summary>
        /// Initialisiert die Blockparameter aus einem Bytearray.
        /// </summary>
        public override void InitParameter(byte id, byte[] ba) {
            // At least two bytes are needed, ba[0] the function code and ba[1] the parameter byte;
            // any further bytes are ignored.
            if (ba == null || ba.Length < 2 || id < 0 || id > 255) throw new Exception("Parameter error!");
            this.Id = id;
            // byte[0] ist function
            BlockFunction = (BLOCK_FUNCTION)ba[0];
            // The whole byte is taken, so Function afterwards reflects its low nibble.
            param = ba[1];
            //propertychanged auslösen für betroffene Elemente
            OnPropertyChanged("Function");
            InitExtValues();
        }

        /// <summary>
        /// Initialisiert Extended Parameter
        /// </summary>
        public override void InitExtParameter(byte[] ba) {
            // No extended bytes are decoded; only the edit flag is cleared.
            IsConfEdit = false;
        }

        /// <summary>
        /// Default
        /// </summary>
        public override void SetDefault() {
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
            // When the extension hook handles the link it returns true and nothing is written;
            // otherwise the full configuration is sent to the controller.
            if(SetInToBlock_Ext(indexin, blocknummer, wertauswahl)) return;
            WriteParameter();
        }

        /// <summary>
        /// Signal IO Liste
        /// </summary>
        public override List<pm.pmBlockIODesc> IODescList {
            get {
                // The list from Get_Ext_IODescList is preferred; the fixed one-entry list is used
                // only if that call returns null.
                List<pm.pmBlockIODesc> eList = Get_Ext_IODescList();
                if (eList != null) return eList;
                eList = new List<pm.pmBlockIODesc>();
                // ChSel 0 matches index 0 in GetlOutValueByIndex, the only index that returns the
                // value.
                eList.Add(new pm.pmBlockIODesc { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = "Wert", Desc = "Hauptwert, Wertauswahl 0", IsCodeVal = false });
                return eList;
            }
            set { }
        }

        /// <summary>
        /// Lese die Blockdaten vom Controller
        /// </summary>
        public override void ReadParameter() {
            // Reads two bytes, the same size WriteParameter sends, from this block's configuration
            // address; a null or shorter reply makes InitParameter throw.
            uint confadr = pmBlockFactory.GetConfigAddresFromId(Id);
            byte[] ba = pmSys.command.SystemBinReadConfig("1", confadr.ToString(), "2");
            InitParameter(Id, ba);
            // Cleared after InitParameter so freshly loaded values count as unedited.
            IsConfEdit = false;
        }

        /// <summary>
        /// Schreibe die Blockdaten auf den Controller
        /// </summary>
        public override void WriteParameter() {
            // Same two-byte layout that InitParameter decodes: function code, then parameter byte.
            byte[] ba = new byte[2];
            // byte[0] ist function
            ba[0] = (byte)BlockFunction;
            ba[1] = param;

            uint confadr = pmBlockFactory.GetConfigAddresFromId(Id);
            pmSys.command.SystemWriteConfig("1", confadr.ToString(), "2", ba);
            IsConfEdit = false;
            WriteExtParameter();
            // The device write ends with UpdateConfig, which the image-writing overload below does
            // not call.
            UpdateConfig();
        }


        /// <summary>
        /// schreibt die Parameter in ein Array
        /// </summary>
        /// <param name="destarray">Zielarray</param>
        public override void WriteParameter(byte[] destarray) {
            byte[] ba = new byte[] { (byte)BlockFunction, param };
            uint blockstart = pmBlockFactory.GetConfigAddresFromId(Id);
            // destarray must reach at least blockstart + 2 bytes, or Buffer.BlockCopy throws; the
            // two bytes land at the block's configuration address.
            Buffer.BlockCopy(ba, 0, destarray, (int)blockstart, 2);
            IsConfEdit = false;
            WriteExtParameter();
        }

        /// <summary>
        /// Zuordnung subfunction
        /// </summary>
        public override Dictionary<byte, string> GetSubFunction() {
            // Keys match the SubFuction values 1..8; 0 (keine) is not offered.
            return new Dictionary<byte, string>() {
                { 1, "Zustand"},
                { 2, "Laststrom"},
                { 3, "Boardtemperatur"},
                { 4, "Prozessorauslastung"},
                { 5, "Zykluszeit"},
                { 6, "Systemfehlercode"},
                { 7, "Benutzerfehlercode"},
                { 8, "Lastzustand"}
            };
        }

        // Function 201,  Subfunction: Zustand=1, Laststrom=2, Boardtemperatur=3 ...
        /// <summary>
        /// Kurztext Funktion
        /// </summary>
        public override string ShortFunctText {
            get {
                // A zero or unknown subfunction gives an empty suffix.
                switch ((SubFuction)Function) {
                    case SubFuction.Zustand: return "-Z";
                    case SubFuction.Laststrom: return "-LC";
                    case SubFuction.Boardtemperatur: return "-BT";
                    case SubFuction.Prozessorauslastung: return "-PC";
                    case SubFuction.Zykluszeit: return "-ZT";
                    case SubFuction.Systemfehlercode: return "-SE";
                    case SubFuction.Benutzerfehlercode: return "-UE";
                    case SubFuction.Lastzustand: return "-LZ";
                }
                return "";
            }
        }

        /// <summary>
        /// Text Funktion
        /// </summary>
        public override string FunctText {
            get {
                switch ((SubFuction)Function) {
                    // Texts come from application resources; TryFindResource yields null when a
                    // key is missing, so the result may be null.
                    case SubFuction.Zustand: return (string)System.Windows.Application.Current.TryFindResource("SubFuncDesc_KEY_201_Zustand");
                    case SubFuction.Laststrom: return (string)System.Windows.Application.Current.TryFindResource("SubFuncDesc_KEY_201_Laststrom");
                    case SubFuction.Boardtemperatur: return (string)System.Windows.Application.Current.TryFindResource("SubFuncDesc_KEY_201_Boardtemperatur");
                    case SubFuction.Prozessorauslastung: return (string)System.Windows.Application.Current.TryFindResource("SubFuncDesc_KEY_201_Prozessorauslastung");
                    case SubFuction.Zykluszeit: return (string)System.Windows.Application.Current.TryFindResource("SubFuncDesc_KEY_201_Zykluszeit");
                    case SubFuction.Systemfehlercode: return (string)System.Windows.Application.Current.TryFindResource("SubFuncDesc_KEY_201_Systemfehlercode");
                    case SubFuction.Benutzerfehlercode: return (string)System.Windows.Application.Current.TryFindResource("SubFuncDesc_KEY_201_Benutzerfehlercode");
                    case SubFuction.Lastzustand: return (string)System.Windows.Application.Current.TryFindResource("SubFuncDesc_KEY_201_Lastzustand");
                }
                return "";
            }
        }


        /// <summary>
        /// liefert den Wert mit dem angegebenen Index
        /// </summary>
        public override double GetlOutValueByIndex(int index) {
            // Only index 0 carries the value; every other index gives 0.
            if (index == 0) return Wert;
            return 0;
        }

        /// <summary>
        /// Wert
        /// </summary>
        public float Wert {
            get { return _Wert; }
            set {
                // An unchanged value raises no PropertyChanged.
                if (_Wert == value) return;
                _Wert = value;
                this.OnPropertyChanged("Wert");
            }
        }

        /// <summary>
        /// Lese die aktuellen Parameter
        /// </summary>
        public override void UpdateValues() {
            // Request layout: bytes 0..1 hold the device address as a 16-bit value, low byte first
            // (here 1), byte 2 the block number, and byte 3 stays 0.
            byte[] msgparam = new byte[4] { 0, 0, 0, 0 };
            // Geräteaddresse
            UInt16 i1 = 1;
            msgparam[0] = (byte)i1;
            msgparam[1] = (byte)(i1 >> 8);
            // Blocknummer
            msgparam[2] = Id;

            // Four result bytes are expected, holding this block's float value.
            byte[] argres = pmSys.command.SystemReadValues(msgparam, 4);

            if (argres == null || argres.Length < 4) throw new Exception("Fehlerhaftes Ergebnis bei UpdateValues");
            // Decoded with BitConverter in host byte order, so the reply must start with the
            // float.
            Wert = BitConverter.ToSingle(argres, 0);
            // Refreshes WertText, which is computed from Wert and is not notified by the Wert
            // setter.
            UpdateValuesExt();
        }

        /// <summary>
        /// Lese zusätzlichen Blockparameter
        /// </summary>
        public override void UpdateValuesExt() {
            this.OnPropertyChanged("WertText");
        }

        /// <summary>
        /// Wert als Text
        /// </summary>
        public string WertText {
            get {
                // An empty or null Format is replaced by "F5" and kept; for example, Wert 23.5
                // then reads "23.50000".
                if (Format == null || Format.Length < 1) Format = "F5";
                return Wert.ToString(Format);
            }
        }

        /// <summary>
        /// Get Ext Liste IODescList
        /// </summary>
        public override List<pm.pmBlockIODesc> Get_Ext_IODescList() {
            List<pm.pmBlockIODesc> eList = new List<pm.pmBlockIODesc>();
            // Label and description come from application resources and are null if a key is
            // missing; ChSel 0 matches the single output index 0.
            eList.Add(new pm.pmBlockIODesc { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)System.Windows.Application.Current.TryFindResource("Text_pmBlock_Systemfunktion_Ext_170416_141252"), Desc = (string)System.Windows.Application.Current.TryFindResource("Text_pmBlock_Systemfunktion_Ext_170416_141300"), IsCodeVal = false });
            return eList;
        }

    } // class

} // namespace
