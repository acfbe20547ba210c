namespace ExportXMLInfo
{
    using System;
    using System.IO;
    using System.Xml.Serialization;

    /// <summary>
    /// Writes and reads the exported element list as XML.
    /// </summary>
    public static class test
    {
        public static void Save(RevitElements elements, string path)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(RevitElements));
            using (StreamWriter writer = new StreamWriter(path))
            {
                serializer.Serialize(writer, elements);
            }
        }

        /// <summary>
        /// Returns null when the file is missing or cannot be read as an element list.
        /// </summary>
        public static RevitElements Load(string path)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(RevitElements));
                using (StreamReader reader = new StreamReader(path))
                {
                    return (RevitElements)serializer.Deserialize(reader);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
