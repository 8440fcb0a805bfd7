using System;
using System.Xml;

namespace openglex
{
    /// <summary>
    /// The publisher's product feed: &lt;products&gt;&lt;product name="" version="" url_win32=""/&gt;&lt;/products&gt;.
    /// </summary>
    public class SoftwareUpdate
    {
        Viewer Owner;
        XmlDocument m_Feed;

        public SoftwareUpdate(Viewer owner)
        {
            Owner = owner;
        }

        /// <summary>
        /// Loads the feed from GLVIEW_UPDATE_URL, else from the publisher's site; a failure throws.
        /// </summary>
        public void Query()
        {
            string url = Environment.GetEnvironmentVariable("GLVIEW_UPDATE_URL") ?? Viewer.SitePublisher + "/update.xml";
            XmlDocument feed = new XmlDocument();
            feed.Load(url);
            m_Feed = feed;
        }

        /// <summary>
        /// That product of the feed, or null.
        /// </summary>
        public ProductInfo GetProductInfo(string name)
        {
            XmlNode node = m_Feed?.SelectSingleNode("products/product[@name=\"" + name + "\"]");
            return node == null ? null : new ProductInfo(node);
        }
    }
}
