using System.Windows.Media;
using static umsr_port.umsr_data;

namespace umsr_port.Controls.ValueShowCtrl
{
    /// <summary>
    /// A command button on a panel: ExecCommand sets block ChId on the device.
    /// </summary>
    public class CommandProperty : ValueVisualItem
    {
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
