using System.IO;
using System.Xml.Serialization;

namespace obmeno.Util
{
    /// <summary>
    /// Schreibt ein Objekt mit dem XmlSerializer in eine XML-Datei und liest es wieder ein.
    /// </summary>
    public static class Cl_XmlSerDeser<T> where T : new()
    {
        public static bool SerializeXmlFile(string filename, T obj)
        {
            try
            {
                using (var stream = new FileStream(filename, FileMode.Create))
                    new XmlSerializer(typeof(T)).Serialize(stream, obj);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Fehlt die Datei, wird bFileNotFound gesetzt und ein neues, leeres Objekt zurückgegeben.
        /// </summary>
        public static T DeserializeXMLFile(string filename, ref bool bFileNotFound)
        {
            if (!File.Exists(filename))
            {
                bFileNotFound = true;
                return new T();
            }
            using (var stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }
    }
}
