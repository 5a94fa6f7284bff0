using System.ComponentModel;

namespace braroVio.tools
{
    /// <summary>
    /// A named set of polynomial calibration coefficients (a0 + a1·x + a2·x²), kept in CalParamListe
    /// and edited in place by the parameter dialog.
    /// </summary>
    public class CalParamSet : INotifyPropertyChanged
    {
        private string _name = "";
        private double _a0;
        private double _a1;
        private double _a2;

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged("Name"); }
        }
        public double a0
        {
            get { return _a0; }
            set { _a0 = value; OnPropertyChanged("a0"); }
        }
        public double a1
        {
            get { return _a1; }
            set { _a1 = value; OnPropertyChanged("a1"); }
        }
        public double a2
        {
            get { return _a2; }
            set { _a2 = value; OnPropertyChanged("a2"); }
        }
    }
}
