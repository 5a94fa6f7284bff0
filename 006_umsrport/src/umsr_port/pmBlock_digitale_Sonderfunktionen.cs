/*
 * Models a configurable digital special-function block with a 12-byte configuration record. The
 * record holds a param byte that packs four flag bits and a 4-bit Function code, two input links
 * and two 32-bit fields. InitParameter parses the record, and ReadParameter fetches it from the
 * device at the address pmBlockFactory gives for Id. Both WriteParameter overloads rebuild the
 * same layout, one for the device and one for a caller's configuration image. Function selects the
 * mode, and the symbol, texts, labels, option and second-input switches and the IO list from
 * Get_Ext_IODescList are all switches over it. UpdateValues polls the live float and the flag bits
 * without leaving the block marked as edited.
 */
namespace umsr_port
{
    /// <summary>
    /// Carries both digital and numeric values. The digital output is reached with value selector
    /// 201 and the float Wert with selector 0, in both GetlOutValueByIndex and the IO descriptor
    /// lists.
    /// </summary>
    public class pmBlock_digitale_Sonderfunktionen : pmBlock
    {
        /// <summary>
        /// Mode-dependent 32-bit configuration value. SettingsLabelText gives its caption for the
        /// current Function, and it is reset to 0 by SetDefault.
        /// </summary>
        private uint _settings;
        /// <summary>
        /// Second 32-bit configuration value. It is carried through load and save unchanged, and no
        /// member of this class interprets it.
        /// </summary>
        private uint _savedata;
        /// <summary>
        /// Live value from the device. It is not part of the 12-byte record and is filled only by
        /// UpdateValues.
        /// </summary>
        private float _Wert;
        /// <summary>
        /// Both input links start at 255, the value SetDefault also uses for an unlinked input.
        /// </summary>
        private byte _ch_in = 255;
        private byte _ch_in2 = 255;

        /// <summary>
        /// Bit masks over param: the low four bits are independent flags, and Function_BM covers
        /// the upper nibble. UpdateValues applies the same flag masks to the flag byte of the
        /// device reply.
        /// </summary>
        private byte Invertieren_BM = 0x01;
        private byte Interrupt_BM = 0x02;
        private byte RisingEdge_BM = 0x04;
        private byte IsSet_BM = 0x08;
        private byte Function_BM = 0xF0;

        /// <summary>
        /// A new BitmapImage is built from a pack URI inside the application assembly on every
        /// read. Function setter notifications for Symbol make bindings fetch it again.
        /// </summary>
        public override System.Windows.Media.Imaging.BitmapImage Symbol
        {
            get
            {
                // Function 0 ("keine") gets the generic block image; values above 14 fall through
                // to null.
                if (Function == 0) return new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/dgs.png"));
                switch ((SubFuction)Function)
                {
                    case SubFuction.Einschaltverzoegerung:
                        return new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/dgs_einschaltverzgerung.png"));
                    case SubFuction.Ausschaltverzoegerung:
                        return new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/dgs_ausschaltverzgerung.png"));
                    case SubFuction.Ein_Aus_Schaltverzoegerung:
                        return new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/dgs_einausschaltverzgerung.png"));
                    case SubFuction.Speichernde_Einschaltverzoegerung:
                        return new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/dgs_speicherndeeinschaltverzoegerung.png"));
                    case SubFuction.Wischrelais_Impulsausgabe:
                        return new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/dgs_wischrelaisimpulsausgabe.png"));
                    case SubFuction.Flankengetriggertes_Wischrelais:
                        return new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/dgs_flankengetriggerteswischrelais.png"));
                    case SubFuction.Symmetrischer_Taktgeber:
                        return new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/dgs_symmetrischertaktgeber.png"));
                    case SubFuction.Zufallsgenerator:
                        return new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/dgs_zufallsgenerator.png"));
                    case SubFuction.Selbsthalterelais:
                        return new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/dgs_selbsthalterelais.png"));
                    case SubFuction.Stromstossrelais:
                        return new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/dgs_stromstossrelais.png"));
                    case SubFuction.Betriebsstundenzaehler:
                        return new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/dgs_betriebsstundenzaehler.png"));
                    case SubFuction.Zeitstempel:
                        return new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/dgs_zeitstempel.png"));
                    case SubFuction.Impuls_Teiler:
                        return new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/dgs_impuls_teiler.png"));
                    // Impuls_Zeit_in_us reuses the timestamp image.
                    case SubFuction.Impuls_Zeit_in_us:
                        return new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/umsr_port;component/img_block/dgs_zeitstempel.png"));

                }
                return null;
            }
        }

        /// <summary>
        /// Block number feeding input 0. SetInToBlock with index 0 sets it, IfChannelLinkTo
        /// compares against it, and it travels as record byte 2.
        /// </summary>
        public byte ch_in
        {
           get { return _ch_in; }
            // Each config setter returns early on an unchanged value, so IsConfEdit is set and a
            // notification is raised only on a real change.
            set { if (_ch_in == value) { return; } IsConfEdit = true; _ch_in = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(ch_in))); }

        }

        /// <summary>
        /// Stored as record bytes 3..6. Because the setter compares first, assigning the same
        /// number twice marks the block as edited only once.
        /// </summary>
        public uint settings
        {
           get { return _settings; }
            set { if (_settings == value) { return; } IsConfEdit = true; _settings = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(settings))); }

        }

        /// <summary>
        /// Block number feeding input 1, stored as record byte 7. It is listed as an input only
        /// while Has2Ch is true for the current Function.
        /// </summary>
        public byte ch_in2
        {
           get { return _ch_in2; }
            set { if (_ch_in2 == value) { return; } IsConfEdit = true; _ch_in2 = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(ch_in2))); }

        }

        /// <summary>
        /// Stored as record bytes 8..11 and zeroed by SetDefault.
        /// </summary>
        public uint savedata
        {
           get { return _savedata; }
            set { if (_savedata == value) { return; } IsConfEdit = true; _savedata = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(savedata))); }

        }

        /// <summary>
        /// Bit positions match the *_BM masks above: 0 Invertieren, 1 Interrupt, 2 RisingEdge, 3
        /// IsSet. The Function nibble is not listed as an option.
        /// </summary>
        public override System.Collections.Generic.List<pm.pmBlockParamDesc> GetParamOptionList()
        {
            return new System.Collections.Generic.List<pm.pmBlockParamDesc>() {
                    new pm.pmBlockParamDesc(){ BitPos=0 , BitCount=1 , Label = "Invertieren" ,Desc = "" },
                    new pm.pmBlockParamDesc(){ BitPos=1 , BitCount=1 , Label = "Interrupt" ,Desc = ""},
                    new pm.pmBlockParamDesc(){ BitPos=2 , BitCount=1 , Label = "RisingEdge" ,Desc = "" },
                   new pm.pmBlockParamDesc(){ BitPos=3 , BitCount=1 , Label = "IsSet" ,Desc = "" }
            };
        }

        /// <summary>
        /// Unlike ch_in or settings, the flag setters neither compare with the old value nor set
        /// IsConfEdit. They always raise a notification, even when the bit is unchanged.
        /// </summary>
        public bool Invertieren
        {
            // Bit 0 of param. The other flag properties use bits 1..3 in the same way, and the
            // upper nibble holds Function.
            get { return (param & Invertieren_BM) != 0; }
            set
            {
                // The mask is cast back to byte because ~ promotes to int.
                if (value) { param |= Invertieren_BM; } else { param &= (byte)(~Invertieren_BM); }
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Invertieren)));
            }
        }
        /// <summary>
        /// Bit 1 of param (mask 0x02); setting it leaves the other flags and the Function nibble
        /// untouched.
        /// </summary>
        public bool Interrupt
        {
            get { return (param & Interrupt_BM) != 0; }
            set
            {

                if (value) { param |= Interrupt_BM; } else { param &= (byte)(~Interrupt_BM); }
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Interrupt)));
            }
        }
        /// <summary>
        /// Bit 2 of param (mask 0x04), handled the same way as the other flags.
        /// </summary>
        public bool RisingEdge
        {
            get { return (param & RisingEdge_BM) != 0; }
            set
            {

                if (value) { param |= RisingEdge_BM; } else { param &= (byte)(~RisingEdge_BM); }
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(RisingEdge)));
            }
        }
        /// <summary>
        /// Bit 3 of param, overriding the base IsSet. UpdateValues overwrites it from the device
        /// reply, and GetlOutValueByIndex reports it on selector 201, so it also serves as the
        /// digital output state.
        /// </summary>
        public override bool IsSet
        {
            get { return (param & IsSet_BM) != 0; }
            set
            {

                if (value) { param |= IsSet_BM; } else { param &= (byte)(~IsSet_BM); }
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(IsSet)));
            }
        }
        /// <summary>
        /// Reading shifts the upper nibble down. For example, param 0xC9 gives Function 12, while
        /// the flag bits 0x09 stay as they are.
        /// </summary>
        public override byte Function
        {
            get { return (byte)((param & Function_BM) >> 4); }
            set
            {
                // Function occupies the upper four bits of param, so only values 0..15 survive the
                // shift. For example, Function 12 gives 0xC0 and keeps the lower flag bits.
                byte tmp = (byte)(value << 4);
                // Clearing the old function bits before OR-ing keeps stale bits out. For example,
                // going from 13 (0xD0) to 2 must give 0x20, not 0xF0.
                param &= (byte)(~Function_BM);
                // A value above 15 loses its high bits in the byte cast. For example, 17 shifts to
                // 0x110, which is cut to 0x10, so Function 1 is stored.
                param |= tmp;

                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Function)));
                // Text, symbol and name all derive from Function, so each one needs its own
                // notification. UpdateLabelText covers the remaining mode-dependent labels.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(FunctText)));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Symbol)));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(ShortFunctText)));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(NameIdText)));
            }
        }

        public override void InitParameter(byte id, byte[] ba)
        {
            // Every caller must pass at least 12 bytes. The id range test can never fail for a
            // byte, so only a null or short array throws here.
            if (ba == null || ba.Length < 12 || id < 0 || id > 255) { throw new System.Exception("Parameter error!"); }

            // Id comes from the caller and not from the record, so the same bytes can be loaded
            // under any block id.
            Id = id;
            // BlockFunction is taken from record byte 0 and not fixed by the class, so the record
            // decides which block code this object reports.
            BlockFunction = (BLOCK_FUNCTION)ba[0];
            // param is assigned directly, so the flag and Function setters do not fire; the change
            // notifications below tell bindings that all derived properties changed.
            param = ba[1];
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Invertieren)));
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Interrupt)));
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(RisingEdge)));
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(IsSet)));
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Function)));
            // These setters set IsConfEdit to true whenever a value differs, so after loading the
            // block counts as edited until a caller clears it, as ReadParameter does.
            ch_in = ba[2];
            // settings comes from bytes 3..6 and savedata from bytes 8..11, both in host byte
            // order, matching WriteParameter.
            settings = System.BitConverter.ToUInt32(ba, 3);
            // Byte 7 sits between the two 32-bit fields, which is why savedata starts at offset 8
            // and not at 7.
            ch_in2 = ba[7];
            savedata = System.BitConverter.ToUInt32(ba, 8);
            // InitExtValues runs only after every record field has been assigned, so it sees the
            // fully loaded block.
            InitExtValues();
        }

        /// <summary>
        /// The extended record is not parsed here; this only clears the edited flag.
        /// </summary>
        public override void InitExtParameter(byte[] ba)
        {
            IsConfEdit = false;
        }

        /// <summary>
        /// Only the channel and settings fields are reset; param and its Function nibble are kept.
        /// 255 marks an input as unlinked.
        /// </summary>
        public override void SetDefault()
        {
            // These assignments go through the setters, so IsConfEdit becomes true whenever a
            // value actually changes. Nothing is written to the device here.
            ch_in = 255;
            settings = 0;
            ch_in2 = 255;
            savedata = 0;
        }

        /// <summary>
        /// Id keeps its default value and pmSys is not set, so this instance has no device to read
        /// from or write to until they are assigned.
        /// </summary>
        public pmBlock_digitale_Sonderfunktionen()
        {
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_SONDERFUNKTIONEN;
            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }
        /// <summary>
        /// Same setup as the parameterless constructor plus the id, and still without pmSys.
        /// </summary>
        public pmBlock_digitale_Sonderfunktionen(byte id) { this.Id = id; BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_SONDERFUNKTIONEN; HasDigitalValues = true; HasNumericValues = true; SetDefaultMetaInfo(); }
        /// <summary>
        /// Id and BlockFunction come from InitParameter, so the array must be at least 12 bytes
        /// long.
        /// </summary>
        public pmBlock_digitale_Sonderfunktionen(byte id, byte[] ba) { HasDigitalValues = true; HasNumericValues = true; SetDefaultMetaInfo(); InitParameter(id, ba); }

        /// <summary>
        /// The only constructor in this class that sets pmSys, which ReadParameter,
        /// WriteParameter() and UpdateValues use through pmSys.command.
        /// </summary>
        public pmBlock_digitale_Sonderfunktionen(pm.pmSystem sys, byte id, byte[] ba) { this.pmSys = sys; HasDigitalValues = true; HasNumericValues = true; SetDefaultMetaInfo(); InitParameter(id, ba); }
        /// <summary>
        /// 255 is the default for unlinked inputs, so an id of 255 matches any block whose inputs
        /// are unset.
        /// </summary>
        public override bool IfChannelLinkTo(byte id)
        {
            // Either input matches. For example, with ch_in 5 and ch_in2 255, IfChannelLinkTo(5)
            // is true and IfChannelLinkTo(7) is false.
            if (ch_in == id) return true;
            if (ch_in2 == id) return true;
            return false;
        }

        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            // If the extended handler accepts the input, nothing is changed and nothing is written
            // here.
            if (SetInToBlock_Ext(indexin, blocknummer, wertauswahl)) return;
            // indexin matches the InIndex values 0 and 1 given to the inputs in the IO descriptor
            // lists.
            switch (indexin)
            {
                case 0:
                    ch_in = blocknummer;
                    break;
                case 1:
                    ch_in2 = blocknummer;
                    break;
            }
            // Every accepted input change is written to the device at once. Index values other
            // than 0 and 1 change nothing, but the record is still written.
            WriteParameter();
        }

        public override System.Collections.Generic.List<pm.pmBlockIODesc> IODescList
        {
            get
            {
                // Get_Ext_IODescList in this class never returns null, so the fixed list below is
                // not reached unless an override changes that.
                System.Collections.Generic.List<pm.pmBlockIODesc> l = Get_Ext_IODescList();
                if (l != null) return l;
                // The fixed list ignores Function and Has2Ch, so it always shows both inputs and
                // both outputs.
                l = new System.Collections.Generic.List<pm.pmBlockIODesc>();
                // ChSel 201 marks the digital output; GetlOutValueByIndex maps 201 to IsSet and 0
                // to Wert.
                l.Add(new pm.pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch_in, ChSel = 201, Label = "ch_in", Desc = "", InIndex = 0 });
                l.Add(new pm.pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch_in2, ChSel = 201, Label = "ch_in2", Desc = "", InIndex = 1 });
                // Output entries use Ch 255 because an output does not link to another block.
                l.Add(new pm.pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = "IsSet", Desc = "dig. Ausgang gesetzt" });
                // ChSel 0 selects Wert through GetlOutValueByIndex.
                l.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = "Wert", Desc = "Hauptwert, Wertauswahl 0", IsCodeVal = false });
                return l;
            }
            // Assignments are discarded, because the list is rebuilt from the current state on
            // every get.
            set
            {

            }
        }

        public override void ReadParameter()
        {
            // The config address depends only on Id, so two blocks with the same Id would read the
            // same record.
            uint offs = pmBlockFactory.GetConfigAddresFromId(this.Id);
            // Reads 12 bytes from the config address of this block id. A null or short result
            // makes InitParameter throw.
            byte[] ba = pmSys.command.SystemBinReadConfig("1", offs.ToString(), "12");
            InitParameter(Id, ba);
            // IsConfEdit is cleared after InitParameter because loading through the property
            // setters marks the block as edited.
            IsConfEdit = false;
        }

        public override void WriteParameter()
        {
            // Twelve-byte config record layout: [0] block function, [1] param byte, [2] ch_in,
            // [3..6] settings, [7] ch_in2, [8..11] savedata. InitParameter reads the same offsets,
            // so a change here must be mirrored there and in WriteParameter(byte[]).
            byte[] ba = new byte[12];
            // BlockFunction is written back as it is, so a block loaded from a record keeps that
            // record's code.
            ba[0] = (byte)(this.BlockFunction);
            ba[1] = param;
            ba[2] = ch_in;
            // BitConverter uses the host byte order, which on the x86/x64 targets of .NET
            // Framework is little-endian; the device record is read back with ToUInt32 at the same
            // offset, so both directions agree. For example, settings 1000 (0x000003E8) becomes E8
            // 03 00 00 at bytes 3 to 6.
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(settings), 0, ba, 3, 4);
            // ch_in2 goes between the two 32-bit fields, matching the offset InitParameter reads
            // it from.
            ba[7] = ch_in2;
            // savedata is encoded the same way as settings, in host byte order at bytes 8..11.
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(savedata), 0, ba, 8, 4);
            var offs = pmBlockFactory.GetConfigAddresFromId(this.Id);
            // The record goes to the device first; IsConfEdit is cleared only after the write call
            // returns. If the write throws, the block stays marked as edited.
            pmSys.command.SystemWriteConfig("1", offs.ToString(), "12", ba);
            IsConfEdit = false;
            // WriteExtParameter runs after the base record has been written and IsConfEdit
            // cleared.
            WriteExtParameter();
            // UpdateConfig runs only in this device-writing overload, not in the array overload
            // below.
            UpdateConfig();
        }


        public override void WriteParameter(byte[] destarray)
        {
            // This builds the same twelve bytes as WriteParameter().
            byte[] ba = new byte[12];
            ba[0] = (byte)(this.BlockFunction);
            ba[1] = param;
            ba[2] = ch_in;
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(settings), 0, ba, 3, 4);
            ba[7] = ch_in2;
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(savedata), 0, ba, 8, 4);
            uint offs = pmBlockFactory.GetConfigAddresFromId(this.Id);
            // Copies the record into the caller's image at the block's config address, so
            // destarray must hold at least offset + 12 bytes or BlockCopy throws
            // ArgumentException. Nothing is sent to the device here.
            System.Buffer.BlockCopy(ba, 0, destarray, (int)offs, 12);
            // IsConfEdit is cleared even though only the image, and not the device, holds the
            // change.
            IsConfEdit = false;
            // WriteExtParameter runs in both overloads, so the extended part is handled the same
            // way whether the target is the device or an image.
            WriteExtParameter();
        }

        /// <summary>
        /// Values are the 4-bit Function field in param, so 15 is the largest value that could be
        /// stored.
        /// </summary>
        public enum SubFuction : int
        {
            /// <summary>
            /// With Function 0, Symbol shows the generic image, Get_Ext_IODescList adds no outputs,
            /// and GetSubFunction does not offer this value.
            /// </summary>
            keine = 0,
            Einschaltverzoegerung = 1,
            Ausschaltverzoegerung = 2,
            Ein_Aus_Schaltverzoegerung = 3,
            Speichernde_Einschaltverzoegerung = 4,
            Wischrelais_Impulsausgabe = 5,
            Flankengetriggertes_Wischrelais = 6,
            Symmetrischer_Taktgeber = 7,
            Zufallsgenerator = 8,
            Selbsthalterelais = 9,
            Stromstossrelais = 10,
            Betriebsstundenzaehler = 11,
            /// <summary>
            /// The only mode whose IO list has a numeric output but no digital one.
            /// </summary>
            Zeitstempel = 12,
            Impuls_Teiler = 13,
            /// <summary>
            /// Highest defined value. Function 15 has no member, so every switch over Function
            /// falls to its default for it.
            /// </summary>
            Impuls_Zeit_in_us = 14,
        }

        /// <summary>
        /// Function 0 ("keine") is left out, so it cannot be chosen from this list.
        /// </summary>
        public override System.Collections.Generic.Dictionary<byte, string> GetSubFunction()
        {
            // Keys are the enum values cast to byte, so a key can be assigned straight to
            // Function. The display strings are fixed text, not resource lookups.
            var l = new System.Collections.Generic.Dictionary<byte, string>();
            l.Add((byte)SubFuction.Einschaltverzoegerung, "Einschaltverzoegerung");
            l.Add((byte)SubFuction.Ausschaltverzoegerung, "Ausschaltverzoegerung");
            l.Add((byte)SubFuction.Ein_Aus_Schaltverzoegerung, "Ein Aus Schaltverzoegerung");
            l.Add((byte)SubFuction.Speichernde_Einschaltverzoegerung, "Speichernde Einschaltverzoegerung");
            l.Add((byte)SubFuction.Wischrelais_Impulsausgabe, "Wischrelais Impulsausgabe");
            l.Add((byte)SubFuction.Flankengetriggertes_Wischrelais, "Flankengetriggertes Wischrelais");
            l.Add((byte)SubFuction.Symmetrischer_Taktgeber, "Symmetrischer Taktgeber");
            l.Add((byte)SubFuction.Zufallsgenerator, "Zufallsgenerator");
            l.Add((byte)SubFuction.Selbsthalterelais, "Selbsthalterelais");
            l.Add((byte)SubFuction.Stromstossrelais, "Stromstossrelais");
            l.Add((byte)SubFuction.Betriebsstundenzaehler, "Betriebsstundenzaehler");
            l.Add((byte)SubFuction.Zeitstempel, "Zeitstempel");
            l.Add((byte)SubFuction.Impuls_Teiler, "Impuls Teiler");
            l.Add((byte)SubFuction.Impuls_Zeit_in_us, "Impuls-Zeit in us");
            return l;
        }

        /// <summary>
        /// Short suffix for the current mode. For example, Function 7 gives "-sT", while Function 0
        /// or 15 give an empty string.
        /// </summary>
        public override string ShortFunctText
        {
            get
            {
                switch ((SubFuction)Function)
                {
                    case SubFuction.Einschaltverzoegerung:
                        return "-OnD";
                    case SubFuction.Ausschaltverzoegerung:
                        return "-OFFD";
                    case SubFuction.Ein_Aus_Schaltverzoegerung:
                        return "-D";
                    case SubFuction.Speichernde_Einschaltverzoegerung:
                        return "-sD";
                    case SubFuction.Wischrelais_Impulsausgabe:
                        return "-WR";
                    case SubFuction.Flankengetriggertes_Wischrelais:
                        return "-fWR";
                    case SubFuction.Symmetrischer_Taktgeber:
                        return "-sT";
                    case SubFuction.Zufallsgenerator:
                        return "-Z";
                    case SubFuction.Selbsthalterelais:
                        return "-SHR";
                    case SubFuction.Stromstossrelais:
                        return "-SSR";
                    case SubFuction.Betriebsstundenzaehler:
                        return "-RT";
                    case SubFuction.Zeitstempel:
                        return "-TS";
                    case SubFuction.Impuls_Teiler:
                        return "-IT";
                    case SubFuction.Impuls_Zeit_in_us:
                        return "-IL";
                }
                return "";
            }
        }

        /// <summary>
        /// TryFindResource returns null when a key is absent, so this text can be null instead of
        /// empty. The lookup also needs a running WPF Application, because Application.Current is
        /// used directly.
        /// </summary>
        public override string FunctText
        {
            get
            {
                switch ((SubFuction)Function)
                {
                    case SubFuction.Einschaltverzoegerung:
                        return (string)System.Windows.Application.Current.TryFindResource(@"SubFuncDesc_KEY_103_Einschaltverzoegerung");
                    case SubFuction.Ausschaltverzoegerung:
                        return (string)System.Windows.Application.Current.TryFindResource(@"SubFuncDesc_KEY_103_Ausschaltverzoegerung");
                    case SubFuction.Ein_Aus_Schaltverzoegerung:
                        return (string)System.Windows.Application.Current.TryFindResource(@"SubFuncDesc_KEY_103_Ein_Aus_Schaltverzoegerung");
                    case SubFuction.Speichernde_Einschaltverzoegerung:
                        return (string)System.Windows.Application.Current.TryFindResource(@"SubFuncDesc_KEY_103_Speichernde_Einschaltverzoegerung");
                    case SubFuction.Wischrelais_Impulsausgabe:
                        return (string)System.Windows.Application.Current.TryFindResource(@"SubFuncDesc_KEY_103_Wischrelais_Impulsausgabe");
                    case SubFuction.Flankengetriggertes_Wischrelais:
                        return (string)System.Windows.Application.Current.TryFindResource(@"SubFuncDesc_KEY_103_Flankengetriggertes_Wischrelais");
                    case SubFuction.Symmetrischer_Taktgeber:
                        return (string)System.Windows.Application.Current.TryFindResource(@"SubFuncDesc_KEY_103_Symmetrischer_Taktgeber");
                    case SubFuction.Zufallsgenerator:
                        return (string)System.Windows.Application.Current.TryFindResource(@"SubFuncDesc_KEY_103_Zufallsgenerator");
                    case SubFuction.Selbsthalterelais:
                        return (string)System.Windows.Application.Current.TryFindResource(@"SubFuncDesc_KEY_103_Selbsthalterelais");
                    case SubFuction.Stromstossrelais:
                        return (string)System.Windows.Application.Current.TryFindResource(@"SubFuncDesc_KEY_103_Stromstossrelais");
                    case SubFuction.Betriebsstundenzaehler:
                        return (string)System.Windows.Application.Current.TryFindResource(@"SubFuncDesc_KEY_103_Betriebsstundenzaehler");
                    case SubFuction.Zeitstempel:
                        return (string)System.Windows.Application.Current.TryFindResource(@"SubFuncDesc_KEY_103_Zeitstempel");
                    case SubFuction.Impuls_Teiler:
                        return (string)System.Windows.Application.Current.TryFindResource(@"SubFuncDesc_KEY_103_Impuls_Teiler");
                    case SubFuction.Impuls_Zeit_in_us:
                        return (string)System.Windows.Application.Current.TryFindResource(@"SubFuncDesc_KEY_103_Impuls_Zeit_in_us");
                }
                return "";
            }
        }

        /// <summary>
        /// The index values follow the ChSel numbers in the IO descriptor lists: 0 for Wert and 201
        /// for the digital output.
        /// </summary>
        public override double GetlOutValueByIndex(int index)
        {
            switch (index)
            {
                // The float is widened to double.
                case 0: return this.Wert;
                // Index 201 is the digital output, reported as 1 or 0. Any other index other than
                // 0 yields 0.
                case 201: return IsSet ? 1 : 0;

            }
            return 0;
        }

        public float Wert
        {
            get { return _Wert; }
            // The value only notifies on change and does not set IsConfEdit, because it is live
            // data rather than configuration.
            set { if (_Wert == value) { return; } _Wert = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Wert))); }

        }


        public override void UpdateValues()
        {
            // Six-byte read request: a little-endian ushort 2 in bytes 0..1, then Id, 0, Id, 200.
            // The reply must have at least 5 bytes, which is what the check below enforces.
            byte[] ba = new byte[6];
            // The value 2 is split into a low byte and a high byte, so ba[0] is 2 and ba[1] is 0.
            ushort i = 0x2;
            ba[0] = (byte)i;
            ba[1] = (byte)(i >> 8);
            ba[2] = Id;
            ba[3] = 0;
            ba[4] = Id;
            ba[5] = 200;
            // pmSys must have been set by a constructor or by other code; this call goes to the
            // device each time UpdateValues runs.
            byte[] br = pmSys.command.SystemReadValues(ba, 5);
            if (br == null || br.Length < 5) { throw new System.Exception("Fehlerhaftes Ergebnis bei UpdateValues"); }
            // Reply bytes 0..3 are the live value as a host-order float, and byte 4 holds the flag
            // bits in the same layout as param.
            Wert = System.BitConverter.ToSingle(br, 0);
            // The flag setters write into param but do not touch IsConfEdit in this class. The
            // flag is saved and restored here so that refreshing live values never leaves the
            // block marked as edited.
            var cie = this.IsConfEdit;
            var pp = br[4];
            // Only bits 0..3 are copied from the reply; the Function bits in the upper half of
            // param keep their configured value.
            IsSet = (pp & IsSet_BM) != 0;
            Invertieren = (pp & Invertieren_BM) != 0;
            Interrupt = (pp & Interrupt_BM) != 0;
            RisingEdge = (pp & RisingEdge_BM) != 0;
            IsSet = (pp & IsSet_BM) != 0;
            this.IsConfEdit = cie;
            // UpdateValuesExt runs after IsConfEdit has been restored, so it starts from the saved
            // edit state.
            UpdateValuesExt();
        }

        /// <summary>
        /// These labels depend on Function but its setter does not notify them, so callers must
        /// invoke this after a mode change.
        /// </summary>
        public void UpdateLabelText()
        {
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(WertLabelText)));
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Eingang1LabelText)));
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Eingang2LabelText)));
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(SettingsLabelText)));
            // HasOption and Has2Ch are included because they too are derived from Function and
            // shown alongside the labels.
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(HasOption)));
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Has2Ch)));
        }

        /// <summary>
        /// Modes 1..8 share one resource key, and modes 0 and 9..12 each use their own. Modes 13
        /// and 14 return fixed strings that do not come from the resource dictionary.
        /// </summary>
        public string WertLabelText
        {
            get
            {
                switch ((SubFuction)Function)
                {
                    case SubFuction.Einschaltverzoegerung:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074255");
                    case SubFuction.Ausschaltverzoegerung:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074255");
                    case SubFuction.Ein_Aus_Schaltverzoegerung:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074255");
                    case SubFuction.Speichernde_Einschaltverzoegerung:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074255");
                    case SubFuction.Wischrelais_Impulsausgabe:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074255");
                    case SubFuction.Flankengetriggertes_Wischrelais:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074255");
                    case SubFuction.Symmetrischer_Taktgeber:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074255");
                    case SubFuction.Zufallsgenerator:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074255");
                    case SubFuction.Selbsthalterelais:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074356");
                    case SubFuction.Stromstossrelais:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074407");
                    case SubFuction.Betriebsstundenzaehler:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074416");
                    case SubFuction.Zeitstempel:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074424");
                    case SubFuction.keine:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074450");
                    case SubFuction.Impuls_Teiler:
                        // Fixed strings bypass TryFindResource, so they never return null and do
                        // not change with the loaded resources.
                        return "Ausgangsimpulse";
                    case SubFuction.Impuls_Zeit_in_us:
                        return "Impulslänge in µs";
                }
                // "/" is returned only for values outside the enum; each listed mode has its own
                // text.
                return "/";
            }
        }
        /// <summary>
        /// Most modes share one resource key. Modes 7 to 10 each use a separate key, and Function 0
        /// returns the placeholder below.
        /// </summary>
        public string Eingang1LabelText
        {
            get
            {
                switch ((SubFuction)Function)
                {
                    case SubFuction.Einschaltverzoegerung:
                    case SubFuction.Impuls_Teiler:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074506");
                    case SubFuction.Ausschaltverzoegerung:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074506");
                    case SubFuction.Ein_Aus_Schaltverzoegerung:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074506");
                    case SubFuction.Speichernde_Einschaltverzoegerung:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074506");
                    case SubFuction.Wischrelais_Impulsausgabe:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074506");
                    case SubFuction.Flankengetriggertes_Wischrelais:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074506");
                    case SubFuction.Symmetrischer_Taktgeber:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074546");
                    case SubFuction.Zufallsgenerator:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074607");
                    case SubFuction.Selbsthalterelais:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074622");
                    case SubFuction.Stromstossrelais:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074632");
                    case SubFuction.Betriebsstundenzaehler:
                    case SubFuction.Zeitstempel:
                    case SubFuction.Impuls_Zeit_in_us:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074506");
                    case SubFuction.keine:
                        // Function 0 shows this placeholder for input 1.
                        return "?2";
                }
                return "/";
            }
            // The setter discards the value, because the text depends only on Function.
            set
            {

            }
        }
        /// <summary>
        /// Modes 5..8 return an empty text, matching Has2Ch being false for them. Zeitstempel and
        /// Impuls_Zeit_in_us are not in the switch, so they get "/". Function 0 returns an empty
        /// text while Has2Ch is true for it, so Get_Ext_IODescList lists a second input with an
        /// empty label in that mode.
        /// </summary>
        public string Eingang2LabelText
        {
            get
            {
                switch ((SubFuction)Function)
                {
                    case SubFuction.Einschaltverzoegerung:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074718");
                    case SubFuction.Ausschaltverzoegerung:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074718");
                    case SubFuction.Ein_Aus_Schaltverzoegerung:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074718");
                    case SubFuction.Speichernde_Einschaltverzoegerung:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074718");
                    case SubFuction.Wischrelais_Impulsausgabe:
                        return "";
                    case SubFuction.Flankengetriggertes_Wischrelais:
                        return "";
                    case SubFuction.Symmetrischer_Taktgeber:
                        return "";
                    case SubFuction.Zufallsgenerator:
                        return "";
                    case SubFuction.Selbsthalterelais:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074718");
                    case SubFuction.Stromstossrelais:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074759");
                    case SubFuction.Betriebsstundenzaehler:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074809");
                    case SubFuction.keine:
                        return "";
                    case SubFuction.Impuls_Teiler:
                        // Mode 13 labels input 2 as a reset of its internal counter.
                        return "Internen Zähler aus 0 setzen";
                }
                return "/";
            }
            set
            {

            }
        }
        /// <summary>
        /// Modes 9, 10 and 0 return an empty text, which lines up with HasOption being false for
        /// them. Zeitstempel and Impuls_Zeit_in_us are absent from the switch and return "/".
        /// </summary>
        public string SettingsLabelText
        {
            get
            {
                switch ((SubFuction)Function)
                {
                    case SubFuction.Einschaltverzoegerung:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074827");
                    case SubFuction.Ausschaltverzoegerung:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074827");
                    case SubFuction.Ein_Aus_Schaltverzoegerung:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074827");
                    case SubFuction.Speichernde_Einschaltverzoegerung:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074827");
                    case SubFuction.Wischrelais_Impulsausgabe:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074905");
                    case SubFuction.Flankengetriggertes_Wischrelais:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074918");
                    case SubFuction.Symmetrischer_Taktgeber:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074929");
                    case SubFuction.Zufallsgenerator:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074936");
                    case SubFuction.Selbsthalterelais:
                        return "";
                    case SubFuction.Stromstossrelais:
                        return "";
                    case SubFuction.Betriebsstundenzaehler:
                        return (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074945");
                    case SubFuction.keine:
                        return "";
                    case SubFuction.Impuls_Teiler:
                        return "Impulsteiler";
                }
                return "/";
            }
        }
        /// <summary>
        /// True for modes 1..8, 11 and 13. False for 0, 9, 10, 12 and 14. UpdateLabelText must be
        /// called for bindings to see a change after Function changes.
        /// </summary>
        public bool HasOption
        {
            get
            {
                switch ((SubFuction)Function)
                {
                    case SubFuction.Einschaltverzoegerung:
                        return true;
                    case SubFuction.Ausschaltverzoegerung:
                        return true;
                    case SubFuction.Ein_Aus_Schaltverzoegerung:
                        return true;
                    case SubFuction.Speichernde_Einschaltverzoegerung:
                        return true;
                    case SubFuction.Wischrelais_Impulsausgabe:
                        return true;
                    case SubFuction.Flankengetriggertes_Wischrelais:
                        return true;
                    case SubFuction.Symmetrischer_Taktgeber:
                        return true;
                    case SubFuction.Zufallsgenerator:
                        return true;
                    case SubFuction.Selbsthalterelais:
                        return false;
                    case SubFuction.Stromstossrelais:
                        return false;
                    case SubFuction.Betriebsstundenzaehler:
                        return true;
                    case SubFuction.keine:
                        return false;
                    case SubFuction.Impuls_Teiler:
                        return true;
                    case SubFuction.Zeitstempel:
                        return false;
                    case SubFuction.Impuls_Zeit_in_us:
                        return false;
                }
                // Unknown function values default to showing the option field. Has2Ch below does
                // the same for the second input.
                return true;
            }
        }

        /// <summary>
        /// True for modes 0..4, 9, 10, 11 and 13. False for 5..8, 12 and 14, which then offer only
        /// input 0 in Get_Ext_IODescList.
        /// </summary>
        public bool Has2Ch
        {
            get
            {
                switch ((SubFuction)Function)
                {
                    case SubFuction.Einschaltverzoegerung:
                        return true;
                    case SubFuction.Ausschaltverzoegerung:
                        return true;
                    case SubFuction.Ein_Aus_Schaltverzoegerung:
                        return true;
                    case SubFuction.Speichernde_Einschaltverzoegerung:
                        return true;
                    case SubFuction.Wischrelais_Impulsausgabe:
                        return false;
                    case SubFuction.Flankengetriggertes_Wischrelais:
                        return false;
                    case SubFuction.Symmetrischer_Taktgeber:
                        return false;
                    case SubFuction.Zufallsgenerator:
                        return false;
                    case SubFuction.Selbsthalterelais:
                        return true;
                    case SubFuction.Stromstossrelais:
                        return true;
                    case SubFuction.Betriebsstundenzaehler:
                        return true;
                    case SubFuction.keine:
                        return true;
                    case SubFuction.Impuls_Teiler:
                        return true;
                    case SubFuction.Zeitstempel:
                        return false;
                    case SubFuction.Impuls_Zeit_in_us:
                        return false;
                }
                return true;
            }
        }



        /// <summary>
        /// The list is rebuilt on every call from the current Function, Has2Ch and link values. For
        /// example, Function 7 gives three entries (one input, the digital output and the value),
        /// Function 1 gives four, Zeitstempel gives two, and Function 0 gives two inputs and no
        /// outputs.
        /// </summary>
        public override System.Collections.Generic.List<pm.pmBlockIODesc> Get_Ext_IODescList()
        {
            System.Collections.Generic.List<pm.pmBlockIODesc> l = new System.Collections.Generic.List<pm.pmBlockIODesc>();
            // Ch carries the current link, so the list shows which block feeds the input. The
            // label text is used for both Label and Desc.
            l.Add(new pm.pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch_in, ChSel = 201, Label = Eingang1LabelText, Desc = Eingang1LabelText, InIndex = 0 });
            // The second input is listed only when Has2Ch is true, so modes without it offer a
            // single input to link.
            if (Has2Ch) l.Add(new pm.pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch_in2, ChSel = 201, Label = Eingang2LabelText, Desc = Eingang2LabelText, InIndex = 1 });
            // Each mode appends its digital output (ChSel 201) and/or its numeric value (ChSel 0).
            // Zeitstempel has no digital output, and Function 0 or unknown values add no outputs
            // at all.
            switch ((SubFuction)Function)
            {
                case SubFuction.Einschaltverzoegerung:
                case SubFuction.Ausschaltverzoegerung:
                case SubFuction.Ein_Aus_Schaltverzoegerung:
                case SubFuction.Speichernde_Einschaltverzoegerung:
                    // Modes 1..4 share the same output captions, so they produce identical lists
                    // apart from the input labels.
                    l.Add(new pm.pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_075050"), Desc = "" });
                    l.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074255"), Desc = "" });
                    break;
                case SubFuction.Wischrelais_Impulsausgabe:
                case SubFuction.Flankengetriggertes_Wischrelais:
                    l.Add(new pm.pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_075204"), Desc = "" });
                    l.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074255"), Desc = "" });
                    break;
                case SubFuction.Symmetrischer_Taktgeber:
                    l.Add(new pm.pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_075211"), Desc = "" });
                    l.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074255"), Desc = "" });
                    break;
                case SubFuction.Zufallsgenerator:
                    l.Add(new pm.pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_075220"), Desc = "" });
                    l.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_074255"), Desc = "" });
                    break;
                case SubFuction.Selbsthalterelais:
                case SubFuction.Stromstossrelais:
                    // Modes 9 and 10 use their own numeric-output caption, unlike the shared value
                    // caption used by modes 1..8.
                    l.Add(new pm.pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_075230"), Desc = "" });
                    l.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_075238"), Desc = "" });
                    break;
                case SubFuction.Betriebsstundenzaehler:
                    l.Add(new pm.pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_075246"), Desc = "" });
                    l.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_075257"), Desc = "" });
                    break;
                case SubFuction.Zeitstempel:
                    // Zeitstempel reuses the numeric caption of the operating-hours mode and adds
                    // no digital output.
                    l.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = (string)System.Windows.Application.Current.TryFindResource(@"Text_pmBlock_digitale_Sonderfunktionen_Ext_170416_075257"), Desc = "" });
                    break;
                case SubFuction.Impuls_Teiler:
                    // Modes 13 and 14 use fixed German captions and not resource keys.
                    l.Add(new pm.pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = "Ausgangsimpuls", Desc = "" });
                    l.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = "Ausgangsimpulszähler", Desc = "" });
                    break;
                case SubFuction.Impuls_Zeit_in_us:
                    l.Add(new pm.pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = "Ausgangsimpuls", Desc = "" });
                    l.Add(new pm.pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = "Laufzeit in µs", Desc = "" });
                    break;
            }

            // The caller receives a new list on every call, so changing it does not alter the
            // block.
            return l;
        }
    }
}
