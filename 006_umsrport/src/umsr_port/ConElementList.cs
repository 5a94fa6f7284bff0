/*
 * Keeps one shared, observable list of connection entries and stores it as XML in
 * connectionlist.xml, a path relative to the current working directory. getInstance creates the
 * list on first use and fills it through Read. Changes reach the file only when Save is called.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.IO;

namespace umsr_port
{
    public class ConElementList : ObservableCollection<ConElement>
    {
        
        private static ConElementList m_Instance = null;
        private string filename = "connectionlist.xml";

        private ConElementList()
        {

        }

        private ConElementList(int i)
        {
        }

        /// <summary>
        /// Loads from the file only on the first call. Later calls return the same object, even if
        /// the file has changed since.
        /// </summary>
        public static ConElementList getInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new ConElementList(1);
                m_Instance.Read();
            }
            return m_Instance;
        }

        /// <summary>
        /// Appends the file's entries to the current contents without clearing them, so a second
        /// call adds them again. Any exception, such as one from a missing or malformed file, is
        /// swallowed, and the list keeps whatever it already held.
        /// </summary>
        public void Read()
        {

            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(ConElementList));
                TextReader tr = new StreamReader(filename);
                ConElementList tmplist = (ConElementList)deserializer.Deserialize(tr);
                tr.Close();

                foreach (ConElement tmpElement in tmplist)
                {
                    this.Add(tmpElement);
                }
            }
            catch (System.Exception)
            { 
            
            }
        }

        public void Save()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ConElementList));
            // FileMode.Create replaces any existing file, so the whole list is rewritten on every
            // save.
            FileStream tw = new FileStream(filename, FileMode.Create);
            serializer.Serialize(tw, this);
            tw.Close();
        }
    }

    public class ConElement
    {
        public String DeviceName { get; set; }
        public String Comment { get; set; }
        public String Desc { get; set; }
        public String IPAddr { get; set; }
        public UInt16 pwd { get; set; }

    }
}
