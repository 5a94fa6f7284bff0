using System.ComponentModel;
using System.Windows.Media;
using static umsr_port.umsr_data;

namespace umsr_port.Controls.ValueShowCtrl
{
    /// <summary>
    /// A command button on a panel: ExecCommand sets block ChId on the device.
    /// </summary>
    public class CommandProperty : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        string _label;
        public string Label { get { return _label; } set { _label = value; OnPropertyChanged("Label"); } }
        byte _chId;
        public byte ChId { get { return _chId; } set { _chId = value; OnPropertyChanged("ChId"); } }
        bool _maintain;
        public bool Maintain { get { return _maintain; } set { _maintain = value; OnPropertyChanged("Maintain"); } }
        Color _color = Colors.Gray;
        public Color Color { get { return _color; } set { _color = value; OnPropertyChanged("Color"); } }

        public void ExecCommand()
        {
            pmCommand cmd = ValueVisualPannels.getInstance(true).uMSR_Command ?? MainPMSystem.command;
            cmd.BlockSet(ChId.ToString());
        }
    }
}
