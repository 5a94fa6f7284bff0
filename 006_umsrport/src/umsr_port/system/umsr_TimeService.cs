using System;
using System.Collections.Generic;
using System.Linq;
using umsr_port.converter;
using umsr_port.Controls;
using umsr_port.pm;

namespace umsr_port.system
{
    /// <summary>
    /// Public Class umsr_TimeService.
    /// Implements the <see cref="System.ComponentModel.INotifyPropertyChanged" />
    /// </summary>
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    public class umsr_TimeService : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the <see cref="E:PropertyChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        /// <seealso cref="PropertyChangedEventArgs" />
        protected virtual void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Make a temporary copy of the event to avoid possibility of
            // a race condition if the last subscriber unsubscribes
            // immediately after the null check and before the event is raised.
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;

            // Event will be null if there are no subscribers
            if (handler != null)
            {
                // Use the () operator to raise the event.
                handler(this, e);
            }
        }

        /// <summary>
        /// Writes this instance.
        /// </summary>
        public void Write()
        {
        }

        /// <summary>
        /// The is edit
        /// </summary>
        private bool isEdit = false;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is edit.
        /// </summary>
        /// <value><c>true</c> if this instance is edit; otherwise, <c>false</c>.</value>
        public bool IsEdit
        {
            get { return isEdit; }
            set
            {
                isEdit = value;
                // There is no equality check here, so every assignment raises a notification, even
                // if the value is the same.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IsEdit"));
            }
        }

        /// <summary>
        /// The identifier
        /// </summary>
        private int _id;
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id
        {
            get { return _id; }
            set
            {
                _id = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Id"));
            }
        }

        /// <summary>
        /// The startzeit
        /// </summary>
        private DateTime _startzeit = new DateTime();
        /// <summary>
        /// Gets or sets the startzeit.
        /// </summary>
        /// <value>The startzeit.</value>
        public DateTime Startzeit
        {
            get { return _startzeit; }
            set
            {
                // Assigning the same start time returns here, so the entry is neither marked as
                // edited nor announced.
                if (_startzeit == value) return;
                _startzeit = value;
                // Any real change marks the entry as edited. Nothing in this class sets IsEdit
                // back to false, so that must happen from outside.
                IsEdit = true;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Startzeit"));
            }
        }
        /// <summary>
        /// Gets the startzeit c MSR code.
        /// </summary>
        /// <value>The startzeit c MSR code.</value>
        public uint StartzeitcMSRCode
        {
            // This is computed again from the current start time on every read. It has no setter
            // and no change event is raised under this name.
            get
            {
                uMSRTimeCodeConverter converter = new uMSRTimeCodeConverter();
                return converter.DateTimeToTimecode(_startzeit);
            }
        }
        /// <summary>
        /// The intervall
        /// </summary>
        private TimeSpan _intervall = new TimeSpan();
                                               /// <summary>
                                               /// Gets or sets the intervall.
                                               /// </summary>
                                               /// <value>The intervall.</value>
        public TimeSpan Intervall
        {
            get { return _intervall; }
            set
            {
                if (_intervall == value) return;
                _intervall = value;
                IsEdit = true;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Intervall"));
            }
        }
        /// <summary>
        /// The execute state
        /// </summary>
        private UInt16 _exeState;
                            /// <summary>
                            /// Gets or sets the state of the execute.
                            /// </summary>
                            /// <value>The state of the execute.</value>
        public UInt16 ExeState
        {
            get { return _exeState; }
            set
            {
                if (_exeState == value) return;
                // A changed execute state also marks the entry as edited.
                IsEdit = true;
                _exeState = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ExeState"));
            }
        }
        /// <summary>
        /// Gets the state list.
        /// </summary>
        /// <value>The state list.</value>
        public List<StateConfig> StateList
        {
            get
            {
                // Only states with an Id below 16 are offered, because DestState keeps the target
                // state in four bits of Parameter, which can hold 0 to 15. A new list is built on
                // every read.
                return umsr_data.MainPMSystem.StateList.Where(b => b.Id < 16).ToList();
            }

        }
        /// <summary>
        /// The parameter
        /// </summary>
        private byte _param;
        /// <summary>
        /// The enable bm
        /// </summary>
        private byte EnableBM = 0x01;
        /// <summary>
        /// The destination state bm
        /// </summary>
        private byte DestStateBM = 0xF0;
                                         /// <summary>
                                         /// Gets or sets the parameter.
                                         /// </summary>
                                         /// <value>The parameter.</value>
        public byte Parameter
        {
            get { return _param; }
            set
            {
                if (_param == value) return;

                IsEdit = true;
                _param = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Parameter"));
                // Parameter packs the enable flag and the destination state into one byte. Because
                // of that, a change here also notifies IsEnable and DestState, which are both read
                // from it.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IsEnable"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("DestState"));

            }

        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enable.
        /// </summary>
        /// <value><c>true</c> if this instance is enable; otherwise, <c>false</c>.</value>
        public bool IsEnable
        {
            // Bit 0 is the enable flag. For example, 0x31 reads as enabled with destination state
            // 3.
            get { return ((_param & EnableBM) != 0); }
            set {
                if (((_param & EnableBM) != 0) == value) return;
                IsEdit = true;
                // Only bit 0 is touched. Clearing it ANDs with the inverted mask 0xFE, so the
                // destination bits survive.
                if (value)
                    _param |= EnableBM;
                else
                    _param &= (Byte)~EnableBM;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Parameter"));
            }
        }
        /// <summary>
        /// Gets or sets the state of the destination.
        /// </summary>
        /// <value>The state of the destination.</value>
        public Int32 DestState
        {
            // The upper four bits hold the destination state. For example, 0x31 & 0xF0 = 0x30, and
            // shifting right by 4 gives 3.
            get { return (_param & DestStateBM) >> 4; }
            set {
                if (((_param & DestStateBM) >> 4) == value) return;
                IsEdit = true;
                // The old upper nibble must be cleared first; otherwise the OR below would merge
                // the new bits with the old ones. For example, setting 5 on 0x31 gives 0x01, then
                // 0x51.
                _param &= (Byte)~DestStateBM;
                // Only 0 to 15 fit. Higher bits are lost in the byte cast, so 17 << 4 = 0x110 is
                // stored as 0x10 and reads back as 1.
                _param |= (Byte)(value << 4);
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("DestState"));
            }
        }
    }
}
