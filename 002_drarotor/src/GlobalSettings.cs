/*
 * Holds the application's data directory as a lazily created singleton, persisted as XML in
 * xlogviewconfig.xml relative to the working directory. getInstance builds the instance through
 * the int constructor, which loads DataDir from the file. If nothing is stored there, it falls
 * back to a LogDBs folder under the working directory and creates that folder. WriteToFile saves
 * the current state back.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace drarotor
{
    public class GlobalSettings : INotifyPropertyChanged
    {
        private string _datadir;

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }

        #region Members

        private static GlobalSettings m_Instance;
        private string filename = "xlogviewconfig.xml";

        #endregion Members

        #region constructor

        /// <summary>
        /// Does nothing, so instances made this way neither read the file nor create directories;
        /// this includes the copy deserialized in ReadFromFile.
        /// </summary>
        private GlobalSettings()
        {
        }

        private GlobalSettings(int par)
        {
            ReadFromFile();
            if (DataDir == null)
            {
                DataDir = Environment.CurrentDirectory + @"\LogDBs";
                if (!Directory.Exists(DataDir))
                {
                    Directory.CreateDirectory(DataDir);
                }
            }
        }
        #endregion constructor

        #region Properties
        /// <summary>
        /// Holt die Singleton-Instanz des Settingsobject, oder erzeugt diese neu
        /// </summary>
        public static GlobalSettings getInstance()
        {
            if (m_Instance == null)
                m_Instance = new GlobalSettings(1);
            return m_Instance;
        }


        #endregion Properties

        #region Methods
        public void ReadFromFile()
        {
            if (File.Exists(filename))
            {
                XmlSerializer reader = new XmlSerializer(typeof(GlobalSettings));
                StreamReader file = new StreamReader(filename);
                // Deserializes a separate instance and copies only DataDir from it; the singleton
                // itself stays the same object.
                GlobalSettings Settings = (GlobalSettings)reader.Deserialize(file);
                file.Close();
                DataDir = Settings.DataDir;
            }
        }

        public void WriteToFile()
        {
            var writer = new XmlSerializer(typeof(GlobalSettings));
            // FileMode.Create overwrites any existing file.
            var wfile = new FileStream(filename, FileMode.Create);
            writer.Serialize(wfile, this);
            wfile.Close();
        }
        #endregion Methods
        public string DataDir
        {
            get { return _datadir; }
            set { _datadir = value; OnPropertyChanged(new PropertyChangedEventArgs("DataDir")); }
        }

    }
}
