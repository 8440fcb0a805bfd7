using System;
using System.Xml;

namespace openglex
{
    /// <summary>
    /// One product of the publisher's update feed.
    /// </summary>
    public class ProductInfo : gvNodal
    {
        public ProductInfo(XmlNode node)
        {
            Node = node;
        }

        public string UrlWin32 { get { return ReadAttr("url_win32"); } }

        /// <summary>
        /// True when the feed's version number is greater than version, so 6.10 is newer than 6.9.2.
        /// </summary>
        public bool IsNewerThan(string version)
        {
            return new Version(ReadAttr("version")) > new Version(version);
        }
    }
}
