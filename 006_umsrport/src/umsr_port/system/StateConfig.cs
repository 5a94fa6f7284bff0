/*
 * Holds one entry of the device's state table, made of a 16-byte record and a name kept in a
 * separate meta area, both found from Id. The record is loaded either from a larger buffer passed
 * to ReadConfig(byte[], int) or straight from the device by ReadConfig(), and the name comes from
 * a meta buffer through ReadName. WriteConfig sends the record, then the name block, then an
 * update request, while WriteData sends only the record and the update. Setters split into edit
 * fields, which set IsEdit, and diagnostic fields (InTimeCode, Count, PrevState, Reason), which
 * set DiagnosticsChange. Id must hold the right value before any read or write, because every
 * address is computed from it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Serialization;
using umsr_port.converter;
using umsr_port.pm;

namespace umsr_port.system
{
    public class StateConfig : INotifyPropertyChanged
    {
        /// <summary>
        /// Supplies the command channel for the device reads and writes, plus StateList and
        /// BlockList; it must be set before ReadConfig(), WriteConfig, WriteData or StateList are
        /// used.
        /// </summary>
        public pmSystem pmSys { get; set; }

        #region OnPropertyChanged und Events
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; every setter below calls it with
        /// its own property name.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        #endregion OnPropertyChanged und Events
        public StateConfig(pmSystem sys)
        {
            pmSys = sys;
        }

        /// <summary>
        /// Finds this state's name slot at STATE_META_PARAMETER_Addr + Id * META_PARAMETER_PART_LEN
        /// in the whole meta image, so meta_ba must start at meta address 0. If the slot does not
        /// fit in the array, Name and IsEdit are left unchanged.
        /// </summary>
        public void ReadName(byte[] meta_ba)
        {
            var adr = pmBlockFactory.STATE_META_PARAMETER_Addr + (UInt16)(this.Id * pmBlockFactory.META_PARAMETER_PART_LEN);
            if (meta_ba.Length < (adr + pmBlockFactory.META_PARAMETER_PART_LEN))
            {
                return;
            }
            // The slot is decoded as UTF-8 and cut at the first NUL, so the zero padding written
            // by WriteConfig is dropped; if the slot has no NUL, the whole decoded slot is kept.
            var name = Encoding.UTF8.GetString(meta_ba, (int)adr, (int)pmBlockFactory.META_PARAMETER_PART_LEN);
            var index = name.IndexOf('\0');
            if (index >= 0)
            {
                name = name.Substring(0, index);
            }
            Name = name;
            // Assigning a different Name sets IsEdit to true, so this reset has to come after it
            // for the loaded name to count as unmodified.
            IsEdit = false;
        }


        /// <summary>
        /// Decodes this state's 16-byte record starting at offset + Id * 16; with Id 3 and offset 0
        /// that is byte 48. The layout is InDelay, SCDelay, AutoChangeTime (4 bytes), DestState,
        /// Parameter, InTimeCode (4 bytes), Count (2 bytes), PrevState, Reason, with multi-byte
        /// fields in BitConverter's byte order. Nothing checks the length first, so a buffer that
        /// ends before the record does throws.
        /// </summary>
        public void ReadConfig(byte[] config_ba, int offset)
        {
            int idx = offset + Id * 16;
            InDelay = config_ba[idx++];
            SCDelay = config_ba[idx++];
            AutoChangeTime = BitConverter.ToUInt32(config_ba, idx);
            idx += 4;
            DestState = config_ba[idx++];
            Parameter = config_ba[idx++];
            InTimeCode = BitConverter.ToUInt32(config_ba, idx);
            idx += 4;
            Count = BitConverter.ToUInt16(config_ba, idx);
            idx += 2;
            PrevState = config_ba[idx++];
            Reason = config_ba[idx++];
        }

        /// <summary>
        /// Asks the device for this state's 16 bytes at STATE_PARAMETER_Addr + Id * 16 and decodes
        /// them in the same layout as the overload above. If fewer than 16 bytes come back, it
        /// throws with a localized message before any property changes.
        /// </summary>
        public void ReadConfig()
        {
            int idx = (int)pmBlockFactory.STATE_PARAMETER_Addr + Id * 16;
            byte[] buf = pmSys.command.SystemBinReadConfig("1", idx.ToString(), 16.ToString());
            if (buf.Length < 16)
            {
                throw new Exception((string)Application.Current.TryFindResource("Text_StateConfig_170420_071023"));
            }
            idx = 0;
            InDelay = buf[idx++];
            SCDelay = buf[idx++];
            AutoChangeTime = BitConverter.ToUInt32(buf, idx);
            idx += 4;
            DestState = buf[idx++];
            Parameter = buf[idx++];
            InTimeCode = BitConverter.ToUInt32(buf, idx);
            idx += 4;
            Count = BitConverter.ToUInt16(buf, idx);
            idx += 2;
            PrevState = buf[idx++];
            Reason = buf[idx++];
            // The setters above set IsEdit whenever a value differs, so clearing it last marks the
            // freshly read record as unmodified; DiagnosticsChange, set by the diagnostic fields,
            // stays as it is.
            IsEdit = false;
        }

        #region Xaml Ansprechpartner

        /// <summary>
        /// Left out of XML serialization; it passes through the owning system's list of all states,
        /// so a view bound to one state can reach the others.
        /// </summary>
        [XmlIgnore]
        public List<StateConfig> StateList
        {
            get
            {
                return pmSys.StateList;
            }
        }

        #endregion Xaml Ansprechpartner

        #region values

        /// <summary>
        /// True once an edit field (Name, InDelay, SCDelay, AutoChangeTime, DestState, Parameter)
        /// changes, and cleared by the read and write methods; diagnostic fields never set it.
        /// </summary>
        private bool _isEdit = false;
        public bool IsEdit
        {
            get { return _isEdit; }
            set
            {
                if (_isEdit == value) return;
                _isEdit = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IsEdit"));
            }
        }

        private byte _id = 0;
        /// <summary>
        /// Picks the record and name slot for every read and write. Unlike most setters, it raises
        /// PropertyChanged even when the value is the same, and it does not touch IsEdit.
        /// </summary>
        public byte Id
        {
            get { return _id; }
            set
            {
                _id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Id"));
            }
        }

        private string _name = "";
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name == value) return;
                _name = value;
                IsEdit = true;
                OnPropertyChanged(new PropertyChangedEventArgs("Name"));
            }
        }

        /// <summary>
        /// Not part of the stored record; it notifies on every assignment and does not set IsEdit.
        /// </summary>
        private bool _isCurrentState;
        public bool IsCurrentState
        {
            get { return _isCurrentState; }
            set
            {
                _isCurrentState = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IsCurrentState"));
            }
        }

        private byte indelay;
        public byte InDelay
        {
            get { return indelay; }
            set
            {
                if (indelay == value) return;
                indelay = value;
                IsEdit = true;
                OnPropertyChanged(new PropertyChangedEventArgs("InDelay"));
            }
        }

        private byte scdelay;
        public byte SCDelay
        {
            get { return scdelay; }
            set
            {
                if (scdelay == value) return;
                scdelay = value;
                IsEdit = true;
                OnPropertyChanged(new PropertyChangedEventArgs("SCDelay"));
            }
        }

        private UInt32 autochangetime;
        public UInt32 AutoChangeTime
        {
            get { return autochangetime; }
            set
            {
                if (autochangetime == value) return;
                autochangetime = value;
                IsEdit = true;
                OnPropertyChanged(new PropertyChangedEventArgs("AutoChangeTime"));
            }
        }

        private byte dest_state;
        public byte DestState
        {
            get { return dest_state; }
            set
            {
                if (dest_state == value) return;
                dest_state = value;
                IsEdit = true;
                OnPropertyChanged(new PropertyChangedEventArgs("DestState"));
            }
        }
        private byte param;
        public byte Parameter
        {
            get { return param; }
            set
            {
                if (param == value) return;
                param = value;
                IsEdit = true;
                OnPropertyChanged(new PropertyChangedEventArgs("Parameter"));
            }
        }

        /// <summary>
        /// Builds one diagnostic line: InTime as day.month plus time to a tenth of a second,
        /// left-aligned in 16 characters, then PrevState left-aligned and Id right-aligned in 3
        /// characters each around "...", then ReasonText and Count in parentheses. With PrevState
        /// 2, Id 5 and Count 7 the middle reads "2  ...  5" and the end reads "(7)".
        /// </summary>
        public string DignosticText
        {
            get
            {
                return string.Format("{0,-16}  {1,-10} {2} ({3})", InTime.ToString("dd.MM  HH:mm:ss.f"), string.Format("{0,-3}...{1,3}", PrevState, Id), ReasonText, count);
            }
        }

        private uint intimecode;
        /// <summary>
        /// Diagnostic timestamp in the device's time code. A change sets DiagnosticsChange rather
        /// than IsEdit and also notifies InTime, because InTime is derived from this value.
        /// </summary>
        public uint InTimeCode
        {
            get { return intimecode; }
            set
            {
                if (intimecode == value) return;
                intimecode = value;
                DiagnosticsChange = true;
                OnPropertyChanged(new PropertyChangedEventArgs("InTimeCode"));
                OnPropertyChanged(new PropertyChangedEventArgs("InTime"));
            }
        }
        /// <summary>
        /// One converter shared by all instances, used only to turn InTimeCode into a DateTime.
        /// </summary>
        static uMSRTimeCodeConverter tcc = new uMSRTimeCodeConverter();
        public DateTime InTime
        {
            get
            {
                // Adds the upper nibble of the raw stored prevstate byte as tenths of a second: a
                // raw byte 0x35 adds 3 * 100 = 300 ms, while PrevState itself reads 5.
                return tcc.GetDateTimeFromUMSRTimeCode((int)InTimeCode).AddMilliseconds((prevstate >> 4) * 100);
            }
        }

        /// <summary>
        /// Set by the four diagnostic setters when their value changes; in this class only
        /// ClearValues sets it back to false.
        /// </summary>
        private bool _diagnosticsChange = false;
        public bool DiagnosticsChange
        {
            get
            {
                return _diagnosticsChange;
            }
            set
            {
                if (_diagnosticsChange == value) return;
                _diagnosticsChange = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DiagnosticsChange"));
            }
        }

        private UInt16 count;
        public UInt16 Count
        {
            get{return count;}
            set
            {
                if (count == value) return;
                count = value;
                DiagnosticsChange = true;
                OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            }
        }


        /// <summary>
        /// Holds the full byte as read; the PrevState getter exposes the low nibble and InTime uses
        /// the high nibble.
        /// </summary>
        private byte prevstate;
        /// <summary>
        /// Vorherige, bzw Letzte Status
        /// </summary>
        public byte PrevState
        {
            get
            {
                // The mask limits the result to 0 to 15, but the setter's equality check compares
                // against the unmasked stored byte.
                return (byte)(prevstate & 0x0F);
            }
            set
            {
                if (prevstate == value) return;
                prevstate = value;
                DiagnosticsChange = true;
                OnPropertyChanged(new PropertyChangedEventArgs("PrevState"));
            }
        }

        /// <summary>
        /// Starts at 248, so ReasonText shows the resource text for 248 until a record is read.
        /// </summary>
        private byte _reason = 248;
        public byte Reason
        {
            get { return _reason; }
            set
            {
                if (_reason == value) return;
                _reason = value;
                DiagnosticsChange = true;
                OnPropertyChanged(new PropertyChangedEventArgs("Reason"));
                OnPropertyChanged(new PropertyChangedEventArgs("ReasonText"));
            }
        }
        public string ReasonText
        {
            get
            {
                // 0 gives a fixed text. 1 to 245 are used as an index into pmSys.BlockList, which
                // must hold that many entries. 246 to 249, 254 and 255 give resource texts, and
                // 250 to 253 are shown as the bare number.
                if (_reason == 0)
                    return (string)Application.Current.TryFindResource("Text_StateConfig_170420_071059");
                else if (_reason < 246)
                    return "ausgelöst von " + pmSys.BlockList[_reason].NameIdText + " ";
                else switch (_reason)
                    {
                        case 255:
                            return (string)Application.Current.TryFindResource("Text_StateConfig_170420_071110");
                        case 254:
                            return (string)Application.Current.TryFindResource("Text_StateConfig_170420_071120");
                        case 249:
                            return (string)Application.Current.TryFindResource("Text_StateConfig_170420_071130");
                        case 248:
                            return (string)Application.Current.TryFindResource("Text_StateConfig_170420_071140");
                        case 247:
                            return (string)Application.Current.TryFindResource("Text_StateConfig_170420_071148");
                        case 246:
                            return (string)Application.Current.TryFindResource("Text_StateConfig_170420_071155");
                        default:
                            return _reason.ToString();
                    }
            }
        }

        public override string ToString()
        {
            // Id 255 gets one fixed resource text. Any other Id gets a resource prefix followed by
            // " Id / Name", e.g. " 4 / Z4" for Id 4 with its default name.
            if (Id == 255)
            {
                return (string)Application.Current.TryFindResource("Text_StateConfig_170420_071209");
            }
            else
            {
                return (string)Application.Current.TryFindResource("Text_StateConfig_170420_071250") + string.Format(" {0} / {1}", Id, this.Name);
            }
        }

        /// <summary>
        /// setzt alle Parameter auf Defaultwerte und schreibt sie in den Datensatz
        /// </summary>
        public void SetWriteDefault()
        {
            // Each assignment sets IsEdit or DiagnosticsChange if the value differs. They must all
            // happen before WriteConfig, because WriteConfig serializes whatever the properties
            // hold at that moment.
            InDelay = 0;
            SCDelay = 0;
            AutoChangeTime = 1000000000u;
            DestState = 0;
            Parameter = 0;
            InTimeCode = 0u;
            Count = 0;
            PrevState = 0;
            Reason = 0;

            // The default name is "Z" followed by the decimal Id, e.g. "Z12" for Id 12.
            Name = "Z" + Id.ToString();
            WriteConfig();
            IsEdit = false;
        }

        /// <summary>
        /// Sends three device calls in order: the record, the name block, then SystemUpdateConfig
        /// with "2" and the Id. IsEdit is cleared only after all three return, so an exception in
        /// any of them leaves IsEdit as it was.
        /// </summary>
        public void WriteConfig()
        {
            byte[] config_ba = new byte[16];
            config_ba[0] = InDelay;
            config_ba[1] = SCDelay;
            Buffer.BlockCopy(BitConverter.GetBytes(AutoChangeTime), 0, config_ba, 2, 4);
            config_ba[6] = DestState;
            config_ba[7] = Parameter;
            Buffer.BlockCopy(BitConverter.GetBytes(InTimeCode), 0, config_ba, 8, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(Count), 0, config_ba, 12, 2);
            // Only the low nibble of PrevState goes into byte 14, since the getter masks it; the
            // high nibble that InTime reads is sent as zero.
            config_ba[14] = PrevState;
            config_ba[15] = Reason;

            int idx = (int)pmBlockFactory.STATE_PARAMETER_Addr + (Id * 16);
            pmSys.command.SystemWriteConfig("1", idx.ToString(), "16", config_ba);

            // A name longer than 250 characters is cut to its first 249 characters. The name is
            // then UTF-8 encoded into a zero-filled 250-byte block, and the zeros after the text
            // are what ReadName stops at.
            if (this.Name.Length > 250) this.Name = this.Name.Substring(0, 249);
            byte[] buffer = Encoding.UTF8.GetBytes(this.Name);
            byte[] meta_ba = new byte[250];
            Buffer.BlockCopy(buffer, 0, meta_ba, 0, buffer.Length);

            var adr = pmBlockFactory.STATE_META_PARAMETER_Addr;
            // The name block is written with "5" at STATE_META_PARAMETER_Addr + Id *
            // META_PARAMETER_PART_LEN, the same slot that ReadName decodes.
            pmSys.command.SystemWriteConfig("5", (adr + Convert.ToUInt32(this.Id * pmBlockFactory.META_PARAMETER_PART_LEN)).ToString(), meta_ba.Length.ToString(), meta_ba);

            pmSys.command.SystemUpdateConfig("2", Id.ToString());
            IsEdit = false;
        }

        /// <summary>
        /// Sends only the 16-byte record and the update request. The name slot stays untouched and
        /// IsEdit is not cleared.
        /// </summary>
        public void WriteData()
        {
            byte[] config_ba = new byte[16];
            config_ba[0] = InDelay;
            config_ba[1] = SCDelay;
            Buffer.BlockCopy(BitConverter.GetBytes(AutoChangeTime), 0, config_ba, 2, 4);
            config_ba[6] = DestState;
            config_ba[7] = Parameter;
            Buffer.BlockCopy(BitConverter.GetBytes(InTimeCode), 0, config_ba, 8, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(Count), 0, config_ba, 12, 2);
            config_ba[14] = PrevState;
            config_ba[15] = Reason;

            int idx = (int)pmBlockFactory.STATE_PARAMETER_Addr + (Id * 16);
            pmSys.command.SystemWriteConfig("1", idx.ToString(), "16", config_ba);
            pmSys.command.SystemUpdateConfig("2", Id.ToString());
        }

        /// <summary>
        /// Leert alle Meldungen
        /// </summary>
        public void ClearValues()
        {
            // Id 255 is skipped. For any other state only the DiagnosticsChange flag is reset; the
            // diagnostic values themselves stay.
            if (Id == 255) return;
            DiagnosticsChange = false;
        }

        #region Diagnostik Von Datei
        public void ReadDiagnosticFromString(string res)
        {
        }

        #endregion Diagnose Von Datei
        #endregion

        #region Filter Liste        
        /// <summary>
        /// Returns the same list instance on every get, so items a caller adds stay visible to
        /// later readers; it starts empty.
        /// </summary>
        public List<string> PortEventList
        {
            get
            {
                return _portstateEventList;
            }
        }
        List<string> _portstateEventList = new List<string>();

        public void UpdateStateEventList()
        {
        }
        #endregion Port State Filter

        #region Power State Filter
        public List<string> PowerEventList
        {
            get
            {
                return _powerstateEventList;
            }
        }
        private List<string> _powerstateEventList = new List<string>();

        public void UpdatePowerStateEventList()
        {
        }
        #endregion Power State Filter

        #region Mail State Filter
        public List<string> MailEventList
        {
            get
            {
                return _mailtateEventList;
            }
        }
        List<string> _mailtateEventList = new List<string>();

        public void UpdateMailEventList()
        {
        }
        #endregion Mail State Filter

        #region TCP State Filter
        public List<string> TCPEventList
        {
            get
            {
                return _tcpEventList;
            }
        }
        private List<string> _tcpEventList = new List<string>();

        public void UpdateTCPEventList()
        {
        }
        #endregion TCP State Filter
        
        #region Log State Filter
        public List<string> LogEventList
        {
            get
            {
                return _logEventList;
            }
        }
        List<string> _logEventList = new List<string>();
        byte LogOnMask = 0x80;

        public void UpdateLogEventList()
        {
        }
        #endregion Log State Filter

        #region Timer State Filter
        public List<string> TimerEventList
        {
            get
            {
                return _timerEventList;
            }
        }

        private List<string> _timerEventList = new List<string>();

        public void UpdateTimerEventList()
        {
        }
        #endregion Timer State Filter
    }
}
