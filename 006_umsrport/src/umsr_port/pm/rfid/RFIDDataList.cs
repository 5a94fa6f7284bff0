/*
 * Holds the RFID data sets and stores them as XML in the remote file CONF/rfid.xml through
 * pmSystem.pminterface. Read loads and deserializes that file and takes over its list, while Save
 * serializes this object and writes it back. Both do nothing while no pmSystem is set.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Xml;
using System.IO;

namespace umsr_port.pm.rfid
{
    public class RFIDDataList
    {
        private pmSystem pmSystem;
        public ObservableCollection<RFIDDataSet> rfidlist = new ObservableCollection<RFIDDataSet>();

        private string remotename = "rfid.xml";
        /// <summary>
        /// XmlSerializer needs this parameterless constructor; the instance it creates in Read has
        /// no pmSystem, so it never reads or saves on its own.
        /// </summary>
        public RFIDDataList()
        {
        }
        public RFIDDataList(pmSystem pmsys)
        {
            // Any failure while loading is swallowed, leaving the list empty.
            try
            {
                pmSystem = pmsys;
                Read();
            }
            catch (Exception)
            {
            }
        }

        public void Read()
        {
            if (pmSystem == null)
            {
                return;
            }
            try
            {
                byte[] data = pmSystem.pminterface.ReadFile("CONF/" + remotename, 0);
                if (data == null)
                {
                    Logging.getInstance().LogMsg("CONF/" + remotename + " nicht vorhanden");
                    return;
                }

                string xmlString = Encoding.UTF8.GetString(data, 0, data.Length);
                if (xmlString.Length <= 0)
                {
                    return;
                }
                // A file whose content includes this marker text is treated as absent.
                if (xmlString.IndexOf("Note: nicht vorhanden") >= 0)
                {
                    return;
                }

                int ip = xmlString.IndexOf("<?xml");
                if (ip < 0)
                { // -1 = not found
                    return;
                }
                // Everything ahead of the XML declaration is cut off, such as a byte-order mark
                // written by Save's UTF-8 writer, so the reader starts at the declaration.
                xmlString = xmlString.Substring(ip, xmlString.Length - ip);
                using (MemoryStream stream = new MemoryStream())
                {
                    // Create a serializer
                    XmlSerializer xmlser = new XmlSerializer(typeof(RFIDDataList));

                    // Read the file
                    XmlReader xmlreader = new XmlTextReader(new StringReader(xmlString)) { XmlResolver = null };
                    xmlreader.Read();
                    RFIDDataList list = (RFIDDataList)xmlser.Deserialize(xmlreader);
                    stream.Close();
                    // Only the list is taken from the deserialized copy; this object keeps its own
                    // pmSystem and remote name.
                    rfidlist = list.rfidlist;
                }
            }
            catch (Exception ) { }
        }

        public void Save()
        {
            if (pmSystem == null)
                return;

            XmlSerializer xmlser = new XmlSerializer(typeof(RFIDDataList));
            MemoryStream ms = new MemoryStream();
            XmlWriter xmlwriter = new XmlTextWriter(ms, Encoding.UTF8);
            // XmlSerializer writes only public members such as rfidlist, so the private pmSystem
            // and remote name are not part of the XML.
            xmlser.Serialize(xmlwriter, this);

            ms.Flush();
            byte[] ba = ms.ToArray();

            pmSystem.pminterface.WriteByteArrayToRemoteFile(ba, "CONF/" + remotename, 0);
            ms.Close();
        }
    }
}
