using System.Xml;

namespace openglex
{
    /// <summary>
    /// One mode node of a monitor's display mode list.
    /// </summary>
    public class gvDisplayMode : gvNodal
    {
        public gvDisplayMode(XmlNode node, int index)
        {
            Node = node;
            Index = index;
        }

        public int Index { get; set; }
    }
}
