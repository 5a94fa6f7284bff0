using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;
using umsr_port.pm;

namespace umsr_port.system
{
    /// <summary>
    /// One register of the ATM90E36 energy-metering chip behind an ATM90 input block. The
    /// lower-case members are the stored description (edited in RegisterListEditorWindow and saved
    /// with the list); the capitalised ones are the live view of RegisterListCtrl. A register is
    /// read and written over the block's external SPI bus by the device commands.
    /// </summary>
    public class ICRegDesc : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        #region stored description
        /// <summary>
        /// Register address on the chip, e.g. 0x61 (97) for UgainA.
        /// </summary>
        public int adresse { get; set; }
        public string adresse_text { get; set; }
        public string bezeichnung { get; set; }
        public string name { get; set; }
        public string beschreibung { get; set; }
        public string gruppe { get; set; }
        /// <summary>
        /// The register holds single flag bits; its value is shown and entered as hex.
        /// </summary>
        public bool isBitFild { get; set; }
        public bool readOnly { get; set; }
        /// <summary>
        /// Writing clears the register (status and energy registers).
        /// </summary>
        public bool ClearOnly { get; set; }
        /// <summary>
        /// The 16 bits are a two's complement value, e.g. 0xFF9C is -100.
        /// </summary>
        public bool Complement { get; set; }
        public string einheit { get; set; }
        /// <summary>
        /// Value of one register step in einheit, e.g. 0.01 V for UrmsA.
        /// </summary>
        public double scale { get; set; } = 1;
        public string kommentar { get; set; }
        public string erweiterterKommentar { get; set; }
        #endregion

        #region live view
        /// <summary>
        /// The system whose command reads and writes the register; set by the block that hands
        /// out the list.
        /// </summary>
        [XmlIgnore]
        public pmSystem pmSys { get; set; }

        [XmlIgnore]
        public string Name { get { return name; } }
        [XmlIgnore]
        public string Gruppe { get { return gruppe; } }
        [XmlIgnore]
        public string Beschreibung { get { return beschreibung; } }
        [XmlIgnore]
        public string Adresse
        {
            get
            {
                if (!string.IsNullOrEmpty(adresse_text)) return adresse_text;
                return "0x" + adresse.ToString("X2");
            }
        }

        private ushort _RawValue;
        /// <summary>
        /// The 16 register bits last read or written.
        /// </summary>
        [XmlIgnore]
        public ushort RawValue
        {
            get { return _RawValue; }
            set
            {
                _RawValue = value;
                _Wert = FormatValue(value);
                OnPropertyChanged("RawValue");
                OnPropertyChanged("Wert");
                OnPropertyChanged("Wertformat");
                OnPropertyChanged("WertEinheitformat");
            }
        }

        private string _Wert = "";
        /// <summary>
        /// The value in einheit (a bit field as hex). An edited text is sent by WriteRegisterValue.
        /// </summary>
        [XmlIgnore]
        public string Wert
        {
            get { return _Wert; }
            set { _Wert = value; OnPropertyChanged("Wert"); }
        }

        /// <summary>
        /// The raw register, e.g. "0xCE40".
        /// </summary>
        [XmlIgnore]
        public string Wertformat { get { return "0x" + RawValue.ToString("X4"); } }

        /// <summary>
        /// The value with its unit, e.g. "230.12 V".
        /// </summary>
        [XmlIgnore]
        public string WertEinheitformat
        {
            get
            {
                if (string.IsNullOrEmpty(einheit)) return Wert;
                return Wert + " " + einheit;
            }
        }

        private DateTime? _LastUpdateTime;
        [XmlIgnore]
        public DateTime? LastUpdateTime
        {
            get { return _LastUpdateTime; }
            set { _LastUpdateTime = value; OnPropertyChanged("LastUpdateTime"); }
        }
        #endregion

        /// <summary>
        /// Raw bits → value text: a bit field as hex, otherwise (signed if Complement) times scale.
        /// </summary>
        public string FormatValue(ushort raw)
        {
            if (isBitFild) return "0x" + raw.ToString("X4");
            double v = Complement ? (short)raw : raw;
            return (v * StepScale).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Value text → raw bits, the inverse of FormatValue; a bit field is read as hex (with or
        /// without "0x"). Throws FormatException or OverflowException for text that gives no
        /// 16-bit register value.
        /// </summary>
        public ushort ParseValue(string text)
        {
            text = (text ?? "").Trim();
            if (isBitFild)
            {
                if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)) text = text.Substring(2);
                return ushort.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            double steps = Math.Round(double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) / StepScale);
            if (Complement) return unchecked((ushort)checked((short)steps));
            return checked((ushort)steps);
        }

        private double StepScale { get { return scale == 0 ? 1 : scale; } }

        /// <summary>
        /// Reads the register of the chip behind block blockid. A reply that is no number leaves
        /// the value as it was.
        /// </summary>
        public void ReadRegisterValue(int blockid)
        {
            string res = pmSys.command.BlockGetSingleValueFromExtSPIBus(blockid.ToString(), adresse.ToString());
            ushort raw;
            if (ushort.TryParse(res, out raw))
            {
                RawValue = raw;
                LastUpdateTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Writes the entered Wert to the register of the chip behind block blockid and reads it
        /// back. A read-only register is not written.
        /// </summary>
        public void WriteRegisterValue(int blockid)
        {
            if (readOnly) return;
            ushort raw = ParseValue(Wert);
            pmSys.command.BlockSetValuesToExtSPIBus(blockid.ToString(), adresse.ToString(), raw.ToString());
            ReadRegisterValue(blockid);
        }
    }
}
