/*
 * Wraps one XML node and exposes its named attributes as string properties, each fetched through
 * the inherited ReadAttr helper against the Node set here.
 */
using System.Xml;

namespace openglex
{
    public class gvRenderingTestParameter:gvNodal
    {
        gvRenderingTest Owner;
        /// <summary>
        /// Node must be assigned here, because every property below reads from it.
        /// </summary>
        public gvRenderingTestParameter(gvRenderingTest owner, XmlNode node) { Node = node; Owner = owner; }

        /// <summary>
        /// Nothing is cached, so each access re-reads the attribute from the node.
        /// </summary>
        public string name { get { return ReadAttr("name"); } }
        public string result { get { return ReadAttr("result"); } }
        public string duration { get { return ReadAttr("duration"); } }
        public string fps { get { return ReadAttr("fps"); } }
        public string version { get { return ReadAttr("version"); } }
        public string renderer { get { return ReadAttr("renderer"); } }
        public string display { get { return ReadAttr("display"); } }
        public string scene { get { return ReadAttr("scene"); } }
    }
}
