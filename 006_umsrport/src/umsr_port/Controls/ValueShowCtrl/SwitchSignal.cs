using System.Windows.Media;
using System.Xml.Serialization;
using static umsr_port.umsr_data;

namespace umsr_port.Controls.ValueShowCtrl
{
    /// <summary>
    /// A signal lamp or switch on a panel, showing whether block ChId is set. ToggleSwitch sets or
    /// clears the block on the device.
    /// </summary>
    public class SwitchSignal : ValueVisualItem
    {
        Color _color = Colors.LimeGreen;
        public Color Color { get { return _color; } set { _color = value; OnPropertyChanged("Color"); } }
        string _symbol;
        /// <summary>
        /// The glyph of the symbol font chosen in SymbolSelectWindow.
        /// </summary>
        public string Symbol { get { return _symbol; } set { _symbol = value; OnPropertyChanged("Symbol"); } }

        bool _isOn;
        [XmlIgnore]
        public bool IsOn { get { return _isOn; } set { _isOn = value; OnPropertyChanged("IsOn"); } }

        public void UpdateValue(bool on)
        {
            IsOn = on;
        }

        public void ToggleSwitch()
        {
            pmCommand cmd = ValueVisualPannels.getInstance(true).uMSR_Command ?? MainPMSystem.command;
            if (IsOn)
                cmd.BlockClr(ChId.ToString());
            else
                cmd.BlockSet(ChId.ToString());
            IsOn = !IsOn;
        }
    }
}
