/*
 * Models one configurable system block of a device: a packed param byte, an input channel, a
 * 32-bit code, a port, two text fields, and live values read back from the device. The
 * configuration travels as a 9-byte image. InitParameter decodes it, whether it comes from
 * ReadParameter or a constructor, and WriteParameter encodes it again and either sends it through
 * pmSys.command or copies it into a caller's array. The two strings live in a separate 100-byte
 * slot per block, read by InitExtValues and written by WriteExtParameter, which WriteParameter
 * calls after the main image. The upper nibble of param selects a sub-function, and the symbol,
 * both texts and the IO description list switch on it, while UpdateValues polls the runtime values
 * that GetlOutValueByIndex hands out by index.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using umsr_port.pm;

namespace umsr_port
{
    public class pmBlock_plusMETER_System : pmBlock
    {
        /// <summary>
        /// Sub-function codes kept in bits 4–7 of param and read back through Function; codes 1 and
        /// 13–15 have no member and hit the default branch of each switch in this class.
        /// </summary>
        public enum SubFuction : int
        {
            Sende_TCP_Befehl = 2,
            Fehler_Code_Mustervergleich = 3,
            Ist_SD_Log = 4,
            SD_Log = 5,
            Ist_Lastkreis_An = 6,
            Schalte_Lastkreis = 7,
            Warnungen___Fehler_quittieren = 8,
            Benutzer_Fehler_vorhanden = 9,
            Benutzer_Warnung_vorhanden = 10,
            System_Fehler_vorhanden = 11,
            Ist_Netzwerk_Log = 12,

            keine = 0
        }

        /// <summary>
        /// Configuration value stored in bytes 3–6 of the config image; the Ip_part properties view
        /// it as four octets, highest byte first.
        /// </summary>
        private uint _code = default(uint);
        /// <summary>
        /// Live values filled by UpdateValues; unlike the configuration fields, their setters leave
        /// IsConfEdit untouched.
        /// </summary>
        private float _Wert = default(float);
        private uint _Time = default(uint);

        /// <summary>
        /// Builds a block from a config image; pmSys is assigned before InitParameter because
        /// InitParameter ends in InitExtValues, which reads through pmSys.
        /// </summary>
        public pmBlock_plusMETER_System(umsr_port.pm.pmSystem sys, byte id, byte[] ba)
        {
            pmSys = sys;
            HasDigitalValues = true;
            HasNumericValues = true;

            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        

        /// <summary>
        /// Same decoding as the constructor above, for a config image supplied without a system
        /// reference.
        /// </summary>
        public pmBlock_plusMETER_System(byte id, byte[] ba)
        {
            HasDigitalValues = true;
            HasNumericValues = true;

            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        /// <summary>
        /// No config bytes are given here, so BlockFunction is set directly instead of coming from
        /// byte 0 of an image.
        /// </summary>
        public pmBlock_plusMETER_System()
        {
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_PLUSMETER_SYSTEM;

            HasDigitalValues = true;
            HasNumericValues = true;

            SetDefaultMetaInfo();
        }



        /// <summary>
        /// As the parameterless constructor, but with a preset Id, which later selects both the
        /// config address and the 100-byte text slot.
        /// </summary>
        public pmBlock_plusMETER_System(byte id)
        {
            Id = id;
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_PLUSMETER_SYSTEM;

            HasDigitalValues = true;
            HasNumericValues = true;

            SetDefaultMetaInfo();
        }




        #region symbol-related content

        public override BitmapImage Symbol
        {
            get
            {

                // Function 0 gets a general image; codes without a case below, such as 1, return
                // null.
                if (this.Function == 0)
                {
                    return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/umsr2.png"));
                }

                switch ((SubFuction)this.Function)
                {
                    case SubFuction.Sende_TCP_Befehl:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/pmsyssendtcp.png"));
                    case SubFuction.Fehler_Code_Mustervergleich:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/pmsyserrorcode.png"));
                    case SubFuction.Ist_SD_Log:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/pmsyseventlog.png"));
                    case SubFuction.SD_Log:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/pmsyslogvalue.png"));
                    case SubFuction.Ist_Lastkreis_An:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/pmsysislast.png"));
                    case SubFuction.Schalte_Lastkreis:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/pmsyssetlast.png"));
                    case SubFuction.Warnungen___Fehler_quittieren:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/pmsysquitwarn.png"));
                    case SubFuction.Benutzer_Fehler_vorhanden:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/pmsysisusererror.png"));
                    case SubFuction.Benutzer_Warnung_vorhanden:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/pmsysisuserwarn.png"));
                    case SubFuction.System_Fehler_vorhanden:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/pmsysissystemerror.png"));
                    case SubFuction.Ist_Netzwerk_Log:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/pmsysisnetlog.png"));

                    default:
                        return null;

                }

            }
        }

        #endregion

        #region further propertyies

        private byte _ch = 255;
        /// <summary>
        /// Input channel stored in byte 2 of the config image; 255 is the start value and the one
        /// SetDefault restores.
        /// </summary>
        public byte ch
        {
            get { return _ch; }
            set
            {
                // Like the other config setters, it only flags IsConfEdit and notifies on a real
                // change, so writing the same value again stays silent.
                if (_ch == value) return;
                IsConfEdit = true;
                _ch = value;
                OnPropertyChanged("ch");
            }
        }

        /// <summary>
        /// Same change-guarded pattern; the Ip_part setters write through here, so editing an octet
        /// also flags IsConfEdit.
        /// </summary>
        public uint code
        {
            get { return _code; }
            set
            {
                if (_code == value) return;

                IsConfEdit = true;
                _code = value;

                OnPropertyChanged("code");
            }
        }


        /// <summary>
        /// Port kept in bytes 7–8 of the config image as a 16-bit value; 83 is both the start and
        /// the SetDefault value.
        /// </summary>
        private ushort _port = 83;
        public ushort port
        {
            get { return _port; }
            set
            {
                if (_port == value) return;

                IsConfEdit = true;
                _port = value;

                OnPropertyChanged("port");
            }
        }
        #endregion

        #region further properties from param

        /// <summary>
        /// Describes the four single-bit flags in the low nibble of param; the Function nibble in
        /// bits 4–7 is not listed and is edited through Function instead.
        /// </summary>
        public override List<pmBlockParamDesc> GetParamOptionList()
        {
            return new List<pmBlockParamDesc>
            {
                new pmBlockParamDesc { BitPos = 0, BitCount = 1, Label="param1", Desc="" }

                    ,
                new pmBlockParamDesc { BitPos = 1, BitCount = 1, Label="param2", Desc="" }

                    ,
                new pmBlockParamDesc { BitPos = 2, BitCount = 1, Label="param3", Desc="" }

                    ,
                    new pmBlockParamDesc { BitPos = 3, BitCount =  1, Label="IsSet", Desc="" }
            };

        }

        /// <summary>
        /// Masks 1, 2, 4 and 8 select bits 0–3 of param. Each bool property below sets its bit with
        /// OR and clears it with AND of the inverted mask, leaving the other seven bits as they
        /// were.
        /// </summary>
        byte param1_BM = 1;


        public bool param1
        {
            get { return ((param & param1_BM) != 0); }
            set
            {
                if (value)
                {
                    param |= param1_BM;
                }
                else
                {
                    // The cast is needed because ~ on a byte yields an int; for mask 1 the byte
                    // result 0xFE keeps every other bit.
                    param &= (byte)(~param1_BM);
                }

                OnPropertyChanged("param1");

            }
        }
        byte param2_BM = 2;


        public bool param2
        {
            get { return ((param & param2_BM) != 0); }
            set
            {
                if (value)
                {
                    param |= param2_BM;
                }
                else
                {
                    param &= (byte)(~param2_BM);
                }

                OnPropertyChanged("param2");

            }
        }
        byte param3_BM = 4;


        public bool param3
        {
            get { return ((param & param3_BM) != 0); }
            set
            {
                if (value)
                {
                    param |= param3_BM;
                }
                else
                {
                    param &= (byte)(~param3_BM);
                }

                OnPropertyChanged("param3");

            }
        }

        byte IsSet_BM = 8;
        /// <summary>
        /// Bit 3 of param also carries the runtime output state: UpdateValues writes it from the
        /// status byte, and GetlOutValueByIndex reports it as index 201.
        /// </summary>
        public override bool IsSet
        {
            get { return ((param & IsSet_BM) != 0); }
            set
            {
                if (value)
                {
                    param |= IsSet_BM;
                }
                else
                {
                    param &= (byte)(~IsSet_BM);
                }

                OnPropertyChanged("IsSet");


            }
        }


        byte Function_BM = 0xF0;
        public override byte Function
        {
            // Example: param 0x5B gives (0x5B & 0xF0) >> 4 = 5, which is SD_Log, with bits 0, 1
            // and 3 set underneath.
            get { return (byte)((param & Function_BM) >> 4); }
            set
            {
                // The shifted value is cut to a byte, so only the low four bits of value survive:
                // 5 becomes 0x50, while 18 becomes 0x20 and reads back as 2.
                byte val = (byte)(value << 4);
                param &= (byte)(~Function_BM);
                param |= val;
                // The texts, the symbol and the name all derive from this nibble, so they are
                // announced together.
                OnPropertyChanged("Function");
                OnPropertyChanged(nameof(FunctText));
                OnPropertyChanged(nameof(Symbol));
                OnPropertyChanged(nameof(ShortFunctText));
                OnPropertyChanged(nameof(NameIdText));
            }
        }

        #endregion

        #region abstract method overrides
        /// <summary>
        /// Decodes the 9-byte config image: byte 0 is the block function, byte 1 param, byte 2 ch,
        /// bytes 3–6 code and bytes 7–8 port, both read by BitConverter in machine byte order. A
        /// null array or one shorter than 9 bytes throws before any field changes.
        /// </summary>
        public override void InitParameter(byte id, byte[] ba)
        {
            if (ba == null || ba.Length < 9
                || id < 0 || id > 255)
                throw new Exception("Parameter error!");

            Id = id;
            BlockFunction = (BLOCK_FUNCTION)ba[0];
            param = ba[1];


            // param is assigned directly rather than through the bit properties, so the properties
            // derived from its bits are announced by hand.
            this.OnPropertyChanged("param1");
            this.OnPropertyChanged("param2");
            this.OnPropertyChanged("param3");
            this.OnPropertyChanged("IsSet");
            this.OnPropertyChanged("Function");

            // These go through the property setters, which can set IsConfEdit; ReadParameter
            // clears it afterwards.
            ch = ba[2];
            code = BitConverter.ToUInt32(ba, 3);
            port = BitConverter.ToUInt16(ba, 7);


            // Also loads the two text fields from their own area, so every decode refreshes both
            // parts of the configuration.
            InitExtValues();

        }
        /// <summary>
        /// Its argument is not used; the text area is loaded by InitExtValues, and this only marks
        /// the block as unedited.
        /// </summary>
        public override void InitExtParameter(byte[] ba)
        {
            IsConfEdit = false;
        }

        /// <summary>
        /// Resets only ch, code and port; param, Function and the text fields keep their values.
        /// Each write goes through its setter, so any change flags IsConfEdit.
        /// </summary>
        public override void SetDefault()
        {
            ch = 255;
            code = 0;
            port = 83;
        }

        /// <summary>
        /// The block counts as linked to id when its single input channel ch points at it.
        /// </summary>
        public override bool IfChannelLinkTo(byte id)
        {
            if (ch == id) return true;

            return false;
        }



        /// <summary>
        /// The extended handler gets the first chance; only when it declines does input 0 rebind
        /// ch. WriteParameter runs in that fallback case for any index, so an index other than 0
        /// still sends the current image to the device.
        /// </summary>
        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            // zuerst die erweiterte suche versuchen
            if (this.SetInToBlock_Ext(indexin, blocknummer, wertauswahl)) return;

            //übliche folge
            if (indexin == 0)
            {

                ch = blocknummer;
            }

            WriteParameter();

        }

        public override List<pmBlockIODesc> IODescList
        {

            get
            {
                // zuerst die erweiterte suche versuchen
                var erglist = this.Get_Ext_IODescList();
                // The sub-function-specific list is preferred; the generic list below is built
                // only when that call returns null.
                if (erglist != null) return erglist;

                // nun die übliche Funktion
                erglist = new List<pmBlockIODesc>();


                // Generic list: input 0 on ch, plus outputs for the IsSet bit, the analog Wert and
                // the code-value Time, matching the live values this class holds.
                erglist.Add(new pmBlockIODesc { IsDigital = true, IsIn = true, Ch = ch, ChSel = (byte)pmBlockFactory.BLOCK_IO_SELECTION.BLOCK_IO_DIGITAL, Label = "ch", Desc = "", InIndex = 0 }
                 );


                erglist.Add(new pmBlockIODesc { IsDigital = true, IsIn = false, Ch = 255, ChSel = (byte)pmBlockFactory.BLOCK_IO_SELECTION.BLOCK_IO_DIGITAL, Label = "IsSet", Desc = "dig. Ausgang gesetzt" }
     );

                erglist.Add(new pmBlockIODesc { IsDigital = false, IsIn = false, Ch = 255, ChSel = (byte)pmBlockFactory.BLOCK_IO_SELECTION.BLOCK_IO_ANALOG_VALUE, Label = "Wert", Desc = "", IsCodeVal = false }
 );
                erglist.Add(new pmBlockIODesc { IsDigital = false, IsIn = false, Ch = 255, ChSel = (byte)pmBlockFactory.BLOCK_IO_SELECTION.BLOCK_IO_CODE_VALUE, Label = "Time", Desc = "", IsCodeVal = true }
 );


                return erglist;

            }
            // The setter is empty because the list is always computed from ch and Function.
            set { }
        }

        public override void ReadParameter()
        {
            // Reads 9 bytes from config area "1" at this block's address, then decodes them with
            // the same layout WriteParameter produces.
            var address = pmBlockFactory.GetConfigAddresFromId(Id);

            byte[] ba = pmSys.command.SystemBinReadConfig("1", address.ToString(), "9");

            InitParameter(Id, ba);
            // Cleared after decoding because the setters used by InitParameter may have set it.
            IsConfEdit = false;

        }
        public override void WriteParameter()
        {


            // Encodes the same 9-byte layout InitParameter reads, so the two must change together.
            byte[] ba = new byte[9];
            ba[0] = (byte)BlockFunction;
            ba[1] = param;

            ba[2] = ch;

            // code fills bytes 3–6 and port bytes 7–8; for example, port 83 becomes 0x53, 0x00 on
            // a little-endian machine.
            Buffer.BlockCopy(BitConverter.GetBytes(code), 0, ba, 3, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(port), 0, ba, 7, 2);


            var address = pmBlockFactory.GetConfigAddresFromId(Id);

            // The main image is sent and IsConfEdit cleared first; WriteExtParameter then sends
            // the text slot, and UpdateConfig runs last.
            pmSys.command.SystemWriteConfig("1", address.ToString(), "9", ba);

            IsConfEdit = false;

            this.WriteExtParameter();
            UpdateConfig();


        }

        /// <summary>
        /// Builds the same image but copies it into destarray at the block's config address instead
        /// of sending it, so destarray must reach at least address + 9. The text slot is still sent
        /// straight to the device by WriteExtParameter, and UpdateConfig is not called.
        /// </summary>
        public override void WriteParameter(byte[] destarray)
        {


            byte[] ba = new byte[9];
            ba[0] = (byte)BlockFunction;
            ba[1] = param;

            ba[2] = ch;

            Buffer.BlockCopy(BitConverter.GetBytes(code), 0, ba, 3, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(port), 0, ba, 7, 2);


            var address = pmBlockFactory.GetConfigAddresFromId(Id);

            Buffer.BlockCopy(ba, 0, destarray, (int)address, 9);

            IsConfEdit = false;

            this.WriteExtParameter();

        }



        //function-related select list
        public override Dictionary<byte, string> GetSubFunction()
        {
            // Offers codes 2 through 12 for selection; 0 and 1 are not listed.
            return new Dictionary<byte, string>
           {  { (byte)SubFuction.Sende_TCP_Befehl, "Sende TCP Befehl" }
              ,{ (byte)SubFuction.Fehler_Code_Mustervergleich, "Fehler-Code-Mustervergleich" }
              ,{ (byte)SubFuction.Ist_SD_Log, "Ist SD Log" }
              ,{ (byte)SubFuction.SD_Log, "SD Log" }
              ,{ (byte)SubFuction.Ist_Lastkreis_An, "Ist Lastkreis An" }
              ,{ (byte)SubFuction.Schalte_Lastkreis, "Schalte Lastkreis" }
              ,{ (byte)SubFuction.Warnungen___Fehler_quittieren, "Warnungen - Fehler quittieren" }
              ,{ (byte)SubFuction.Benutzer_Fehler_vorhanden, "Benutzer-Fehler vorhanden" }
              ,{ (byte)SubFuction.Benutzer_Warnung_vorhanden, "Benutzer-Warnung vorhanden" }
              ,{ (byte)SubFuction.System_Fehler_vorhanden, "System-Fehler vorhanden" }
              ,{ (byte)SubFuction.Ist_Netzwerk_Log, "Ist Netzwerk Log" }

            };
        }

        public override string ShortFunctText
        {
            get
            {
                // Short suffix per sub-function; codes without a case give an empty string.
                switch ((SubFuction)this.Function)
                {
                    case SubFuction.Sende_TCP_Befehl:

                        return "-TCP";
                    case SubFuction.Fehler_Code_Mustervergleich:

                        return "-Err";
                    case SubFuction.Ist_SD_Log:

                        return "-iLog";
                    case SubFuction.SD_Log:

                        return "-Log";
                    case SubFuction.Ist_Lastkreis_An:

                        return "-iLo";
                    case SubFuction.Schalte_Lastkreis:

                        return "-Lo";
                    case SubFuction.Warnungen___Fehler_quittieren:

                        return "-EQ";
                    case SubFuction.Benutzer_Fehler_vorhanden:

                        return "-UErr";
                    case SubFuction.Benutzer_Warnung_vorhanden:

                        return "-UWa";
                    case SubFuction.System_Fehler_vorhanden:

                        return "-SErr";
                    case SubFuction.Ist_Netzwerk_Log:

                        return "-iNLog";
                    default: return "";

                }
            }
        }

        public override string FunctText
        {
            get
            {
                // Long texts come from application resources: a missing key yields null through
                // TryFindResource and the as cast, while codes without a case give an empty
                // string.
                switch ((SubFuction)this.Function)
                {
                    case SubFuction.Sende_TCP_Befehl:

                        return Application.Current.TryFindResource("SubFuncDesc_KEY_115_Sende_TCP_Befehl") as string;
                    case SubFuction.Fehler_Code_Mustervergleich:

                        return Application.Current.TryFindResource("SubFuncDesc_KEY_115_Fehler_Code_Mustervergleich") as string;
                    case SubFuction.Ist_SD_Log:

                        return Application.Current.TryFindResource("SubFuncDesc_KEY_115_Ist_SD_Log") as string;
                    case SubFuction.SD_Log:

                        return Application.Current.TryFindResource("SubFuncDesc_KEY_115_SD_Log") as string;
                    case SubFuction.Ist_Lastkreis_An:

                        return Application.Current.TryFindResource("SubFuncDesc_KEY_115_Ist_Lastkreis_An") as string;
                    case SubFuction.Schalte_Lastkreis:

                        return Application.Current.TryFindResource("SubFuncDesc_KEY_115_Schalte_Lastkreis") as string;
                    case SubFuction.Warnungen___Fehler_quittieren:

                        return Application.Current.TryFindResource("SubFuncDesc_KEY_115_Warnungen___Fehler_quittieren") as string;
                    case SubFuction.Benutzer_Fehler_vorhanden:

                        return Application.Current.TryFindResource("SubFuncDesc_KEY_115_Benutzer_Fehler_vorhanden") as string;
                    case SubFuction.Benutzer_Warnung_vorhanden:

                        return Application.Current.TryFindResource("SubFuncDesc_KEY_115_Benutzer_Warnung_vorhanden") as string;
                    case SubFuction.System_Fehler_vorhanden:

                        return Application.Current.TryFindResource("SubFuncDesc_KEY_115_System_Fehler_vorhanden") as string;
                    case SubFuction.Ist_Netzwerk_Log:

                        return Application.Current.TryFindResource("SubFuncDesc_KEY_115_Ist_Netzwerk_Log") as string;

                    default: return "";

                }
            }
        }

        public override double GetlOutValueByIndex(int index)
        {

            // Maps output indices to live values: 0 is Wert, 100 is Time and 201 is the IsSet bit
            // as 1 or 0; any other index gives 0.
            switch (index)
            {

                case 0:
                    return Wert;

                case 100:
                    return Time;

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

                OnPropertyChanged("Wert");
            }
        }

        public uint Time
        {
            get { return _Time; }
            set
            {
                if (_Time == value) return;

                _Time = value;

                OnPropertyChanged("Time");
            }
        }



        public override void UpdateValues()
        {
            //  // Ist-daten ( ID = 0:200 ) einmal komplett lesen und Bitmuster merken

            byte[] aIDs = new byte[8];

            // Polls three values in one request. The 8-byte request starts with command 3 as a
            // little-endian 16-bit word, followed by three (block Id, value index) pairs for
            // indices 0, 100 and 200.
            ushort cmd = 3;

            aIDs[0] = (byte)cmd;
            aIDs[1] = (byte)(cmd >> 8);

            aIDs[2] = this.Id;
            aIDs[3] = 0;

            aIDs[4] = this.Id;
            aIDs[5] = 100;

            aIDs[6] = this.Id;
            aIDs[7] = 200;

            byte[] data = pmSys.command.SystemReadValues(aIDs, 9);
            // The reply must hold at least 9 bytes; anything shorter or null throws before any
            // live value changes.
            if (data == null || data.Length < 9)
            {
                throw new Exception("Fehlerhaftes Ergebnis bei UpdateValues");
            }

            // Reply layout: a float in bytes 0–3, a 32-bit unsigned value in bytes 4–7 and a bit
            // pattern in byte 8.
            this.Wert = BitConverter.ToSingle(data, 0);
            this.Time = BitConverter.ToUInt32(data, 4);


            // IsConfEdit is saved and restored around the IsSet write, so whatever the param
            // change does to that flag, a status poll leaves the edit state as it was.
            var conf = this.IsConfEdit;
            byte bm = data[8];

            // Only bit 3 of the status byte is taken over, into the same bit of param.
            this.IsSet = (bm & IsSet_BM) != 0;
            this.IsSet = (bm & IsSet_BM) != 0;

            this.IsConfEdit = conf;



            this.UpdateValuesExt();


        }


        //Stringvariable
        private string _mailAddr = "";

        /// <summary>
        /// Both text fields live in the block's 100-byte extension slot: _mailAddr in bytes 0–29
        /// and _message in bytes 30–99.
        /// </summary>
        private string _message = "";

        public override void InitExtValues()
        {
            byte[] ba = null;


            // Takes the block's 100-byte slot at offset 100 * Id; for example, Id 3 reads bytes
            // 300–399. While an init process runs, it comes from the bulk buffer
            // pmSys.binExtReadData, otherwise from config area "6" on the device.
            if (pmSys.IsInInitProcess && pmSys.binExtReadData != null)
            {
                ba = new byte[100];
                Buffer.BlockCopy(pmSys.binExtReadData, 100 * Id, ba, 0, 100);
            }
            else
            {
                ba = pmSys.command.SystemBinReadConfig("6", (100 * Id).ToString(), "100");
            }

            // A null or short result leaves both strings unchanged.
            if (ba == null || ba.Length < 100)
            {
                return;
            }

            

            // The slot bytes are decoded as UTF-8 and stripped of NUL padding and control
            // characters; the property setters strip them and cap the length again.
            this.MailAddr = Encoding.UTF8.GetString(ba, 0, 30);
            this.MailAddr = MailAddr.Replace("\0", "").Replace("\r","").Replace("\n", "").Replace("\t", "").Replace("\a", "");

            this.Message = Encoding.UTF8.GetString(ba, 30, 70);
            this.Message = this.Message.Replace("\0", "").Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("\a", "");


        }
        public override void WriteExtParameter()
        {
            // Builds the 100-byte slot InitExtValues reads. The new array starts zeroed, so
            // shorter strings are padded with NUL bytes, which InitExtValues removes again.
            byte[] ba = new byte[100];

            var buf = Encoding.UTF8.GetBytes(this.MailAddr);
            int lng = buf.Length;
            // The limit counts encoded UTF-8 bytes, not characters, so only the first 30 bytes of
            // MailAddr are stored.
            if (lng > 30)
            {
                lng = 30;
            }

            Buffer.BlockCopy(buf, 0, ba, 0, lng);


            buf = Encoding.UTF8.GetBytes(this.Message);

            lng = buf.Length;
            if (lng > 70)
            {
                lng = 70;
            }

            Buffer.BlockCopy(buf, 0, ba, 30, lng);

            // Written to area "6" at the same offset 100 * Id that InitExtValues reads.
            pmSys.command.SystemWriteConfig("6", (100 * Id).ToString(), "100", ba);

        }





        public string MailAddr
        {
            get { return _mailAddr; }
            set
            {
                // Removes NUL, CR, LF, tab and bell characters, then keeps at most 30 characters.
                // A result equal to the current value changes nothing and raises no notification.
                string val = value;
                val = val.Replace("\0", "").Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("\a", "");

                if (val.Length > 30)
                {
                    val = val.Substring(0, 30);
                }
                if (_mailAddr == val) return;
                IsConfEdit = true;
                _mailAddr = val;
                OnPropertyChanged("MailAddr");
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                // Same cleaning as MailAddr with a 70-character limit, matching the 70 bytes at
                // offset 30 of the slot.
                string val = value;
                val = val.Replace("\0", "").Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("\a", "");

                if (val.Length > 70)
                {
                    val = val.Substring(0, 70);
                }
                if (_message == val) return;
                IsConfEdit = true;
                _message = val;
                OnPropertyChanged("Message");
            }
        }






        //Eigenschaften für Byte1_Byte4_ServerIP-Adresse
        public byte Ip_part1
        {
            get
            {
                // Octet 1 is the highest byte of code: code 0xC0A80001 splits into 0xC0, 0xA8,
                // 0x00 and 0x01 for parts 1 to 4.
                return (byte)((this.code >> 24) & 0xFF);
            }
            set
            {
                // Clears the top byte and ORs in the new one: code 0x0A000001 with value 192
                // becomes 0xC0000001. Each write goes through the code setter, which flags
                // IsConfEdit on a change.
                uint val = ((uint)value) << 24;
                code = (code & 0xFFFFFF);  //alten Wert loeschen
                code = (code | val);       //neuen Wert setzen
                OnPropertyChanged("Ip_part1");
                OnPropertyChanged("code");
            }
        }

        public byte Ip_part2
        {
            get
            {
                return (byte)((this.code >> 16) & 0xFF);
            }
            set
            {
                uint val = ((uint)value) << 16;
                // Mask 0xFF00FFFF keeps every byte but the second highest, which the shifted value
                // then fills.
                code = (code & 0xff00FFFF);  //alten Wert loeschen
                code = (code | val);       //neuen Wert setzen
                OnPropertyChanged("Ip_part2");
                OnPropertyChanged("code");
            }
        }

        public byte Ip_part3
        {
            get
            {
                return (byte)((this.code >> 8) & 0xFF);
            }
            set
            {
                uint val = ((uint)value) << 8;
                // Mask 0xFFFF00FF clears bits 8–15 only, the slot for the third octet.
                code = (code & 0xffff00FF);  //alten Wert loeschen
                code = (code | val);       //neuen Wert setzen
                OnPropertyChanged("Ip_part3");
                OnPropertyChanged("code");
            }
        }

        public byte Ip_part4
        {
            get
            {
                return (byte)((this.code) & 0xFF);
            }
            set
            {
                // The lowest octet needs no shift; the mask clears only bits 0–7.
                uint val = value;
                code = (code & 0xffffff00);  //alten Wert loeschen
                code = (code | val);       //neuen Wert setzen
                OnPropertyChanged("Ip_part4");
                OnPropertyChanged("code");
            }
        }

        public override List < pmBlockIODesc> Get_Ext_IODescList()
        {

            // Builds the IO list per sub-function. Inputs use ch and outputs use channel 255, and
            // the same code-value output is appended after the switch, so the list returned here
            // always holds at least one entry.
            var erg = new List<pmBlockIODesc>();


            switch ((SubFuction)this.Function)
            {
                case SubFuction.Sende_TCP_Befehl:
                    erg.Add(new pmBlockIODesc { IsDigital = true, IsIn = true, Ch = ch, ChSel = (byte)pmBlockFactory.BLOCK_IO_SELECTION.BLOCK_IO_DIGITAL, Label = (string)Application.Current.TryFindResource("Text_pmBlock_plusMETER_System_Ext_170416_084434"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_plusMETER_System_Ext_170416_084442"), InIndex = 0 }
);


                    erg.Add(new pmBlockIODesc { IsDigital = false, IsIn = false, Ch = 255, ChSel = (byte)pmBlockFactory.BLOCK_IO_SELECTION.BLOCK_IO_ANALOG_VALUE, Label = (string)Application.Current.TryFindResource("Text_pmBlock_plusMETER_System_Ext_170416_084506"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_plusMETER_System_Ext_170416_084518") }
);

                    break;
                case SubFuction.Fehler_Code_Mustervergleich:

                    erg.Add(new pmBlockIODesc { IsDigital = true, IsIn = false, Ch = 255, ChSel = (byte)pmBlockFactory.BLOCK_IO_SELECTION.BLOCK_IO_DIGITAL, Label = (string)Application.Current.TryFindResource("Text_pmBlock_plusMETER_System_Ext_170416_084527"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_plusMETER_System_Ext_170416_084538") }
                   );

                    break;
                case SubFuction.Ist_SD_Log:

                    // Ist_SD_Log and Ist_Netzwerk_Log share the labels IsLog and LogCounts and
                    // differ only in their descriptions.
                    erg.Add(new pmBlockIODesc { IsDigital = true, IsIn = false, Ch = 255, ChSel = (byte)pmBlockFactory.BLOCK_IO_SELECTION.BLOCK_IO_DIGITAL, Label = "IsLog", Desc = "Log-Eintrag auf SD-Karte hinzugefügt" }
   );


                    erg.Add(new pmBlockIODesc { IsDigital = false, IsIn = false, Ch = 255, ChSel = (byte)pmBlockFactory.BLOCK_IO_SELECTION.BLOCK_IO_ANALOG_VALUE, Label = "LogCounts", Desc = "Anzahl der Logeinträge seit dem Gerätestart" }
   );

                    break;

                case SubFuction.Ist_Netzwerk_Log:

                    erg.Add(new pmBlockIODesc { IsDigital = true, IsIn = false, Ch = 255, ChSel = (byte)pmBlockFactory.BLOCK_IO_SELECTION.BLOCK_IO_DIGITAL, Label = "IsLog", Desc = "Log-Abfrage über Netzwerk" }
   );


                    erg.Add(new pmBlockIODesc { IsDigital = false, IsIn = false, Ch = 255, ChSel = (byte)pmBlockFactory.BLOCK_IO_SELECTION.BLOCK_IO_ANALOG_VALUE, Label = "LogCounts", Desc = "Anzahl der Netzwerk-Log-Abfragen seit dem Gerätestart" }
   );
                    break;

                case SubFuction.SD_Log:


                    // SD_Log has one input and no output of its own besides the shared code-value
                    // entry added after the switch.
                    erg.Add(new pmBlockIODesc { IsDigital = true, IsIn = true, Ch = ch, ChSel = (byte)pmBlockFactory.BLOCK_IO_SELECTION.BLOCK_IO_DIGITAL, Label = "ch", Desc = "Loggen" }
 );
                    break;


                case SubFuction.Ist_Lastkreis_An:

                    erg.Add(new pmBlockIODesc { IsDigital = true, IsIn = false, Ch = 255, ChSel = (byte)pmBlockFactory.BLOCK_IO_SELECTION.BLOCK_IO_DIGITAL, Label =(string)Application.Current.TryFindResource("Text_pmBlock_plusMETER_System_Ext_170416_084551"), Desc =(string)Application.Current.TryFindResource("Text_pmBlock_plusMETER_System_Ext_170416_084557")}
);

                    break;
                case SubFuction.Schalte_Lastkreis:

                    erg.Add(new pmBlockIODesc { IsDigital = true, IsIn = true, Ch = ch, ChSel = (byte)pmBlockFactory.BLOCK_IO_SELECTION.BLOCK_IO_DIGITAL, Label = (string)Application.Current.TryFindResource("Text_pmBlock_plusMETER_System_Ext_170416_084606"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_plusMETER_System_Ext_170416_084614"), InIndex = 0 }
);


                    erg.Add(new pmBlockIODesc { IsDigital = false, IsIn = false, Ch = 255, ChSel = (byte)pmBlockFactory.BLOCK_IO_SELECTION.BLOCK_IO_ANALOG_VALUE, Label = (string)Application.Current.TryFindResource("Text_pmBlock_plusMETER_System_Ext_170416_084701"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_plusMETER_System_Ext_170416_084713") }
);

                    break;

                case SubFuction.Warnungen___Fehler_quittieren:
                    erg.Add(new pmBlockIODesc { IsDigital = true, IsIn = true, Ch = ch, ChSel = (byte)pmBlockFactory.BLOCK_IO_SELECTION.BLOCK_IO_DIGITAL, Label = (string)Application.Current.TryFindResource("Text_pmBlock_plusMETER_System_Ext_170416_084731"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_plusMETER_System_Ext_170416_084738"), InIndex = 0 }
);
                    break;

                case SubFuction.Benutzer_Fehler_vorhanden:

                    erg.Add(new pmBlockIODesc { IsDigital = true, IsIn = false, Ch = 255, ChSel = (byte)pmBlockFactory.BLOCK_IO_SELECTION.BLOCK_IO_DIGITAL, Label = (string)Application.Current.TryFindResource("Text_pmBlock_plusMETER_System_Ext_170416_084747"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_plusMETER_System_Ext_170416_084756" )}
);



                    break;

                case SubFuction.Benutzer_Warnung_vorhanden:

                    erg.Add(new pmBlockIODesc { IsDigital = true, IsIn = false, Ch = 255, ChSel = (byte)pmBlockFactory.BLOCK_IO_SELECTION.BLOCK_IO_DIGITAL, Label = (string)Application.Current.TryFindResource("Text_pmBlock_plusMETER_System_Ext_170416_084804"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_plusMETER_System_Ext_170416_084811" )}
);


                    break;

                case SubFuction.System_Fehler_vorhanden:

                    erg.Add(new pmBlockIODesc { IsDigital = true, IsIn = false, Ch = 255, ChSel = (byte)pmBlockFactory.BLOCK_IO_SELECTION.BLOCK_IO_DIGITAL, Label = (string)Application.Current.TryFindResource("Text_pmBlock_plusMETER_System_Ext_170416_084823"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_plusMETER_System_Ext_170416_084830")}
);


                    break;


                // Codes without a case, including 0, get only the entry appended below.
                default:

                    break;
            }

            erg.Add(new pmBlockIODesc { IsDigital = false, IsIn = false, Ch = 255, ChSel = (byte)pmBlockFactory.BLOCK_IO_SELECTION.BLOCK_IO_CODE_VALUE, Label =(string)Application.Current.TryFindResource("Text_pmBlock_plusMETER_System_Ext_170416_084839"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_plusMETER_System_Ext_170416_084849"), IsCodeVal = true }
      );

            return erg;
        }

        #endregion

    }
}
