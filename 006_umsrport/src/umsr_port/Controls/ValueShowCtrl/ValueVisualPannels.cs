using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using umsr_port.pm;
using static umsr_port.umsr_data;

namespace umsr_port.Controls.ValueShowCtrl
{
    /// <summary>
    /// The shared list of display panels. They are kept as XML in the local file vvpc.xml and in
    /// the device file CONF/vvpc.xml.
    /// </summary>
    public class ValueVisualPannels : ObservableCollection<ValueVisualPannelPropertys>
    {
        private static ValueVisualPannels instance;
        private const string filename = "vvpc.xml";
        private const string remotename = "CONF/vvpc.xml";

        /// <summary>
        /// The command object of a device connected without a loaded system (the monitor). Null
        /// means MainPMSystem.command is used.
        /// </summary>
        public pmCommand uMSR_Command { get; set; }

        /// <summary>
        /// True when a panel asks for the device state to be shown.
        /// </summary>
        public bool ShowStateInfo
        {
            get { return this.Any(p => p.ShowStateInfo); }
        }

        /// <summary>
        /// The first call creates the list, reading the local file when readFromFile is set.
        /// </summary>
        public static ValueVisualPannels getInstance(bool readFromFile)
        {
            if (instance == null)
            {
                instance = new ValueVisualPannels();
                if (readFromFile && File.Exists(filename))
                {
                    try
                    {
                        instance.ReadXml(File.ReadAllText(filename, Encoding.UTF8));
                    }
                    catch (Exception ex)
                    {
                        Logging.getInstance().LogMsg(filename + ": " + ex.Message);
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// Replaces the panels by those in the device file; a missing or unreadable file keeps them.
        /// </summary>
        public void ReadFromInterface(pmInterface ifa)
        {
            try
            {
                byte[] data = ifa.ReadFile(remotename, 0);
                if (data == null)
                {
                    Logging.getInstance().LogMsg(remotename + " nicht vorhanden");
                    return;
                }
                ReadXml(Encoding.UTF8.GetString(data, 0, data.Length));
            }
            catch (Exception ex)
            {
                Logging.getInstance().LogMsg(remotename + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Writes the panels to the local file and, with a loaded system, to the device file.
        /// </summary>
        public void WriteToFile()
        {
            byte[] ba = ToXml();
            File.WriteAllBytes(filename, ba);
            if (MainPMSystem != null && MainPMSystem.pminterface != null)
                MainPMSystem.pminterface.WriteByteArrayToRemoteFile(ba, remotename, 0);
        }

        private byte[] ToXml()
        {
            XmlSerializer xmlser = new XmlSerializer(typeof(ValueVisualPannels));
            using (MemoryStream ms = new MemoryStream())
            {
                XmlWriter xmlwriter = new XmlTextWriter(ms, Encoding.UTF8);
                xmlser.Serialize(xmlwriter, this);
                xmlwriter.Flush();
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Replaces the panels by those of the XML text; text before the XML declaration is
        /// skipped, and text without one changes nothing.
        /// </summary>
        private void ReadXml(string xmlString)
        {
            int ip = xmlString.IndexOf("<?xml");
            if (ip < 0)
                return;
            xmlString = xmlString.Substring(ip);
            XmlSerializer xmlser = new XmlSerializer(typeof(ValueVisualPannels));
            XmlReader xmlreader = new XmlTextReader(new StringReader(xmlString)) { XmlResolver = null };
            ValueVisualPannels list = (ValueVisualPannels)xmlser.Deserialize(xmlreader);
            Clear();
            foreach (ValueVisualPannelPropertys p in list)
                Add(p);
        }
    }
}
