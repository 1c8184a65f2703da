using System.Xml;

namespace Provider.Util
{
    /// <summary>
    /// Writes a report of sections, tables, rows and named strings as indented UTF-8 XML.
    /// </summary>
    public class XmlHelper
    {
        private XmlWriter writer;

        /// <summary>
        /// Opens the file at path and the root element.
        /// </summary>
        public void CreateXml(string path)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            writer = XmlWriter.Create(path, settings);
            writer.WriteStartElement("REPORT");
        }

        public void CreateSection(string name)
        {
            writer.WriteStartElement("SECTION");
            writer.WriteAttributeString("name", name);
        }

        public void CloseSection()
        {
            writer.WriteEndElement();
        }

        public void CreateTable(string name)
        {
            writer.WriteStartElement("TABLE");
            writer.WriteAttributeString("name", name);
        }

        public void InsertCols(int count)
        {
            writer.WriteAttributeString("cols", count.ToString());
        }

        public void CreateRow()
        {
            writer.WriteStartElement("ROW");
        }

        /// <summary>
        /// Writes one cell: value as the text of a STR element named name.
        /// </summary>
        public void InsertSTR(string name, string value)
        {
            writer.WriteStartElement("STR");
            writer.WriteAttributeString("name", name);
            writer.WriteString(value);
            writer.WriteEndElement();
        }

        public void CloseRow()
        {
            writer.WriteEndElement();
        }

        public void CloseTable()
        {
            writer.WriteEndElement();
        }

        /// <summary>
        /// Closes the elements still open and the file; does nothing when CreateXml did not open one.
        /// </summary>
        public void CloseXml()
        {
            if (writer == null)
            {
                return;
            }
            writer.WriteEndDocument();
            writer.Close();
        }
    }
}
