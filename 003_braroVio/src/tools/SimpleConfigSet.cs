using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace braroVio.tools
{
    /// <summary>
    /// A small XML store for a list of objects of one type, kept in one file.
    /// </summary>
    public class SimpleConfigSet
    {
        private string _path;

        public SimpleConfigSet(string path)
        {
            _path = path;
        }

        /// <summary>
        /// Reads the objects stored in the file; a missing or empty file gives none.
        /// </summary>
        public IEnumerable<T> LoadObjectSet<T>(Type type)
        {
            if (!File.Exists(_path) || new FileInfo(_path).Length == 0)
                return new T[0];
            XmlSerializer serializer = new XmlSerializer(type.MakeArrayType());
            using (FileStream stream = new FileStream(_path, FileMode.Open, FileAccess.Read))
            {
                return (IEnumerable<T>)serializer.Deserialize(stream);
            }
        }

        /// <summary>
        /// Writes the objects over the file's former contents.
        /// </summary>
        public void SaveObjectSet<T>(T[] objects)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T[]));
            using (FileStream stream = new FileStream(_path, FileMode.Create))
            {
                serializer.Serialize(stream, objects);
            }
        }
    }
}
