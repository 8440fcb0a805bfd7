/*
 * Reads processor fields from a CPUView XML element, one property per child element, and queries
 * the node again on every get, so nothing is cached. Model, Family, ExtModel and ExtFamily are
 * parsed as hexadecimal, which matches how cpuDatabase writes them. Cores and Threads are parsed
 * as decimal.
 */
using System.Xml;

namespace openglex
{
    public class cpuReport
    {
        XmlNode doc;
        public cpuReport(XmlDocument _doc)
        {
            // Only a CPUView element directly under the document node is found here, and each
            // getter then expects its named child to exist under that element.
            doc = _doc.SelectSingleNode("CPUView");
        }

        public string Signature
        {
            get
            {
                XmlNode item = this.doc.SelectSingleNode("Signature");
                return item.InnerText;
            }
        }

        public string CodeName
        {
            get
            {
                XmlNode item = this.doc.SelectSingleNode("CodeName");
                return item.InnerText;
            }
        }

        public string VendorName
        {
            get
            {
                XmlNode item = this.doc.SelectSingleNode("VendorName");
                return item.InnerText;
            }
        }

        public string Specification
        {
            get
            {
                XmlNode item = this.doc.SelectSingleNode("Specification");
                return item.InnerText;
            }
        }

        public string Technology
        {
            get
            {
                XmlNode item = this.doc.SelectSingleNode("Technology");
                return item.InnerText;
            }
        }


        public string Instructions
        {
            get
            {
                XmlNode item = this.doc.SelectSingleNode("Instructions");
                return item.InnerText;
            }
        }


        public int Model
        {
            get
            {
                XmlNode item = this.doc.SelectSingleNode("Model");
                // Hex parsing takes digits with no 0x prefix, so "9E" gives 158 and "10" gives 16,
                // not 10.
                return int.Parse( item.InnerText,System.Globalization.NumberStyles.HexNumber);
            }
        }

        public int Family
        {
            get
            {
                XmlNode item = this.doc.SelectSingleNode("Family");
                return int.Parse(item.InnerText, System.Globalization.NumberStyles.HexNumber);
            }
        }


        public int ExtModel
        {
            get
            {
                XmlNode item = this.doc.SelectSingleNode("ExtModel");
                return int.Parse(item.InnerText, System.Globalization.NumberStyles.HexNumber);
            }
        }

        public int ExtFamily
        {
            get
            {
                XmlNode item = this.doc.SelectSingleNode("ExtFamily");
                return int.Parse(item.InnerText, System.Globalization.NumberStyles.HexNumber);


            }
        }

        /// <summary>
        /// Stepping and Revision are plain stored values, not read from the node. They stay 0 until
        /// assigned, and cpuDatabase's AddReport passes Stepping as it stands.
        /// </summary>
        public int Stepping
        {
            get;
            set;
        }


        public int Revision
        {
            get;
            set;
        }

        public int Cores
        {
            get
            {
                XmlNode item = this.doc.SelectSingleNode("Cores");
                // Parsed as decimal, unlike the hex fields above, so "8" gives 8 and "1A" does not
                // parse.
                return int.Parse(item.InnerText);
            }
        }

        public int Threads
        {
            get
            {
                XmlNode item = this.doc.SelectSingleNode("Threads");
                return int.Parse(item.InnerText);
            }
        }

    }
}
