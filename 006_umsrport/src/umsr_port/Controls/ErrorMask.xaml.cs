/*
 * Presents a 32-bit unsigned mask as thirty-two bindable booleans, Bit0 through Bit31, so each bit
 * can be shown and edited on its own while the whole word binds two-way through the ErrorMask
 * dependency property. Changes flow both ways. A binding update fires OnValueChanged, which pushes
 * the value through the ErrorMask CLR setter so every Bit property raises PropertyChanged. A Bit
 * setter edits one bit of ErrorMask and writes the whole word back through that same setter. The
 * inner grid is pointed at the control itself so its elements bind to these members, and checkbox
 * tooltips are filled from MainPMSystem's ErrorCodeList, using each box's Tag as the index.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace umsr_port.Controls
{
    /// <summary>
    /// Interaction logic for ErrorMaskControl.xaml
    /// </summary>
    public partial class ErrorMaskControl : UserControl , INotifyPropertyChanged
    {

        /// <summary>
        /// Holds the mask itself; the default of 0 means every Bit property reads false until
        /// something is stored. BindsTwoWayByDefault lets a plain binding on ErrorMask write edits
        /// made through the Bit properties back to its source without stating Mode=TwoWay. WPF
        /// invokes OnValueChanged only when the stored value actually changes.
        /// </summary>
        public static readonly DependencyProperty ErrorMaskProperty =
            DependencyProperty.Register("ErrorMask", typeof(UInt32), typeof(ErrorMaskControl),
            new FrameworkPropertyMetadata((UInt32)(0), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnValueChanged)));
        public ErrorMaskControl()
        {

            InitializeComponent();
            // Every new instance starts with the label flag on; callers may switch it off after
            // construction.
            this.ShowLabel = true;
            
        }



        /// <summary>
        /// CLR wrapper for ErrorMaskProperty. A binding writes the dependency property directly and
        /// skips this setter, which is why OnValueChanged routes such updates back through here to
        /// get the bit notifications raised.
        /// </summary>
        public UInt32 ErrorMask
        {
            // Returns the effective value, which may come from a binding, a local value or the
            // default 0.
            get { return (UInt32)GetValue(ErrorMaskProperty); }
            // Storing an equal value does not fire OnValueChanged again, but the thirty-two
            // notifications below are raised on every call, whether or not anything changed.
            set { SetValue(ErrorMaskProperty, value);
                // Every Bit property is derived from this one word, so any change may flip any of
                // them; announcing all thirty-two keeps each bound element in step. CurrentValue
                // is not announced by this setter.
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
                OnPropertyChanged(new PropertyChangedEventArgs("Bit16"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit17"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit18"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit19"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit20"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit21"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit22"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit23"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit24"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit25"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit26"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit27"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit28"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit29"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit30"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit31"));
            }
        }
        /// <summary>
        /// WPF calls this after the dependency property changes, including when a binding source
        /// changes. Writing the new value through the CLR setter stores an equal value, so this
        /// callback does not run again, and it raises the Bit notifications that the binding path
        /// would otherwise skip. Example: a source changing from 0 to 0x9 makes Bit0 and Bit3
        /// report true to their listeners.
        /// </summary>
        private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            
           ((ErrorMaskControl)obj).ErrorMask = (UInt32)(args.NewValue);
        }

          /// <summary>
          /// Plain auto-property that raises no PropertyChanged, so a binding sees whatever value
          /// it holds when the binding reads it.
          /// </summary>
          public bool ShowLabel { get; set; }

        /// <summary>
        /// Runs when the control's DataContext changes and points the inner grid at the control
        /// itself, so the grid's elements resolve Bit0 to Bit31 and the other members here.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // When the DataContext becomes null, nothing is done and the grid keeps its current
            // DataContext.
            if (this.DataContext != null)
            {
                // Any exception from the assignment is swallowed, and the grid keeps whatever
                // DataContext it had before.
                try
                {
                    // Only the grid is redirected. The control keeps its inherited DataContext, so
                    // outside bindings set on the control, such as one on ErrorMask, still resolve
                    // against the caller's data.
                    maingrid.DataContext = this;
                }
                catch(Exception)
                {
                
                }
            }

        }

        /// <summary>
        /// Raised for the members derived from the mask (Bit0 to Bit31 and CurrentValue). ErrorMask
        /// itself is reported through dependency property change notification, never through this
        /// event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // With no subscribers attached, raising an event is a no-op.
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }


        /// <summary>
        /// Alias for ErrorMask. Unlike assigning ErrorMask directly, setting it here also announces
        /// CurrentValue, so elements bound to this name see updates made through it.
        /// </summary>
        public UInt32 CurrentValue
        {
            get { return this.ErrorMask; }
            set
            {
                // Going through ErrorMask stores the value in the dependency property, so a
                // two-way binding on ErrorMask receives it. That setter has already raised all
                // thirty-two bit notifications by the time this line returns.
                this.ErrorMask = value;
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                // The bit notifications are raised again after CurrentValue, so each Bit listener
                // hears about a CurrentValue assignment twice.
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
                OnPropertyChanged(new PropertyChangedEventArgs("Bit16"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit17"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit18"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit19"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit20"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit21"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit22"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit23"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit24"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit25"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit26"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit27"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit28"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit29"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit30"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit31"));


                

            }
        }

        #region BIT Array
        /// <summary>
        /// Each BitN exposes bit N of ErrorMask as a bool. The getter tests that single bit; the
        /// setter sets or clears only that bit and leaves the other thirty-one unchanged.
        /// </summary>
        public bool Bit0
        {
            // The test is non-zero exactly when bit 0 is set. Example: with ErrorMask 0x5 the test
            // gives 0x5 & 0x1 = 1, so Bit0 is true, while Bit1 tests 0x5 & 0x2 = 0 and is false.
            get { return 0U != (ErrorMask & (1 << (0))); }
            set
            {
                // The shift is a compile-time constant, so the mask here is 0x1; for bit N the
                // mask is 1 shifted left by N.
                UInt32 mask = (UInt32)(1 << (0));
                // Each compound assignment reads ErrorMask and writes it back through the CLR
                // setter, which raises all bit notifications. Example: starting from 0x5, setting
                // Bit1 true gives 0x5 | 0x2 = 0x7, and setting Bit0 false then gives 0x7 & ~0x1 =
                // 0x6.
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                // Assigning the mask to itself stores an equal value, so OnValueChanged does not
                // fire, but the setter runs again and repeats all thirty-two bit notifications.
                ErrorMask = ErrorMask;
                // CurrentValue is announced here because the ErrorMask setter never announces it.
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit0"));
            }
        }
        public bool Bit1
        {
            get { return 0U != (ErrorMask & (1 << (1))); }
            set
            {
                // Same pattern with mask 0x2. Writing a value the bit already holds still stores
                // the mask and raises every notification.
                UInt32 mask = (UInt32)(1 << (1));
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                ErrorMask = ErrorMask;
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit1"));
            }
        }

        public bool Bit2
        {
            // Example: with ErrorMask 0x4 the test gives 0x4 & 0x4 = 4, so Bit2 is true.
            get { return 0U != (ErrorMask & (1 << (2))); }
            set
            {
                UInt32 mask = (UInt32)(1 << (2));
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                ErrorMask = ErrorMask;
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit2"));
            }
        }
        /// <summary>
        /// From Bit3 on, most setters write the mask only once, through the compound assignment,
        /// and skip the self-assignment. The stored value is the same either way; listeners just
        /// receive one fewer batch of bit notifications.
        /// </summary>
        public bool Bit3
        {
            get { return 0U != (ErrorMask & (1 << (3))); }
            set
            {
                UInt32 mask = (UInt32)(1 << (3));
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                // Example: with ErrorMask 0xFFFFFFFF, clearing Bit3 leaves 0xFFFFFFF7.
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit3"));
            }
        }
        public bool Bit4
        {
            get { return 0U != (ErrorMask & (1 << (4))); }
            set
            {
                UInt32 mask = (UInt32)(1 << (4));
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit4"));
            }
        }
        public bool Bit5
        {
            get { return 0U != (ErrorMask & (1 << (5))); }
            set
            {
                UInt32 mask = (UInt32)(1 << (5));
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit5"));
            }
        }
        public bool Bit6
        {
            get { return 0U != (ErrorMask & (1 << (6))); }
            set
            {
                UInt32 mask = (UInt32)(1 << (6));
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit6"));
            }
        }
        public bool Bit7
        {
            get { return 0U != (ErrorMask & (1 << (7))); }
            set
            {
                UInt32 mask = (UInt32)(1 << (7));
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit7"));
            }
        }
        public bool Bit8
        {
            get { return 0U != (ErrorMask & (1 << (8))); }
            set
            {
                // The mask is 0x100, the lowest bit above the first byte.
                UInt32 mask = (UInt32)(1 << (8));
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit8"));
            }
        }
        public bool Bit9
        {
            get { return 0U != (ErrorMask & (1 << (9))); }
            set
            {
                UInt32 mask = (UInt32)(1 << (9));
                if (value) { ErrorMask |= mask; }
                else { ErrorMask &= ~(mask); }
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit9"));
            }
        }
        public bool Bit10
        {
            get { return 0U != (ErrorMask & (1 << (10))); }
            set
            {
                // The mask is 0x400. Example: turning Bit10 on when the mask is 0x3 gives 0x403.
                UInt32 mask = (UInt32)(1 << (10));
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit10"));
            }
        }
        public bool Bit11
        {
            get { return 0U != (ErrorMask & (1 << (11))); }
            set
            {
                UInt32 mask = (UInt32)(1 << (11));
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit11"));
            }
        }
        public bool Bit12
        {
            get { return 0U != (ErrorMask & (1 << (12))); }
            set
            {
                UInt32 mask = (UInt32)(1 << (12));
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit12"));
            }
        }
        public bool Bit13
        {
            get { return 0U != (ErrorMask & (1 << (13))); }
            set
            {
                UInt32 mask = (UInt32)(1 << (13));
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit13"));
            }
        }
        public bool Bit14
        {
            get { return 0U != (ErrorMask & (1 << (14))); }
            set
            {
                UInt32 mask = (UInt32)(1 << (14));
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit14"));
            }
        }
        public bool Bit15
        {
            get { return 0U != (ErrorMask & (1 << (15))); }
            set
            {
                UInt32 mask = (UInt32)(1 << (15));
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit15"));
            }
        }
        public bool Bit16
        {
            // Bit16 and Bit17 build their masks from 1U in places. For these positions 1 << N and
            // 1U << N give the same value, because the int shift only turns negative at bit 31.
            get { return 0U != (ErrorMask & (1U << (16))); }
            set
            {
                UInt32 mask = (UInt32)(1U << (16));
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                // Bit16 to Bit18 repeat the self-assignment used by Bit0 to Bit2, which adds an
                // extra round of bit notifications.
                ErrorMask = ErrorMask;
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit16"));
            }
        }
        public bool Bit17
        {
            get { return 0U != (ErrorMask & (1U << (17))); }
            set
            {
                // The getter shifts 1U and the setter shifts 1, but both produce 0x20000.
                UInt32 mask = (UInt32)(1 << (17));
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                ErrorMask = ErrorMask;
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit17"));
            }
        }
        public bool Bit18
        {
            get { return 0U != (ErrorMask & (1 << (18))); }
            set
            {
                UInt32 mask = (UInt32)(1 << (18));
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                ErrorMask = ErrorMask;
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit18"));
            }
        }
        public bool Bit19
        {
            get { return 0U != (ErrorMask & (1 << (19))); }
            set
            {
                UInt32 mask = (UInt32)(1 << (19));
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit19"));
            }
        }
        public bool Bit20
        {
            get { return 0U != (ErrorMask & (1 << (20))); }
            set
            {
                UInt32 mask = (UInt32)(1 << (20));
                // Example: setting Bit20 true on a mask of 0 yields 0x100000.
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit20"));
            }
        }
        public bool Bit21
        {
            get { return 0U != (ErrorMask & (1 << (21))); }
            set
            {
                UInt32 mask = (UInt32)(1 << (21));
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit21"));
            }
        }
        public bool Bit22
        {
            get { return 0U != (ErrorMask & (1 << (22))); }
            set
            {
                UInt32 mask = (UInt32)(1 << (22));
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit22"));
            }
        }
        public bool Bit23
        {
            get { return 0U != (ErrorMask & (1 << (23))); }
            set
            {
                UInt32 mask = (UInt32)(1 << (23));
                // The mask is 0x800000, the top bit of the third byte.
                if (value) { ErrorMask |= mask; }
                else { ErrorMask &= ~(mask); }
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit23"));
            }
        }
        public bool Bit24
        {
            get { return 0U != (ErrorMask & (1 << (24))); }
            set
            {
                UInt32 mask = (UInt32)(1 << (24));
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit24"));
            }
        }
        public bool Bit25
        {
            get { return 0U != (ErrorMask & (1 << (25))); }
            set
            {
                UInt32 mask = (UInt32)(1 << (25));
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit25"));
            }
        }
        public bool Bit26
        {
            get { return 0U != (ErrorMask & (1 << (26))); }
            set
            {
                UInt32 mask = (UInt32)(1 << (26));
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit26"));
            }
        }
        public bool Bit27
        {
            get { return 0U != (ErrorMask & (1 << (27))); }
            set
            {
                UInt32 mask = (UInt32)(1 << (27));
                // The mask is 0x8000000. Example: clearing Bit27 on 0x8000001 leaves 0x1.
                if (value){ ErrorMask |= mask;}
                else { ErrorMask &= ~(mask);}
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit27"));
            }
        }
        public bool Bit28
        {
            get { return 0U != (ErrorMask & (1 << (28))); }
            set
            {
                UInt32 mask = (UInt32)(1 << (28));
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit28"));
            }
        }
        public bool Bit29
        {
            get { return 0U != (ErrorMask & (1 << (29))); }
            set
            {
                UInt32 mask = (UInt32)(1 << (29));
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit29"));
            }
        }
        public bool Bit30
        {
            // 1 << 30 is 0x40000000, which is still a positive int, so the int form stays valid
            // one position below the top bit.
            get { return 0U != (ErrorMask &(1 << (30))); }
            set
            {
                UInt32 mask = (UInt32)(1 << (30));
                if (value) { ErrorMask |= mask; }
                else { ErrorMask &= ~(mask); }
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit30"));
            }
        }
        public bool Bit31
        {
            // Example: with ErrorMask 0x80000000 the test is non-zero, so Bit31 is true.
            get { return 0U != (ErrorMask & (1U << (31))); }
            set
            {
                // 1U is needed for the top bit. The int constant 1 << 31 is negative, and a
                // constant cast of it to UInt32 does not compile, whereas 1U << 31 is 0x80000000.
                UInt32 mask = (UInt32)(1U << (31));
                if (value) { ErrorMask |= mask ; }
                else { ErrorMask &= ~(mask) ; }
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentValue"));
                OnPropertyChanged(new PropertyChangedEventArgs("Bit31"));
            }
        }
        #endregion

        private void ClrBtn_Click(object sender, RoutedEventArgs e)
        {
            // Writing 0 through the CLR setter clears every bit and notifies all Bit properties,
            // and a two-way binding on ErrorMask receives 0. CurrentValue is not announced.
            ErrorMask = 0;
        }

        private void SetAllBtn_Click(object sender, RoutedEventArgs e)
        {
            // ~0 is 0xFFFFFFFF, which sets all thirty-two bits in one write, with the same
            // notifications as clearing.
            ErrorMask = ~(UInt32)(0);
        }

        /// <summary>
        /// Serves any CheckBox whose Tag holds an integer. The text is looked up each time the
        /// tooltip opens, so it follows the current contents of ErrorCodeList rather than a value
        /// captured once.
        /// </summary>
        private void BitCB0_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            // Without a MainPMSystem, the checkbox keeps its existing tooltip.
            if (umsr_data.MainPMSystem == null)
                return;
            // Senders that are not CheckBoxes are ignored.
            var t = sender as CheckBox;
            if (t == null)
                return;
            int index = -1;
            // The Tag is read as text and parsed as the index. A Tag that does not parse leaves
            // the tooltip unchanged; for example, a Tag of "5" selects ErrorCodeList[5].
            if (int.TryParse(t.Tag.ToString(), out index))
            {
                // The selected entry's ToString text becomes this checkbox's tooltip.
                t.ToolTip = umsr_data.MainPMSystem.ErrorCodeList[index].ToString();
            }
        }
    }
}
