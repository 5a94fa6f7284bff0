/*
 * Models one configurable block of numeric special functions as an 11-byte configuration record
 * plus live output values. InitParameter decodes the record, whether it comes from a constructor
 * or from ReadParameter, which fetches it through pmSys.command. The two WriteParameter overloads
 * rebuild it byte for byte in the same layout, so offsets must stay in step in both directions.
 * Byte 1, kept in param, packs four flag bits and a 4-bit sub-function number, which the flag
 * properties and Function read and write directly. The chosen sub-function drives the icon, the
 * texts and the input/output rows used for wiring, while UpdateValues polls the current value and
 * a status byte.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;
using umsr_port.pm;

namespace umsr_port
{
    /// <summary>
    /// Block whose stored configuration links three inputs (chreset, ch1, ch2, the analog ones with
    /// value selectors) and holds a float setpoint; its behaviour is picked by the sub-function
    /// number in the upper four bits of param.
    /// </summary>
    public class pmBlock_numerische_Sonderfunktionen : pmBlock
    {

        /// <summary>
        /// Sub-function numbers as stored in the high nibble of param. Function is four bits wide,
        /// so 0 to 15 is its whole range, and this list has a member for every one of those values,
        /// with 0 meaning no sub-function chosen.
        /// </summary>
        public enum SubFuction : int
        {
            Rampe = 1,
            Multiplexer = 2,
            Analogwertueberwachung = 3,
            Analogkomparator = 4,
            Schwellwertschalter = 5,
            SlowPWM = 6,
            Asynchroner_Impulsgeber = 7,
            Filter = 8,
            Einfrieren = 9,
            Einfrieren_Intervall = 10,
            Wertspeicher = 11,
            Power = 12,
            Scale = 13,
            Filter_Zeit = 14,
            Messung = 15,
            /// <summary>
            /// Zero is tested separately in Symbol to show the generic icon; ShortFunctText and
            /// FunctText fall through to an empty string for it, and Get_Ext_IODescList returns an
            /// empty list.
            /// </summary>
            keine = 0
        }


        /* Rampe 1
         * Multiplexer 2 
         * Analogwertueberwachung 3
         * Analogkomparator 4
         * Schwellwertschalter 5
         * SlowPWM 6
         * Asynchroner Impulsgeber 7
         * Filter 8
         * Einfrieren 9
         * Einfrieren Intervall 10
         * Wertspeicher 11
         * Power 12
         * Scale 13 
         * Filter-Zeit 14
         * Edge Triggered Measurement 15
         */

        //Parameter 11 byte 
        //byte 0 BlockFunction
        //byte 1 Parameter
        //byte 2 chreset
        //byte 3_4 ch1, ch1_valsel
        //byte 5_6 ch2, ch2_valsel
        //byte 7_10 Setpoint



        byte _ch1_valsel = 0;
        /// <summary>
        /// Value selector for ch2, written to byte 6 of the record and sent as ChSel in the ch2
        /// input row.
        /// </summary>
        byte _ch2_valsel = 0;
        /// <summary>
        /// Last numeric value read by UpdateValues from the first four bytes of the reply; it is
        /// not part of the configuration record and no write method sends it.
        /// </summary>
        float _Wert = 0f;


        /// <summary>
        /// 255 is the starting value of every link field, the same one SetDefault restores; the
        /// output rows in the I/O lists also use 255 as Ch.
        /// </summary>
        byte _chreset=255;
        byte _ch1=255;
        byte _ch2=255;
        /// <summary>
        /// Initial setpoint 1.0, stored in bytes 7 to 10 of the record through BitConverter, so its
        /// byte order is that of the running machine.
        /// </summary>
        float _setpoint=1.0f;

        /// <summary>
        /// Sets the function code that WriteParameter later puts into byte 0; all link fields keep
        /// their initial 255 and the setpoint 1.0 until a record or setter changes them.
        /// </summary>
        public pmBlock_numerische_Sonderfunktionen() : base()
        {
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_SONDERFUNKTIONEN;
            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }


        /// <summary>
        /// Same as the parameterless form with Id set first; nothing is read or written, so the
        /// block starts from the field initializers.
        /// </summary>
        public pmBlock_numerische_Sonderfunktionen(byte id) : base()
        {
            Id = id;
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_SONDERFUNKTIONEN;

            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }


        /// <summary>
        /// Builds the block from a stored record; unlike the id-only constructors, BlockFunction
        /// comes from byte 0 of ba rather than being fixed, and InitParameter throws when ba is
        /// null or shorter than 11 bytes. Because the link setters run during decoding, IsConfEdit
        /// can be left true afterwards when a stored value differs from the defaults.
        /// </summary>
        public pmBlock_numerische_Sonderfunktionen(byte id, byte[] ba)
        {

            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id , ba);
        }


        /// <summary>
        /// Same as the previous form but stores the system object first; ReadParameter,
        /// WriteParameter without arguments and UpdateValues all reach the connection through
        /// pmSys.command.
        /// </summary>
        public pmBlock_numerische_Sonderfunktionen(pm.pmSystem sys, byte id, byte[] ba)
        {
            pmSys = sys;


            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        /// <summary>
        /// Icon chosen by sub-function; every read builds a new BitmapImage from a pack URI into
        /// the assembly's own resources.
        /// </summary>
        public override BitmapImage Symbol
        {
            get
            {
                // Zero gets the generic function icon; with Function masked to four bits, every
                // value from 1 to 15 has its own case below.
                if (Function == (byte)SubFuction.keine)
                    return new BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img/func_s.png"));

                switch ((SubFuction)Function)
                {
                    case SubFuction.Rampe:
                        return new BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/nf_ramp.png"));
                    case SubFuction.Multiplexer:
                        return new BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/nf_mux.png"));
                    case SubFuction.Analogwertueberwachung:
                        return new BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/nf_analog_ctr.png"));
                    case SubFuction.Analogkomparator:
                        return new BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/nf_comp.png"));
                    case SubFuction.Schwellwertschalter:
                        return new BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/nf_schw.png"));
                    case SubFuction.SlowPWM:
                        return new BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/nf_pwm.png"));
                    case SubFuction.Asynchroner_Impulsgeber:
                        return new BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/nf_async_impuls.png"));
                    case SubFuction.Filter:
                        return new BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/nf_filter.png"));
                    case SubFuction.Einfrieren:
                        return new BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/nf_einfrieren.png"));
                    case SubFuction.Einfrieren_Intervall:
                        return new BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/nf_einfrieren_intervall.png"));
                    case SubFuction.Wertspeicher:
                        return new BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/nf_savevalue.png"));
                    case SubFuction.Power:
                        return new BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/function_power.png"));
                    case SubFuction.Scale:
                        return new BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/ns_scale.png"));
                    case SubFuction.Filter_Zeit:
                        return new BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/nf_filter_intervall.png"));
                    // Messung reuses the same image file as Wertspeicher.
                    case SubFuction.Messung:
                        return new BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/nf_savevalue.png"));
                    default:
                        return null;
                }
            }

        }



        /// <summary>
        /// Link for the digital input at InIndex 0; like the other link setters it marks the
        /// configuration edited only on a real change, and ReadParameter and both WriteParameter
        /// overloads clear that mark again.
        /// </summary>
        public byte chreset
        {
            get { return _chreset; }
            set
            {
                // The equality check keeps a repeated value from raising a change event or setting
                // IsConfEdit, so decoding a record that matches the current state leaves the block
                // unedited.
                if (_chreset == value) return;
                IsConfEdit = true;
                _chreset = value;
                OnPropertyChanged(new PropertyChangedEventArgs("chreset"));
            }
        }

        /// <summary>
        /// Block link for the first analog input (InIndex 1), stored in byte 3; its selector
        /// ch1_valsel goes into byte 4.
        /// </summary>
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

        /// <summary>
        /// Value selector paired with ch1; it becomes the ChSel of the ch1 input row and is set
        /// together with ch1 by SetInToBlock.
        /// </summary>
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



        /// <summary>
        /// Block link for the second analog input (InIndex 2), stored in byte 5; only the
        /// sub-functions for which Has2Values is true list it as an input.
        /// </summary>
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

        /// <summary>
        /// Value selector paired with ch2, byte 6 of the record.
        /// </summary>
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
        /// Threshold or parameter value for the sub-function, bytes 7 to 10 of the record.
        /// </summary>
        public float setpoint
        {
            get { return _setpoint; }
            set
            {
                // Exact float comparison: 1.0f against 1.0f returns early, but NaN never equals
                // itself, so assigning NaN always raises the event and marks the configuration
                // edited.
                if (_setpoint == value) return;
                IsConfEdit = true;
                _setpoint = value;
                OnPropertyChanged(new PropertyChangedEventArgs("setpoint"));
            }
        }

        /// <summary>
        /// Describes the four single-bit flags in bits 0 to 3 of param; bits 4 to 7 belong to
        /// Function and are not listed. The positions here must agree with the masks 1, 2, 4 and 8
        /// below.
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


        /// <summary>
        /// Mask for bit 0 of param.
        /// </summary>
        private byte Invertieren_BM = 1;
        /// <summary>
        /// Unlike the link properties, these flag setters neither compare before writing nor set
        /// IsConfEdit; each assignment raises its change event.
        /// </summary>
        public bool Invertieren
        {
            get { return (param & Invertieren_BM) != 0; }
            set
            {
                // Setting ORs in the mask; clearing ANDs with the complement cast back to byte,
                // e.g. ~1 becomes 0xFE, so the other seven bits of param are kept.
                if (value)
                    param |= Invertieren_BM;
                else
                    param &= ((byte)(~Invertieren_BM));
                OnPropertyChanged(new PropertyChangedEventArgs("Invertieren"));
            }
        }

        /// <summary>
        /// Mask for bit 1 of param.
        /// </summary>
        private byte Interrupt_BM = 2;
        public bool Interrupt
        {
            get { return (param & Interrupt_BM) != 0; }
            set
            {
                if (value)
                    param |= Interrupt_BM;
                else
                    param &= ((byte)(~Interrupt_BM));
                OnPropertyChanged(new PropertyChangedEventArgs("Interrupt"));
            }
        }

        /// <summary>
        /// Mask for bit 2 of param.
        /// </summary>
        private byte RisingEdge_BM = 4;
        public bool RisingEdge
        {
            get { return (param & RisingEdge_BM) != 0; }
            set
            {
                if (value)
                    param |= RisingEdge_BM;
                else
                    param &= ((byte)(~RisingEdge_BM));
                OnPropertyChanged(new PropertyChangedEventArgs("RisingEdge"));
            }
        }

        /// <summary>
        /// Mask for bit 3 of param.
        /// </summary>
        private byte IsSet_BM = 8;
        /// <summary>
        /// Bit 3 serves both as a configuration flag and, after UpdateValues, as the live digital
        /// output state; GetlOutValueByIndex reports it as 1 or 0 at index 201.
        /// </summary>
        public override bool IsSet
        {
            get { return (param & IsSet_BM) != 0; }
            set
            {
                if (value)
                    param |= IsSet_BM;
                else
                    param &= ((byte)(~IsSet_BM));
                OnPropertyChanged(new PropertyChangedEventArgs("IsSet"));
            }
        }

        /// <summary>
        /// 240 is 0xF0, the upper nibble of param that holds the sub-function number.
        /// </summary>
        private byte Function_BM = 240;
        /// <summary>
        /// Funktionsauswahl für numerische Sonderfunktionen
        /// </summary>
        public override byte Function
        {

            get
            {
                // Example: param 0x53 gives (0x53 & 0xF0) >> 4 = 5, Schwellwertschalter, while the
                // low bits 0x3 are Invertieren and Interrupt.
                return (byte)((param & Function_BM) >> 4);
            }
            set
            {
                // Only the low four bits of value survive the shift once cast to byte: value 17
                // shifts to 0x110, is cut to 0x10 and becomes sub-function 1.
                byte x = (byte)(value << 4);
                // The old nibble is cleared first so that OR-ing in x cannot leave bits of the
                // previous function behind; flags in bits 0 to 3 are untouched.
                param &= (byte)(~Function_BM);//0xF0
                param |= x;
                // Symbol, both texts and the name text all depend on Function, so each gets its
                // own change event for bound views to refresh.
                OnPropertyChanged(new PropertyChangedEventArgs("Function"));
                OnPropertyChanged(new PropertyChangedEventArgs("FunctText"));
                OnPropertyChanged(new PropertyChangedEventArgs("Symbol"));
                OnPropertyChanged(new PropertyChangedEventArgs("ShortFunctText"));
                OnPropertyChanged(new PropertyChangedEventArgs("NameIdText"));
            }
        }

        /// <summary>
        /// Decodes the 11-byte record; the byte layout is the exact inverse of both WriteParameter
        /// overloads.
        /// </summary>
        public override void InitParameter(byte id, byte[] ba)
        {
            // Only null or an array shorter than 11 bytes throws; longer arrays are accepted and
            // bytes after index 10 are ignored.
            if (ba == null || ba.Length < 11 || id < 0 || id > 255)
                throw new System.Exception("Parameter error!");

            Id = id;
            // The function code is taken from the record as it stands and not compared with this
            // class's own code.
            BlockFunction = (BLOCK_FUNCTION)ba[0];
            // param is assigned directly, bypassing the flag setters, so the change events of
            // every property derived from it are raised by hand right after.
            param = ba[1];
            OnPropertyChanged(new PropertyChangedEventArgs("Invertieren"));
            OnPropertyChanged(new PropertyChangedEventArgs("Interrupt"));
            OnPropertyChanged(new PropertyChangedEventArgs("RisingEdge"));
            OnPropertyChanged(new PropertyChangedEventArgs("IsSet"));
            OnPropertyChanged(new PropertyChangedEventArgs("Function"));

            // Going through the setters means IsConfEdit turns true whenever a stored value
            // differs from the current one; ReadParameter clears it afterwards, the constructors
            // leave it as it is.
            chreset = ba[2];
            ch1 = ba[3];
            ch1_valsel = ba[4];
            ch2 = ba[5];
            ch2_valsel = ba[6];
            // Bytes 7 to 10 read as one single-precision float in the machine's byte order, the
            // same order WriteParameter uses to store it.
            setpoint = System.BitConverter.ToSingle(ba, 7);



            // Called last, after every field from the record is in place.
            InitExtValues();
        }

        /// <summary>
        /// Ignores ba and only clears the edited flag.
        /// </summary>
        public override void InitExtParameter(byte[] ba)
        {

            IsConfEdit = false;
        }

        /// <summary>
        /// Restores the same values as the field initializers; param, and so the flags and
        /// Function, stays as it is. Each setter marks the configuration edited when a value
        /// actually changes, and nothing is sent until a write method runs.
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
        /// True when any of the three input links holds id. Since unused links default to 255,
        /// asking about 255 matches every input left at its default.
        /// </summary>
        public override bool IfChannelLinkTo(byte id)
        {
            if (chreset == id) return true;
            if (ch1 == id) return true;
            if (ch2 == id) return true;
            return false;
        }

        /// <summary>
        /// Links input indexin to block blocknummer; the indexes follow InIndex in the I/O rows: 0
        /// reset, 1 ch1, 2 ch2.
        /// </summary>
        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            // When SetInToBlock_Ext reports that it handled the call, nothing is changed or
            // written here.
            if (SetInToBlock_Ext(indexin, blocknummer, wertauswahl))
                return;

            // The reset input has no value selector, so wertauswahl is dropped for index 0; any
            // other index changes no field but still reaches the write below.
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

            // Sends the whole record straight away through pmSys.command, so every link change
            // goes out at once.
            WriteParameter();
        }

        /// <summary>
        /// Rows that describe the block's inputs and outputs for wiring; a non-null list from
        /// Get_Ext_IODescList is returned in place of the generic list below.
        /// </summary>
        public override List<pmBlockIODesc> IODescList
        {
            get
            {

                List<pmBlockIODesc> x = Get_Ext_IODescList();
                if (x != null)
                    return x;

                // Generic list: three inputs, then the two outputs.
                x = new List<pmBlockIODesc>();
                x.Add(new pmBlockIODesc()
                {
                    IsDigital = true,
                    IsIn = true,
                    Ch = chreset,
                    ChSel = 201,
                    Label = "chreset",
                    Desc = "",
                    InIndex = 0
                });
                x.Add(new pmBlockIODesc()
                {
                    IsDigital = false,
                    IsIn = true,
                    Ch = ch1,
                    ChSel = ch1_valsel,
                    Label = "ch1",
                    Desc = "",
                    InIndex = 1
                });
                x.Add(new pmBlockIODesc()
                {
                    IsDigital = false,
                    IsIn = true,
                    Ch = ch2,
                    ChSel = ch2_valsel,
                    Label = "ch2",
                    Desc = "",
                    InIndex = 2
                });
                // Output rows carry Ch 255 and ChSel 201 for the digital state or 0 for the value,
                // the same indexes GetlOutValueByIndex answers.
                x.Add(new pmBlockIODesc()
                {
                    IsDigital = true,
                    IsIn = false,
                    Ch = 255,
                    ChSel = 201,
                    Label = "IsSet",
                    Desc = "dig. Ausgang gesetzt"
                });

                x.Add(new pmBlockIODesc()
                {
                    IsDigital = false,
                    IsIn = false,
                    Ch = 255,
                    ChSel = 0,
                    Label = "Wert",
                    Desc = "",
                    IsCodeVal = false
                });

                return x;
            }
            // Assignments are ignored; the getter builds a new list from the current fields on
            // each read.
            set
            {

            }
        }

        /// <summary>
        /// Reads 11 bytes from the configuration address derived from Id and decodes them with the
        /// same Id. The edited flag is cleared last, because the setters inside InitParameter may
        /// have set it.
        /// </summary>
        public override void ReadParameter()
        {
            uint add = pmBlockFactory.GetConfigAddresFromId(Id);
            byte[] ba = pmSys.command.SystemBinReadConfig("1", add.ToString(), "11");
            InitParameter(Id, ba);
            IsConfEdit = false;
        }

        /// <summary>
        /// Encodes the record in the layout InitParameter reads, sends it, and clears the edited
        /// flag; WriteExtParameter and then UpdateConfig run after the base record has gone out.
        /// </summary>
        public override void WriteParameter()
        {
            byte[] ba = new byte[11];
            ba[0] = (byte)BlockFunction;
            ba[1] = param;
            ba[2] = chreset;
            ba[3] = ch1 ;
            ba[4] = ch1_valsel;
            ba[5] = ch2;
            ba[6] = (byte)ch2_valsel;
            // GetBytes yields exactly four bytes for a float, filling offsets 7 to 10.
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(setpoint), 0, ba, 7, 4);
            uint add = pmBlockFactory.GetConfigAddresFromId(Id);
            // The length is passed as text, matching the 11-byte buffer built above.
            pmSys.command.SystemWriteConfig("1", add.ToString(), "11", ba);
            IsConfEdit = false;
            WriteExtParameter();
            UpdateConfig();
        }

        /// <summary>
        /// Same encoding, but copies the record into destarray at the block's config address
        /// instead of sending it, and calls no UpdateConfig. destarray must hold at least address
        /// plus 11 bytes, or BlockCopy throws ArgumentException.
        /// </summary>
        public override void WriteParameter(byte[] destarray)
        {
            byte[] ba = new byte[11];
            ba[0] = (byte)BlockFunction;
            ba[1] = param;
            ba[2] = chreset;
            ba[3] = ch1;
            ba[4] = ch1_valsel;
            ba[5] = ch2;
            ba[6] = ch2_valsel;
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(setpoint), 0, ba, 7, 4);
            uint add = pmBlockFactory.GetConfigAddresFromId(Id);
            System.Buffer.BlockCopy(ba, 0, destarray, (int)add, 11);
            IsConfEdit = false;
            WriteExtParameter();
        }

        /// <summary>
        /// Picker entries keyed by the same numbers as SubFuction; 0 (keine) has no entry, and each
        /// call builds a new dictionary.
        /// </summary>
        public override Dictionary<byte, string> GetSubFunction()
        {
            Dictionary<byte, string> sff_list = new Dictionary<byte, string>();

            sff_list.Add(1, "Rampe");
            sff_list.Add(2, "Multiplexer");
            sff_list.Add(3, "Analogwertueberwachung");
            sff_list.Add(4, "Analogkomparator");
            sff_list.Add(5, "Schwellwertschalter");
            sff_list.Add(6, "SlowPWM");
            sff_list.Add(7, "Asynchroner Impulsgeber");
            sff_list.Add(8, "Filter");
            sff_list.Add(9, "Einfrieren");
            sff_list.Add(10, "Einfrieren Intervall");
            sff_list.Add(11, "Wertspeicher");
            sff_list.Add(12, "Power");
            sff_list.Add(13, "Scale");
            sff_list.Add(14, "Filter-Zeit");
            sff_list.Add(15, "Messung");
            return sff_list;
        }

        /// <summary>
        /// Short tag per sub-function; 0 falls through to an empty string.
        /// </summary>
        public override string ShortFunctText
        {
            get
            {
                switch ((SubFuction)Function)
                {
                    case SubFuction.Rampe:
                        return "-Rm";
                    case SubFuction.Multiplexer:
                        return "-Mux";
                    case SubFuction.Analogwertueberwachung:
                        return "-ACon";
                    case SubFuction.Analogkomparator:
                        return "-Comp";
                    case SubFuction.Schwellwertschalter:
                        return "-Sw";
                    case SubFuction.SlowPWM:
                        return "-SPWM";
                    case SubFuction.Asynchroner_Impulsgeber:
                        return "-AT";
                    case SubFuction.Filter:
                        return "-Fil";
                    case SubFuction.Einfrieren:
                        return "-Fr";
                    case SubFuction.Einfrieren_Intervall:
                        return "-FrI";
                    case SubFuction.Wertspeicher:
                        return "-VS";
                    case SubFuction.Power:
                        return "-x^y";
                    case SubFuction.Scale:
                        // The tag keeps its trailing space.
                        return "-cx ";
                    case SubFuction.Filter_Zeit:
                        return "-FilT";
                    case SubFuction.Messung:
                        return "-Mes";

                }
                return "";
            }
        }

        /// <summary>
        /// Looks up a localized description from application resources. TryFindResource returns
        /// null for a missing key, so the result can be null, and it is an empty string for 0.
        /// </summary>
        public override string FunctText
        {
            get
            {
                switch ((SubFuction)Function)
                {
                    case SubFuction.Rampe:
                        return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Rampe");
                    case SubFuction.Multiplexer:
                        return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Multiplexer");
                    case SubFuction.Analogwertueberwachung:
                        return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Analogwertueberwachung");
                    case SubFuction.Analogkomparator:
                        return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Analogkomparator");
                    case SubFuction.Schwellwertschalter:
                        return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Schwellwertschalter");
                    case SubFuction.SlowPWM:
                        return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_SlowPWM");
                    case SubFuction.Asynchroner_Impulsgeber:
                        return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Asynchroner_Impulsgeber");
                    case SubFuction.Filter:
                        return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Filter");
                    case SubFuction.Einfrieren:
                        return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Einfrieren");
                    case SubFuction.Einfrieren_Intervall:
                        return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Einfrieren_Intervall");
                    case SubFuction.Wertspeicher:
                        return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Wertspeicher");
                    case SubFuction.Power:
                        return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Power");
                    case SubFuction.Scale:
                        return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Scale");
                    case SubFuction.Filter_Zeit:
                        return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Filter_Zeit");
                    case SubFuction.Messung:
                        return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Messung");
                }
                return "";
            }
        }

        /// <summary>
        /// Index 0 is the numeric output and 201 the digital one, matching the ChSel values of the
        /// output rows; any other index gives 0. Example: with bit 3 of param set, index 201 gives
        /// 1.
        /// </summary>
        public override double GetlOutValueByIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return Wert;
                case 201:
                    return IsSet ? 1 : 0;
                default:
                    return 0;
            }
        }


        /// <summary>
        /// Live value only; its setter does not touch IsConfEdit, so polling never marks the
        /// configuration edited.
        /// </summary>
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

        /// <summary>
        /// Sends a six-byte request, reads back at least five bytes, and takes the float value and
        /// a status byte from them.
        /// </summary>
        public override void UpdateValues()
        {
            byte[] readarr = new byte[6];
            // val 2 is written little-endian into the first two bytes: readarr[0] = 2, readarr[1]
            // = 0.
            ushort val = 2;
            readarr[0] = (byte)(val & 0xFF);
            readarr[1] = (byte)((val & 0xFF00) >> 8);
            // Then two pairs, each made of Id and a selector byte, 0 and 200.
            readarr[2] = Id;
            readarr[3] = (byte)0x00;
            readarr[4] = Id; readarr[5] = (byte)200;
            // The reply must hold a float at bytes 0 to 3 and a status byte at 4; a null or
            // shorter reply throws.
            byte[] valarray = pmSys.command.SystemReadValues(readarr, 5);
            if (valarray == null || valarray.Length < 5)
                throw new System.Exception("Fehlerhaftes Ergebnis bei UpdateValues");

            Wert = System.BitConverter.ToSingle(valarray, 0);

            // IsConfEdit is saved before and restored after, so the flag updates below leave the
            // edited state as it was.
            bool confedit = IsConfEdit;
            // Copying the flags from the status byte rewrites bits 0 to 3 of param, so a flag
            // changed locally but not yet written is replaced by the state read back; bits 4 to 7,
            // the Function nibble, are kept.
            byte param_b = valarray[4];
            IsSet = (param_b & IsSet_BM) != 0 ? true : false;
            Invertieren = (param_b & Invertieren_BM) != 0 ? true : false;
            Interrupt = (param_b & Interrupt_BM) != 0 ? true : false;
            RisingEdge = (param_b & RisingEdge_BM) != 0 ? true : false;
            IsSet = (param_b & IsSet_BM) != 0 ? true : false;
            IsConfEdit = confedit;

            

            // Runs after the value and flags from the reply are in place.
            UpdateValuesExt();
        }

        /// <summary>
        /// True for sub-functions 1 to 5 and 7; SlowPWM and every other number give false. These
        /// are the same sub-functions whose rows in Get_Ext_IODescList include a ch2 input.
        /// </summary>
        public bool Has2Values
        {
            get
            {
                switch (Function)
                {
                    case (byte)SubFuction.Rampe:
                        return true;
                    case (byte)SubFuction.Multiplexer:
                        return true;
                    case (byte)SubFuction.Analogwertueberwachung:
                        return true;
                    case (byte)SubFuction.Analogkomparator:
                        return true;
                    case (byte)SubFuction.Schwellwertschalter:
                        return true;
                    case (byte)SubFuction.SlowPWM:
                        return false;
                    case (byte)SubFuction.Asynchroner_Impulsgeber:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// True for 1, 2, 3, 6, 7, 9, 10, 11, 13 and 14; false for Analogkomparator,
        /// Schwellwertschalter and Filter, and through the default for Power, Messung and 0.
        /// </summary>
        public bool HasReset
        {
            get
            {
                switch (Function)
                {
                    case (byte)SubFuction.Rampe:
                        return true;
                    case (byte)SubFuction.Multiplexer:
                        return true;
                    case (byte)SubFuction.Analogwertueberwachung:
                        return true;
                    case (byte)SubFuction.Analogkomparator:
                        return false;
                    case (byte)SubFuction.Schwellwertschalter:
                        return false;
                    case (byte)SubFuction.SlowPWM:
                        return true;
                    case (byte)SubFuction.Asynchroner_Impulsgeber:
                        return true;
                    case (byte)SubFuction.Filter:
                        return false;
                    case (byte)SubFuction.Einfrieren:
                        return true;
                    case (byte)SubFuction.Einfrieren_Intervall:
                        return true;
                    case (byte)SubFuction.Wertspeicher:
                        return true;
                    case (byte)SubFuction.Scale:
                        return true;
                    case (byte)SubFuction.Filter_Zeit:
                        return true;
                    default:
                        return false;
                }
            }
        }



        /// <summary>
        /// Joins Wert, formatted with the inherited Format string, and the Unit text with one
        /// space; Wert raises no change event for this property.
        /// </summary>
        public string WertText
        {
            get { return Wert.ToString(Format) + " " + Unit; }
        }


        /// <summary>
        /// Per sub-function I/O rows with labels from application resources; input rows carry the
        /// InIndex that SetInToBlock expects, and outputs have Ch 255. Each case returns its own
        /// list, and a number without a case gets an empty but non-null list, which IODescList
        /// returns as is.
        /// </summary>
        public override List<pmBlockIODesc> Get_Ext_IODescList()
        {

            List<pmBlockIODesc> x = new List<pmBlockIODesc>();

            switch ((SubFuction)Function)
            {
                // Full set: reset, both analog inputs, digital output and numeric output.
                case SubFuction.Rampe:
                    x.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = chreset, ChSel = 201, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082052"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082102"), InIndex = 0 });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch1, ChSel = ch1_valsel, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082110"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082120"), InIndex = 1 });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch2, ChSel = ch2_valsel, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082132"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082142"), InIndex = 2 });
                    x.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082153"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082202") });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082211"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082220") });
                    return x;
                case SubFuction.Multiplexer:
                    x.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = chreset, ChSel = 201, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082231"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082243"), InIndex = 0 });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch1, ChSel = ch1_valsel, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082250"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082259"), InIndex = 1 });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch2, ChSel = ch2_valsel, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082307"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082314"), InIndex = 2 });
                    x.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082323"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082334") });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082342"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082352") });
                    return x;
                case SubFuction.Analogwertueberwachung:
                    x.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = chreset, ChSel = 201, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082420"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082428"), InIndex = 0 });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch1, ChSel = ch1_valsel, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082437"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082445"), InIndex = 1 });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch2, ChSel = ch2_valsel, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082455"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082505"), InIndex = 2 });
                    x.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082512"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082520") });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082526"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082534") });
                    return x;
                // No reset row, matching HasReset being false for this sub-function.
                case SubFuction.Analogkomparator:
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch1, ChSel = ch1_valsel, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082544"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082551"), InIndex = 1 });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch2, ChSel = ch2_valsel, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082600"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082609"), InIndex = 2 });
                    x.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082619"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082633") });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082645"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082653") });
                    return x;
                case SubFuction.Schwellwertschalter:
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch1, ChSel = ch1_valsel, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082703"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082710"), InIndex = 1 });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch2, ChSel = ch2_valsel, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082719"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082726"), InIndex = 2 });
                    x.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082736"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082744") });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082751"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082759") });
                    return x;
                // No ch2 row, matching Has2Values being false for SlowPWM.
                case SubFuction.SlowPWM:
                    x.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = chreset, ChSel = 201, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082806"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082814"), InIndex = 0 });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch1, ChSel = ch1_valsel, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082821"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082830"), InIndex = 1 });
                    x.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082839"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082850") });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082857"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082905") });
                    return x;
                case SubFuction.Asynchroner_Impulsgeber:
                    x.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = chreset, ChSel = 201, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082916"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082923"), InIndex = 0 });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch1, ChSel = ch1_valsel, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082931"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082938"), InIndex = 1 });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch2, ChSel = ch2_valsel, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082947"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082957"), InIndex = 2 });
                    x.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083006"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083012") });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083022"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083029") });
                    return x;
                // No digital output row; only the numeric value is offered as an output.
                case SubFuction.Einfrieren:
                    x.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = chreset, ChSel = 201, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083041"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083050"), InIndex = 0 });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch1, ChSel = ch1_valsel, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083102"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083140"), InIndex = 1 });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083153"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083208") });
                    return x;
                case SubFuction.Einfrieren_Intervall:
                    x.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = chreset, ChSel = 201, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083218"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083227"), InIndex = 0 });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch1, ChSel = ch1_valsel, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083238"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083246"), InIndex = 1 });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083254"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083302") });
                    return x;
                case SubFuction.Wertspeicher:
                    x.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = chreset, ChSel = 201, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083311"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083320"), InIndex = 0 });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch1, ChSel = ch1_valsel, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083327"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083334"), InIndex = 1 });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083344"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083353") });
                    return x;
                // The ch1 row comes before the reset row, but InIndex, not position, says which
                // input each row stands for; the labels reuse keys from the Einfrieren and
                // Wertspeicher rows.
                case SubFuction.Filter_Zeit:
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch1, ChSel = ch1_valsel, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083327"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083334"), InIndex = 1 });
                    x.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = chreset, ChSel = 201, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083041"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083050"), InIndex = 0 });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083344"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083353") });
                    return x;
                // Only one input and the numeric output; there is no reset row, matching HasReset.
                case SubFuction.Filter:
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch1, ChSel = ch1_valsel, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083327"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083334"), InIndex = 1 });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083344"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083353") });
                    return x;
                // Same two rows as Filter: ch1 in, value out.
                case SubFuction.Power:
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch1, ChSel = ch1_valsel, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083327"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083334"), InIndex = 1 });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083344"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083353") });
                    return x;
                // The reset row reuses the label keys of the Multiplexer reset row.
                case SubFuction.Scale:
                    x.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = chreset, ChSel = 201, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082231"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_082243"), InIndex = 0 });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch1, ChSel = ch1_valsel, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083327"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083334"), InIndex = 1 });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083344"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083353") });
                    return x;
                // The reset row and the digital output use fixed German text instead of resource
                // lookups; the digital output is the IsSet bit reported at index 201.
                case SubFuction.Messung:
                    x.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = chreset, ChSel = 201, Label = "Startimpuls", Desc = "Starte Messung bei steigender Flanke", InIndex = 0 });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch1, ChSel = ch1_valsel, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083327"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083334"), InIndex = 1 });
                    x.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = "Messung an", Desc = "Messung an" });
                    x.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083344"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_numerische_Sonderfunktionen_Ext_170416_083353") });
                    return x;
            }
            // Reached only for 0, since Function is four bits wide and every value from 1 to 15
            // returns above.
            return x;
        }
    }
}
