/*
 * Holds the bindable description of one connection: a numeric Id, a function type, a module, a
 * label and two names. Each property setter raises PropertyChanged so that data bindings refresh.
 * IdText turns the Id into display text with a letter prefix, and the numbering it uses depends on
 * the firmware number of the global umsr_data.MainPMSystem, which it reads on every get.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using umsr_port.system;

namespace umsr_port.Controls
{
    public class Anschluss : INotifyPropertyChanged
    {
        /// <summary>
        /// Id starts at 0. The values 255 and -1 get their own text in IdText.
        /// </summary>
        private int _id=0;
        /// <summary>
        /// These fields are public, and writing _typ or _modul directly skips the event that Typ
        /// and Modul raise.
        /// </summary>
        public BLOCK_FUNCTION _typ;
        public PORTMODUL _modul;
        private string _Label="";
        private string _upName="", _downName="";

        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {

            if (PropertyChanged != null)
                PropertyChanged(this, e);

        }

        public int Id { 
            get { return _id; }
            // This setter has no equality check, so it raises "Id" even when the value is
            // unchanged.
            set 
            { 
                _id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Id"));
            } }


        public string IdText
        {
            // The checks run in order: 255 and -1 first, then the firmware-dependent ranges, and
            // any value left over falls through to the plain number. With firmware 3 the number is
            // shown as it is, so 5 gives "A5" and 0 gives "D0". With other firmware the number is
            // shown plus one, so 5 gives "A6" and 14 gives "D15". Id 50 gives "50" either way.
            get {
                if (Id == 255)
                    return "no";


                if (Id == -1)
                    return "Last";
                // When MainPMSystem is null, the plus-one numbering in the else branch applies.
                if (umsr_data.MainPMSystem!=null && umsr_data.MainPMSystem.FirmwareNr == 3)
                {
                    if (Id == 0)
                        return "D" + Id.ToString();

                    // Eingang bis 14
                    if (Id <= 14)
                        return "A" + Id.ToString();

                    // D=15-29
                    if (Id <= 29)
                        return "D" + Id.ToString();

                    // X=30-49
                    if (Id <= 49)
                        return "X" + Id.ToString();
                }
                else
                {
                    // Eingang bis 13 wird zu bis 14
                    if (Id <= 13)
                        return "A" + (Id + 1).ToString();

                    // D=14-29=15-30
                    if (Id <= 29)
                        return "D" + (Id + 1).ToString();

                    // X=30-49 = 31-50
                    if (Id <= 49)
                        return "X" + (Id + 1).ToString();
                }

                return Id.ToString();
            }

        }

   
        public BLOCK_FUNCTION Typ {
            get
            {
                return _typ;
            }
            set
            {
                // Equal values return early, so assigning the same value raises no event; Modul,
                // Label, UpName and DownName follow the same pattern.
                if (_typ == value)
                    return;

                if (Id == 255)
                {
                    _typ = value;
                }
                _typ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Typ"));

            }
        }

        public PORTMODUL Modul {
            get
            {
                return _modul;
            }
            set
            {
                if (_modul == value)
                    return;

                _modul = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Modul"));
            }
        }

        public string Label {
            get { return _Label; }
            set
            {
                if (_Label == value)
                    return;
                _Label = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Label"));
            }
        }

        public string UpName {
            get { return _upName; }
            set
            {
                if (_upName == value)
                    return;

                _upName = value;
                OnPropertyChanged(new PropertyChangedEventArgs("UpName"));

            }
        }
        public string DownName
        {
            get { return _downName; }
            set
            {
                if (_downName == value)
                    return;

                _downName = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DownName"));

            }
        }

    }

}
