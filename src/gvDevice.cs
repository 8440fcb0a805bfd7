using System.Xml;

namespace openglex
{
    /// <summary>
    /// One OpenGL context found by Viewer.Scan, read from the root of its main tree.
    /// </summary>
    public class gvDevice : gvNodal
    {
        /// <summary>
        /// Context names in the order of Viewer's RENDERER_* bits: bit i stands for Contexts[i].
        /// </summary>
        public static string[] Contexts = { "GDI", "OpenGL 2.0", "OpenGL 3.0", "OpenGL 3.1", "OpenGL 3.2",
            "OpenGL 3.3", "OpenGL 4.0", "OpenGL 4.1", "OpenGL 4.2", "OpenGL 4.3", "OpenGL 4.4", "OpenGL 4.5", "OpenGL 4.6" };

        Viewer Owner;

        public gvDevice(Viewer owner, int index, bool vulkan)
        {
            Owner = owner;
            Index = index;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(owner.ClientGetMainTree(index));
            Node = doc.DocumentElement;
            RenderingTest = new gvRenderingTest(owner);
        }

        public int Index { get; }
        public gvRenderingTest RenderingTest { get; }
        public string m_GLRenderer { get { return ReadAttr("renderer"); } }
        public string m_GLVendor { get { return ReadAttr("vendor"); } }
        public string m_GLVersion { get { return ReadAttr("version"); } }
        public string m_GLCoreVersion { get { return ReadAttr("core_version"); } }
        public string m_VulkanVersion { get { return ReadAttr("vulkan_version"); } }
        public bool IsValid { get { return !string.IsNullOrEmpty(m_GLRenderer); } }
        public string Header { get { return Contexts[Index] + " - " + m_GLRenderer; } }

        public string BitmapSource
        {
            get
            {
                string vendor = m_GLVendor ?? "";
                if (vendor.Contains("NVIDIA")) return "Resources/nvidia.png";
                if (vendor.StartsWith("ATI") || vendor.StartsWith("AMD")) return "Resources/amd.png";
                if (vendor.StartsWith("Intel")) return "Resources/intel.png";
                return "Resources/unk.png";
            }
        }

        /// <summary>
        /// Has the native engine write this context's OpenGL report to path.
        /// </summary>
        public void SaveReport(string path)
        {
            Win32.oevSaveGLReport(path, Index);
        }
    }
}
