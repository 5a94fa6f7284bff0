/*
 * Holds umsr_TimeService entries in a list that also offers a PropertyChanged event;
 * OnPropertyChanged raises the event only when a handler is attached.
 */
using System.Collections.Generic;
using umsr_port.pm;
using System.ComponentModel;
using umsr_port.converter;

namespace umsr_port.system
{
    public class umsr_TimeServiceListe : List<umsr_TimeService>, INotifyPropertyChanged
    {
        #region OnPropertyChanged und Events
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
        #endregion OnPropertyChanged und Events

        #region Constructor
        public umsr_TimeServiceListe() { }
        #endregion
        
        uMSRTimeCodeConverter timeconverter = new uMSRTimeCodeConverter();
        public void Read()
        {


        }
    }
}
