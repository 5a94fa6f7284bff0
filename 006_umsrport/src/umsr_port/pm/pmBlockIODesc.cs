namespace umsr_port.pm
{
    /// <summary>
    /// Public Class pmBlockIODesc.
    /// Implements the <see cref="System.ComponentModel.INotifyPropertyChanged" />
    /// </summary>
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    public class pmBlockIODesc : System.ComponentModel.INotifyPropertyChanged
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
        /// The is digital
        /// </summary>
        private bool _isDigital = true;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is digital.
        /// </summary>
        /// <value><c>true</c> if this instance is digital; otherwise, <c>false</c>.</value>
        public bool IsDigital
        {
            // A new descriptor starts as digital and as an input (IsIn is also true by default).
            get { return _isDigital; }
            set
            {
                // None of the setters in this class compare values, so every assignment raises
                // PropertyChanged, even when the value is the same.
                _isDigital = value;
                OnPropertyChanged("IsDigital");
            }
        }
        /// <summary>
        /// The is code value
        /// </summary>
        private bool _isCodeVal;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is code value.
        /// </summary>
        /// <value><c>true</c> if this instance is code value; otherwise, <c>false</c>.</value>
        public bool IsCodeVal
        {
            // This defaults to false until it is assigned.
            get { return _isCodeVal; }
            set
            {
                _isCodeVal = value;
                OnPropertyChanged("IsCodeVal");
            }
        }
        /// <summary>
        /// Indicates that the port/channel assigned with this descriptor, masters all included Blockfunctions.
        /// </summary>
        private bool _isfullBlockSelect;
        /// <summary>
        /// Gets or sets how all Blockfunctions in this blockdescriptor works.
        /// If <c>TRUE<c/> then a selected channelport will master all includes Blockfunctions in this descriptor.
        /// If <c>FALSE<c/> then a selected channelport will be masterd by a Blockfunction. It is set by specific BlockSubFunction.
        /// </summary>
        /// <value><c>TRUE<c/> if this instance correspondend with whole Blockfunctions. Selected channel master all included Blockfunktions in this block descriptor.; otherwise, <c>FALSE<c/> if this instance correspondend with specificall Blockfunktions. Specific Blockfunction master selected channelport.</value>
        public bool IsfullBlockSelect
        {
            get { return _isfullBlockSelect; }
            set {
                _isfullBlockSelect = value;
                OnPropertyChanged("IsfullBlockSelect");
            }
        }
        /// <summary>
        /// The is
        /// </summary>
        private bool _isIn = true;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is in.
        /// </summary>
        /// <value><c>true</c> if this instance is in; otherwise, <c>false</c>.</value>
        public bool IsIn
        {
            get { return _isIn; }
            set
            {
                _isIn = value;
                OnPropertyChanged("IsIn");
            }
        }

        /// <summary>
        /// The index
        /// </summary>
        private byte _inIndex;
        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <value>The index.</value>
        public byte InIndex
        {
            get { return _inIndex; }
            set {
                // As a byte, the index is limited to 0 to 255, and there is no further range
                // check.
                _inIndex = value;
                OnPropertyChanged("InIndex");
            }
        }

        /// <summary>
        /// The blockfunction
        /// </summary>
        private BLOCK_FUNCTION _blockfunction = BLOCK_FUNCTION.BLOCK_ALL;
                                               /// <summary>
                                               /// Gets or sets the blockfunction.
                                               /// </summary>
                                               /// <value>The blockfunction.</value>
        public BLOCK_FUNCTION Blockfunction
        {
            // A new descriptor covers BLOCK_ALL until a specific block function is assigned.
            get { return _blockfunction; }
            set
            {
                _blockfunction = value;
                OnPropertyChanged("Blockfunction");
            }
        }
        /// <summary>
        /// The ch
        /// </summary>
        private byte _ch = 0xFF;
        /// <summary>
        /// Gets or sets the ch.
        /// </summary>
        /// <value>The ch.</value>
        public byte Ch
        {
            // A new descriptor reports 0xFF here until a channel is assigned.
            get { return _ch; }
            set
            {
                _ch = value;
                OnPropertyChanged("Ch");
            }
        }
        /// <summary>
        /// The ch sel
        /// </summary>
        private byte _ch_sel;
        /// <summary>
        /// Gets or sets the ch sel.
        /// </summary>
        /// <value>The ch sel.</value>
        public byte ChSel
        {
            // The channel selection starts at 0.
            get { return _ch_sel; }
            set
            {
                _ch_sel = value;
                OnPropertyChanged("ChSel");
            }
        }

        /// <summary>
        /// The label
        /// </summary>
        private string _label = "nd";
                               /// <summary>
                               /// Gets or sets the label.
                               /// </summary>
                               /// <value>The label.</value>
        public string Label
        {
            // A new descriptor shows the text "nd" here rather than null.
            get { return _label; }
            set
            {
                _label = value;
                OnPropertyChanged("Label");
            }
        }

        /// <summary>
        /// The desc
        /// </summary>
        private string _desc = "";
                                /// <summary>
                                /// Gets or sets the desc.
                                /// </summary>
                                /// <value>The desc.</value>
        public string Desc
        {
            // This starts as an empty string, so it is only null if null is assigned explicitly.
            get { return _desc; }
            set
            {
                _desc = value;
                OnPropertyChanged("Desc");
            }
        }
    }
}
