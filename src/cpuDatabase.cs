/*
 * Keeps an XML list of processors keyed by signature. The constructor either loads the file at the
 * given path or builds an empty document in memory. AddReport or AddCpu then appends one cpu
 * element for each new signature under the processors element. The inherited FilePath and
 * m_Document hold the path and the document. A signature that is already present is left as it is
 * rather than overwritten.
 */
using System;
using System.Linq;
using System.Xml;

namespace openglex
{
    public class cpuDatabase : oevDatabase
    {
        public cpuDatabase(string path) : base()
        {
            FilePath = path;
            m_Document = new System.Xml.XmlDocument();
            // When no file exists, the root gets version "1", a last-updated stamp from the local
            // clock, and an empty processors child, which AddCpu needs to be present.
            if (!System.IO.File.Exists(FilePath))
            {

                XmlElement root = m_Document.CreateElement(cpuDatabase.ROOT_NAME);
                XmlAttribute version = m_Document.CreateAttribute("version");
                XmlAttribute last_updated = m_Document.CreateAttribute("last-updated");

                version.Value = "1";
                last_updated.Value = System.DateTime.Now.ToString();

                root.Attributes.Append(version);
                root.Attributes.Append(last_updated);

                XmlElement processors = m_Document.CreateElement("processors");

    
                root.AppendChild(processors);

                m_Document.AppendChild(root);
            } else
            m_Document.Load(FilePath);
        }

        /// <summary>
        /// given a cpuReport has been generated,
        /// add it to the processors list
        /// </summary>
        /// <param name="report"></param>
        public bool AddReport(cpuReport report)
        {
            // Stamps the entry with the current time and returns AddCpu's result, so false means
            // the report's signature was already recorded.
            return this.AddCpu(report.CodeName,
                 report.Specification,
                 report.Model,
                 report.Family,
                 report.ExtModel,
                 report.ExtFamily,
                 report.Stepping,
                 report.Signature,
                 System.DateTime.Now);
        }

        public bool AddCpu(string Name,
        string Specification,
        int Model,
        int Family,
        int ExtModel,
        int ExtFamily,
        int Stepping,
        string Signature,
        DateTime t)
        {
            XmlNode root = m_Document.SelectSingleNode(cpuDatabase.ROOT_NAME);
            root = root.SelectSingleNode("processors");
            // The signature is the only key checked, so a second call with the same signature but
            // different fields returns false and changes nothing.
            XmlNode processor = root.SelectSingleNode("cpu[@id=\"" + Signature + "\"]");
            if (processor == null)
            {
                processor = m_Document.CreateElement("cpu");

                XmlAttribute Id = m_Document.CreateAttribute("id");
                Id.Value = Signature;
                processor.Attributes.Append(Id);


                XmlAttribute attribute = m_Document.CreateAttribute("Name");
                attribute.Value = Name;
                processor.Attributes.Append(attribute);

                attribute = m_Document.CreateAttribute("Specification");
                attribute.Value = Specification;
                processor.Attributes.Append(attribute);

                attribute = m_Document.CreateAttribute("Model");
                // Numeric fields are stored as uppercase hex with no prefix, so Model 158 becomes
                // "9E" and Family 6 becomes "6". cpuReport parses the same form back with
                // HexNumber.
                attribute.Value = Model.ToString("X");
                processor.Attributes.Append(attribute);

                attribute = m_Document.CreateAttribute("Family");
                attribute.Value = Family.ToString("X");
                processor.Attributes.Append(attribute);

                attribute = m_Document.CreateAttribute("ExtModel");
                attribute.Value = ExtModel.ToString("X");
                processor.Attributes.Append(attribute);

                attribute = m_Document.CreateAttribute("ExtFamily");
                attribute.Value = ExtFamily.ToString("X");
                processor.Attributes.Append(attribute);

                attribute = m_Document.CreateAttribute("Stepping");
                attribute.Value = Stepping.ToString("X");
                processor.Attributes.Append(attribute);

                attribute = m_Document.CreateAttribute("Date");
                // Only the date part is kept, in the current culture's short date format.
                attribute.Value = t.ToShortDateString();
                processor.Attributes.Append(attribute);


                root.AppendChild(processor);
                return true;
            }
            return false;
        }

    }
}
