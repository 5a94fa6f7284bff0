/*
 * Shows a 16-bit unsigned value as sixteen separate bindable booleans, Bit0 to Bit15, and keeps
 * them in step with that value. The value is stored in the two-way States dependency property.
 * Each BitN getter masks out one bit of States. Each BitN setter sets or clears that bit through
 * the States setter, which raises PropertyChanged for all sixteen bits. Inner bindings reach these
 * properties because the control makes itself the DataContext of its inner grid. The click
 * handlers clear all bits or set them all, and the tooltip handler reads a state text by the bit
 * index held in a CheckBox Tag.
 */
namespace umsr_port.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaktionslogik für UINT16BitControl.xaml
    /// </summary>
    public partial class UINT16BitControl : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The property binds two-way by default, so a States binding on this control writes the
        /// user's bit edits back to the source without Mode=TwoWay. It starts at 0, with all bits
        /// off. OnValueChanged runs whenever the stored value changes.
        /// </summary>
        public static readonly DependencyProperty StatesProperty = DependencyProperty.Register("States", typeof(ushort), typeof(UINT16BitControl), new FrameworkPropertyMetadata((ushort)0x0000, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnValueChanged)));

		/// <summary>
		/// This is the CLR wrapper. WPF bindings write through SetValue and skip it, so this setter
		/// alone would not notify the BitN bindings after a binding update. OnValueChanged routes
		/// those updates back through here.
		/// </summary>
		public ushort States
		{
			get => (ushort)GetValue(StatesProperty);
			set {
                SetValue(StatesProperty, value);
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit0"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit1"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit2"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit3"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit4"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit5"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit6"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit7"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit8"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit9"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit10"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit11"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit12"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit13"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit14"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit15"));
            }
		}

		/// <summary>
		/// A binding or SetValue change lands here first. Assigning the new value through the CLR
		/// setter raises the sixteen BitN notifications. The inner SetValue stores the value that
		/// is already there, and WPF raises no second change callback when the value is unchanged,
		/// so this does not recurse.
		/// </summary>
		private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			((UINT16BitControl)obj).States =  (ushort)args.NewValue;
		}

        /// <summary>
        /// This is a plain auto-property with no change notification, so changing it after the
        /// bindings are read does not update the view. The constructor sets it to true.
        /// </summary>
        public bool ShowLabel { get; set; }

		public UINT16BitControl()
		{
			this.InitializeComponent();

            this.ShowLabel = true;
		}

        /// <summary>
        /// Points the inner grid's DataContext at the control itself, so bindings inside the grid
        /// to BitN, CurrentValue or ShowLabel resolve here and not on the inherited data object.
        /// This happens only when a non-null context arrives, and any exception is swallowed.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext != null)
            {
                try
                {
                    this.maingrid.DataContext = this;
                }
                catch (Exception)
                {
                    // nop
                }
            }
        }

        /// <summary>
        /// Reads and writes States and also raises CurrentValue. The States setter already raises
        /// the BitN notifications, so every bit view updates.
        /// </summary>
        public ushort CurrentValue {
            get => States;
            set {
                States = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit0"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit1"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit2"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit3"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit4"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit5"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit6"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit7"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit8"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit9"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit10"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit11"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit12"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit13"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit14"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit15"));
            }
        }

		/// <summary>
		/// Tests one mask bit: any nonzero result counts as true. For example, with States 0x0005,
		/// Bit0 and Bit2 read true and Bit1 reads false.
		/// </summary>
		public bool Bit0 {
			get => ((States & 1) == 0) ? false : true;
            set {
                ushort test = 0x01;//D

                if (value)
                {
                    States |= test; //D
                }
                else
                {
                    // The ~ operator turns the ushort into an int (~0x0001 is -2), so the cast
                    // back to ushort gives the mask 0xFFFE. ANDing with it clears only bit 0 and
                    // keeps bits 1 to 15.
                    States &= (ushort)~test; //z.B. ~D
                }

                // Assigning States to itself runs the setter once more and raises the BitN
                // notifications again. The two calls below then add CurrentValue and Bit0.
                States = States;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit0"));
            }
        }

        public bool Bit1 {
			get => ((States & 2) == 0) ? false : true;
			set {
				ushort test = 0x02;//D

				if (value)
				{
					States |= test; //D
				}
				else
				{
					States &= (ushort)~test; //z.B. ~D
				}

				States = States;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit1"));
            }
        }

        public bool Bit2 {
			get => ((States & 4) == 0) ? false : true;
			set {
				ushort test = 0x04;//D

				if (value)
				{
					States |= test; //D
				}
				else
				{
					States &= (ushort)~test; //z.B. ~D
				}

				States = States;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit2"));
            }
        }

        /// <summary>
        /// Bit3 to Bit9 set or clear their mask the same way. They raise only CurrentValue and
        /// their own name directly, and the other bits are notified through the States setter.
        /// </summary>
        public bool Bit3 {
			get => ((States & 8) == 0) ? false : true;
			set {
				ushort test = 0x08;//D

				if (value)
				{
					States |= test; //D
				}
				else
				{
					States &= (ushort)~test; //z.B. ~D
				}

                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit3"));
            }
        }

        public bool Bit4 {
			get => ((States & 16) == 0) ? false : true;
			set {
				ushort test = 0x0010;//D

				if (value)
				{
					States |= test; //D
				}
				else
				{
					States &= (ushort)~test; //z.B. ~D
				}

                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit4"));
            }
        }

        public bool Bit5 {
			get => ((States & 32) == 0) ? false : true;
			set {
				ushort test = 0x20;//D

				if (value)
				{
					States |= test; //D
				}
				else
				{
					States &= (ushort)~test; //z.B. ~D
				}

                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit5"));
            }
        }

        public bool Bit6 {
			get => ((States & 64) == 0) ? false : true;
			set {
				ushort test = 0x00040;//D

				if (value)
				{
					States |= test; //D
				}
				else
				{
					States &= (ushort)~test; //z.B. ~D
				}

                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit6"));
            }
        }

        public bool Bit7 {
			get => ((States & 128) == 0) ? false : true;
			set {
				ushort test = 0x80;//D

				if (value)
				{
					States |= test; //D
				}
				else
				{
					States &= (ushort)~test; //z.B. ~D
				}

                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit7"));
            }
        }

        public bool Bit8 {
			get => ((States & 256) == 0) ? false : true;
			set {
				ushort test = 0x00100;//D

				if (value)
				{
					States |= test; //D
				}
				else
				{
					States &= (ushort)~test; //z.B. ~D
				}

                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit8"));
            }
        }

        public bool Bit9 {
			get => ((States & 512) == 0) ? false : true;
			set {
				ushort test = 0x200;//D

				if (value)
				{
					States |= test; //D
				}
				else
				{
					States &= (ushort)~test; //z.B. ~D
				}

                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit9"));
            }
        }

        public bool Bit10 {
			get => ((States & 1024) == 0) ? false : true;
			set {
				ushort test = 0x4;//D
                // The high-byte bits build their mask by shifting: 0x4 << 8 gives 0x0400 (1024),
                // which is the same bit the getter tests. Compound assignment converts the shifted
                // int back to ushort implicitly.
                test <<= 8;

				if (value)
				{
					States |= test; //D
				}
				else
				{
					States &= (ushort)~test; //z.B. ~D
				}

                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit10"));
            }
        }

        public bool Bit11 {
			get => ((States & 2048) == 0) ? false : true;
			set {
				ushort test = 0x8;//D
				test <<= 8;

				if (value)
				{
					States |= test; //D
				}
				else
				{
					States &= (ushort)~test; //z.B. ~D
				}

                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit11"));
            }
        }

        public bool Bit12 {
			get => ((States & 4096) == 0) ? false : true;
			set {
				ushort test = 0x10;//D
				test <<= 8;

				if (value)
				{
					States |= test; //D
				}
				else
				{
					States &= (ushort)~test; //z.B. ~D
				}

                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit12"));
            }
        }

        public bool Bit13 {
			get => ((States & 8192) == 0) ? false : true;
			set {
				ushort test = 0x20;//D
				test <<= 8;

				if (value)
				{
					States |= test; //D
				}
				else
				{
					States &= (ushort)~test; //z.B. ~D
				}

                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit13"));
            }
        }

        public bool Bit14 {
			get => ((States & 16384) == 0) ? false : true;
			set {
				ushort test = 0x40;//D
				test <<= 8;

				if (value)
				{
					States |= test; //D
				}
				else
				{
					States &= (ushort)~test; //z.B. ~D
				}

                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit14"));
            }
        }

        public bool Bit15 {
			get => ((States & 32768) == 0) ? false : true;
			set {
				ushort test = 0x80;//D
				test <<= 8;

				if (value)
				{
					States |= test; //D
				}
				else
				{
					States &= (ushort)~test; //z.B. ~D
				}

                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Bit15"));
            }
        }

        /// <summary>
        /// Raised with one property name at a time. Inner bindings that have this control as their
        /// DataContext subscribe to it.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }

		/// <summary>
		/// Assigning 0 through the CLR setter clears all sixteen bits and notifies each BitN
		/// binding.
		/// </summary>
		private void ClrBtn_Click(object sender, RoutedEventArgs e)
		{
			States = 0;
		}

		/// <summary>
		/// 65535 is 0xFFFF, so all sixteen bits read true after this.
		/// </summary>
		private void SetAllBtn_Click(object sender, RoutedEventArgs e)
		{
			States = 65535;
		}

		/// <summary>
		/// Fills the checkbox tooltip just before it opens. The Tag is expected to hold the
		/// checkbox's bit index as text. That index selects the entry in
		/// umsr_data.MainPMSystem.StateList, whose ToString becomes the tooltip.
		/// </summary>
		private void BitCB0_ToolTipOpening(object sender, ToolTipEventArgs e)
		{
            CheckBox cb = sender as CheckBox;

            if (cb == null)
            {
                return;
            }
            else
            {
                int tmp = -1;
                // If the Tag text is not an integer, TryParse fails and the tooltip stays
                // unchanged. Any integer is used as given, so it must be a valid index into
                // StateList.
                if (int.TryParse(cb.Tag.ToString(), out tmp))
                {
                    cb.ToolTip = umsr_data.MainPMSystem.StateList[tmp].ToString();
                }
            }
		}
	}
}
