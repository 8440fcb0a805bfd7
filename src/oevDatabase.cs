/*
 * Reads and writes metadata attributes on the root "glview" element of the XML document in
 * m_Document, which must be loaded before any property is used. Protected helpers run XPath
 * queries against that document. Version and LastTimeUpdated read attributes through these helpers
 * and create missing ones when written.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml;


namespace openglex
{
    public class oevDatabase
    {
        public const string ROOT_NAME = "glview";
        public string FilePath;


        // XML helpers
        public XmlDocument m_Document;
        protected XmlAttribute GetAttribute(string element, string attribute)
        {
            // Returns null when the attribute is absent, but a missing element makes
            // SelectSingleNode return null and the Attributes access throw.
            return m_Document.SelectSingleNode(element).Attributes[attribute];
        }
        protected XmlNodeList SelectNodes(string xpath)
        {
            return m_Document.SelectNodes(xpath);
        }
        protected XmlNode SelectSingleNode(string xpath)
        {
            return m_Document.SelectSingleNode(xpath);
        }
        protected XmlAttribute CreateAttribute(string element, string attribute, string value="")
        {
            XmlAttribute attr = m_Document.SelectSingleNode(element).Attributes.Append( m_Document.CreateAttribute(attribute));
            attr.Value = value;
            return attr;
        }

        public int Version
        {
            get
            {
                var attr = GetAttribute(ROOT_NAME, "version");
                // A missing attribute reads as 0, while a non-numeric value makes Int32.Parse
                // throw.
                if(attr!=null)
                    return Int32.Parse(attr.Value);
                else return 0;
            }
            set
            {
                // The attribute is created when the file lacks it.
                (GetAttribute(ROOT_NAME, "version") ?? CreateAttribute(ROOT_NAME, "version")).Value = value.ToString();
            }
        }
        public DateTime LastTimeUpdated
        {
            get
            {
                var attr = GetAttribute(ROOT_NAME, "last-updated");
                // Reading adds an empty attribute as a side effect and returns OLE Automation date
                // zero.
                if (attr == null)
                {
                    attr = CreateAttribute( ROOT_NAME, "last-updated", "");
                    return DateTime.FromOADate(0);
                }
                // An empty value, including one created by an earlier read, falls back to the last
                // write time of the file at FilePath.
                if (attr.Value == "")
                {
                    FileInfo finfo = new FileInfo(FilePath);
                    return finfo.LastWriteTime;
                }
                return DateTime.Parse(attr.Value);
            }
            // ToString formats with the current culture, which is the same culture DateTime.Parse
            // uses in the getter.
            set
            {
                (GetAttribute(ROOT_NAME, "last-updated") ?? CreateAttribute(ROOT_NAME, "last-updated")).Value = value.ToString();
            }
        }

    }


}
