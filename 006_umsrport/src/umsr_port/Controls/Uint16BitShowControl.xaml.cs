/*
 * Shows a 16-bit state word as sixteen bool properties, Bit0 to Bit15, so XAML checkboxes can bind
 * to each bit, with the control acting as its own data context. Assigning States announces a
 * change for every Bit property. Setting one Bit property sets or clears that bit's mask by
 * assigning States, so a single toggle also notifies all sixteen bits and then repeats the notice
 * for itself. Checkbox tooltips are filled only when they open, by indexing the main system's
 * state list with the checkbox's Tag.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace umsr_port.Controls
{
    /// <summary>
    /// Interaktionslogik für Uint16BitShowControl.xaml
    /// </summary>
    public partial class Uint16BitShowControl : UserControl, INotifyPropertyChanged
    {
        public Uint16BitShowControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs just before a checkbox tooltip appears and replaces it with text from the shared
        /// state list. The sender's Tag is parsed as the index, so Tag "3" shows the text of
        /// StateList[3]. A sender that is not a CheckBox, or a Tag that does not parse as an
        /// integer, leaves the tooltip untouched.
        /// </summary>
        private void BitCB0_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb == null) return;
            int n = -1;
            if (int.TryParse(cb.Tag.ToString(),out n ))
            {
                cb.ToolTip = umsr_data.MainPMSystem.StateList[n].ToString();
            }
            
        }

        /// <summary>
        /// Raised for the names Bit0 to Bit15, so checkbox bindings on those properties refresh
        /// whenever the state word changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }
        /// <summary>
        /// Backing word for all sixteen bits, where Bit0 is the least significant bit (mask 0x0001)
        /// and Bit15 the most significant (mask 0x8000).
        /// </summary>
        ushort _states;
        /// <summary>
        /// Assigning the word raises notifications for all sixteen Bit names, even when the value
        /// is unchanged. The name "States" itself is never raised, so only the Bit bindings see the
        /// update.
        /// </summary>
        public ushort States
        {
            get => _states;
            set
            {
                _states = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Bit0"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit1"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit2"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit3"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit4"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit5"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit6"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit7"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit8"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit9"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit10"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit11"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit12"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit13"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit14"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit15"));
            }
        }
        /// <summary>
        /// Bit N uses the mask 1 &lt;&lt; N. For example, with States = 0x0005, Bit0 and Bit2 read
        /// true and every other bit reads false.
        /// </summary>
        public bool Bit0
        {
            get => (States & 0x0001) != 0;
            set
            {
                // Setting ORs the mask into the word and clearing ANDs it with the mask's
                // complement. Either way the change goes through the States setter, which notifies
                // all sixteen bits.
                ushort bit = 0x0001;
                if (value)
                {
                    States |= bit;
                }
                else
                {
                    // The cast is needed because ~ on a ushort yields an int. Clearing Bit0 from
                    // 0x0005 gives 0x0005 & 0xFFFE = 0x0004, and the other bits are kept.
                    States &= ((ushort)~bit);
                }

                // Repeats the notice for this bit after the States setter has already announced
                // all sixteen.
                OnPropertyChanged(new PropertyChangedEventArgs("Bit0"));
            }
        }
        public bool Bit1
        {
            // Mask 0x0002. Setting Bit1 on a word of 0x0004 gives 0x0006.
            get => (States & 0x0002) != 0;
            set
            {
                ushort bit = 0x0002;
                if (value)
                {
                    States |= bit;
                }
                else
                {
                    States &= ((ushort)~bit);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("Bit1"));
            }
        }
        public bool Bit2
        {
            get => (States & 0x0004) != 0;
            set
            {
                ushort bit = 0x0004;
                if (value)
                {
                    States |= bit;
                }
                else
                {
                    States &= ((ushort)~bit);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("Bit2"));
            }
        }
        public bool Bit3
        {
            get => (States & 0x0008) != 0;
            set
            {
                ushort bit = 0x0008;
                if (value)
                {
                    States |= bit;
                }
                else
                {
                    States &= ((ushort)~bit);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("Bit3"));
            }
        }
        /// <summary>
        /// Mask 0x0010, the lowest bit of the second nibble. Setting Bit4 on 0x000F gives 0x001F.
        /// </summary>
        public bool Bit4
        {
            get => (States & 0x0010) != 0;
            set
            {
                ushort bit = 0x0010;
                if (value)
                {
                    States |= bit;
                }
                else
                {
                    States &= ((ushort)~bit);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("Bit4"));
            }
        }
        public bool Bit5
        {
            get => (States & 0x0020) != 0;
            set
            {
                ushort bit = 0x0020;
                if (value)
                {
                    States |= bit;
                }
                else
                {
                    States &= ((ushort)~bit);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("Bit5"));
            }
        }
        public bool Bit6
        {
            get => (States & 0x0040) != 0;
            set
            {
                ushort bit = 0x0040;
                if (value)
                {
                    States |= bit;
                }
                else
                {
                    States &= ((ushort)~bit);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("Bit6"));
            }
        }
        public bool Bit7
        {
            get => (States & 0x0080) != 0;
            set
            {
                ushort bit = 0x0080;
                if (value)
                {
                    States |= bit;
                }
                else
                {
                    States &= ((ushort)~bit);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("Bit7"));
            }
        }
        /// <summary>
        /// Mask 0x0100, the lowest bit of the high byte. Values of 256 or more set at least one of
        /// Bit8 to Bit15.
        /// </summary>
        public bool Bit8
        {
            get => (States & 0x0100) != 0;
            set
            {
                ushort bit = 0x0100;
                if (value)
                {
                    States |= bit;
                }
                else
                {
                    States &= ((ushort)~bit);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("Bit8"));
            }
        }
        public bool Bit9
        {
            get => (States & 0x0200) != 0;
            set
            {
                ushort bit = 0x0200;
                if (value)
                {
                    States |= bit;
                }
                else
                {
                    States &= ((ushort)~bit);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("Bit9"));
            }
        }
        /// <summary>
        /// Mask 0x0400. Clearing Bit10 from 0x0C00 ANDs with 0xFBFF and leaves 0x0800, so Bit11
        /// stays set.
        /// </summary>
        public bool Bit10
        {
            get => (States & 0x0400) != 0;
            set
            {
                ushort bit = 0x0400;
                if (value)
                {
                    States |= bit;
                }
                else
                {
                    States &= ((ushort)~bit);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("Bit10"));
            }
        }
        public bool Bit11
        {
            get => (States & 0x0800) != 0;
            set
            {
                ushort bit = 0x0800;
                if (value)
                {
                    States |= bit;
                }
                else
                {
                    States &= ((ushort)~bit);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("Bit11"));
            }
        }
        public bool Bit12
        {
            get => (States & 0x1000) != 0;
            set
            {
                ushort bit = 0x1000;
                if (value)
                {
                    States |= bit;
                }
                else
                {
                    States &= ((ushort)~bit);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("Bit12"));
            }
        }
        public bool Bit13
        {
            get => (States & 0x2000) != 0;
            set
            {
                ushort bit = 0x2000;
                if (value)
                {
                    States |= bit;
                }
                else
                {
                    States &= ((ushort)~bit);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("Bit13"));
            }
        }
        public bool Bit14
        {
            get => (States & 0x4000) != 0;
            set
            {
                ushort bit = 0x4000;
                if (value)
                {
                    States |= bit;
                }
                else
                {
                    States &= ((ushort)~bit);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("Bit14"));
            }
        }
        /// <summary>
        /// Mask 0x8000, the top bit of the word. Clearing it ANDs with 0x7FFF, so a word of 0xFFFF
        /// becomes 0x7FFF and Bit0 to Bit14 stay set.
        /// </summary>
        public bool Bit15
        {
            get => (States & 0x8000) != 0;
            set
            {
                ushort bit = 0x8000;
                if (value)
                {
                    States |= bit;
                }
                else
                {
                    States &= ((ushort)~bit);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("Bit15"));
            }
        }
        /// <summary>
        /// Makes the control its own binding source so the XAML can bind to States and the Bit
        /// properties directly. Any data context inherited from a parent is replaced when the
        /// control loads.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = this;
        }
    }
}
