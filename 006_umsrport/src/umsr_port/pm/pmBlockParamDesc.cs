namespace umsr_port.pm
{
    /// <summary>
    /// Public Class pmBlockParamDesc.
    /// Implements the <see cref="System.ComponentModel.INotifyPropertyChanged" />
    /// </summary>
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    public class pmBlockParamDesc : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="Name">The name.</param>
        public virtual void OnPropertyChanged(string Name)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot cause a call on null.
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(Name));
        }

        /// <summary>
        /// The bit position value.
        /// </summary>
        private byte _bitPos = 0;
        /// <summary>
        /// Gets or sets the bit position. In actually use for display only.
        /// </summary>
        /// <value>The bit position.</value>
        public byte BitPos
        {
            get { return _bitPos; }
            set
            {
                // There is no range check. The byte type alone limits the position to 0 to 255.
                _bitPos = value;
                OnPropertyChanged("BitPos");
            }
        }

        /// <summary>
        /// The bit count value.
        /// </summary>
        private int _bitCount;
        /// <summary>
        /// Gets or sets the bit count number.
        /// </summary>
        /// <value>The bit count.</value>
        public int BitCount
        {
            get { return _bitCount; }
            set
            {
                // Any int is accepted, including zero or negative counts.
                _bitCount = value;
                OnPropertyChanged("BitCount");
            }
        }

        /// <summary>
        /// The label value.
        /// </summary>
        private string _label = "nd";
                               /// <summary>
                               /// Gets or sets the label.
                               /// </summary>
                               /// <value>The label.</value>
        public string Label
        {
            get { return _label; }
            set
            {
                // This defaults to "nd" rather than null, so a new descriptor always has display
                // text.
                _label = value;
                OnPropertyChanged("Label");
            }
        }

        /// <summary>
        /// The description value.
        /// </summary>
        private string _desc = "";
                                /// <summary>
                                /// Gets or sets the desc.
                                /// </summary>
                                /// <value>The desc.</value>
        public string Desc
        {
            get { return _desc; }
            set
            {
                _desc = value;
                OnPropertyChanged("Desc");
            }
        }
    }
}
