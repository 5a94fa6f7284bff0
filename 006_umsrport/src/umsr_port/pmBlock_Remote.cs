/*
 * Configures and reads a "remote" block whose settings are packed into a 12-byte configuration
 * record: [0] block function, [1] param, [2..5] ip, [6] ch, [7] ch_valsel, [8..9] port, [10]
 * bind_ch and [11] timeout_bindch_valsel. InitParameter unpacks that record and both
 * WriteParameter overloads pack it the same way, so any layout change must be made in all three.
 * The param byte holds four status flags in its low nibble and the sub-function in its high
 * nibble. Icons, texts, IO descriptions and digital capability are all derived from that nibble.
 * UpdateValues polls the live value and refreshes the flag bits without changing the sub-function.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using umsr_port.pm;

namespace umsr_port
{
    /// <summary>
    /// Remote block that keeps its configuration in private fields behind change-notifying
    /// properties, and its status and sub-function in the inherited param byte.
    /// </summary>
    public class pmBlock_Remote : pmBlock
    {
        /// <summary>
        /// Values match the number stored in the high nibble of param, so (SubFuction)Function
        /// converts directly; 0 (keine) has no entry in GetSubFunction, and nibble values 8 to 15
        /// match no member.
        /// </summary>
        public enum SubFuction { 
            Digital_In = 1,
            Digital_Out = 2,
            Analog_In = 3,
            Analog_Out =4,
            State = 5,
            Set_State = 6,
            Set_State_By_Flank = 7,
            keine = 0
        }

        /// <summary>
        /// Held as one 32-bit number; Ip_part1 to Ip_part4 expose its bytes from most to least
        /// significant.
        /// </summary>
        uint _ip;
        byte _ch_valsel;
        /// <summary>
        /// Last value read by UpdateValues; it is not part of the configuration record.
        /// </summary>
        float _Wert;
        /// <summary>
        /// Starts at 255, the same value SetDefault restores for ch and bind_ch.
        /// </summary>
        byte _ch = 255;
        ushort _port = 83;
        byte _bind_ch = 255;
        /// <summary>
        /// Packed byte: the top 3 bits are exposed as formatedupdatetime and the low 5 bits as
        /// bindvalsel; 96 = 0x60 gives formatedupdatetime 3 and bindvalsel 0.
        /// </summary>
        byte _timeout_bindch_valsel = 96;

        /// <summary>
        /// Flag masks for bits 0 to 3 of param; they match the BitPos entries in
        /// GetParamOptionList.
        /// </summary>
        const byte InSendProcess_BM = 0x01, TimeOut_BM = 0x02, RisingEdge_BM = 0x04, IsSet_BM = 0x08;
        /// <summary>
        /// Upper nibble of param, so up to 16 sub-function numbers fit.
        /// </summary>
        const byte Function_BM = 0xF0;

        //#########################################################################################

        public pmBlock_Remote():base()
        {
            // BlockFunction is set here only because no record is parsed; the constructors that
            // take a byte array get it from ba[0] in InitParameter.
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_REMOTE;
            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }

        public pmBlock_Remote(byte id)
        {
            Id = id;
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_REMOTE;
            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }

        /// <summary>
        /// Builds the block from a stored 12-byte record; InitParameter throws if ba is null or
        /// shorter than 12 bytes.
        /// </summary>
        public pmBlock_Remote(byte id, byte[] ba)
        {
            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }
        
        public pmBlock_Remote(umsr_port.pm.pmSystem  sys, byte id, byte[] ba)
        {
            // pmSys is assigned before InitParameter; ReadParameter, WriteParameter and
            // UpdateValues later use pmSys.command.
            pmSys = sys;
            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        //#########################################################################################

        public override BitmapImage Symbol
        {
            get
            {
                // Function 0 has no sub-function picked yet and gets the generic connection icon;
                // sub-functions 1 to 7 get their own icon; any other value returns null. A new
                // BitmapImage is built on every read.
                if (Function == 0)
                    return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/connect_to.png"));
                switch ((SubFuction)Function)
                {
                    case SubFuction.Digital_In:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/remote_din.png"));
                    case SubFuction.Digital_Out:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/remote_dout.png"));
                    case SubFuction.Analog_In:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/remote_ain.png"));
                    case SubFuction.Analog_Out:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/remote_aout.png"));
                    case SubFuction.State:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/remote_getstate.png"));
                    case SubFuction.Set_State:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/remote_setstate.png"));
                    case SubFuction.Set_State_By_Flank:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/remotesetstateflank.png"));
                    default:
                        return null;
                }
            }
        }

        //#########################################################################################

        public uint ip
        {
            get
            {
                return _ip;
            }
            set
            {
                // Each configuration setter marks the block as edited (IsConfEdit) and raises a
                // change only when the value actually differs, so re-assigning the same value
                // leaves the edit state alone.
                if (_ip == value)
                    return;
                IsConfEdit = true;
                _ip = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ip"));
            }
        }

        public byte ch
        {
            get
            {
                return _ch;
            }
            set
            {
                if (_ch == value)
                    return;
                IsConfEdit = true;
                _ch = value;

                OnPropertyChanged(new PropertyChangedEventArgs("ch"));
            }
        }

        public byte ch_valsel
        {
            get
            {
                return _ch_valsel;
            }
            set
            {
                if (_ch_valsel == value)
                    return;
                IsConfEdit = true;
                _ch_valsel = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ch_valsel"));
            }
        }

        public ushort port
        {
            get
            {
                return _port;
            }
            set
            {
                if (_port == value)
                    return;
                IsConfEdit = true;
                _port = value;
                OnPropertyChanged(new PropertyChangedEventArgs("port"));
            }
        }

        public byte bind_ch
        {
            get
            {
                return _bind_ch;
            }
            set
            {
                if (_bind_ch == value)
                    return;
                IsConfEdit = true;
                _bind_ch = value;
                OnPropertyChanged(new PropertyChangedEventArgs("bind_ch"));
            }
        }

        /// <summary>
        /// Whole packed byte; formatedupdatetime and bindvalsel each rewrite only their part of it
        /// through this setter.
        /// </summary>
        public byte timeout_bindch_valsel
        {
            get
            {
                return _timeout_bindch_valsel;
            }
            set
            {
                if (_timeout_bindch_valsel == value)
                    return;
                IsConfEdit = true;
                _timeout_bindch_valsel = value;
                OnPropertyChanged(new PropertyChangedEventArgs("timeout_bindch_valsel"));
            }
        }

        //#######################################################################

        public override List<pmBlockParamDesc> GetParamOptionList()
        {
            // Lists only the four flag bits; the sub-function nibble (bits 4 to 7) is edited
            // through Function instead.
            return new List<pmBlockParamDesc>()
            {
                new pmBlockParamDesc(){ BitPos=0, BitCount=1, Label="InSendProcess", Desc=""},
                new pmBlockParamDesc(){BitPos=1, BitCount=1, Label="TimeOut", Desc=""},
                new pmBlockParamDesc(){BitPos=2, BitCount=1, Label="RisingEdge", Desc=""},
                new pmBlockParamDesc(){BitPos=3, BitCount=1, Label="IsSet", Desc=""},
            };
        }

        /// <summary>
        /// Each flag property reads or writes one bit of param and leaves the other bits unchanged.
        /// Unlike the configuration properties, these setters do not touch IsConfEdit, and they
        /// raise a change even when the bit already had that value.
        /// </summary>
        public bool InSendProcess
        {
            get
            {
                return (param & InSendProcess_BM) != 0;
            }
            set
            {
                if (value == true)
                    param = (byte)(param | InSendProcess_BM);
                else
                    param = (byte)(param & ~InSendProcess_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("InSendProcess"));
            }
        }

        public bool TimeOut
        {
            get
            {
                return (param & TimeOut_BM) != 0;
            }
            set
            {
                if (value == true)
                    param = (byte)(param | TimeOut_BM);
                else
                    param = (byte)(param & ~TimeOut_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("TimeOut"));
            }
        }

        public bool RisingEdge
        {
            get
            {
                return (param & RisingEdge_BM) != 0;
            }
            set
            {
                if (value == true)
                    param = (byte)(param | RisingEdge_BM);
                else
                    param = (byte)(param & ~RisingEdge_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("RisingEdge"));
            }
        }

        public override bool IsSet
        {
            get
            {
                return (param & IsSet_BM) != 0;
            }
            set
            {
                if (value == true)
                    param = (byte)(param | IsSet_BM);
                else
                    param = (byte)(param & ~IsSet_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("IsSet"));
            }
        }

        /// <summary>
        /// Function is the high nibble of param; for example, param 0x39 gives Function 3 with
        /// flags InSendProcess and IsSet set.
        /// </summary>
        public override byte Function
        {
            get
            {
                return (byte)((param & Function_BM) >> 4); // ab V1.0 Erweitung der Funktionsauswahl auf 16
            }
            set
            {
                // ab V1.0 Erweitung der Funktionsauswahl auf 16
                byte value_shift = (byte)(value << 4);
                // The old nibble is cleared before the OR; without this, switching from 3 to 4
                // would leave 0x70 (7). The shift truncates to a byte, so a value of 16 or more
                // keeps only its low 4 bits (17 becomes 1).
                param = (byte)(param & ~Function_BM);

                param = (byte)(param | value_shift);
                // The texts, symbol and name all derive from the sub-function, so bound views are
                // told to refresh them too.
                OnPropertyChanged(new PropertyChangedEventArgs("Function"));
                OnPropertyChanged(new PropertyChangedEventArgs("FunctText"));
                OnPropertyChanged(new PropertyChangedEventArgs("Symbol"));
                OnPropertyChanged(new PropertyChangedEventArgs("ShortFunctText"));
                OnPropertyChanged(new PropertyChangedEventArgs("NameIdText"));
            }
        }

        //#########################################################################################

        public override void InitParameter(byte id, byte[] ba)
        {
            // Requires at least the 12-byte record; any extra bytes are ignored.
            if ((ba == null) || (ba.Length<12) || (id<0) || (id>255))
                throw new Exception("Parameter error!");
            
            Id = id; 
            // Block function and param are taken from the record here, so the byte-array
            // constructors do not set BlockFunction themselves.
            BlockFunction = (BLOCK_FUNCTION)ba[0];
            param = ba[1];
            // param was written directly, which raises no change for the flag and Function
            // properties, so their changes are raised here.
            OnPropertyChanged(new PropertyChangedEventArgs("InSendProcess"));
            OnPropertyChanged(new PropertyChangedEventArgs("TimeOut"));
            OnPropertyChanged(new PropertyChangedEventArgs("RisingEdge"));
            OnPropertyChanged(new PropertyChangedEventArgs("IsSet"));
            OnPropertyChanged(new PropertyChangedEventArgs("Function"));
            
            // Assigning through the properties marks the block as edited; ReadParameter clears
            // that flag again afterwards.
            ip = BitConverter.ToUInt32(ba, 2);
            ch = ba[6];
            ch_valsel = ba[7];
            // Read as signed and cast back, which keeps the bit pattern, so a stored 0xFFFF
            // becomes port 65535 rather than a negative number.
            port = (ushort)BitConverter.ToInt16(ba, 8);
            bind_ch = ba[10];
            timeout_bindch_valsel = ba[11];
            // Called last because it depends on Function, which has just been loaded from ba[1].
            InitExtValues();
        }

        /// <summary>
        /// The ba bytes are not used; the method only clears the edit flag.
        /// </summary>
        public override void InitExtParameter(byte[] ba)
        {
            IsConfEdit = false;
        }

        /// <summary>
        /// Restores the same values as the field initialisers. Because this goes through the
        /// setters, every field that changes raises a notification and marks the block as edited;
        /// param is left unchanged.
        /// </summary>
        public override void SetDefault()
        {
            ip = 0;
            ch = 255;
            ch_valsel = 0;
            port = 83;
            bind_ch = 255;
            timeout_bindch_valsel = 96;
        }

        /// <summary>
        /// Reports a link only through bind_ch; ch is not compared.
        /// </summary>
        public override bool IfChannelLinkTo(byte id)
        {
            if (bind_ch == id)
                return true;
            return false;
        }

        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            // The extended handler gets the first chance; when it returns true, the code below is
            // skipped.
            if (SetInToBlock_Ext(indexin,blocknummer,wertauswahl))
                return;

            if (indexin == 0) // EingangsID
                bind_ch = blocknummer;

            WriteParameter();
        }

        //#######################################################################
        public override List<pmBlockIODesc> IODescList
        {
            get
            {
                // A non-null list from the sub-function-specific builder is returned instead of
                // the generic list built below.
                List<pmBlockIODesc> res = Get_Ext_IODescList();
                if (res != null)
                    return res;

                // ---------------------------------------------------------------------------
                res = new List<pmBlockIODesc>();
                res.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = bind_ch, ChSel = (byte)IOValSel.Normal, Label = "bind_ch", Desc = "Eingangsblocknummer ", InIndex=0 });
                res.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = (byte)IOValSel.Normal, Label = "IsSet", Desc = "dig. Ausgang gesetzt" });
                res.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = (byte)0, Label = "Wert", Desc = "", IsCodeVal=false });
                return res;
            }

            // Setter is empty, so assignments are ignored; the list is always rebuilt from the
            // current state.
            set
            {
            }
        }
        
        //#########################################################################################

        public override void ReadParameter()
        {
            // The record's device address is derived from the block Id, and exactly 12 bytes are
            // read, matching the length InitParameter requires.
            uint adr = pmBlockFactory.GetConfigAddresFromId(Id);
            byte[] ba = pmSys.command.SystemBinReadConfig("1", (adr).ToString(), "12");
            InitParameter(Id, ba);
            // Cleared after InitParameter, because loading through the property setters marked the
            // block as edited.
            IsConfEdit = false;
        }

        public override void WriteParameter()
        {
            // Packs the same layout that InitParameter reads; keep the offsets of the two methods
            // in step.
            byte[] ba = new byte[12];

            ba[0] = (byte)BlockFunction;
            ba[1] = param;
            // BitConverter uses the machine's byte order, as BitConverter.ToUInt32 does when
            // reading, so writes and reads here agree on this machine.
            Buffer.BlockCopy(BitConverter.GetBytes(ip), 0, ba, 2, 4);
            ba[6] = ch;
            ba[7] = ch_valsel;
            // Only the two bytes of port are copied, at offsets 8 and 9.
            Buffer.BlockCopy(BitConverter.GetBytes(port), 0, ba, 8, 2);
            ba[10] = bind_ch;
            ba[11] = timeout_bindch_valsel;
            uint adr = pmBlockFactory.GetConfigAddresFromId(Id);
            pmSys.command.SystemWriteConfig("1", adr.ToString(), "12", ba);
            // Cleared only after SystemWriteConfig returns; if the call throws, the block stays
            // marked as edited.
            IsConfEdit = false;
            WriteExtParameter();

            // Runs after the write so that the refreshed configuration reflects the new values.
            UpdateConfig();
        }



        /// <summary>
        /// Writes into a caller-supplied configuration image instead of the device; destarray must
        /// hold at least adr + 12 bytes, otherwise Buffer.BlockCopy throws.
        /// </summary>
        public override void WriteParameter(byte[] destarray)
        {
            byte[] ba = new byte[12];

            ba[0] = (byte)BlockFunction;
            ba[1] = param;
            Buffer.BlockCopy(BitConverter.GetBytes(ip), 0, ba, 2, 4);
            ba[6] = ch;
            ba[7] = ch_valsel;
            Buffer.BlockCopy(BitConverter.GetBytes(port), 0, ba, 8, 2);
            ba[10] = bind_ch;
            ba[11] = timeout_bindch_valsel;
            uint adr = pmBlockFactory.GetConfigAddresFromId(Id);
            Buffer.BlockCopy(ba, 0, destarray, (int)adr, 12);

            // Unlike the device overload, this one does not call UpdateConfig.
            IsConfEdit = false;
            WriteExtParameter();
        }

        //#######################################################################

        public override Dictionary<byte, string> GetSubFunction()
        {
            // Keys match the SubFuction values; the dictionary is rebuilt on each call.
            return new Dictionary<byte, string>()
            {
                { 1, "Digital In"},
                { 2, "Digital Out"},
                { 3, "Analog In"},
                { 4, "Analog Out"},
                { 5, "State"},
                { 6, "Set State"},
                { 7, "Set State By Flank"},
            };
        }

        /// <summary>
        /// Returns an empty string for 0 and for any nibble value outside 1 to 7.
        /// </summary>
        public override string ShortFunctText
        {
            get
            {
                switch ((SubFuction)Function)
                {
                    case SubFuction.Digital_In:
                        return "-DI";
                    case SubFuction.Digital_Out:
                        return "-DO";
                    case SubFuction.Analog_In:
                        return "-AI";
                    case SubFuction.Analog_Out:
                        return "-AO";
                    case SubFuction.State:
                        return "-RSt";
                    case SubFuction.Set_State:
                        return "-sRSt";
                    case SubFuction.Set_State_By_Flank:
                        return "-sRStF";
                    default:
                        return "";
                }
            }
        }

        public override string FunctText
        {
            get
            {
                switch ((SubFuction)Function)
                {
                    case SubFuction.Digital_In:
                        // TryFindResource returns null when the key is missing, so the text can be
                        // null rather than empty.
                        return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_113_Digital_In");
                    case SubFuction.Digital_Out:
                        return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_113_Digital_Out");
                    case SubFuction.Analog_In:
                        return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_113_Analog_In");
                    case SubFuction.Analog_Out:
                        return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_113_Analog_Out");
                    case SubFuction.State:
                        return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_113_State");
                    case SubFuction.Set_State:
                        return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_113_Set_State");
                    case SubFuction.Set_State_By_Flank:
                        return (string)Application.Current.TryFindResource("SubFuncDesc_KEY_113_Set_State_By_Flank");
                    default:
                        return "";
                }
            }
        }
        
        /// <summary>
        /// Index 0 returns the last polled Wert and index 201 returns the IsSet flag as 1 or 0; any
        /// other index gives 0.
        /// </summary>
        public override double GetlOutValueByIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return Wert;
                case 201:
                    return (IsSet) ? 1 : 0;
                default:
                    break;
            }
            return 0;
        }
        //#########################################################################################

        /// <summary>
        /// berechnet Wert
        /// </summary>
        public float Wert
        {
            get
            {
                return _Wert;
            }
            set
            {
                // The comparison is exact, so only a bit-different float raises a change; setting
                // Wert does not mark the configuration as edited.
                if (_Wert == value)
                    return;
                _Wert = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Wert"));
            }
        }

        /// <summary>
        /// es werden immer die aktuellen Werte geliefert
        /// </summary>
        public override void UpdateValues()
        {
            // Query layout: a 16-bit count of 2 (low byte first) followed by two (block id,
            // offset) pairs, here offsets 0 and 200.
            byte[] adrquery = new byte[6];
            ushort length = 2;
            adrquery[0] = (byte)length;
            adrquery[1] = (byte)(length >> 8);
            adrquery[2] = Id; // BlockIndex
            adrquery[3] = 0; // Offset
            adrquery[4] = Id; // BlockIndex
            adrquery[5] = (byte)200;


            // The reply must hold at least 5 bytes: a 4-byte float at offset 0 and one status byte
            // at offset 4; a shorter or null reply throws.
            byte[] ba = pmSys.command.SystemReadValues(adrquery, 5);
            if(ba==null || ba.Length<5)
                throw new Exception("Fehlerhaftes Ergebnis bei UpdateValues");

            // Decoded in the machine's byte order by BitConverter.
            Wert = BitConverter.ToSingle(ba, 0);

            // Werte erfassen ohne Config_Edit auf true zu setzen
            bool edit = IsConfEdit;
            // Only the four flag bits are copied from the status byte; the sub-function nibble of
            // param stays as configured, because each flag setter touches only its own bit.
            byte param_new = ba[4];
            
            IsSet = ((param_new & IsSet_BM)!= 0);

            InSendProcess = ((param_new & InSendProcess_BM) != 0);
            TimeOut = ((param_new & TimeOut_BM) != 0);
            RisingEdge = ((param_new & RisingEdge_BM) != 0);
            IsSet = ((param_new & IsSet_BM) != 0);

            // The saved edit state is restored, so refreshing live status leaves the edit flag
            // exactly as it was before the call.
            IsConfEdit = edit;

            // Derived classes or the base can read further values after the block's own state has
            // been refreshed.
            UpdateValuesExt();
        }

        /// <summary>
        /// Most significant byte of ip; for example, ip 0x0A000001 with Ip_part1 = 192 becomes
        /// 0xC0000001.
        /// </summary>
        public byte Ip_part1
        {
            get { return (byte)((ip & 0xFF000000) >> 24); }
            set
            {
                uint tempval = (((uint)value) << 24);
                // The byte is cleared before the OR, so the old and new values do not mix. Each
                // compound assignment goes through the ip setter, which can mark the block as
                // edited and raise an "ip" change twice.
                ip &= 0x00FFFFFF;
                ip |= tempval;
                OnPropertyChanged(new PropertyChangedEventArgs("Ip_part1"));
                OnPropertyChanged(new PropertyChangedEventArgs("ip"));
            }
        }

        /// <summary>
        /// Second byte from the top (bits 16 to 23); works like Ip_part1.
        /// </summary>
        public byte Ip_part2
        {
            get { return (byte)((ip & 0x00FF0000) >> 16); }
            set
            {
                uint tempval = (((uint)value) << 16);
                ip &= 0xFF00FFFF;
                ip |= tempval;
                OnPropertyChanged(new PropertyChangedEventArgs("Ip_part2"));
                OnPropertyChanged(new PropertyChangedEventArgs("ip"));
            }
        }

        /// <summary>
        /// Bits 8 to 15 of ip; works like Ip_part1.
        /// </summary>
        public byte Ip_part3
        {
            get { return (byte)((ip & 0x0000FF00) >> 8); }
            set
            {
                uint tempval = (((uint)value) << 8);
                ip &= 0xFFFF00FF;
                ip |= tempval;
                OnPropertyChanged(new PropertyChangedEventArgs("Ip_part3"));
                OnPropertyChanged(new PropertyChangedEventArgs("ip"));
            }
        }

        /// <summary>
        /// Least significant byte of ip; no shift is needed.
        /// </summary>
        public byte Ip_part4
        {
            get { return (byte)(ip & 0x000000FF); }
            set
            {
                uint tempval = (uint)value;
                ip &= 0xFFFFFF00;
                ip |= tempval;
                OnPropertyChanged(new PropertyChangedEventArgs("Ip_part4"));
                OnPropertyChanged(new PropertyChangedEventArgs("ip"));
            }
        }

        /// <summary>
        /// Top 3 bits of timeout_bindch_valsel, range 0 to 7. The setter masks its input to 3 bits,
        /// so a value of 9 is stored as 1.
        /// </summary>
        public byte formatedupdatetime
        {
            get { return (byte)((timeout_bindch_valsel & 0xE0) >> 5); }
            set
            {
                byte tempval = value;
                tempval &= 0x07;
                tempval <<= 5;
                // Keeps bindvalsel in the low 5 bits while the top 3 bits are replaced; the setter
                // calls also mark the block as edited.
                timeout_bindch_valsel &= 0x1F;
                timeout_bindch_valsel |= tempval;
                OnPropertyChanged(new PropertyChangedEventArgs("timeout_bindch_valsel"));
                OnPropertyChanged(new PropertyChangedEventArgs("formatedupdatetime"));
            }
        }

        /// <summary>
        /// Low 5 bits of timeout_bindch_valsel, range 0 to 31; for example, 0x25 is stored as 0x05
        /// and the top 3 bits are kept.
        /// </summary>
        public byte bindvalsel
        {
            get { return (byte)(timeout_bindch_valsel & 0x1F); }
            set
            {
                byte tempval = value;
                tempval &= 0x1F;
                timeout_bindch_valsel &= 0xE0;
                timeout_bindch_valsel |= tempval;
                OnPropertyChanged(new PropertyChangedEventArgs("timeout_bindch_valsel"));
                OnPropertyChanged(new PropertyChangedEventArgs("bindvalsel"));
            }
        }

        /// <summary>
        /// Only ever clears HasDigitalValues; setting it back to true for other sub-functions is
        /// left to Get_Ext_IODescList.
        /// </summary>
        public override void InitExtValues()
        {
            if(Function == 3 || Function == 4)
                HasDigitalValues = false; // bei AIN und AOUT gibt es keine digitalen Ausgänge
        }

        /// <summary>
        /// indexin is ignored, since each sub-function has at most one input. The source block and
        /// its value selector are stored, written to the device and the configuration is refreshed,
        /// and true is always returned.
        /// </summary>
        public override bool SetInToBlock_Ext(int indexin, byte blocknummer, byte wertauswahl)
        {
            // Also updates the Ch field that Get_Ext_IODescList puts on the input entries.
            bind_ch = blocknummer; // Identität für alle subfunctions
            bindvalsel = wertauswahl; // Identität für alle subfunctions


            // WriteParameter already calls UpdateConfig, so with the call below the configuration
            // is refreshed twice.
            WriteParameter();
            UpdateConfig(); // IODescList muss nach der aktualisierung der Werte erstellt werden
            return true;
        }

        public override List<pmBlockIODesc> Get_Ext_IODescList()
        {
            // Never returns null; State, Set_State, Set_State_By_Flank and 0 produce an empty
            // list.
            List<pmBlockIODesc> res = new List<pmBlockIODesc>();

            switch ((SubFuction)Function)
            {
                // Analog_In exposes only an analog output (the received value); it has no inputs.
                case SubFuction.Analog_In:
                    res.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = (byte)0, Label = (string)Application.Current.TryFindResource("Text_pmBlock_Remote_Ext_170416_111246"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_Remote_Ext_170416_111257") });
                    break;
                case SubFuction.Digital_In:
                    res.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = (byte)IOValSel.Normal, Label = (string)Application.Current.TryFindResource("Text_pmBlock_Remote_Ext_170416_111304"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_Remote_Ext_170416_111314") });
                    break;
                // Digital_Out takes a digital input from block bind_ch (InIndex 0) and also has a
                // digital output.
                case SubFuction.Digital_Out:
                    res.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = bind_ch, ChSel = (byte)IOValSel.Normal, Label = (string)Application.Current.TryFindResource("Text_pmBlock_Remote_Ext_170416_111326"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_Remote_Ext_170416_111339"), InIndex = 0 });
                    res.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = (byte)IOValSel.Normal, Label = (string)Application.Current.TryFindResource("Text_pmBlock_Remote_Ext_170416_111348"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_Remote_Ext_170416_111358") });
                    break;
                case SubFuction.Analog_Out:

                    res.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = (byte)0, Label = (string)Application.Current.TryFindResource("Text_pmBlock_Remote_Ext_170416_111406"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_Remote_Ext_170416_111416") });
                    // The analog input uses bindvalsel as its value selector, whereas the digital
                    // input above always uses IOValSel.Normal.
                    res.Add(new pmBlockIODesc() { IsDigital = false, IsIn = true, Ch = bind_ch, ChSel = (byte)bindvalsel, Label = (string)Application.Current.TryFindResource("Text_pmBlock_Remote_Ext_170416_111424"), Desc = (string)Application.Current.TryFindResource("Text_pmBlock_Remote_Ext_170416_111432"), InIndex = 0 });
                    break;
            }

            // HasDigitalValues follows the sub-function: off for analog ones, on for all others.
            if (Function == 3 || Function == 4)
                HasDigitalValues = false; // bei Aus und Ein gibt es keine digitalen Ausgänge
            else
                HasDigitalValues = true;
            // Reading IODescList goes through this method, so it also updates HasDigitalValues as
            // a side effect.
            return res;
        }

        //#########################################################################################
    }
}
