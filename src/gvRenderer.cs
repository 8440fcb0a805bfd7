using System.Xml;

namespace openglex
{
    /// <summary>
    /// One renderer node of a database, with the attributes that gvDatabase.AddRenderer writes.
    /// </summary>
    public class gvRenderer : gvNodal
    {
        gvDatabase Owner;

        public gvRenderer(gvDatabase db, XmlNode renderer)
        {
            Owner = db;
            Node = renderer;
        }

        public string id { get { return ReadAttr("id"); } }
        public string name { get { return ReadAttr("name"); } }
        public string vendor { get { return ReadAttr("vendor"); } }
        public string version { get { return ReadAttr("version"); } }
        public string os { get { return ReadAttr("os"); } }
    }
}
