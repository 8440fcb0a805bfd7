using System.Xml;

namespace openglex
{
    /// <summary>
    /// Base of the view models that read their values from the attributes of one XML node.
    /// </summary>
    public class gvNodal
    {
        public XmlNode Node;

        /// <summary>
        /// The attribute's value, or null when the node lacks it.
        /// </summary>
        public string ReadAttr(string name)
        {
            XmlAttribute attr = Node.Attributes[name];
            return attr == null ? null : attr.Value;
        }
    }
}
