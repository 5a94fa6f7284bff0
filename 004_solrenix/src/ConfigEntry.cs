/*
 * Holds one user-defined key, value and description whose setters raise PropertyChanged after
 * every assignment, even when the value is unchanged, so a bound grid refreshes. LoggerConfig
 * keeps these entries in its UserConfig collection and serializes them with the rest of its
 * settings.
 */
using System.ComponentModel;

namespace solrenix {


    public class ConfigEntry : INotifyPropertyChanged
    {
        private string _key;

        private string _value;

        private string _desc;


        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }


        public string Key
        {
            get { return _key; }
            set
            {
                _key = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Key"));
            }
        }

        public string Value
        {
            get { return _value; }
            set
            {
                _value = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Value"));
            }
        }

        public string Desc
        {
            get { return _desc; }
            set
            {
                _desc = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Desc"));
            }
        }


        /// <summary>
        /// Leaves all three strings null until they are set.
        /// </summary>
        public ConfigEntry()
        {
        }
    }
}
