using System.ComponentModel;

namespace umsr_port.Controls.ValueShowCtrl
{
    /// <summary>
    /// What the items of a panel (values, signals and switches, commands) share: a label and the
    /// block ChId they show or drive, with change notification for the panel's bindings.
    /// </summary>
    public abstract class ValueVisualItem : INotifyPropertyChanged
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
    }
}
