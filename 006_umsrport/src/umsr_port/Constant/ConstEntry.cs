/*
 * Holds one preset parameter entry for display and editing: who it belongs to (IP address, device
 * name, id), a numeric value with its range, and the texts and flags that control how it is shown.
 * Every setter stores its field and raises PropertyChanged with the property's name, so a
 * data-bound view follows each change. Setters that feed derived properties announce those as
 * well: Value announces ValueText, and Minimum and Maximum announce Steps and Delta. Value is the
 * only setter that also marks the entry as edited through IsValEdit.
 */
using System;
using System.ComponentModel;
using umsr_port;
using umsr_port.pm;
using umsr_port.Controls;

namespace umsr_port.Constant
{
    //Klasse für die Vorgaben (Const Werte) zur Parametrierung.
    public class ConstEntry : INotifyPropertyChanged
    {
        private String _ip;
        private String _devname;
        private int _id;
        private double _val;
        /// <summary>
        /// The default range is 0 to 100, so a fresh entry has Delta 100 and Steps 10.
        /// </summary>
        private double _min = 0;
        private double _max = 100;
        /// <summary>
        /// The Value setter sets this to true whenever the value changes, and nothing in this class
        /// resets it.
        /// </summary>
        private Boolean isValEdit = false;

        private String _Label = "";
        private String _kat = "";
        private String _unit = "";
        private String _desc = "";
        private String _format = "";
        /// <summary>
        /// The presentation flags start with TextBox, Slider and Write on and Sin off.
        /// </summary>
        private Boolean _tb = true;
        private Boolean _slider = true;
        private Boolean _write = true;
        private Boolean _sin = false;
        private double _f = 0.1;
        
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // With no subscribers the event is null, so this check turns raising it into a no-op
            // instead of a NullReferenceException.
            if (PropertyChanged != null) PropertyChanged(this, e);
        }
        
        public String IPAddress
        {
            get
            {
                return this._ip;
            }
            set
            {
                this._ip = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IPAddress"));                
            }
        }
        public String DeviceName
        {
            get
            {
                return this._devname;
            }
            set
            {
                this._devname = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DeviceName"));
            }
        }
        public int Id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Id"));
            }
        }
        public double Value
        {
            get
            {
                return this._val;
            }
            set
            {
                //nur wert refreshen wenn sich daten veraendert haben
                if (this._val == value) return;
                // The equality check runs before the zero substitution below. An entry that
                // already holds 0.00001 and is set to 0 therefore passes the check, stores 0.00001
                // again and repeats the notifications.
                this._val = value;
                // A zero is never kept and is replaced by 0.00001, so Value never reads back as
                // exactly 0 after a set. With format F2 it still displays as 0.00.
                if (this._val == 0.0) this._val = 0.00001;
                // IsValEdit raises its own notification, so listeners on the edit flag are
                // informed before those on Value.
                this.IsValEdit = true;
                OnPropertyChanged(new PropertyChangedEventArgs("Value"));
                // ValueText is computed from Value, so bound text has to be told to refresh as
                // well.
                OnPropertyChanged(new PropertyChangedEventArgs("ValueText"));
            }
        }
        public String ValueText
        {
            get
            {
                // Two decimals are used unless Format holds a format string. For example, Value
                // 12.345 with Unit "V" gives "12.35 V", with the decimal separator taken from the
                // current culture.
                String format = "F2";
                if (this.Format.Length>0)
                {
                    format = this.Format;
                }
                // The unit follows a single space even when Unit is empty, which leaves a trailing
                // blank.
                return String.Format("{0} {1}", this.Value.ToString(format), this.Unit);
            }            
        }
        public double Minimum
        {
            get
            {
                return this._min;
            }
            set
            {
                this._min = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Minimum"));
                // Steps and Delta both depend on the range, so they are re-announced whenever
                // either bound changes.
                OnPropertyChanged(new PropertyChangedEventArgs("Steps"));
                OnPropertyChanged(new PropertyChangedEventArgs("Delta"));
            }
        }

        public double Maximum
        {
            get
            {
                return this._max;
            }
            set
            {
                this._max = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Maximum"));
                OnPropertyChanged(new PropertyChangedEventArgs("Steps"));
                OnPropertyChanged(new PropertyChangedEventArgs("Delta"));
            }
        }
        public double Steps
        {
            get
            {
                // This is one tenth of the range: Minimum 0 and Maximum 100 give 10, and a range
                // with Minimum above Maximum gives a negative value.
                return (this.Maximum - this.Minimum) / 10.0;
            }
        }
        public double Delta
        {
            get
            {
                // This is the full span of the range; for example, Minimum -20 and Maximum 80 give
                // 100.
                return this.Maximum - this.Minimum;
            }
        }

        public String Label
        {
            get
            {
                return this._Label;
            }
            set
            {
                this._Label = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Label"));
            }
        }
        public String Kategory
        {
            get
            {
                return this._kat;
            }
            set
            {
                // The check compares the raw input before spaces are stripped. Setting "Group A"
                // while "GroupA" is stored therefore passes the check, stores the value again and
                // announces it again.
                if (this._kat == value) return;
                // All spaces are removed, so "Group A" is stored as "GroupA".
                this._kat = value.Replace(" ", "");
                OnPropertyChanged(new PropertyChangedEventArgs("Kategory"));
            }
        }
        public String Unit
        {
            get
            {
                return this._unit;
            }
            set
            {
                this._unit = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Unit"));
            }
        }
        public String Desc
        {
            get
            {
                return this._desc;
            }
            set
            {
                this._desc = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Desc"));
            }        
        }
        public String Format
        {
            get
            {
                return this._format;
            }
            set
            {
                this._format = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Format"));
            }
        }
        /// <summary>
        /// This property is excluded from XML serialization. If an entry is read back with
        /// XmlSerializer, the serializer assigns Value through its setter, and that sets this flag
        /// to true for any stored value other than 0.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Boolean IsValEdit
        {
            get
            {
                return this.isValEdit;
            }
            set
            {
                this.isValEdit = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IsValEdit"));
            }
        }
        public Boolean TextBox
        {
            get
            {
                return this._tb;
            }
            set
            {
                this._tb = value;
                OnPropertyChanged(new PropertyChangedEventArgs("TextBox"));
            }
        }
        public Boolean Slider
        {
            get
            {
                return this._slider;
            }
            set
            {
                this._slider = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Slider"));
            }
        }
        public Boolean Write
        {
            get
            {
                return this._write;
            }
            set
            {
                this._write = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Write"));
            }
        }
        public Boolean Sin
        {
            get
            {
                return this._sin;
            }
            set
            {
                this._sin = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Sin"));
            }
        }
        public double Frequenz
        {
            get
            {
                return this._f;
            }
            set
            {
                this._f = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Frequenz"));
            }
        }
        public void WriteValueToBoard()
        {
        }
    }
}
