using System.Collections.ObjectModel;
using System.Xml;

namespace openglex
{
    /// <summary>
    /// One item of a device tree; its children are filled by Viewer.ConvertNodeListToTreeView.
    /// </summary>
    public class gvTreeViewItem : gvNodal
    {
        Viewer Owner;

        public gvTreeViewItem(Viewer owner, XmlNode node)
        {
            Owner = owner;
            Node = node;
            Nodes = new ObservableCollection<gvTreeViewItem>();
        }

        public string Text { get { return ReadAttr("text"); } }
        public gvTreeViewItem Parent { get; set; }
        public ObservableCollection<gvTreeViewItem> Nodes { get; set; }
        public bool IsImportant { get; set; }
        public bool IsNodeExpanded { get; set; }
    }
}
