using System.Collections.Generic;
using System.Xml;

namespace openglex
{
    /// <summary>
    /// One ext node of a database: its name and the ids of the renderers that export it.
    /// </summary>
    public class gvExtension : gvNodal
    {
        gvDatabase Owner;

        public gvExtension(gvDatabase db, XmlNode ext)
        {
            Owner = db;
            Node = ext;
            refs = new List<string>();
            foreach (XmlNode r in ext.SelectNodes("ref"))
                refs.Add(r.Attributes["id"].Value);
        }

        public string name { get { return ReadAttr("name"); } }
        public List<string> refs { get; }
    }
}
