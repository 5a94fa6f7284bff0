/*
 * Models a frequency-output block on a controller as a 19-byte configuration record: function
 * code, a parameter byte, min/max tick limits, four input-channel links with value selectors, a
 * counter target and a prescaler. InitParameter parses such a record, and WriteParameter
 * serializes the same offsets either to the controller or into a larger configuration image, at
 * the address pmBlockFactory derives from Id. The parameter byte packs five flags in bits 0-4 and
 * a three-bit sub-function in bits 5-7. UpdateScale turns the prescaler into a clock rate cf, and
 * the Real* properties use it to convert tick limits into frequencies and periods. UpdateValues
 * polls the live frequency, counter and output bit into Wert, Counter and IsSet.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using System.Windows.Media.Imaging;
using umsr_port.pm;

namespace umsr_port
{
    /// <summary>
    /// Record fields are exposed through setters that set IsConfEdit and raise PropertyChanged only
    /// when the value changes; the live values Wert and Counter raise the event but never touch
    /// IsConfEdit.
    /// </summary>
    public class pmBlock_Frequenz_Out : pmBlock
    {
        //*************** Felder

        //Feldvariablen
        private UInt16 _min;
        /// <summary>
        /// Value selector for ch_in, stored beside it at offset 7 and starting at 0 like
        /// SetDefault's value.
        /// </summary>
        private byte _ch_in_valsel;
        /// <summary>
        /// Counter target stored as four bytes at offsets 12-15; TrueCounts reads and writes it
        /// unchanged.
        /// </summary>
        private UInt32 _counts;
        private byte _ch_cnt_valsel;

        /// <summary>
        /// Last frequency read by UpdateValues or set through cca_Val; it is sent by WriteWert, not
        /// by WriteParameter.
        /// </summary>
        private float _Wert;
        private float _Counter;

        /// <summary>
        /// These initial values equal what SetDefault assigns, so a freshly built block and a reset
        /// block hold the same record.
        /// </summary>
        private UInt16 _max = 65535;
        private byte _ch_in = 255;
        private byte _ch_run = 255;
        private UInt16 _cf_dif = 1;
        private byte _chreset = 255;
        private byte _prescaler = 4;
        private byte _ch_cnt = 255;

        // Bit-Positionenen im Parameter-Byte ***
        private byte AutoResetCounter_BM = (1 << 4);
        /// <summary>
        /// Single-bit masks for the parameter byte, matching the BitPos entries in
        /// GetParamOptionList and the bit table below.
        /// </summary>
        private byte PrevRunChState_BM = (1 << 0);
        private byte direction_BM = (1 << 1);
        private byte SetMinNull_BM = (1 << 2);
        private byte IsSet_BM = (1 << 3);
        /// <summary>
        /// Mask 0xE0: the top three bits of param hold the sub-function, so it ranges 0-7.
        /// </summary>
        private byte Function_BM = ((1 << 7) | (1 << 6) | (1 << 5));
        /// <summary>
        /// Clock rate in Hz used by all Real* conversions; it stays 1 until UpdateScale meets a
        /// prescaler of 0-7, which happens through InitParameter or PreSc.
        /// </summary>
        private float cf = 1;
        /*
        // Parameter-Bits
        // ----------------------------
        // Nr. Bit Value Bezeichnung
   
   
        // - 0 0 1 PrevRunChState
        // - 1 1 2 direction
        // - 2 2 4 SetMinNull
   
        // - 3 3 8 IsSet
        // - 4 4 10 AutoResetCounter
        // - 5 5 20 Function
        // - 6 6 40 Function
        // - 7 7 80 Function
        */


        public enum SubFuction : int
        {
            /// <summary>
            /// Values equal the three-bit Function field read from param; 0 means no sub-function
            /// selected.
            /// </summary>
            Frequenz = 1,
            Frequenz_mit_Counter = 2,
            Frequenz_mit_Counter_Stopp = 3,
            keine = 0
        }



        //*************** Konstruktoren

        public pmBlock_Frequenz_Out()
        {
            // Parameterless construction leaves param, Id and the record fields at their defaults
            // and does not run UpdateScale.
            this.BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_FREQUENZ_OUT;
            this.HasDigitalValues = true;
            this.HasNumericValues = true;
            this.SetDefaultMetaInfo();
           

        }
        public pmBlock_Frequenz_Out(byte id)
        {
            // Same setup as the parameterless constructor, with only the Id assigned in addition.
            Id = id;
            this.BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_FREQUENZ_OUT;
            this.HasDigitalValues = true;
            this.HasNumericValues = true;
            this.SetDefaultMetaInfo();
            
        }
        /// <summary>
        /// BlockFunction is taken from ba[0] inside InitParameter, so it is not preset here; ba
        /// must hold at least 19 bytes or InitParameter throws.
        /// </summary>
        public pmBlock_Frequenz_Out(byte id, byte[] ba)
        {
            this.HasDigitalValues = true;
            this.HasNumericValues = true;
            this.SetDefaultMetaInfo();
            this.InitParameter(id, ba);
        }
        /// <summary>
        /// Storing pmSys first is needed because ReadParameter, WriteParameter, UpdateValues and
        /// WriteWert all go through pmSys.command.
        /// </summary>
        public pmBlock_Frequenz_Out(umsr_port.pm.pmSystem sys, byte id, byte[] ba)
        {
            this.pmSys = sys;
            this.HasDigitalValues = true;
            this.HasNumericValues = true;
            this.SetDefaultMetaInfo();
            this.InitParameter(id, ba);
        }



        #region Override-Methoden / Properties

        #region 
        //***
        //Symbol für Kanalliste 
        public override BitmapImage Symbol
        {
            get
            {
                // Function 0 and sub-functions 1-3 share the same image; values 4-7 fall to the
                // default branch and yield null.
                if (this.Function == 0)
                {
                    return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/aout.png"));
                }
                else
                {
                    switch ((SubFuction)this.Function)
                    {
                        case SubFuction.Frequenz:
                            return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/aout.png"));
                        case SubFuction.Frequenz_mit_Counter:
                            return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/aout.png"));
                        case SubFuction.Frequenz_mit_Counter_Stopp:
                            return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/aout.png"));

                        default:
                            return null;
                    }
                }
            }
        }

        //***
        //***

        // Funktionsfeld


        public UInt16 min
        {
            // Lower tick limit; RealMax and RealMinT compute from it, so the highest frequency and
            // shortest period come from min.
            get { return _min; }


            set
            {
                // The equality test keeps a re-assignment of the same value, such as the one
                // InitParameter makes on reload, from raising IsConfEdit.
                if (this._min != value)
                {
                    IsConfEdit = true;
                    this._min = value;

                    OnPropertyChanged(new PropertyChangedEventArgs("min"));
                }
            }
        }






        public UInt16 max
        {
            // Upper tick limit; RealMin and RealMaxT compute from it.
            get { return _max; }


            set
            {
                if (this._max != value)
                {
                    IsConfEdit = true;
                    this._max = value;

                    OnPropertyChanged(new PropertyChangedEventArgs("max"));
                }
            }
        }






        public byte ch_in
        {
            // Input channel for the frequency value; it is one of the four links IfChannelLinkTo
            // checks.
            get { return _ch_in; }


            set
            {
                if (this._ch_in != value)
                {
                    IsConfEdit = true;
                    this._ch_in = value;

                    OnPropertyChanged(new PropertyChangedEventArgs("ch_in"));
                }
            }
        }






        public byte ch_in_valsel
        {
            get { return _ch_in_valsel; }


            set
            {
                if (this._ch_in_valsel != value)
                {
                    IsConfEdit = true;
                    this._ch_in_valsel = value;

                    OnPropertyChanged(new PropertyChangedEventArgs("ch_in_valsel"));
                }
            }
        }






        public byte ch_run
        {
            // Channel that switches the output on (input index 1).
            get { return _ch_run; }


            set
            {
                if (this._ch_run != value)
                {
                    IsConfEdit = true;
                    this._ch_run = value;

                    OnPropertyChanged(new PropertyChangedEventArgs("ch_run"));
                }
            }
        }





        public UInt16 cf_dif
        {
            // Stored at offsets 9-10, but UpdateScale overwrites it from the prescaler whenever
            // that runs, e.g. prescaler 4 gives 8.
            get { return _cf_dif; }


            set
            {
                if (this._cf_dif != value)
                {
                    IsConfEdit = true;
                    this._cf_dif = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("cf_dif"));
                }
            }
        }





        public byte chreset
        {
            // Reset input channel (input index 2).
            get { return _chreset; }


            set
            {
                if (this._chreset != value)
                {
                    IsConfEdit = true;
                    this._chreset = value;

                    OnPropertyChanged(new PropertyChangedEventArgs("chreset"));
                }
            }
        }




        public UInt32 counts
        {
            get { return _counts; }


            set
            {
                if (this._counts != value)
                {
                    IsConfEdit = true;
                    this._counts = value;

                    OnPropertyChanged(new PropertyChangedEventArgs("counts"));
                }
            }
        }




        public byte prescaler
        {
            // Selects cf and cf_dif in UpdateScale; setting it here does not rescale, whereas
            // PreSc does.
            get { return _prescaler; }


            set
            {
                if (this._prescaler != value)
                {
                    IsConfEdit = true;
                    this._prescaler = value;

                    OnPropertyChanged(new PropertyChangedEventArgs("prescaler"));
                }
            }
        }




        public byte ch_cnt
        {
            // Channel that supplies the counter comparison value, with ch_cnt_valsel as its
            // selector (input index 3).
            get { return _ch_cnt; }


            set
            {
                if (this._ch_cnt != value)
                {
                    IsConfEdit = true;
                    this._ch_cnt = value;

                    OnPropertyChanged(new PropertyChangedEventArgs("ch_cnt"));
                }
            }
        }





        public byte ch_cnt_valsel
        {
            get { return _ch_cnt_valsel; }


            set
            {
                if (this._ch_cnt_valsel != value)
                {
                    IsConfEdit = true;
                    this._ch_cnt_valsel = value;

                    OnPropertyChanged(new PropertyChangedEventArgs("ch_cnt_valsel"));
                }
            }
        }




        /// <summary>
        /// Describes flag bits 0-4 only; the three Function bits are set through Function and
        /// GetSubFunction instead.
        /// </summary>
        public override List<pmBlockParamDesc> GetParamOptionList()
        {
            List<pmBlockParamDesc> pp = new List<pmBlockParamDesc>() {
                new pmBlockParamDesc() { BitPos=4, BitCount=1, Label="AutoResetCounter", Desc="Der Zähler wird nach erreichen des Zählerwerts automatisch zurückgesetzt" },
                new pmBlockParamDesc() { BitPos=0, BitCount=1, Label="PrevRunChState", Desc="Vorhergehender Zustand des Run-Eingangs" },
                new pmBlockParamDesc() { BitPos=1, BitCount=1, Label="direction", Desc="Richtung" },
                new pmBlockParamDesc() { BitPos=2, BitCount=1, Label="SetMinNull", Desc="Ist der Sollfrequenzwert kleiner min dann abschalten" },
                new pmBlockParamDesc() { BitPos=3, BitCount=1, Label="IsSet", Desc="Frequenz wird ausgegeben" }
            };
            return pp;
        }





        public bool AutoResetCounter
        {
            // Unlike the record setters, the flag setters write param directly, leave IsConfEdit
            // alone and raise PropertyChanged on every set.
            get { return ((this.param & this.AutoResetCounter_BM) != 0); }
            set
            {
                if (value)
                    this.param |= this.AutoResetCounter_BM;
                else
                    this.param = (byte)(this.param & ~(this.AutoResetCounter_BM));

                OnPropertyChanged(new PropertyChangedEventArgs("AutoResetCounter"));
            }
        }
        public bool PrevRunChState
        {
            get { return ((this.param & this.PrevRunChState_BM) != 0); }
            set
            {
                // PrevRunChState-Bit  0 (Wert=1)
                if (value)
                    this.param |= this.PrevRunChState_BM;
                else
                    this.param = (byte)(this.param & ~(this.PrevRunChState_BM));

                OnPropertyChanged(new PropertyChangedEventArgs("PrevRunChState"));
            }
        }
        public bool direction
        {
            get { return ((this.param & this.direction_BM) != 0); }
            set
            {
                // direction-Bit  1 (Wert=2)
                if (value)
                    this.param |= this.direction_BM;
                else
                    this.param = (byte)(this.param & ~(this.direction_BM));

                OnPropertyChanged(new PropertyChangedEventArgs("direction"));
            }
        }
        public bool SetMinNull
        {
            get { return ((this.param & this.SetMinNull_BM) != 0); }
            set
            {
                // SetMinNull-Bit  2 (Wert=4)
                if (value)
                    this.param |= this.SetMinNull_BM;
                else
                    this.param = (byte)(this.param & ~(this.SetMinNull_BM));

                OnPropertyChanged(new PropertyChangedEventArgs("SetMinNull"));
            }
        }
        public override bool IsSet
        {
            get { return ((this.param & this.IsSet_BM) != 0); }
            set
            {
                // IsSet-Bit  3 (Wert=8)
                if (value)
                    this.param |= this.IsSet_BM;
                else
                    this.param = (byte)(this.param & ~(this.IsSet_BM));

                OnPropertyChanged(new PropertyChangedEventArgs("IsSet"));
            }
        }


        public override byte Function
        {
            get
            {
                // Example: param 0x47 masks to 0x40, shifted right by 5 gives 2, i.e.
                // Frequenz_mit_Counter.
                return (byte)((this.param & this.Function_BM) >> 5);
            }

            set
            {
                // Bits shifted past bit 7 are lost in the byte cast, so only the low three bits of
                // value count; 9 becomes 0x20, i.e. function 1.
                byte a = (byte)(value << 5);
                // Clearing the old function bits first makes the new value replace them rather
                // than merge with them; flag bits 0-4 are kept.
                this.param &= (byte)~this.Function_BM;
                this.param |= a;
                OnPropertyChanged(new PropertyChangedEventArgs("Function"));
                // Text, symbol and name depend on Function, so bindings to them are refreshed here
                // too.
                OnPropertyChanged(new PropertyChangedEventArgs("FunctText"));
                OnPropertyChanged(new PropertyChangedEventArgs("Symbol"));
                OnPropertyChanged(new PropertyChangedEventArgs("ShortFunctText"));
                OnPropertyChanged(new PropertyChangedEventArgs("NameIdText"));

            }
        }








        //***
        // Parameter aus Config-Array initialisieren
        // 0-> BLOCK_FUNCTION_TYPE)
        // 1 Param (BIT-Wertepaare Bit=Weritgkeit)

        //0   BLOCK_FUNCTION_TYPE                 Gerätefunktion    Uint8
        //1   param                                           Uint8   Parameter-Bits und Funktion
        //2   min  byte-array(2)                              Uint16  min
        //4   max                                             Uint16  max
        //6   ch_in           Eingabekanal	                  Uint8   Eingabekanal
        //7   ch_in_valsel    Wertauswahl bei Eingabekanal	  Uint8
        //8   ch_run          Eingabekanal	                  Uint8   Eingabekanal
        //9   cf_dif                                          Uint16
        //11  chreset
        //12   counts
        //16   prescaler
        //17   ch_cnt
        //18   ch_cnt_valsel

        public override void InitParameter(byte id, byte[] ba)
        {
            // Requires at least 19 bytes; any bytes beyond offset 18 are ignored.
            if (ba == null || ba.Length < 19 || id < 0 || id > 255)
            {
                throw new Exception("Parameter error!");
            }

            Id = id;

            // The block function comes from the record itself, so a record of another block type
            // would change it.
            BlockFunction = (umsr_port.BLOCK_FUNCTION)ba[0];                                        //0   IN (BLOCK_FUNCTION_TYPE)   Gerätefunktion    Uint8
            // param is assigned directly, bypassing the flag setters, so the notifications below
            // are raised explicitly for every flag and Function.
            param = ba[1];

            //Felder init
            OnPropertyChanged(new PropertyChangedEventArgs("AutoResetCounter"));
            OnPropertyChanged(new PropertyChangedEventArgs("PrevRunChState"));
            OnPropertyChanged(new PropertyChangedEventArgs("direction"));
            OnPropertyChanged(new PropertyChangedEventArgs("SetMinNull"));
            OnPropertyChanged(new PropertyChangedEventArgs("IsSet"));
            OnPropertyChanged(new PropertyChangedEventArgs("Function"));



            // Assigning through the properties sets IsConfEdit for each value that differs;
            // ReadParameter clears it again afterwards.
            min = BitConverter.ToUInt16(ba, 2);                           //2 min Ungewichtet, 2 Byte lang
            max = BitConverter.ToUInt16(ba, 4);                           //4 max Ungewichtet, 2 Byte lang

            ch_in = ba[6];                                                //6 Eingabekanal	                  Uint8   Eingabekanal
            ch_in_valsel = ba[7];                                         //7 ch_in_valsel    Wertauswahl bei Eingabekanal	  Uint8
            ch_run = ba[8];                                               //8 ch_run          Eingabekanal	                  Uint8   Eingabekanal
            // Read here, but InitExtValues below replaces it whenever the prescaler is 0-7.
            cf_dif = BitConverter.ToUInt16(ba, 9);
            chreset = ba[11];                                             //11  chreset
            // Four bytes from offset 12, in the same BitConverter byte order WriteParameter uses,
            // so a written record reads back unchanged.
            counts = BitConverter.ToUInt32(ba, 12);                       //12  counts
            prescaler = ba[16];                                           //16  prescaler
            ch_cnt = ba[17];                                              //17  ch_cnt
            ch_cnt_valsel = ba[18];                                       //18  ch_cnt_valsel



            // Has to follow the prescaler read, because UpdateScale derives cf and cf_dif from it.
            InitExtValues();
        }

        // Parameter-Zusatz aus Byte-Array initialisieren
        public override void InitExtParameter(byte[] ba)
        {
            // The array is not read; the only effect is clearing IsConfEdit.
            IsConfEdit = false;
        }





        //***
        // alle Paramter auf default
        public override void SetDefault()
        {
            // Resets only the record fields through their setters; param, cf and the live values
            // stay as they are, and UpdateScale is not run.
            this.min = 0;
            this.max = 65535;
            this.ch_in = 255;
            this.ch_in_valsel = 0;
            this.ch_run = 255;
            this.cf_dif = 1;
            this.chreset = 255;
            this.counts = 0;
            this.prescaler = 4;
            this.ch_cnt = 255;
            this.ch_cnt_valsel = 0;

        }



        //***
        // prüft, ob der übergebene Kanal (Parameter) mit diesem Block in Verbindung sthst
        // wenn true-> dann darf Block nicht gelöscht werden
        public override bool IfChannelLinkTo(byte id)
        {
            // Only the four channel links are checked, not the value selectors; with all of them
            // at the default 255, a query for 255 returns true.
            if (this.ch_in == id)
                return true;
            if (this.ch_run == id)
                return true;
            if (this.chreset == id)
                return true;
            if (this.ch_cnt == id)
                return true;


            return false;
        }

        //***
        // übergebene Blocknummer als Eingangswert bei diesem Block verwenden
        // indexin ist die Input-Nummer - welche soll besetzt werden
        // Nummerierung wie in "IODescList" 
        // blocknummer = abzufragende Blocknummer
        // wertauswahl = wie viel vom Wert soll übernommen werden-> (Wert, Min, Max),sonst Bit-Pos
        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            // An extension handler can take the input first; when it returns true, nothing here
            // changes and nothing is written.
            if (this.SetInToBlock_Ext(indexin, blocknummer, wertauswahl))
                return;
            // Index numbers match InIndex in the descriptor lists: 0 and 3 also store the value
            // selector, while 1 and 2 use digital inputs with no selector.
            switch (indexin)
            {
                case 0: this.ch_in = blocknummer; this.ch_in_valsel = wertauswahl; break;
                case 1: this.ch_run = blocknummer; break;
                case 2: this.chreset = blocknummer; break;
                case 3: this.ch_cnt = blocknummer; this.ch_cnt_valsel = wertauswahl; break;

                
            }
            // Each link change is sent to the controller at once, even for an index that matched
            // no case, so pmSys must be set.
            this.WriteParameter();
        }


        //***
        // Eingabe-Feldnamen auslesen (Liste wegen evtl mehrerer Werte/Funktionen
        // für Anzeige bzw zur Verschaltung verschiedener Funktionen mit Ein-/Ausgängen
        public override List<pmBlockIODesc> IODescList
        {

            get
            {
                // A non-null list from Get_Ext_IODescList, which varies with the sub-function,
                // takes precedence over the full list built below.
                List<pmBlockIODesc> io = this.Get_Ext_IODescList();
                if (io != null)
                    return io;

                io = new List<pmBlockIODesc>();


                //InIndex -1 wenn kein Eingang für Block wählbar, |InIndex |> 1000, wenn der Eingang ein exclusiver Eingang, also nur einfach gelegt werden kann
                //IsDigital -1 wenn es bei diesem Eingang um den Channel eines Ausgangs geht, der im Startup geprüft wird

                io.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch_in, ChSel = ch_in_valsel, Label = "ch_in", Desc = "Eingangswert-Kanalnummer", InIndex = 0 });                    //00
                // Digital inputs carry ChSel 201, the same index GetlOutValueByIndex uses for the
                // IsSet bit.
                io.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch_run, ChSel = 201, Label = "ch_run", Desc = "Ausgabe einschalten", InIndex = 1 });                      //01
                io.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = chreset, ChSel = 201, Label = "chreset", Desc = "Reset-Kanalnummer", InIndex = 2 });                    //02
                io.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch_cnt, ChSel = ch_cnt_valsel, Label = "ch_cnt", Desc = "Kanalnummer für Zählwert-Vergleichswert", InIndex = 3 });   //03

                
                // ************************ OUT ****************
                // ************************ OUT ****************
                // ************************ OUT ****************
                io.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = "IsSet", Desc = "dig. Ausgang gesetzt" });
                // Outputs have no InIndex; their ChSel values 0, 1 and 201 are the indices
                // GetlOutValueByIndex answers.
                io.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = "Wert", Desc = "Hauptwert, Wertauswahl 0", IsCodeVal = false });
                io.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 1, Label = "Counter", Desc = "Anzahl Impulse", IsCodeVal = false });



                return io;
            }

            set
            {
                // Assignments to the list are ignored; it is rebuilt on every read.
                ;
            }
        }


        //***
        // Parameter aus Controller lesen, setzt auch IsConfEdit auf False
        public override void ReadParameter()
        {


            // Reads 19 bytes at the block's configuration address; InitParameter throws if the
            // reply is null or shorter.
            uint a = pmBlockFactory.GetConfigAddresFromId(this.Id);
            byte[] ba = this.pmSys.command.SystemBinReadConfig("1", a.ToString(), "19");
            InitParameter(this.Id, ba);
            // Cleared after InitParameter because its property setters mark every changed field as
            // edited.
            this.IsConfEdit = false;

        }
        //***
        // Parameter im Controller schreiben, setzt auch IsConfEdit auf False
        public override void WriteParameter()
        {
            // The offsets mirror InitParameter exactly, so any change to the layout has to be made
            // in both places and in the other WriteParameter overload.
            byte[] paras = new byte[19];

            paras[0] = (byte)this.BlockFunction;

            paras[1] = this.param;


            // GetBytes of a UInt16 yields two bytes, filling offsets 2-3 and then 4-5.
            Buffer.BlockCopy(BitConverter.GetBytes(this.min), 0, paras, 2, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(this.max), 0, paras, 4, 2);


            paras[6] = ch_in;
            paras[7] = ch_in_valsel;
            paras[8] = ch_run;
            Buffer.BlockCopy(BitConverter.GetBytes(this.cf_dif), 0, paras, 9, 2);


            paras[11] = chreset;
            // counts fills four bytes, offsets 12-15, leaving 16-18 for the single-byte fields.
            Buffer.BlockCopy(BitConverter.GetBytes(this.counts), 0, paras, 12, 4);
            paras[16] = prescaler;
            paras[17] = ch_cnt;
            paras[18] = ch_cnt_valsel;
            

            uint a = pmBlockFactory.GetConfigAddresFromId(this.Id);
            // The record is sent to the same address ReadParameter reads from.
            this.pmSys.command.SystemWriteConfig("1", a.ToString(), "19", paras);

            // The flag is cleared only after the send call returns; if it throws, the block stays
            // marked as edited.
            this.IsConfEdit = false;

            WriteExtParameter();

            // Only this overload calls UpdateConfig; the array overload below stops after
            // WriteExtParameter.
            UpdateConfig();
        }


        //***
        // Parameter in zu sendendes Array schreiben, setzt auch IsConfEdit auf False
        public override void WriteParameter(byte[] destarray)
        {
            // Builds the same 19-byte record but places it into a caller's configuration image
            // instead of sending it.
            byte[] paras = new byte[19];

            paras[0] = (byte)this.BlockFunction;

            paras[1] = this.param;


            Buffer.BlockCopy(BitConverter.GetBytes(this.min), 0, paras, 2, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(this.max), 0, paras, 4, 2);

            paras[6] = ch_in;
            paras[7] = ch_in_valsel;
            paras[8] = ch_run;
            Buffer.BlockCopy(BitConverter.GetBytes(this.cf_dif), 0, paras, 9, 2);


            paras[11] = chreset;
            Buffer.BlockCopy(BitConverter.GetBytes(this.counts), 0, paras, 12, 4);
            paras[16] = prescaler;
            paras[17] = ch_cnt;
            paras[18] = ch_cnt_valsel;

            uint a = pmBlockFactory.GetConfigAddresFromId(this.Id);

            // destarray must reach at least the address plus 19 bytes, otherwise Buffer.BlockCopy
            // throws an ArgumentException.
            Buffer.BlockCopy(paras, 0, destarray, (int)a, 19);

            this.IsConfEdit = false;

            WriteExtParameter();
        }






        //***
        // Liste der Subfunktionen
        public override Dictionary<byte, string> GetSubFunction()
        {
            // The keys equal the SubFuction values; 0 is not offered as a choice.
            Dictionary<byte, string> res = new Dictionary<byte, string>() {
                { (byte)1, "Frequenz" },
                { (byte)2, "Frequenz mit Counter" },
                { (byte)3, "Frequenz mit Counter Stopp" }
            };
            return res;
        }

        //***
        // Kurzbeschreibung der Funktion
        public override string ShortFunctText
        {
            get
            {
                // Function 0 and values 4-7 yield an empty suffix.
                switch ((SubFuction)this.Function)
                {
                    case SubFuction.Frequenz:
                        return "-Frq";
                    case SubFuction.Frequenz_mit_Counter:
                        return "-FrqCnt";
                    case SubFuction.Frequenz_mit_Counter_Stopp:
                        return "-FrqCntStop";
                    default:
                        return "";
                }
            }
        }

        //***
        // Name der Funktion
        // hierbei explizites Sprachenhandling über Ressourcen
        public override string FunctText
        {
            get
            {
                switch ((SubFuction)this.Function)
                {
                    case SubFuction.Frequenz:
                        // TryFindResource returns null for a missing key, so this text can be null
                        // when a resource dictionary lacks the entry.
                        return ((string)Application.Current.TryFindResource("SubFuncDesc_KEY_13_Frequenz"));
                    case SubFuction.Frequenz_mit_Counter:
                        return ((string)Application.Current.TryFindResource("SubFuncDesc_KEY_13_Frequenz_mit_Counter"));
                    case SubFuction.Frequenz_mit_Counter_Stopp:
                        return ((string)Application.Current.TryFindResource("SubFuncDesc_KEY_13_Frequenz_mit_Counter_Stopp"));
                    default:
                        return "";
                }
            }
        }


        //***
        // Ausgabeverwaltung (redirect auf Last Out-Values)

        public override double GetlOutValueByIndex(int index)
        {
            // The index is the ChSel of an output descriptor: 0 for the frequency, 1 for the
            // counter and 201 for the IsSet bit mapped to 1 or 0.
            switch (index)
            {
                case 0:
                    return (double)this.Wert;
                case 1:
                    return (double)this.Counter;
                case 201:
                    return this.IsSet ? 1 : 0;



                default:
                    return 0;
            }
        }


        public float Wert
        {
            // Set by UpdateValues and cca_Val; sent to the controller only through WriteWert.
            get { return _Wert; }


            set
            {
                if (this._Wert != value)
                {
                    this._Wert = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Wert"));
                }
            }
        }


        public float Counter
        {
            get { return _Counter; }


            set
            {
                if (this._Counter != value)
                {
                    this._Counter = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Counter"));
                }
            }
        }

        //***
        // UpdateValues - Einzelwerte vom System lesen
        // Frequenz und Zählerstand werden in Wert und Counter gehalten,
        // der digitale Ausgang in IsSet
        public override void UpdateValues()
        {

            // Request buffer: a two-byte little-endian count followed by three (block id, value
            // selector) pairs, 8 bytes in all.
            byte[] ba = new byte[2 * 4];

            // A count of 3 gives ba[0] = 3 and ba[1] = 0.
            UInt16 num_get_vals = 3;
            ba[0] = (byte)num_get_vals;
            ba[1] = (byte)(num_get_vals >> 8);

            ba[2] = this.Id;
            ba[3] = (byte)0;

            ba[4] = this.Id;
            ba[5] = (byte)1;

            ba[6] = this.Id;
            // The third pair uses selector 200; its answer is the single byte read at offset 8 of
            // the reply.
            ba[7] = (byte)200;





            // Expects 9 bytes back: two four-byte floats for the first two selectors and one
            // status byte.
            byte[] bret = this.pmSys.command.SystemReadValues(ba, 9);
            if (bret == null || bret.Length < 9)
            {
                throw new Exception("Fehlerhaftes Ergebnis bei UpdateValues");
            }
            this.Wert = (float)BitConverter.ToSingle(bret, 0);                    //Wert
            this.Counter = (float)BitConverter.ToSingle(bret, 4);                 //Counter

            // IsConfEdit is saved and restored around the IsSet update, so a live-value poll
            // leaves the configuration flag as it was.
            bool confedit = this.IsConfEdit;

            byte dig = bret[8];                                                    // digitale Ausgaben
            // The output bit is taken from the reply byte with the same bit-3 mask used in param,
            // so it is written into param as well.
            this.IsSet = (dig & this.IsSet_BM) != 0;
            this.IsSet = (dig & this.IsSet_BM) != 0;

            this.IsConfEdit = confedit;
            UpdateValuesExt();
        }

        //***
        // Ext-Values initialiseren
        public override void InitExtValues()
        {
            // Runs after every InitParameter, which keeps cf consistent with the loaded prescaler.
            this.UpdateScale();
        }



        private void UpdateScale()
        {
            // cf times cf_dif is 16e6 in every listed case, e.g. prescaler 5 gives 0.25e6 Hz with
            // divider 64; prescalers above 7 leave both values unchanged.
            switch (this.prescaler)
            {
                case 0:
                // cf_dif is assigned through its property, so a changed divider also sets
                // IsConfEdit.
                case 1: { this.cf = 16e6F; cf_dif = 1; break; }
                case 2: { this.cf = 8e6F; cf_dif = 2; break; }
                case 3: { this.cf = 4e6F; cf_dif = 4; break; }
                case 4: { this.cf = 2e6F; cf_dif = 8; break; }
                case 5: { this.cf = 0.25e6F; cf_dif = 64; break; }
                case 6: { this.cf = 0.0625e6F; cf_dif = 256; break; }
                case 7: { this.cf = 0.015625e6F; cf_dif = 1024; break; }
                default: break;
            }
        }





        //***
        // setzen des Frequenz-Sollwerts
        public void WriteWert()
        {
            // Formatting with en-GB gives a '.' decimal separator whatever the current culture;
            // the value goes to value index 0 of this block.
            this.pmSys.command.BlockSetValue(this.Id.ToString(), "0", (this.Wert.ToString(CultureInfo.CreateSpecificCulture("en-GB"))));


        }



        /// <summary>
        /// One hundredth of the span between the highest and lowest frequency, e.g. 1000 Hz and
        /// 30.518 Hz give 9.69482.
        /// </summary>
        public double TempCurrenntTopFRQVal
        {
            get
            {
                double max = this.RealMax;
                double min = this.RealMin;
                return (max - min) / 100;

            }
        }
        public double TempCurrenntTopTVal
        {
            get
            {
                double max = this.RealMaxT;
                double min = this.RealMinT;
                return (max - min) / 100;
            }
        }

        public double TempCurrenntTopTicksVal
        {
            get
            {
                double max = this.RealMaxTicks;
                double min = this.RealMinTicks;
                return (max - min) / 100;
            }
        }



        /// <summary>
        /// The highest frequency comes from the smallest tick count min; RealMax and RealMin swap
        /// roles relative to the stored fields.
        /// </summary>
        public double RealMax
        {
            get
            {
                // Frequency = cf / (min + 1), rounded to 3 places; with cf 2e6 and min 1999 this
                // gives 1000 Hz.
                return Math.Round((double)(cf / (this.min + 1)), 3);
            }
            set
            {
                int m;
                // Inverse of the getter: 1000 Hz at cf 2e6 gives 2e6 / 1000 - 1 = 1999, then the
                // result is clamped to 1..65535.
                m = (int)((double)cf / value - 1);
                if (m < 1)
                    m = 1;
                if (m > 65535)
                    m = 65535;
                this.min = (UInt16)m;
                OnPropertyChanged(new PropertyChangedEventArgs("RealMax"));
            }
        }


        public double RealMin
        {
            get
            {
                // With cf 2e6 and the default max 65535: 2e6 / 65536 = 30.517578..., shown as
                // 30.518 Hz.
                return Math.Round((double)(cf / (this.max + 1)), 3);
            }
            set
            {
                int m;
                // Same inverse as RealMax, but this setter applies only the upper limit of 65535
                // before storing into max.
                m = (int)((double)cf / value - 1);
                if (m > 65535)
                    m = 65535;
                this.max = (UInt16)m;
                OnPropertyChanged(new PropertyChangedEventArgs("RealMin"));
            }
        }
        public double RealMaxT
        {
            // Period in microseconds from the upper tick limit: (65535 + 1) / 2e6 * 1e6 = 32768
            // µs.
            get { return Math.Round((double)((this.max + 1) / cf * 1e6F), 10); }

            set
            {
                int m;
                // Microseconds to ticks: 100 µs at 2 MHz gives 2e6 * 100 / 1e6 - 1 = 199. This
                // setter raises the value to at least 1 and caps it at 65535.
                m = (int)((double)cf * value / 1e6 - 1);
                if (m < 1)
                    m = 1;
                if (m > 65535)
                    m = 65535;
                this.max = (UInt16)m;
                // Changing max moves the period, the lowest frequency, the raw ticks and every
                // span value, so each of these bindings is refreshed.
                OnPropertyChanged(new PropertyChangedEventArgs("RealMaxT"));
                OnPropertyChanged(new PropertyChangedEventArgs("RealMin"));
                OnPropertyChanged(new PropertyChangedEventArgs("RealMaxTicks"));
                OnPropertyChanged(new PropertyChangedEventArgs("TempCurrenntTopFRQVal"));
                OnPropertyChanged(new PropertyChangedEventArgs("TempCurrenntTopTVal"));
                OnPropertyChanged(new PropertyChangedEventArgs("TempCurrenntTopTicksVal"));

            }
        }
        public double RealMinT
        {
            // Shortest period from min: with min 0 and cf 2e6 this is 1 / 2e6 * 1e6 = 0.5 µs.
            get { return Math.Round((double)((this.min + 1) / cf * 1e6F), 10); }

            set
            {
                int m;
                // Microseconds to ticks as in RealMaxT, but with only the upper limit of 65535
                // applied before storing into min.
                m = (int)((double)cf * value / 1e6 - 1);
                if (m > 65535)
                    m = 65535;
                this.min = (UInt16)m;
                OnPropertyChanged(new PropertyChangedEventArgs("RealMax"));
                OnPropertyChanged(new PropertyChangedEventArgs("RealMinT"));
                OnPropertyChanged(new PropertyChangedEventArgs("RealMinTicks"));
                OnPropertyChanged(new PropertyChangedEventArgs("TempCurrenntTopFRQVal"));
                OnPropertyChanged(new PropertyChangedEventArgs("TempCurrenntTopTVal"));
                OnPropertyChanged(new PropertyChangedEventArgs("TempCurrenntTopTicksVal"));

            }
        }


        /// <summary>
        /// Raw access to max for editing in ticks; the derived period and frequency views are
        /// notified afterwards.
        /// </summary>
        public UInt16 RealMaxTicks
        {
            get { return this.max; }
            set
            {
                this.max = value;
                OnPropertyChanged(new PropertyChangedEventArgs("RealMaxT"));
                OnPropertyChanged(new PropertyChangedEventArgs("RealMin"));
                OnPropertyChanged(new PropertyChangedEventArgs("RealMaxTicks"));
                OnPropertyChanged(new PropertyChangedEventArgs("TempCurrenntTopFRQVal"));
                OnPropertyChanged(new PropertyChangedEventArgs("TempCurrenntTopTVal"));
                OnPropertyChanged(new PropertyChangedEventArgs("TempCurrenntTopTicksVal"));

            }
        }


        /// <summary>
        /// Raw access to min, refreshing the views derived from min.
        /// </summary>
        public UInt16 RealMinTicks
        {
            get { return this.min; }
            set
            {
                this.min = value;
                OnPropertyChanged(new PropertyChangedEventArgs("RealMax"));
                OnPropertyChanged(new PropertyChangedEventArgs("RealMinT"));
                OnPropertyChanged(new PropertyChangedEventArgs("RealMinTicks"));
                OnPropertyChanged(new PropertyChangedEventArgs("TempCurrenntTopFRQVal"));
                OnPropertyChanged(new PropertyChangedEventArgs("TempCurrenntTopTVal"));
                OnPropertyChanged(new PropertyChangedEventArgs("TempCurrenntTopTicksVal"));

            }
        }




        /// <summary>
        /// Changing the prescaler keeps the stored tick limits, so the derived frequencies move:
        /// min 1999 reads 1000 Hz at prescaler 4 and 2000 Hz at prescaler 3.
        /// </summary>
        public byte PreSc
        {
            get { return this.prescaler; }
            set
            {
                this.prescaler = value;
                // UpdateScale has to run before the notifications so bound views read the new cf.
                this.UpdateScale();


                OnPropertyChanged(new PropertyChangedEventArgs("RealMax"));
                OnPropertyChanged(new PropertyChangedEventArgs("RealMin"));
                OnPropertyChanged(new PropertyChangedEventArgs("RealMaxT"));
                OnPropertyChanged(new PropertyChangedEventArgs("RealMinT"));
                OnPropertyChanged(new PropertyChangedEventArgs("RealMinTicks"));
                OnPropertyChanged(new PropertyChangedEventArgs("RealMaxTicks"));
                OnPropertyChanged(new PropertyChangedEventArgs("max"));
                OnPropertyChanged(new PropertyChangedEventArgs("min"));
                OnPropertyChanged(new PropertyChangedEventArgs("TempCurrenntTopFRQVal"));
                OnPropertyChanged(new PropertyChangedEventArgs("TempCurrenntTopTVal"));
                OnPropertyChanged(new PropertyChangedEventArgs("TempCurrenntTopTicksVal"));

            }
        }





        public UInt16 cca_Val
        {
            // Ticks for the current frequency, cf / Wert - 1: Wert 1000 at cf 2e6 gives 1999; Abs
            // keeps the cast from a negative float.
            get { return (UInt16)(Math.Abs(((cf / this.Wert) - 1))); }
            set
            {
                // value + 1 is computed as int, so 65535 does not wrap; 1999 at cf 2e6 sets Wert
                // to 1000.
                this.Wert = cf / (value + 1);
                OnPropertyChanged(new PropertyChangedEventArgs("cca_Val"));
            }

        }



        //raw-Wert des Prozessor-Zählers
        public UInt32 TrueCounts { get { return this.counts; } set { this.counts = value; } }

        public String ValueText
        {
            get
            {
                // F5 is the fallback, used when Format is null or empty or when it throws during
                // formatting.
                String wstr = this.Wert.ToString("F5");
                if (this.Format != null && this.Format.Length > 0)
                {
                    try
                    {
                        wstr = this.Wert.ToString(Format);
                    }
                    catch (Exception)
                    {
                        wstr = this.Wert.ToString("F5");
                    }
                }
                // The counter is shown without decimals, e.g. "f = 1000.00000 Hz,  Zähler = 12".
                return "f = "+wstr+" Hz,  Zähler = "+this.Counter.ToString("F0");

            }

        }


        public override List<pmBlockIODesc> Get_Ext_IODescList()
        {
            // The IsSet and frequency outputs come first for every sub-function; Function 0 and
            // values 4-7 get only these two entries.
            List<pmBlockIODesc> io = new List<pmBlockIODesc>();
            io.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = "IsSet", Desc = "Frequenzausgabe aktiv" });
            io.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = "Frequenz", Desc = "aktuelle Frequenz am Ausgang", IsCodeVal = false });
            switch ((SubFuction)this.Function)
            {
                case SubFuction.Frequenz:
                    
                    // Plain frequency output offers just the value input and the run input.
                    io.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch_in, ChSel = ch_in_valsel, Label = "Frq-Wert", Desc = "Eingangswert-Kanalnummer", InIndex = 0 });                    //00
                    io.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch_run, ChSel = 201, Label = "Ein/Aus", Desc = "Ausgabe einschalten", InIndex = 1 });                      //01

                    break;
                case SubFuction.Frequenz_mit_Counter:
                    io.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch_in, ChSel = ch_in_valsel, Label = "Frq-Wert", Desc = "Eingangswert-Kanalnummer", InIndex = 0 });                    //00
                    io.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch_run, ChSel = 201, Label = "Ein/Aus", Desc = "Ausgabe einschalten", InIndex = 1 });                      //01
                    // The counting variants add the reset input and the Counter output.
                    io.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = chreset, ChSel = 201, Label = "Reset", Desc = "Reset-Kanalnummer", InIndex = 2 });                    //02
                    io.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 1, Label = "Counter", Desc = "Anzahl Impulse", IsCodeVal = false });

                    break;
                case SubFuction.Frequenz_mit_Counter_Stopp:
                    // In this sub-function the InIndex values follow the ones SetInToBlock
                    // handles. A change to either mapping has to be checked against the other.
                    io.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch_in, ChSel = ch_in_valsel, Label = "Frq-Wert", Desc = "Eingangswert-Kanalnummer", InIndex = 0 });                    //00
                    // Only this variant offers the comparison-value channel, and it is listed
                    // before the run input even though its InIndex is 3.
                    io.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = ch_cnt, ChSel = ch_cnt_valsel, Label = "Zählwert", Desc = "Kanalnummer für Zählwert-Vergleichswert", InIndex = 3 });   //03
                    // Here the run input is labelled for a rising edge rather than a plain on/off
                    // level.
                    io.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch_run, ChSel = 201, Label = "Ein-Flanke", Desc = "Ausgabe einschalten bei steigender Flanke", InIndex = 1 });                      //01
                    io.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = chreset, ChSel = 201, Label = "Reset", Desc = "Reset-Kanalnummer", InIndex = 2 });                    //02
                    io.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 1, Label = "Counter", Desc = "Anzahl Impulse", IsCodeVal = false });

                    break;
                default: break;
            }

            return io;
        }
        #endregion


        #endregion









    }
}
