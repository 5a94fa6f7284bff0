/*
 * Represents one log entry stored on the device as two bytes, channel (Ch) then parameter (Param),
 * at LOG_PARAMETER_Addr + Id * 2. ReadConfigFromBoard fills it either from a full configuration
 * image or from a 2-byte device read. WriteConfigToBoard sends both bytes back and then requests
 * an update with "4" and the Id. The setters set IsEdit when a value changes, and each read or
 * write clears it at the end.
 */
using System;
using System.ComponentModel;
using umsr_port.pm;
using System.Threading;
using System.Xml.Serialization;

namespace umsr_port.system
{
    public class umsr_LogConfig : INotifyPropertyChanged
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

        #region XAML Ansprechpartner
        
        private bool isEdit;
        public bool IsEdit
        {
            get
            {
                return isEdit;
            }
            set
            {
                isEdit = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IsEdit"));
            }
        }

        private Int32 _id;

        public Int32 Id
        {
            get { return _id; }
            set
            {
                _id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Id"));
            }
        }
        #endregion XAML Ansprechpartner

        public pmSystem pmSys { get; set; }
        System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-GB");

        #region Constructor
        public umsr_LogConfig(pmSystem sys)
        {
            pmSys = sys;
        }
        #endregion
        
        /// <summary>
        /// 0xFF is both the default and the value Clear sets; a change also notifies
        /// ParameterOptionen.
        /// </summary>
        private byte _ch = 0xFF;
        public byte Ch
        {
            get
            {
                return _ch;
            }
            set
            {
                if (_ch == value) return;
                IsEdit = true;
                _ch = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Ch"));
                OnPropertyChanged(new PropertyChangedEventArgs("ParameterOptionen"));
            }
        }
        private byte _param = 255;
        public byte Param
        {
            get
            {
                return _param;
            }
            set
            {
                if (_param == value) return;
               IsEdit = true;
                _param = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Param"));
            }
        }
        /// <summary>
        /// Resetfunktion zum löschen eines Eintrages in der Konfigurationsliste
        /// </summary>
        public void Clear()
        {
            Ch = 255;
            Param = 0;
            WriteConfigToBoard();
        }

        /// <summary>
        /// Konfiguration schreiben
        /// </summary>
        public void WriteConfigToBoard()
        {
            byte[] config_ba = new byte[2];
            config_ba[0] = Ch;
            config_ba[1] = Param;
            
            // With Id 3 the two bytes go to LOG_PARAMETER_Addr + 6. The data write goes through
            // umsr_data.MainPMSystem, while the update request below goes through pmSys.
            int index = (int)pmBlockFactory.LOG_PARAMETER_Addr + (Id * 2);
            Logging.Log("Write LogConfig: " + index.ToString());

            umsr_data.MainPMSystem.command.SystemWriteConfig("1", index.ToString(), config_ba.Length.ToString(), config_ba);
            // Waits 50 ms between the data write and the update request.
            Thread.Sleep(50);
            pmSys.command.SystemUpdateConfig("4", Id.ToString());
            IsEdit = false;
        }

        public void ReadConfigFromBoard(byte[] ba)
        {
            // Indexes ba by absolute address, so ba must be the whole configuration image starting
            // at address 0, not only the log area.
            int idx = (int)pmBlockFactory.LOG_PARAMETER_Addr + (Id * 2);
            Ch = ba[idx++];
            Param = ba[idx++];
            IsEdit = false;
        }

        public void ReadConfigFromBoard()
        {
            int idx = (int)pmBlockFactory.LOG_PARAMETER_Addr + (Id * 2);
            // Reads only this entry's two bytes, so here the index starts again at 0.
            byte[] buf = umsr_data.MainPMSystem.command.SystemBinReadConfig("1", idx.ToString(), "2");   
            idx = 0;

            Ch = buf[idx++];
            Param = buf[idx++];
            IsEdit = false;
        }

        

    }
}
