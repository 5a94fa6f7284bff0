/*
 * Models one entry of a message configuration list: an input number (IO_Nr), a state value
 * (StateCheck), a threshold (Value), a note (Hinweis) and a Parameter byte. Parameter packs four
 * fields that Type, Operator, Option and Time read and write by bit mask. The stored-field setters
 * set IsEdit and also notify the names derived from them. The bit-field setters write through
 * Parameter, so they take on its edit marking and notifications. WriteConfigToBoard only clears
 * IsEdit, and Clear resets the fields before calling it.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;

namespace umsr_port.system
{
    public class umsr_ErrorConfig : INotifyPropertyChanged
    {
        #region OnPropertyChanged and Events
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        #endregion OnPropertyChanged and Events

        #region Variables
        System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-GB");
        #endregion


        #region Constructor
        public umsr_ErrorConfig()
        {

        }
        #endregion

        #region Xaml Ansprechpartner
        
        private bool isEdit;
        /// <summary>
        /// Has no equality check, so every assignment notifies, including the repeated true from
        /// each field setter.
        /// </summary>
        public bool IsEdit
        {
            get
            {
                return isEdit;
            }
            set
            {
                isEdit = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IsEdit"));
            }
        }

        private Int32 _id;

        public Int32 Id
        {
            get { return _id; }
            set
            {
                _id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Id"));
            }
        }

        /// <summary>
        /// Resetfunktion zum löschen eines Eintrages in der Konfigurationsliste
        /// </summary>
        public void Clear()
        {
            // Each assignment sets IsEdit when it changes a value; the WriteConfigToBoard call at
            // the end clears it again, leaving a reset, unmodified entry.
            Hinweis = "";
            IO_Nr = 255;
            Parameter = 0;
            StateCheck = 0;
            Value = 0;
            WriteConfigToBoard();
        }


        string _Hinweis = "";
        public string Hinweis
        {
            get
            {
                return _Hinweis;
            }
            set
            {
                if (_Hinweis == value) return;
                IsEdit = true;
                _Hinweis = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Hinweis"));
            }
        }


        /// <summary>
        /// 255 is both the default and the value Clear sets; ErrorSymbol shows a separate image for
        /// it instead of a Type image.
        /// </summary>
        private byte _ionr = 255;
        public byte IO_Nr
        {
            get
            {
                return _ionr;
            }
            set
            {
                if (_ionr == value) return;
                IsEdit = true;
                _ionr = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IO_Nr"));
                OnPropertyChanged(new PropertyChangedEventArgs("ErrorSymbol"));
                OnPropertyChanged(new PropertyChangedEventArgs("Port"));
                OnPropertyChanged(new PropertyChangedEventArgs("OptionList"));
                OnPropertyChanged(new PropertyChangedEventArgs("OperatorList"));
            }
        }

        /// <summary>
        /// Bit layout: bit 0 Type, bit 1 Operator, bits 2 and 3 Option, bits 4 to 7 Time. For
        /// example, 0x35 (0011 0101) gives Type 1, Operator 0, Option 1 and Time 3, which TimeText
        /// shows as "nach 3s".
        /// </summary>
        private byte _param;
        public byte Parameter
        {
            get
            {
                return _param;
            }
            set
            {
                if (_param == value) return;
                IsEdit = true;
                _param = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Parameter"));
                OnPropertyChanged(new PropertyChangedEventArgs("Option"));
                OnPropertyChanged(new PropertyChangedEventArgs("Operator"));
                OnPropertyChanged(new PropertyChangedEventArgs("Time"));
                OnPropertyChanged(new PropertyChangedEventArgs("Type"));
                OnPropertyChanged(new PropertyChangedEventArgs("OperatorList"));
            }
        }

        byte OperatorBM = 0x02;
        public int Operator
        {
            get
            {
                return (Parameter & OperatorBM) >> 1;
            }
            set
            {
                // Clears bit 1 and then sets it from the lowest bit of value, since & binds
                // tighter than |: value 1 sets the bit, and value 2 gives (4 & 2) = 0 and clears
                // it.
                Parameter = (byte)(Parameter & ~OperatorBM | (value << 1 & OperatorBM));
                OnPropertyChanged(new PropertyChangedEventArgs("Operator"));
                OnPropertyChanged(new PropertyChangedEventArgs("Parameter"));
            }
        }
        public string OperatorText
        {
            get
            {
                if (Operator == 0) return "kleiner";
                return "größer";
            }
        }

        byte OptionBM = 0x0C;
        public int Option
        {
            get
            {
                return (Parameter & OptionBM) >> 2;
            }
            set
            {
                // Two separate writes through the Parameter setter, so listeners can see an
                // intermediate value with bits 2 and 3 cleared. Only the low two bits of value
                // survive the mask: 5 becomes (20 & 12) = 4, which is Option 1.
                Parameter &= (byte)~OptionBM;
                Parameter |= (byte)((value << 2) & OptionBM);
                OnPropertyChanged(new PropertyChangedEventArgs("Parameter"));
                OnPropertyChanged(new PropertyChangedEventArgs("Option"));
            }
        }

        public List<string> ParameterOptionen
        {
            get
            {
                return null;
            }
        }

        private byte _valSelect;
        public byte ValSelect        
        {
            get {
               
                return _valSelect;

            }
            set { 
                _valSelect = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ValSelect"));
            }
        }


        byte TimeBM = 0xF0;
        public int Time
        {
            get
            {
                return (Parameter & TimeBM) >> 4;
            }
            set
            {
                // Same two-step write as Option, for the high nibble; values 0 to 15 map
                // one-to-one, and 16 is masked to 0.
                Parameter &= (byte)~TimeBM;
                Parameter |= (byte)((value << 4) & TimeBM);
                OnPropertyChanged(new PropertyChangedEventArgs("Parameter"));
                OnPropertyChanged(new PropertyChangedEventArgs("Time"));
            }
        }
        [XmlIgnore]
        public Dictionary<int, string> TimeList
        {
            get
            {
                // Builds a new dictionary on every get. Its keys 0 to 15 match the Time codes and
                // TimeText: key 0 is a resource text and key 4 is "5s".
                return new Dictionary<int, string>()
                {
                { 0, (string)Application.Current.TryFindResource("Text_umsr_ErrorConfig_170416_144336")},
                { 1, "1s" },
                { 2, "2s" },
                { 3, "3s" },
                { 4, "5s" },
                { 5, "10s" },
                { 6, "30s" },
                { 7, "1min" },
                { 8, "2min" },
                { 9, "5min" },
                { 10, "10min" },
                { 11, "30min" },
                { 12, "1h" },
                { 13, "2h" },
                { 14, "10h" },
                { 15, "18h" }
                };
            }
        }
        public string TimeText
        {
            get
            {
                // Time is a 4-bit field, so one of the 16 cases always matches and the final empty
                // string is never returned.
                switch (Time)
                {
                    case 0:
                        return "sofort";
                    case 1:
                        return "nach 1s";
                    case 2:
                        return "nach 2s";
                    case 3:
                        return "nach 3s";
                    case 4:
                        return "nach 5s";
                    case 5:
                        return "nach 10s";
                    case 6:
                        return "nach 30s";
                    case 7:
                        return "nach 1min";
                    case 8:
                        return "nach 2min";
                    case 9:
                        return "nach 5min";
                    case 10:
                        return "nach 10min";
                    case 11:
                        return "nach 30min";
                    case 12:
                        return "nach 1h";
                    case 13:
                        return "nach 2h";
                    case 14:
                        return "nach 10h";
                    case 15:
                        return "nach 18h";
                }
                return "";
            }
        }

        #region Meldungstyp
        byte TypeBM = 0x01;
        public ErrorTyp Type
        {
            get
            {
                // Casts bit 0 straight to ErrorTyp; the setter keeps only bit 0 of the enum's
                // numeric value.
                return (ErrorTyp)(Parameter & TypeBM); ;
            }
            set
            {
                Parameter &= (byte)~TypeBM;
                Parameter |= (byte)((ushort)value & TypeBM);
                OnPropertyChanged(new PropertyChangedEventArgs("Parameter"));
                OnPropertyChanged(new PropertyChangedEventArgs("Type"));
                OnPropertyChanged(new PropertyChangedEventArgs("ErrorSymbol"));
            }
        }
        public BitmapImage ErrorSymbol
        {
            get
            {
                // Creates a new BitmapImage from the application's packed resources on each get.
                // IO_Nr 255 takes priority over Type, and a Type outside the two handled cases
                // gives null.
                if (IO_Nr == 255) return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/No2.png"));
                switch (Type)
                {
                    case ErrorTyp.Warnung:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/warning.png"));
                    case ErrorTyp.Fehler:
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/error.png"));
                }
                return null;
            }
        }
        #endregion Meldungstyp

        private UInt16 _state;
        public UInt16 StateCheck
        {
            get
            {
                return _state;
            }
            set
            {
                if (_state == value) return;
                IsEdit = true;
                _state = value;
                OnPropertyChanged(new PropertyChangedEventArgs("StateCheck"));
            }
        }

        private double _value;
        public double Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (_value == value) return;
                IsEdit = true;
                _value = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Value"));
            }
        }
        #endregion 

        #region Konfiguration auf Board übertragen
        /// <summary>
        /// Clears only the edit flag, so after Clear the reset values exist in this object alone.
        /// </summary>
        public void WriteConfigToBoard()
        {
            IsEdit = false;
        }
        #endregion
    }
}
