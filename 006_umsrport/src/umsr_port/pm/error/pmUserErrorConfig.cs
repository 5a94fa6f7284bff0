/*
 * Holds one user-defined error or warning rule: which port it watches, which of that block's
 * values it checks, a packed parameter byte, a threshold value, a state word and a free-text note.
 * The rule is kept in step with the board through WriteConfigToBoard and the two
 * ReadConfigFromBoard overloads. These use a 15-byte record per Id in config area "1" and a
 * 250-byte note slot per Id in area "5". Property setters raise change notifications for WPF
 * bindings and mark the rule as edited. IsEdit in turn asks the owning pmSystem's ErrorCodeList to
 * refresh its entry. An IO_Nr of 255 means the slot is unused, and every display member checks for
 * it first.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using umsr_port.system;
using umsr_port.converter;

namespace umsr_port.pm.error
{
    /// <summary>
    /// Each public setter raises PropertyChanged for its own name and for every derived property
    /// that depends on it, so bound views recompute ErrorSymbol, OperatorList and the Is* flags
    /// without further calls.
    /// </summary>
    public class pmUserErrorConfig : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Backing flag for IsEdit; it is true between a user change and the next board read or
        /// write.
        /// </summary>
        private bool isEdit;
        readonly System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-GB");

        /// <summary>
        /// Slot index of this rule; it selects both the 15-byte record and the note slot on the
        /// board.
        /// </summary>
        private int _id;
        public int Id { get { return _id; } set
            {
                _id = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Id"));
            }
        }

        private string _Hinweis = "";
        
        /// <summary>
        /// Starts at 255, the unused marker, so a new instance reports IsUse false until a port is
        /// assigned.
        /// </summary>
        private byte _ionr = 255;
        private byte _param;
        private byte _valSelect;
        private ushort _state;
        private float _value;

        /// <summary>
        /// Bit layout of Parameter: bit 0 Type, bit 1 Operator, bits 2-3 Option, bits 4-7 Time. For
        /// example, 0xB7 (1011 0111) decodes to Type 1, Operator 1, Option 1 and Time 11.
        /// </summary>
        private byte OperatorBM = 0x02;
        private byte OptionBM = 0x0C;
        private byte TimeBM = 0xF0;
        private byte TypeBM = 0x01;


        /// <summary>
        /// The instance does nothing on the board until pmSys is set; board methods dereference it
        /// without a null check.
        /// </summary>
        public pmUserErrorConfig(pmSystem sys)
        {
            pmSys = sys;
        }

        /// <summary>
        /// Resets the slot to unused (IO_Nr 255) and pushes it to the board at once. ValSelect is
        /// left as it was.
        /// </summary>
        public void Clear()
        {
            Hinweis = "";
            IO_Nr = 255;
            Parameter = 0;
            StateCheck = 0;
            Value = 0;
            WriteConfigToBoard();
        }


        public pmSystem pmSys { get; set; }
        public bool IsEdit
        {
            get
            {
                return isEdit;
            }
            set
            {
                // The equality guard keeps repeated assignments from setters from flooding the
                // error list with updates.
                if (isEdit == value) return;
                isEdit = value;

                //Initfase nicht die Grafische Anzeige refreshen
                if (pmSys != null && pmSys.IsInInitProcess)
                    return;
                // During pmSystem's init process the flag is stored but neither the notification
                // nor the list update happens.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IsEdit"));
                if(pmSys!=null)
                    pmSys.ErrorCodeList.UpdateErrorEntry(this);
            }
        }


        public String Hinweis
        {
            get { return _Hinweis; }
            set {
                // Unlike IO_Nr and Value, an identical note returns early and raises no
                // notification.
                if (_Hinweis == value) return;
                IsEdit = true;
                _Hinweis = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Hinweis"));
            }
        }

        public byte IO_Nr
        {
            get { return _ionr; }
            set {
                // Notifications fire even when the port is unchanged, so assigning the same IO_Nr
                // still refreshes all port-dependent bindings.
                if (_ionr != value) IsEdit = true;
                _ionr = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IO_Nr"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ErrorSymbol"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("OperatorList"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IsUse"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IsDigitalOperator"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IsNumericOperator"));
            }
        }
        public byte Parameter
        {
            get { return _param; }
            set {
                // Operator, Option, Time and Type all write through this setter, so any change to
                // one bit field marks the rule edited and re-notifies every field packed in this
                // byte.
                if (_param == value) return;
                IsEdit = true;
                _param = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Parameter"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Option"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Operator"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Time"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Type"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("OperatorList"));
            }
        }
        /// <summary>
        /// 0=lesser
        /// 1=greater
        /// </summary>
        public int Operator
        {
            get
            {
                // Isolates bit 1: Parameter 0x02 gives 1, Parameter 0x05 gives 0.
                return ((this.Parameter & OperatorBM)>>1);
            }
            set
            {
                // Only bit 1 is replaced; the value is shifted and masked, so 2 becomes (4 & 0x02)
                // = 0 and the remaining bits stay as they were.
                Parameter = (byte)((this.Parameter & ~(this.OperatorBM)) | ((value << 1) & this.OperatorBM));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Operator"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Parameter"));
            }
        }
        public string OperatorText
        {
            get
            {
                // Any Operator other than 0 takes the second text.
                if (this.Operator == 0)
                    return (string)Application.Current.TryFindResource("Text_pmUserErrorConfig_170416_143529");
                else
                    return (string)Application.Current.TryFindResource("Text_pmUserErrorConfig_170416_143539");
            }
        }
        /// <summary>
        /// 0=No Autoreset
        /// 1=Autoreset
        /// </summary>
        public int Option
        {
            get
            {
                // Bits 2-3 give 0..3, though only 0 and 1 are documented.
                return ((this.Parameter & OptionBM)>>2);
            }
            set
            {
                // Two separate assignments: clear the field, then OR in the new bits. Each passes
                // through the Parameter setter, so the byte may briefly hold the cleared value.
                this.Parameter &= (byte)~this.OptionBM;
                this.Parameter |= (byte)((value << 2) & (this.OptionBM));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Parameter"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Option"));
            }
        }
        /// <summary>
        /// 0..X = Selection of pmBlock Option values
        /// </summary>
        public byte ValSelect
        {
            get { return _valSelect; }
            set {
                if (_valSelect != value) IsEdit = true;
                _valSelect = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ValSelect"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IsDigitalOperator"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IsNumericOperator"));
            }
        }
        /// <summary>
        /// PLEASE UPDATE TimeText IF THIS FUNCTION IS CHANGED!
        /// </summary>
        public int Time
        {
            get
            {
                // Bits 4-7 give a delay index 0..15, which is a key into TimeList.
                return ((this.Parameter & TimeBM)>>4);
            }
            set
            {
                this.Parameter &= (byte)~this.TimeBM;
                // Only the low four bits of value survive; 16 stores as 0 and 17 as 1.
                this.Parameter |= (byte)((value << 4) & (this.TimeBM));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Parameter"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Time"));
            }
        }
        public Dictionary<int, string> TimeList
        {
            get
            {
                // A new dictionary is built on each read; keys 0..15 cover every 4-bit Time value,
                // and the labels are not evenly spaced (index 4 is 5s, index 14 is 10h).
                Dictionary<int, string> list = new Dictionary<int, string>();
                list.Add(0,(string)Application.Current.TryFindResource("Text_pmUserErrorConfig_170416_143555"));
                list.Add(1,"1s");
                list.Add(2,"2s");
                list.Add(3,"3s");
                list.Add(4,"5s");
                list.Add(5,"10s");
                list.Add(6,"30s");
                list.Add(7,"1min");
                list.Add(8,"2min");
                list.Add(9,"5min");
                list.Add(10,"10min");
                list.Add(11,"30min");
                list.Add(12,"1h");
                list.Add(13,"2h");
                list.Add(14,"10h");
                list.Add(15,"18h");

                return list;
            }
        }
        public string TimeText
        {
            get
            {
                // Prefix text placed before every non-zero delay label.
                string txtVerzoegerung = (string)Application.Current.TryFindResource("Text_pmUserErrorConfig_170416_143920");
                // Labels match TimeList entry for entry; index 0 uses the same resource text as
                // TimeList key 0 without the prefix.
                switch (this.Time)
                {
                    case 0: return (string)Application.Current.TryFindResource("Text_pmUserErrorConfig_170416_143555");
                    case 1: return txtVerzoegerung + " 1s";
                    case 2: return txtVerzoegerung + " 2s";
                    case 3: return txtVerzoegerung + " 3s";
                    case 4: return txtVerzoegerung + " 5s";
                    case 5: return txtVerzoegerung + " 10s";
                    case 6: return txtVerzoegerung + " 30s";
                    case 7: return txtVerzoegerung + " 1min";
                    case 8: return txtVerzoegerung + " 2min";
                    case 9: return txtVerzoegerung + " 5min";
                    case 10: return txtVerzoegerung + " 10min";
                    case 11: return txtVerzoegerung + " 30min";
                    case 12: return txtVerzoegerung + " 1h";
                    case 13: return txtVerzoegerung + " 2h";
                    case 14: return txtVerzoegerung + " 10h";
                    case 15: return txtVerzoegerung + " 18h";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// 0=Warning
        /// 1=Error
        /// </summary>
        public ErrorTyp Type
        {
            get
            {
                // Only bit 0 is read, so the cast yields enum value 0 or 1.
                return (ErrorTyp)((this.Parameter & TypeBM));
            }
            set
            {
                this.Parameter &= (byte)~this.TypeBM;
                // The enum is narrowed to its lowest bit before merging, leaving the other bits of
                // Parameter untouched.
                this.Parameter |= (byte)((ushort)value & (this.TypeBM));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Parameter"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Type"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ErrorSymbol"));
            }
        }


        public System.Windows.Media.Imaging.BitmapImage ErrorSymbol
        {
            get
            {
                // Unused slots show their own image whatever the Type bit says.
                if (IO_Nr == 255)
                    return new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/No2.png"));
                
                switch (this.Type)
                {
                    case (ErrorTyp.Warnung): return new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/warning.png"));
                    case (ErrorTyp.Fehler): return new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/error.png"));
                }

                // Reached only if ErrorTyp values 0 or 1 are not Warnung or Fehler; bindings then
                // get no image.
                return null;
            }
        }

        public ushort StateCheck
        {
            get { return _state; }
            set {
                if (_state == value) return;
                IsEdit = true;
                _state = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("StateCheck"));
            }
        }
        public float Value
        {
            get { return _value; }
            set {
                if (_value != value) IsEdit = true;
                _value = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Value"));
            }
        }
        
        public bool IsDigitalOperator
        {
            get
            {
                // For an unused slot both IsDigitalOperator and IsNumericOperator are false.
                if (IO_Nr == 255)
                    return false;
                // ValSelect above 200 selects a digital value; exactly 200 counts as neither
                // digital nor numeric.
                return (ValSelect > 200);
            }
        }
        public bool IsNumericOperator
        {
            get
            {
                if (IO_Nr == 255)
                    return false;
                return (ValSelect < 200);
            }
        }
        public bool IsUse
        {
            get
            {
                return (IO_Nr != 255);
            }
        }
        /// <summary>
        /// Builds the full status line; GetErrorTime reads from the board, so this call does I/O.
        /// </summary>
        public override string ToString()
        {
              
            // Any exception raises no error to the caller and returns the fallback resource text.
            // This covers a bad BlockList or OptionalValueList index, a missing resource or a
            // failed board read.
            try
            {
                if (pmSys == null)
                    return "?";

                if (IO_Nr == 255)
                    return (string)Application.Current.TryFindResource("Text_pmUserErrorConfig_170416_144007");

                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // The port's block supplies the name, and ValSelect indexes into that block's
                // OptionalValueList.
                sb.AppendFormat((string)Application.Current.TryFindResource("Text_pmUserErrorConfig_170416_144018"),pmSys.BlockList[this.IO_Nr].NameIdText, pmSys.BlockList[this.IO_Nr].OptionalValueList[this.ValSelect]);
                // Operator and threshold are shown only for numeric selections; digital ones skip
                // straight to the delay.
                if (this.ValSelect < 200)
                {
                    sb.Append(this.OperatorText);
                    // Value is formatted with the block's own Format string and followed by its
                    // Unit.
                    sb.AppendFormat(" {0} {1}", this.Value.ToString(pmSys.BlockList[this.IO_Nr].Format), pmSys.BlockList[this.IO_Nr].Unit);
                }
                sb.AppendFormat((string)Application.Current.TryFindResource("Text_pmUserErrorConfig_170416_144037"),this.TimeText);
                sb.AppendFormat((string)Application.Current.TryFindResource("Text_pmUserErrorConfig_170416_144045"),this.GetErrorTime().ToString("dd.MM.yy - HH:mm:ss"));

                return sb.ToString();
            }
            catch (Exception)
            {
                return (string)Application.Current.TryFindResource("Text_pmUserErrorConfig_170416_144057");
            }
        }
        /// <summary>
        /// Same text as ToString up to the delay, without the board timestamp, so it needs no board
        /// read.
        /// </summary>
        public string DescText()
        {
              
            try
            {
                if (pmSys == null)
                    return "?";

                if (IO_Nr == 255)
                    return (string)Application.Current.TryFindResource("Text_pmUserErrorConfig_170416_144007");

                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.AppendFormat((string)Application.Current.TryFindResource("Text_pmUserErrorConfig_170416_144018"),pmSys.BlockList[this.IO_Nr].NameIdText, pmSys.BlockList[this.IO_Nr].OptionalValueList[this.ValSelect]);
                if (this.ValSelect < 200)
                {
                    sb.Append(this.OperatorText);
                    sb.AppendFormat(" {0} {1}", this.Value.ToString(pmSys.BlockList[this.IO_Nr].Format), pmSys.BlockList[this.IO_Nr].Unit);
                }
                sb.AppendFormat("; auslösen {0}",this.TimeText);
                //! hier nicht noch Autoreset etc. dazugeben, weil es vom User evtl. positiv mißverstanden werden könnte!
                return sb.ToString();
            }
            catch (Exception)
            {
                return (string)Application.Current.TryFindResource("Text_pmUserErrorConfig_170416_144057");
            }
        }
        /// <summary>
        /// One converter shared by all instances.
        /// </summary>
        static uMSRTimeCodeConverter tc_conv = new uMSRTimeCodeConverter();

        public DateTime GetErrorTime()
        {
            // The timestamp sits 11 bytes into this rule's 15-byte record; for Id 2 that is
            // ERROR_PARAMETER_Addr + 41.
            int addr = pmBlockFactory.ERROR_PARAMETER_Addr + this.Id * 15 + 11;
            // Four bytes are read from area "1" and decoded in host byte order into the board's
            // time code.
            uint ts = System.BitConverter.ToUInt32(pmSys.command.SystemBinReadConfig("1", addr.ToString(), "4"), 0);
            return tc_conv.GetDateTimeFromUMSRTimeCode(ts);
        }

        public string ToStringLineBreak()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            return sb.ToString();
        }

        /// <summary>
        /// Tab-separated dump of the raw fields.
        /// </summary>
        public string FullErrorDesc()
        {
            if (this.IO_Nr == 255)
                return this.Id.ToString() + "\tnicht verwendet";

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendFormat("{0}\t Port: {1}\t  ValSelect = {2}\t  Parameter = {3}\t  Value = {4}\t  StateCheck = {5} \r\n",
                this.Id, this.IO_Nr, this.ValSelect, this.Parameter, this.Value, this.StateCheck);

            return sb.ToString();
        }
     
        /// <summary>
        /// Sends the record to the board in three steps: the 9 rule bytes to area "1", then the
        /// note to area "5", then SystemUpdateConfig("3", Id) for this slot.
        /// </summary>
        public void WriteConfigToBoard()
        {
            byte[] ba = new byte[9];

            // Record layout: byte 0 port, 1 ValSelect, 2 Parameter, 3-6 Value as float, 7-8
            // StateCheck, all in host byte order.
            ba[0] = this.IO_Nr;
            ba[1] = this.ValSelect;
            ba[2] = this.Parameter;
            Buffer.BlockCopy(BitConverter.GetBytes(this.Value), 0, ba, 3, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(this.StateCheck), 0, ba, 7, 2);

            // Records are 15 bytes apart; only the first 9 are written here, so bytes 9-14, which
            // include the timestamp read by GetErrorTime, are left alone.
            int startAddr = pmBlockFactory.ERROR_PARAMETER_Addr + Id * 15;
            pmSys.command.SystemWriteConfig("1", startAddr.ToString(), "9", ba);
            
            // 250 bytes pro hinweis
            if (Hinweis.Length > 250)
                Hinweis = Hinweis.Substring(0, 249);

            // Assigning Hinweis above sets IsEdit to true; the flag is cleared only by the final
            // line.
            byte[] arr1 = System.Text.Encoding.UTF8.GetBytes(Hinweis);


            byte[] array;
            // Hinweistext
            array = new byte[250];
            Buffer.BlockCopy(arr1, 0, array, 0, Math.Min(arr1.Length, array.Length)); // Hinweis

            uint adr = pmBlockFactory.ERROR_META_PARAMETER_Addr;
            // Array = 250 lang -> Array.length = 250
            pmSys.command.SystemWriteConfig("5", (adr + Id * pmBlockFactory.META_PARAMETER_PART_LEN).ToString(), array.Length.ToString(), array);

            pmSys.command.SystemUpdateConfig("3", Id.ToString());

            // Cleared last because the Hinweis assignment above can set it again.
            this.IsEdit = false;
        }
        /// <summary>
        /// Parses this rule from a full dump of area "1". The array is indexed at the absolute
        /// record address, so it must start at address 0 and be at least ERROR_PARAMETER_Addr +
        /// Id*15 + 9 bytes long.
        /// </summary>
        public void ReadConfigFromBoard(byte[] ba)
        {
            int startAddr = pmBlockFactory.ERROR_PARAMETER_Addr + Id * 15;

            // Each assignment goes through the setters and may set IsEdit, which is then reset
            // below.
            this.IO_Nr = ba[startAddr++];
            this.ValSelect = ba[startAddr++];
            this.Parameter = ba[startAddr++];
            Value = BitConverter.ToSingle(ba, startAddr); startAddr += 4;
            StateCheck = BitConverter.ToUInt16(ba, startAddr);

            // Must come after all the setters, which mark the rule edited whenever a value
            // changes.
            IsEdit = false;
        }

        /// <summary>
        /// Reads this one slot straight from the board, together with its note.
        /// </summary>
        public void ReadConfigFromBoard()
        {
            int startAddr = pmBlockFactory.ERROR_PARAMETER_Addr + Id * 15;

            // Eleven bytes are read, though only the first nine are decoded below.
            byte[] ba = pmSys.command.SystemBinReadConfig("1", startAddr.ToString(), "11");

            int ptr = 0;
            this.IO_Nr = ba[ptr++];
            this.ValSelect = ba[ptr++];
            this.Parameter = ba[ptr++];
            Value = BitConverter.ToSingle(ba, ptr); ptr += 4;
            StateCheck = BitConverter.ToUInt16(ba, ptr);

            // Hinweise
            uint adr = pmBlockFactory.ERROR_META_PARAMETER_Addr;
            // The note always takes a full 250-byte slot.
            byte[] arr  = pmSys.command.SystemBinReadConfig("5", (adr + Id * pmBlockFactory.META_PARAMETER_PART_LEN).ToString(), "250");
            string desc = System.Text.Encoding.UTF8.GetString(arr);
            // Deal with wrong 0 value padding of the Hinweis block
            int l = desc.IndexOf('\0');
            if (l >= 0)
                desc = desc.Substring(0, l);
            Hinweis = desc;

            // Clears the edit flag that the setters above may have raised.
            IsEdit = false;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copying nothing and checking for null means raising with no subscribers does nothing.
        /// </summary>
        protected virtual void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
    }
}
