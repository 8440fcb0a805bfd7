/*
 * Gathers OpenGL, Vulkan, CPU and monitor data through native Win32 calls and turns the XML
 * strings those calls return into tree items, summary text and RTF report text. Scan must run
 * first: it loads the GL and Vulkan databases, fills the summary document and builds Monitors and
 * Devices, and the summary properties read that state. Setting SelectedDevice then loads that
 * device's main and extension trees, which ExtensionsTree, VkTree, GLTree and GLReport read.
 * Localized text is read from a strings file at construction and looked up by resource id through
 * GetString. SubmitReports saves CPU, Vulkan and per-device OpenGL report files natively and
 * uploads each one to S3 using Cognito credentials, counting the failures.
 */
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Linq;
using Amazon;
using Amazon.CognitoIdentity;

namespace openglex
{
    public class Viewer
    {
        /// <summary>
        /// Maps vendor tags to IMG_ image indices; the constructor fills it, and several tags share
        /// one image, for example SGI, SGIS and SGIX all map to IMG_SGI (12).
        /// </summary>
        public Dictionary<string, int> VendorMap = null;
        public string ExecutablePath;
        public string ApplicationDataPath;
        /// <summary>
        /// Holds the parsed monitor list; Scan rebuilds it on each run, and its device elements
        /// become the entries in Monitors.
        /// </summary>
        private XmlDocument m_DocMonitor = null;
        private ViewController viewController = null;
        public gvDatabase glDatabase;
        public gvDatabase vkDatabase;
        /// <summary>
        /// Holds the caps-and-extensions tree of the selected device; it is rebuilt each time
        /// SelectedDevice is set, and ExtensionsTree reads it.
        /// </summary>
        private XmlDocument m_DocExt = null;
        /// <summary>
        /// Holds the main tree of the selected device; VkTree and GLTree cut their subtrees out of
        /// it, so both need a device to be selected first.
        /// </summary>
        private XmlDocument m_DocMain = null;
        /// <summary>
        /// Holds the summary tree filled by Scan; GetSummaryValue, GetSummaryString and
        /// m_DriverVersion query it, so they need Scan to have run.
        /// </summary>
        private XmlDocument m_DocSummary = null;
        public List<gvMonitor> Monitors { get; set; }
        public List<string> Strings { get; set; }
        public List<gvDevice> Devices { get; set; }
        public const string SiteVulkanDownload = "https://www.lunarg.com/vulkan-sdk";
        public const string SiteItunes = "https://apps.apple.com/app/opengl-extensions-viewer/id377636805";
        public const string SiteMacAppStore = "https://apps.apple.com/app/id444052073?mt=12";
        public const string SiteGooglePlay = "https://play.google.com/store/apps/details?id=com.zalvarexvr.glview&hl=en";
        public const string SitePublisher = "https://www.publisher.example/glview";
        public const string SiteSupport = "https://www.publisher.example/support";
        public const string SiteDirectX = "https://www.microsoft.com/en-us/download/details.aspx?id=35";
        /// <summary>
        /// A new list is built on each read. Its order matters: GetURL uses a site's position as
        /// the index into its prefix table and passes the same position to CreateExtensionLinkExt.
        /// </summary>
        public static List<string> SearchSites
        {
            get
            {
                return new List<string> { "OpenGL.org", "nVidia", "Delphi3D.net", "Google", "Khronos.org" };
            }
        }

        /// <summary>
        /// These ids match the text_id attribute of items in the native XML trees; GetString also
        /// takes ids of this kind as resource ids.
        /// </summary>
        private const int IDS_DESKTOP = 176;
        private const int IDS_MONITOR = 365;
        private const int IDS_MEMORY = 366;
        private const int IDS_DIRECTX_VERSION = 409;
        private const int IDS_DIRECTX_SHADERMODEL = 410;
        private const int IDS_ICDDRIVER = 191;
        /// <summary>
        /// The RENDERER_ values are single-bit flags (powers of two from 1 to 4096), so several of
        /// them can be combined in one mask.
        /// </summary>
        public const int RENDERER_GDI = 1;
        public const int RENDERER_2_0 = 2;
        public const int RENDERER_3_0 = 4;
        public const int RENDERER_3_1 = 8;
        public const int RENDERER_3_2 = 16;
        public const int RENDERER_3_3 = 32;
        public const int RENDERER_4_0 = 64;
        public const int RENDERER_4_1 = 128;
        public const int RENDERER_4_2 = 256;
        public const int RENDERER_4_3 = 512;
        public const int RENDERER_4_4 = 1024;
        public const int RENDERER_4_5 = 2048;
        public const int RENDERER_4_6 = 4096;
        /// <summary>
        /// The IMG_ values are consecutive image indices from 0 to 47; VendorMap and the tree items
        /// refer to images by these numbers.
        /// </summary>
        public const int IMG_3DFX = 0;
        public const int IMG_APPLE = 1;
        public const int IMG_ATI = 2;
        public const int IMG_TEAPOT = 3;
        public const int IMG_HP = 4;
        public const int IMG_IBM = 5;
        public const int IMG_INTEL = 6;
        public const int IMG_I3D = 7;
        public const int IMG_KTX = 8;
        public const int IMG_NV = 9;
        public const int IMG_OGL = 10;
        public const int IMG_S3 = 11;
        public const int IMG_SGI = 12;
        public const int IMG_SUN = 13;
        public const int IMG_WIN = 14;
        public const int IMG_FOLDERCLOSED = 15;
        public const int IMG_FOLDER = 16;
        public const int IMG_COMPLIANCE = 17;
        public const int IMG_VALID = 18;
        public const int IMG_INVALID = 19;
        public const int IMG_INFO = 20;
        public const int IMG_DISPLAY = 21;
        public const int IMG_SYS = 22;
        public const int IMG_MACOS = 23;
        public const int IMG_LINUX = 24;
        public const int IMG_RENDERER = 25;
        public const int IMG_EXTENSION = 26;
        public const int IMG_DISCONTINUED = 27;
        public const int IMG_CORE = 28;
        public const int IMG_AFFECTS = 29;
        public const int IMG_DEPENDS = 30;
        public const int IMG_UNCHECKED = 31;
        public const int IMG_UNUSED = 32;
        public const int IMG_DRV = 33;
        public const int IMG_VENDOR = 34;
        public const int IMG_VERSIONS = 35;
        public const int IMG_GL = 36;
        public const int IMG_SIS = 37;
        public const int IMG_XGI = 38;
        public const int IMG_3DLABS = 39;
        public const int IMG_IMT = 40;
        public const int IMG_IOS = 41;
        public const int IMG_BE = 42;
        public const int IMG_ANDROID = 43;
        public const int IMG_QUALCOMM = 44;
        public const int IMG_ARM = 45;
        public const int IMG_AMD = 46;
        public const int IMG_EMPTY = 47;
        /// <summary>
        /// Text ids of the Vulkan and compliance items; VkTree and GLTree use them to find their
        /// subtree root in the main tree.
        /// </summary>
        public const int IDS_VK = 577;
        public const int IDS_COMPLIANCE = 192;
        private gvDevice _SelectedDevice = null;
        public gvDevice SelectedDevice
        {
            get
            {
                return _SelectedDevice;
            }
            // Both trees are loaded before the backing field is set. A tree string that fails to
            // parse is only logged, which leaves an empty document for that tree, so the tree
            // getters then find no items.
            set
            {
                m_DocMain = new System.Xml.XmlDocument();
                string s = ClientGetMainTree(value.Index);
                try
                {
                    m_DocMain.LoadXml(s);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }

                m_DocExt = new System.Xml.XmlDocument();
                s = ClientGetCapsAndExtTree(value.Index);
                try
                {
                    m_DocExt.LoadXml(s);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
                _SelectedDevice = value;
            }
        }

        /// <summary>
        /// Converts every item element of the selected device's extension tree into tree items.
        /// Document order puts each parent before its children.
        /// </summary>
        public ObservableCollection<gvTreeViewItem> ExtensionsTree
        {
            get
            {
                return ConvertNodeListToTreeView(m_DocExt.SelectNodes("//item"));
            }
        }
        public ObservableCollection<gvTreeViewItem> VkTree
        {
            // The matching item is deep-imported into a fresh document, so that the //item query
            // below returns only that subtree and not the whole main tree.
            get
            {
                XmlNode node = m_DocMain.SelectSingleNode("//item[@text_id=\"" + IDS_VK.ToString() + "\"]");
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode NewlyAddedNode = xmlDoc.ImportNode(node, true);
                xmlDoc.AppendChild(NewlyAddedNode);
                return ConvertNodeListToTreeView(xmlDoc.SelectNodes("//item"));
            }
        }
        public ObservableCollection<gvTreeViewItem> GLTree
        {
            get
           {
                // Works the same way as VkTree, but roots the subtree at the compliance item.
                XmlNode node = m_DocMain.SelectSingleNode("//item[@text_id=\"" + IDS_COMPLIANCE.ToString() + "\"]");
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode NewlyAddedNode = xmlDoc.ImportNode(node, true);
                xmlDoc.AppendChild(NewlyAddedNode);
                return ConvertNodeListToTreeView(xmlDoc.SelectNodes("//item"));
            }
        }
        /// <summary>
        /// Strips RTF markup that appears with doubled backslashes and turns line markers into
        /// CRLF. The b0 and i0 replacements run before b and i; in the other order, "\\b0" would
        /// lose only "\\b" and leave a stray "0". The last replacement handles the single-backslash
        /// form of i0.
        /// </summary>
        public static string RemoveRtfMeta(string s)
        {
            s = s.Replace("\\\\line", "\r\n");
            s = s.Replace("\\\\b0", "");
            s = s.Replace("\\\\i0", "");
            s = s.Replace("\\\\b", "");
            s = s.Replace("\\\\i", "");
            s = s.Replace("\\i0", "");
            return s;
        }
        public string GLReport
        {
            get
            {
                // Fetches the native GL report XML for the selected device and renders it to RTF
                // through ConvertRtf, so a device must be selected first.
                return ConvertRtf(FillGLReport(_SelectedDevice.Index));
            }
        }
        /// <summary>
        /// Returns the value attribute of the summary item that has the given text_id. A missing
        /// item or attribute produces "Bad attr " plus the id, for example "Bad attr 366", instead
        /// of null.
        /// </summary>
        private string GetSummaryValue(int value)
        {
            XmlNode node = m_DocSummary.SelectSingleNode("//item[@text_id=\"" + value + "\"]");
            XmlAttribute xAttr = null == node ? null : node.Attributes["value"];
            return null == xAttr ? "Bad attr " + value.ToString() : xAttr.Value;
        }
        /// <summary>
        /// Works like GetSummaryValue but reads the text attribute.
        /// </summary>
        private string GetSummaryString(int value)
        {
            XmlNode node = m_DocSummary.SelectSingleNode("//item[@text_id=\"" + value + "\"]");
            XmlAttribute xAttr = null == node ? null : node.Attributes["text"];
            return null == xAttr ? "Bad attr " + value.ToString() : xAttr.Value;
        }

        #region WindowSummary

        /// <summary>
        /// Scan creates this CPU description and fills it from summary items and WMI values.
        /// </summary>
        public gvCpuid m_CpuiZ { get; set; }
        public string m_ProcessorName
        {
            get
            {
                return ProcessorName;
            }
        }
        public string m_AdapterRAMHeader
        {
            get
            {
                // Appends " MB" to the summary value, so a missing item shows as "Bad attr 366
                // MB".
                return GetSummaryValue(IDS_MEMORY) + " MB";
            }
        }
        public string m_OperatingSystem
        {
            get
            {
                return OSString;
            }
        }
        public string m_ActiveDesktopResolution
        {
            get
            {
                return GetSummaryString(IDS_DESKTOP);
            }
        }
        public string m_DirectXVersion
        {
            get
            {
                return GetSummaryString(IDS_DIRECTX_VERSION);
            }
        }
        public string m_DirectXSM
        {
            get
            {
                return GetSummaryString(IDS_DIRECTX_SHADERMODEL);
            }
        }
        public string m_GLRenderer
        {
            get
            {
                // Uses the last scanned device; the Vulkan version below uses the first. An empty
                // Devices list reads as "..." too.
                if (Devices != null && Devices.Count > 0)
                {
                    return Devices[Devices.Count - 1].m_GLRenderer;
                }
                return "...";
            }
        }
        /// <summary>
        /// Shortens the renderer string of the last device through the native short-name routine;
        /// "..." is returned when no devices are present.
        /// </summary>
        public string m_GLRendererName
        {
            get
            {
                if (Devices != null && Devices.Count > 0)
                {
                    return GetShortName(Devices[Devices.Count - 1].m_GLRenderer);
                }
                return "...";
            }
        }
        public string m_GLVersion
        {
            get
            {
                if (Devices != null && Devices.Count > 0)
                {
                    return Devices[Devices.Count - 1].m_GLVersion;
                }
                return "...";
            }
        }
        /// <summary>
        /// m_DriverVersion and FindOpenGLDrivers both match against this string. Before Scan has
        /// filled Devices, it is "...", which matches no vendor.
        /// </summary>
        public string m_Vendor
        {
            get
            {
                if (Devices != null && Devices.Count > 0)
                {
                    return Devices[Devices.Count - 1].m_GLVendor;
                }
                return "...";
            }
        }
        public string m_GLCoreVersion
        {
            get
            {
                if (Devices != null && Devices.Count > 0)
                {
                    return Devices[Devices.Count - 1].m_GLCoreVersion;
                }
                return "...";
            }
        }
        public string m_VulkanVersion
        {
            get
            {
                if (Devices != null && Devices.Count > 0)
                {
                    return Devices[0].m_VulkanVersion;
                }
                return "...";
            }
        }

        /// <summary>
        /// The vendor-specific driver probes are tried in order: NVIDIA by substring, then ATI and
        /// Intel by prefix, and each only when its probe reported a version. Otherwise the text
        /// comes from the summary's ICD driver item and the WMI driver version, with the WMI driver
        /// date appended.
        /// </summary>
        public string m_DriverVersion
        {
            get
            {
                XmlNode node = m_DocSummary.SelectSingleNode("//item[@text_id=\"" + IDS_ICDDRIVER + "\"]");
                string str = "N/A";
                if (m_Vendor.Contains("NVIDIA") && nVidia.Forceware.Version != null)
                {
                    str = "Geforce™ Drivers " + nVidia.Forceware.Version + "\n" + nVidia.Forceware.DriverDate + "\n" + nVidia.Forceware.BiosString;
                }
                else if (m_Vendor.StartsWith("ATI") && AMD.Radeon.Version != null)
                {
                    str = "Radeon™ Graphics Drivers " + AMD.Radeon.Software + " " + AMD.Radeon.Version + "\n" + AMD.Radeon.DriverDate;
                }
                else if (m_Vendor.StartsWith("Intel") && Intel.Graphics.Version != null)
                {
                    str = "Intel Graphics Drivers " + Intel.Graphics.Version + "\n" + Intel.Graphics.DriverDate;
                }
                else
                {
                    // With exactly two children, the first child's text names the driver DLL and
                    // is appended in parentheses, as in "version (name.dll)". With any other
                    // count, the third child's text is used; XmlNodeList returns null for an index
                    // past its end, so fewer than three children falls back to DriverVersion.
                    if (node != null)
                    {
                        if (node.ChildNodes.Count == 2)
                        {
                            if (node.ChildNodes[0].Attributes["text"].Value.Length > 0)
                            {
                                str = DriverVersion + " (" + node.ChildNodes[0].Attributes["text"].Value + ".dll)";
                            }
                            else
                            {
                                str = DriverVersion;
                            }
                        }
                        else
                        {
                            XmlNode fileDriverNode = node.ChildNodes[2];
                            if (fileDriverNode != null)
                            {
                                str = fileDriverNode.Attributes["text"].Value;
                            }
                            else
                            {
                                str = DriverVersion;
                            }
                        }
                    }
                    else
                    {
                        str = DriverVersion;
                    }
                    // The first eight characters of DriverDate are read as four year digits, two
                    // month digits and two day digits. They are reformatted as day, abbreviated
                    // month and two-digit year, and appended on a new line.
                    string driverDate = DriverDate;
                    if (driverDate.Length > 1)
                    {
                        DateTime dt = DateTime.ParseExact(driverDate.Substring(0, 4) + "-" + driverDate.Substring(4, 2) + "-" + driverDate.Substring(6, 2), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                        str = str + "\n" + dt.ToString("dd-MMM-yy");
                    }
                }
                return str;
            }
        }
        public string OSString { get; set; }
        public string ProcessorName { get; set; }
        public string DriverVersion { get; set; }
        public string DriverDate { get; set; }
        #endregion
        #region "window updater"
        public string FileVersion { get; set; }
        public string BuildVersion { get; set; }
        public string BuildDate { get; set; }
        /// <summary>
        /// Combines the build fields into "#" + BuildVersion + ", built on " + BuildDate.
        /// </summary>
        public string BuildDetails
        {
            get
            {
                return "#" + BuildVersion + ", built on " + BuildDate;
            }
        }
        #endregion
        /// <summary>
        /// These CPU text ids are used by Scan to fill m_CpuiZ from the summary tree.
        /// </summary>
        private const int IDS_CPU_SPECIFICATION = 589;
        private const int IDS_CPU_CODENAME = 590;
        private const int IDS_CPU_INSTRUCTIONS = 591;
        private const int IDS_CPU_TECHNOLOGY = 592;
        private const int IDS_CPU_PACKAGE = 593;
        private const int IDS_CPU_EXTFAMILY = 594;
        private const int IDS_CPU_FAMILY = 595;
        private const int IDS_CPU_EXTMODEL = 596;
        private const int IDS_CPU_MODEL = 597;
        private const int IDS_CPU_STEPPING = 598;
        private const int IDS_CPU_REVISION = 599;
        private const int IDS_CPU_VENDOR = 599;
        private const int IDS_CPU_SIGNATURE = 601;
        private const int IDS_CPU_CORES = 602;
        private const int IDS_CPU_THREADS = 603;
        /// <summary>
        /// The GV_DB_ values number the database sites from 0 to 6.
        /// </summary>
        public const int GV_DB_SGI = 0;
        public const int GV_DB_NVIDIA = 1;
        public const int GV_DB_DELPHI3D = 2;
        public const int GV_DB_GOOGLE = 3;
        public const int GV_DB_APPLE = 4;
        public const int GV_DB_KHRONOS = 5;
        public const int GV_DB_ZALVAREX = 6;

        #region Cognito credentials
        // Amazon Cognito Identity Pool is what was used to create credentials to authorize this app with appropriate access to any AWS resources we need.

        // The following code creates temporary credentials for accessing S3
        CognitoAWSCredentials credentials = null;

        #endregion
        /// <summary>
        /// Both XDocument fields start as null.
        /// </summary>
        public XDocument m_DatabaseExtensions = null;
        public XDocument m_DatabaseRenderer = null;

        /// <summary>
        /// Scan sets this when an exception escapes its body; Scan still returns 0, so callers
        /// check this flag to detect a failed scan.
        /// </summary>
        public bool isDead = false;
        public SoftwareUpdate Updates;

        /// <summary>
        /// The strings file is read before anything else, so GetString works as soon as the
        /// constructor returns. VendorMap is then filled with the tags defined below.
        /// </summary>
        public Viewer(ViewController viewController, string executablePath, string applicationDataPath, string version)
        {
            this.ExecutablePath = executablePath;
            this.ApplicationDataPath = applicationDataPath;
            this.FileVersion = version;
            ReadStringFile();
            this.viewController = viewController;
            VendorMap = new Dictionary<string, int>();
            VendorMap["QCOM"] = Viewer.IMG_QUALCOMM;
            VendorMap["NV"] = Viewer.IMG_NV;
            VendorMap["NVX"] = Viewer.IMG_NV;
            VendorMap["S3"] = Viewer.IMG_S3;
            VendorMap["SGI"] = Viewer.IMG_SGI;
            VendorMap["SGIS"] = Viewer.IMG_SGI;
            VendorMap["SGIX"] = Viewer.IMG_SGI;
            VendorMap["KTX"] = Viewer.IMG_KTX;
            VendorMap["SUN"] = Viewer.IMG_SUN;
            VendorMap["IBM"] = Viewer.IMG_IBM;
            VendorMap["AMD"] = Viewer.IMG_AMD;
            VendorMap["AMDX"] = Viewer.IMG_AMD;
            VendorMap["WIN"] = Viewer.IMG_WIN;
            VendorMap["ATI"] = Viewer.IMG_ATI;
            VendorMap["ATIX"] = Viewer.IMG_ATI;
            VendorMap["HP"] = Viewer.IMG_HP;
            VendorMap["APPLE"] = Viewer.IMG_APPLE;
            VendorMap["3DFX"] = Viewer.IMG_3DFX;
            VendorMap["INTEL"] = Viewer.IMG_INTEL;
            VendorMap["EXT"] = Viewer.IMG_TEAPOT;
            VendorMap["IMG"] = Viewer.IMG_TEAPOT;
        }
        /// <summary>
        /// HasRan is cleared before the native run and set again after it, so an exception thrown
        /// by the native call leaves it false. The return value is the native report-error result,
        /// and a device must already be selected.
        /// </summary>
        public int RunTests()
        {
            SelectedDevice.RenderingTest.HasRan = false;
            Win32.oevRunRenderingTests(SelectedDevice.RenderingTest.Payload);
            SelectedDevice.RenderingTest.HasRan = true;
            return Win32.gvReportHasErrors();
        }
        /// <summary>
        /// Each line with a quote character adds its first quoted segment to Strings; for example,
        /// a line reading "Hello" = "x"; adds Hello. Lines without a quote are skipped and take no
        /// slot. If the file is missing, Strings stays empty and every GetString call returns its
        /// fallback.
        /// </summary>
        private void ReadStringFile()
        {
            Strings = new List<string>();
            string filePath = GetLanguageFilename();
            if (File.Exists(filePath))
            {
                using (StreamReader sr = File.OpenText(filePath))
                {
                    string line = null;
                    while ((line = sr.ReadLine()) != null)
                    {
                        string[] strs = line.Split('\"');
                        if (strs.Length > 1)
                        {
                            Strings.Add(strs[1]);
                        }
                    }
                    sr.Close();
                }
            }
        }

        /// <summary>
        /// Returns the path unchanged.
        /// </summary>
        public string GetImageSource(string path)
        {
            return path;
        }
        /// <summary>
        /// Resource ids start at 99, so id 109 reads Strings[10]. An id that is out of range
        /// returns "$" followed by the id, for example "$42", which keeps missing text visible
        /// instead of throwing.
        /// </summary>
        public string GetString(int value)
        {
            int position = value - 99;
            if (position < 0 || position >= Strings.Count)
            {
                return "$" + value.ToString();
            }
            return Strings[position];
        }

        #region Cognito credentials
        /// <summary>
        /// The credentials object is created on the first call and cached in the field, so every
        /// later S3 client shares it.
        /// </summary>
        private CognitoAWSCredentials GetCredentials()
        {
            if (null != credentials)
            {
                return credentials;
            }

            credentials = new CognitoAWSCredentials(
                "us-east-1:00000000-0000-0000-0000-000000000000", // Identity pool ID
                RegionEndpoint.USEast1 // Region
            );
            return credentials;
        }
        #endregion
        #region S3 Bucket management
        /// <summary>
        /// A new client is created on each call; the caller owns it and must dispose it, as
        /// SubmitReports does with its using block.
        /// </summary>
        public IAmazonS3 GetS3Client()
        {
            return new AmazonS3Client(GetCredentials(), RegionEndpoint.USEast1);
        }
        #endregion

        /// <summary>
        /// Items arrive in document order, so a parent's tree item is already in dict when its
        /// children are reached. An item becomes a root when its XML parent is the tree element, or
        /// when that parent was not converted. The second case covers the imported roots of VkTree
        /// and GLTree, whose parent is the document itself.
        /// </summary>
        public ObservableCollection<gvTreeViewItem> ConvertNodeListToTreeView(XmlNodeList xItems)
        {
            ObservableCollection<gvTreeViewItem> list = new ObservableCollection<gvTreeViewItem>();
            Dictionary<XmlNode, gvTreeViewItem> dict = new Dictionary<XmlNode, gvTreeViewItem>();
            foreach (XmlNode node in xItems)
            {
                gvTreeViewItem newItem = new gvTreeViewItem(this, node);
                dict[node] = newItem;
                if (node.ParentNode.Name != "tree")
                {
                    gvTreeViewItem parentItem = dict.ContainsKey(node.ParentNode) ? dict[node.ParentNode] : null;
                    if (parentItem != null)
                    {
                        newItem.Parent = parentItem;
                        parentItem.Nodes.Add(newItem);
                    }
                    else
                    {
                        list.Add(newItem);
                    }
                }
                else
                {
                    list.Add(newItem);
                }
            }
            // Only root items are reset and expanded; deeper items keep whatever defaults
            // gvTreeViewItem gives them.
            foreach (gvTreeViewItem exp in list)
            {
                exp.IsImportant = false;
                exp.IsNodeExpanded = true;
            }
            return list;
        }

        /// <summary>
        /// Marks matching items recursively and expands every ancestor of a match. An empty or null
        /// pattern clears the marks. The return value reports a match at this level or below, which
        /// the recursion uses to expand parents.
        /// </summary>
        public bool SearchPattern(ObservableCollection<gvTreeViewItem> list, string value)
        {
            bool flag = false;
            foreach (gvTreeViewItem item in list)
            {
                if (value != null && value.Length > 0)
                {
                    // string.Contains compares ordinally, so the match is case-sensitive.
                    item.IsImportant = item.Text.Contains(value);
                    if (item.IsImportant)
                    {
                        item.IsNodeExpanded = true;
                        flag = true;
                    }
                }
                else
                {
                    item.IsImportant = false;
                }

                // The recursion runs even for an empty pattern, which is how the marks are cleared
                // on every level below this one.
                if (SearchPattern(item.Nodes, value) == true)
                {
                    item.IsNodeExpanded = true;
                    flag = true;
                }
            }
            return flag;
        }
        /// <summary>
        /// Turns the first two occurrences of a two-character marker into {0} and {1} for
        /// string.Format. Tracing "A %s and %s." with "%s": i is 2 and j is 9; the pieces "A ", "
        /// and " and "." give "A {0} and {1}.". When fewer than two markers are present, the
        /// substring call throws, the message is logged, and the result is an empty string.
        /// </summary>
        public string Replace2(string a, string b)
        {
            string ret = "";
            try
            {
                int i = a.IndexOf(b);
                int j = a.IndexOf(b, i + 1);
                ret = a.Substring(0, i) + "{0}" + a.Substring(i + 2, j - i + 2 - 1 - 2 - 1) + "{1}" + a.Substring(j + 2);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return ret;
        }

        /// <summary>
        /// Each item adds text according to its type attribute. STR uses the value verbatim, LOCAL
        /// looks up a resource, STR2 fills two %s markers, and 1I and 1S fill one %d or %s marker
        /// from the text attribute. For example, a resource "Found %d items" with text 3 gives
        /// "Found 3 items". Items of any other type add nothing.
        /// </summary>
        public string ConvertRtf(string szText)
        {
            string ret;
            try
            {
                string contenu = "";

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(szText);

                XmlNodeList nodes = doc.SelectNodes("//item");
                foreach (XmlNode node in nodes)
                {
                    string type = node.Attributes["type"].Value;
                    switch (type)
                    {
                        case "STR": // from a resource, with a \n inside...
                            contenu += node.Attributes["value"].Value;
                            break;
                        case "LOCAL":
                            // from a resource
                            contenu += GetString(int.Parse(node.Attributes["value"].Value));
                            break;
                        case "STR2":
                            // from a resource, with multiple \n inside...
                            string s3 = GetString(int.Parse(node.Attributes["value"].Value));
                            string text1 = node.Attributes["text"].Value;
                            string text2 = node.Attributes["text2"].Value;
                            string s4 = string.Format(Replace2(s3, "%s"), text1, text2);
                            contenu += s4;
                            break;
                        case "1I":
                            string s1 = GetString(int.Parse(node.Attributes["value"].Value)).Replace("%d", "{0}");
                            string text = node.Attributes["text"].Value;
                            string s2 = string.Format(s1, text);
                            contenu += s2;
                            break;
                        case "1S":
                            {
                                string s5 = GetString(int.Parse(node.Attributes["value"].Value)).Replace("%s", "{0}");
                                string text5 = node.Attributes["text"].Value;
                                string s6 = string.Format(s5, text5);
                                contenu += s6;
                            }
                            break;
                    }
                }
                // Double backslashes are collapsed before CRLF is turned into a line break, so the
                // "\\line " inserted here is not collapsed again. The result is wrapped in an RTF
                // header and a closing paragraph. Any exception makes the method return the
                // exception message in place of RTF.
                string a = "{\\rtf1\\ansi\\ansicpg1252";
                contenu = contenu.Replace("\\\\", "\\");
                contenu = contenu.Replace("\r\n", "\\line ");
                string b = "\\par}";
                ret = a + contenu + b;
            }
            catch (Exception e)
            {
                ret = e.Message;
            }
            return ret;
        }
        /// <summary>
        /// The S3 object key is only the file name, so an upload under an existing name replaces
        /// that object in the bucket.
        /// </summary>
        private string CreateKey(string path)
        {
            return Path.GetFileName(path);
        }
        /// <summary>
        /// Returns -1 if Scan has not yet built Devices. Otherwise it returns the number of failed
        /// saves and uploads. The CPU report goes first, then one Vulkan report for each native
        /// Vulkan index, then one OpenGL report for each device, and a failure in one upload does
        /// not stop the others.
        /// </summary>
        public int SubmitReports()
        {
            if (Devices == null)
            {
                viewController.LogPrintf("Please wait...");
                return -1;
            }
            string bucketName = "GLVIEW";
            int nbError = 0;
            string errorMessage = "";
            int reportNumber = 0;
            using (IAmazonS3 client = GetS3Client())
            {
                // Creating CPU Report file...
                viewController.LogPrintf("Preparing Cpu reports...");
                string filePathCpu = GetCpuReportPathAtRenderer();
                Win32.oevSaveCpuReport(filePathCpu);
                try
                {
                    var putRequest1 = new PutObjectRequest
                    {
                        BucketName = bucketName,
                        FilePath = filePathCpu,
                        Key = CreateKey(filePathCpu)
                    };
                    client.PutObject(putRequest1);
                }
                catch (AmazonS3Exception amazonS3Exception)
                {
                    nbError += 1;
                    // An access-key or security error still counts as a failure but adds no text
                    // to errorMessage; any other S3 error appends its message.
                    if (amazonS3Exception.ErrorCode == null ||
                        (!amazonS3Exception.ErrorCode.Equals("InvalidAccessKeyId") &&
                        !amazonS3Exception.ErrorCode.Equals("InvalidSecurity")))
                    {
                        errorMessage += "An error occurred with the message " + amazonS3Exception.Message + " when writing an object.\n";
                    }
                }
                catch (Exception e)
                {
                    errorMessage = e.Message;
                    nbError += 1;
                }
                // Creating VkReport files...
                viewController.LogPrintf("Preparing Vulkan reports...");
                int vkReportsCount = Win32.oevGetVkReportCount();
                reportNumber = 0;
                for (int vkIndex = 0; vkIndex < vkReportsCount; vkIndex++)
                {
                    string filePathVk = GetVkReportPathAtRenderer(vkIndex);
                    // Progress is computed from the loop index as a percentage of the native
                    // report count; with 4 reports, index 1 reports 25.
                    viewController.ReportProgress(vkIndex * 100 / Win32.oevGetVkReportCount(), filePathVk);
                    Win32.oevSaveVkReport(filePathVk, vkIndex);
                    try
                    {
                        var putRequest1 = new PutObjectRequest
                        {
                            BucketName = bucketName,
                            FilePath = filePathVk,
                            Key = CreateKey(filePathVk)
                        };
                        client.PutObject(putRequest1);
                    }
                    catch (AmazonS3Exception amazonS3Exception)
                    {
                        nbError += 1;
                        if (amazonS3Exception.ErrorCode == null ||
                            (!amazonS3Exception.ErrorCode.Equals("InvalidAccessKeyId") &&
                            !amazonS3Exception.ErrorCode.Equals("InvalidSecurity")))
                        {
                            errorMessage += "An error occurred with the message " + amazonS3Exception.Message + " when writing an object.\n";
                        }
                    }
                    catch (Exception e)
                    {
                        errorMessage = e.Message;
                        nbError += 1;
                    }
                }

                viewController.LogPrintf("Preparing OpenGL reports...");
                reportNumber = 0;
                // The vkReportsCount variable is reused here to hold the device count, which
                // serves as the divisor for the OpenGL progress percentage.
                vkReportsCount = Devices.Count;
                foreach (gvDevice item in Devices)
                {
                    string path = GetGLReportPathAtRenderer(item.Index);
                    // Devices whose native report path contains "null" are skipped. reportNumber
                    // counts only the devices actually saved, so with 3 devices the second saved
                    // one reports 1 * 100 / 3 = 33.
                    if (!path.Contains("null"))
                    {
                        viewController.ReportProgress(reportNumber * 100 / vkReportsCount, path);
                        item.SaveReport(path);
                        try
                        {
                            var putRequest1 = new PutObjectRequest
                            {
                                BucketName = bucketName,
                                FilePath = path,
                                Key = CreateKey(path)
                            };
                            client.PutObject(putRequest1);
                        }
                        catch (AmazonS3Exception amazonS3Exception)
                        {
                            nbError += 1;
                            if (amazonS3Exception.ErrorCode == null ||
                                (!amazonS3Exception.ErrorCode.Equals("InvalidAccessKeyId") &&
                                !amazonS3Exception.ErrorCode.Equals("InvalidSecurity")))
                            {
                                errorMessage += "An error occurred with the message " + amazonS3Exception.Message + " when writing an object.\n";
                            }
                        }
                        catch (Exception e)
                        {
                            errorMessage = e.Message;
                            nbError += 1;
                        }
                        reportNumber++;
                    }
                }
            }
            viewController.LogPrintf("Done, Thanks!");
            return nbError;
        }
        /// <summary>
        /// Strings of length 0 or 1 are ignored, so the empty entries in FindOpenGLDrivers open
        /// nothing.
        /// </summary>
        public void OpenUrl(string szUrl)
        {
            // if the URL is not null, we open it in the browser.
            if (szUrl.Length > 1)
            {
                Process.Start(szUrl);
            }

        }
        /// <summary>
        /// Vulkan layer names get a fixed layer documentation page. Other VK_ names link to a
        /// registry page named after the first space-separated word of the text. GL_ and WGL_ names
        /// combine a site prefix from resources with a native link suffix. Any other text returns
        /// null.
        /// </summary>
        public string GetURL(string szText, string db)
        {
            // special vulkan handling..
            if (szText.StartsWith("VK_LAYER"))
            {
                return "https://vulkan.lunarg.com/doc/view/1.0.39.0/windows/layers.html";
            }
            if (szText.StartsWith("VK_"))
            {
                return "https://www.khronos.org/registry/vulkan/specs/1.1-extensions/man/html/" + szText.Split(' ')[0] + ".html";
            }
            if (szText.StartsWith("GL_") || szText.StartsWith("WGL_"))
            {
                // The prefix table is indexed by the position of db in SearchSites; for example,
                // "Google" is position 3, which selects resource 112.
                int[] idx = { 109, 110, 111, 112, 137, 383 };
                int iAddr = Viewer.SearchSites.IndexOf(db);
                string str = CreateExtensionLinkExt(szText, iAddr);
                return GetString(idx[iAddr]) + str;
            }
            return null;
        }
        public string GetGLExtensionsFilenameAlt()
        {
            // Used as the downloaded copy's location, which GetGLExtensionsFilename prefers when
            // it is newer.
            string filename = "gldatabase.xml";
            return ApplicationDataPath + "\\" + filename;
        }
        public string GetWadFilename()
        {
            return Path.GetFullPath("GLVIEW.RMX.awb");
        }
        public string GetLanguageFilename()
        {
            return Path.GetFullPath("Localizable.strings");
        }
        /// <summary>
        /// Reports whether the file can be loaded as XML; any load error yields false.
        /// </summary>
        bool ValidateXml(string file)
        {
            XmlDocument testValidation = new XmlDocument();
            try
            {
                testValidation.Load(file);
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// The copy under ApplicationDataPath is used only when it exists, useInternal is false, it
        /// is newer than the file named vkdatabase.xml in the current directory, and it parses as
        /// XML. In the other cases inside that branch, the bare relative name is returned. With
        /// useInternal true or no copy present, the full path of the nominal file is returned, and
        /// any exception returns the bare name.
        /// </summary>
        public string GetVkExtensionsFilename(bool useInternal)
        {
            string szNominal = "vkdatabase.xml";

            try
            {
                // The alternate path is the vkdatabase.xml under ApplicationDataPath.
                string alt = ApplicationDataPath + "\\" + szNominal;
                if (File.Exists(alt) && useInternal == false)
                {
                    if (File.GetLastWriteTime(szNominal) < File.GetLastWriteTime(alt) && ValidateXml(alt))
                    {
                        return alt;
                    }
                    return szNominal;
                }
                else
                {
                    return Path.GetFullPath(szNominal);
                }
            }
            catch
            {
                return szNominal;
            }
        }
        /// <summary>
        /// Uses the same selection rules as GetVkExtensionsFilename, applied to gldatabase.xml and
        /// the path from GetGLExtensionsFilenameAlt.
        /// </summary>
        public string GetGLExtensionsFilename(bool useInternal)
        {
            string szNominal = "gldatabase.xml";

            try
            {
                string alt = GetGLExtensionsFilenameAlt();
                if (File.Exists(alt) && useInternal == false)
                {
                    if (File.GetLastWriteTime(szNominal) < File.GetLastWriteTime(alt) && ValidateXml(alt))
                    {
                        return alt;
                    }
                    return szNominal;
                }
                else
                {
                    return Path.GetFullPath(szNominal);
                }
            }
            catch
            {
                return szNominal;
            }
        }
        /// <summary>
        /// Removes trademark marks and the " CPU" word, then keeps the part before "@". For
        /// example, "Brand(R) Model(TM) CPU @ 3.0GHz" becomes "Brand Model ", keeping the trailing
        /// space.
        /// </summary>
        private string ExtractCpuName(string value)
        {
            value = value.Replace("(TM)", "");
            value = value.Replace("(R)", "");
            value = value.Replace(" CPU", "");
            string[] arr = value.Split('@');
            return arr[0];
        }
        /// <summary>
        /// Swaps the textual trademark and registered marks for single symbol characters, leaving
        /// the rest of the specification text as it is.
        /// </summary>
        private string BeautifySpecification(string value)
        {
            value = value.Replace("(TM)", "™");
            value = value.Replace("(R)", "Ⓡ");
            return value;
        }
        /// <summary>
        /// Runs in a fixed order: WMI values, database load, the native initialize stages, the
        /// summary tree and CPU fields, building the derived tables, the native context scan, and
        /// then the monitors and devices. The SysReady, DbReady and MonitorReady notifications mark
        /// these stages. If the GL database file is missing, only the monitors and an empty device
        /// list are built.
        /// </summary>
        public int Scan()
        {
            try
            {
                string extensionsFilename = GetGLExtensionsFilename(false);
                int contexts = 0;
                viewController.LogPrintf("Initializing...");
                OSString = WMI.OSString;
                ProcessorName = WMI.ProcessorName;
                DriverDate = WMI.DriverDate;
                DriverVersion = WMI.DriverVersion;
                uint adapterRAM = WMI.AdapterRAM;

                // The native log file is set up before any native loading, and GetErrorMessage
                // later reads it.
                Win32.gvReportSetLogFile();
                if (File.Exists(extensionsFilename))
                {
                    viewController.LogPrintf("Loading GL extensions database...");
                    glDatabase = new gvDatabase(extensionsFilename);
                    if(glDatabase != null)
                    {
                        Win32.oevClientLoadDatabase(glDatabase.GetInnerXml());
                    }
                    else
                    {
                        viewController.LogPrintf("Error: " + extensionsFilename + " is damaged" );
                    }

                    viewController.LogPrintf("Loading Vulkan extensions database...");
                    vkDatabase = new gvDatabase(GetVkExtensionsFilename(false));

                    viewController.LogPrintf("Get system informations.");
                    // The four initialize stages are called in sequence, and the driver version
                    // and adapter RAM are passed in afterwards, before the summary tree is read.
                    Win32.oevClientInitializeStage1();
                    viewController.LogPrintf("Get system informations..");
                    Win32.oevClientInitializeStage2();
                    viewController.LogPrintf("Get system informations...");
                    Win32.oevClientInitializeStage3();
                    viewController.LogPrintf("Get system informations....");
                    Win32.oevClientInitializeStage4();
                    viewController.LogPrintf("Get system informations.....");
                    Win32.oevSetDriverVersion(DriverVersion, adapterRAM);

                    m_DocSummary = new XmlDocument();
                    string s = ClientGetSummaryTree();
                    try
                    {
                        m_DocSummary.LoadXml(s);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }
                    m_CpuiZ = new gvCpuid();
                    viewController.LogPrintf("Get system informations......");
                    string name = GetSummaryString(600);
                    // The text of summary item 600 is checked for the GenuineIntel and
                    // AuthenticAMD markers to choose the CPU logo. Any other value gets the
                    // unknown image.
                    m_CpuiZ.BitmapSource = name.Contains("GenuineIntel") ? "Resources/intel.png" : name.Contains("AuthenticAMD") ? "Resources/amd.png" : "Resources/unk.png";
                    m_CpuiZ.Name = ExtractCpuName(GetSummaryString(IDS_CPU_SPECIFICATION));
                    m_CpuiZ.CodeName = GetSummaryString(IDS_CPU_CODENAME);
                    m_CpuiZ.Package = GetSummaryString(IDS_CPU_PACKAGE);
                    m_CpuiZ.Technology = GetSummaryString(IDS_CPU_TECHNOLOGY);
                    m_CpuiZ.Specification = BeautifySpecification(GetSummaryString(IDS_CPU_SPECIFICATION));
                    m_CpuiZ.Family = GetSummaryString(IDS_CPU_FAMILY);
                    m_CpuiZ.ExtFamily = GetSummaryString(IDS_CPU_EXTFAMILY);
                    m_CpuiZ.Model = GetSummaryString(IDS_CPU_MODEL);
                    m_CpuiZ.ExtModel = GetSummaryString(IDS_CPU_EXTMODEL);
                    m_CpuiZ.Stepping = GetSummaryString(IDS_CPU_STEPPING);
                    m_CpuiZ.Revision = WMI.ProcessorRevision.ToString() ?? "";
                    m_CpuiZ.Instructions = GetSummaryString(IDS_CPU_INSTRUCTIONS);
                    m_CpuiZ.Cores = GetSummaryString(IDS_CPU_CORES);
                    m_CpuiZ.Threads = GetSummaryString(IDS_CPU_THREADS);
                    // This replaces the Package value read from the summary above, so the WMI
                    // socket string is the value that remains.
                    m_CpuiZ.Package = WMI.ProcessorSocket;
                    m_CpuiZ.CPUID = GetSummaryString(IDS_CPU_SIGNATURE);
                    viewController.Notify("SysReady");

                    glDatabase.BuildDerivatedTables();
                    vkDatabase.BuildDerivatedTables();
                    viewController.Notify("DbReady");
                    for (int i = 0; i < gvDevice.Contexts.Length; i++)
                    {
                        viewController.LogPrintf("Querying properties...");
                        viewController.ReportProgress(i * 100 / gvDevice.Contexts.Length, gvDevice.Contexts[i]);

                        // Each call receives the mask accumulated so far and returns it updated.
                        // After the loop, bit i of contexts marks context i as found.
                        contexts = Win32.oevClientScan(i, contexts);

                    }
                    Win32.oevInitWad(GetWadFilename());
                }
                else
                {
                    viewController.LogPrintf("Error: Extensions database not found.");
                }
                m_DocMonitor = new XmlDocument();
                string s2 = ClientGetMonitorList();
                try
                {
                    m_DocMonitor.LoadXml(s2);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
                XmlNodeList nodes = m_DocMonitor.SelectNodes("//device");
                viewController.LogPrintf("Listing monitors...");
                Monitors = new List<gvMonitor>();
                // In headless runs the monitor list stays empty, although the monitor XML is still
                // fetched and parsed.
                if(TestUnit.Headless == false)
                {
                    foreach (XmlNode node in nodes)
                    {
                        if (node.Attributes["id"] != null && node.Attributes["id"].Value.Length > 0)
                        {
                            Monitors.Add(new gvMonitor(this, node));
                        }
                    }
                }
                viewController.Notify("MonitorReady");
                viewController.LogPrintf("Checking device...");
                Devices = new List<gvDevice>();
                for (int i = 0; i < gvDevice.Contexts.Length; i++)
                {
                    // Only contexts whose bit is set become devices. For example, contexts = 5
                    // (binary 101) creates devices for contexts 0 and 2, and a device that reports
                    // itself invalid is dropped.
                    if ((contexts & (1 << i)) != 0)
                    {
                        gvDevice device = new gvDevice(this, i, false);
                        viewController.ReportProgress(i * 100 / gvDevice.Contexts.Length, device.Header);
                        if (device.IsValid)
                        {
                            Devices.Add(device);
                        }
                    }
                }
                // The summary tree is fetched and parsed again after the devices are built, so
                // m_DocSummary reflects the state after the scan.
                m_DocSummary = new XmlDocument();
                string s3 = ClientGetSummaryTree();
                try
                {
                    m_DocSummary.LoadXml(s3);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
                viewController.ReportProgress(0, "");
            }
            catch (Exception e)
            {
                viewController.LogError(e.Message);
                isDead = true;
            }
            return 0;
        }
        /// <summary>
        /// Assumes CheckForUpdates has already filled Updates; it opens the Windows download link
        /// of the glview product.
        /// </summary>
        public bool GetLatestVersion()
        {
            ProductInfo pi = Updates.GetProductInfo("glview");
            OpenUrl(pi.UrlWin32);
            return true;
        }
        /// <summary>
        /// The update feed is queried once per Viewer. When Query fails, Updates is cleared, so a
        /// later call queries again.
        /// </summary>
        public bool CheckForUpdates()
        {
            if (Updates == null)
            {
                Updates = new SoftwareUpdate(this);
                try
                {
                    Updates.Query();
                }
                catch (Exception e)
                {
                    viewController.LogError(e.Message);
                    Updates = null;
                    return false;
                }
            }
            ProductInfo pi = Updates.GetProductInfo("glview");
            if (pi != null)
            {
                // TestUnit.ForceSoftwareUpdate reports an update even when the installed version
                // is current.
                if (pi.IsNewerThan(FileVersion) == true || TestUnit.ForceSoftwareUpdate == true)
                {
                    viewController.LogPrintf("A newer version is available");
                    return true;
                }
            }
            viewController.LogPrintf("You have the latest version (" + FileVersion + ")");

            return false;
        }
        public void GetIOSVersion()
        {
            viewController.LogPrintf("Opening browser...");
            OpenUrl(Viewer.SiteItunes);
        }
        public void GetMACVersion()
        {
            viewController.LogPrintf("Opening browser...");
            OpenUrl(Viewer.SiteMacAppStore);
        }
        public void GetAndroidVersion()
        {
            viewController.LogPrintf("Opening browser...");
            OpenUrl(Viewer.SiteGooglePlay);
        }
        public void GetMoreApps()
        {
            viewController.LogPrintf("Opening browser...");
            OpenUrl(Viewer.SitePublisher);
        }
        public void GetVulkan()
        {
            viewController.LogPrintf("Opening browser...");
            OpenUrl(Viewer.SiteVulkanDownload);
        }
        public void GetLatestDirectX()
        {
            viewController.LogPrintf("Opening browser...");
            OpenUrl(Viewer.SiteDirectX);
        }
        public void GetTechSupport()
        {
            viewController.LogPrintf("Opening browser...");
            OpenUrl(Viewer.SiteSupport);
        }

        /// <summary>
        /// Table rows are tried in order, and the first name contained in the vendor string wins.
        /// This is why "ATI Technologies Inc." and "Microsoft Corporation" come before their
        /// shorter forms. The null row ends the loop, and rows with an empty URL open nothing. If
        /// no row matches, no browser is opened, although the log line has already been printed.
        /// </summary>
        public void FindOpenGLDrivers()
        {
            viewController.LogPrintf("Opening browser...");
            string[,] pairs = new string[,]{
                { "ATI Technologies Inc.","https://www.amd.com/en/support" },
                { "Jane Doe","http://www.mesa3d.org/" },
                { "Diamond Multimedia","http://ati.amd.com/support/driver.html" },
                { "Intel","http://downloadcenter.intel.com/" },
                { "Intergraph Corporation","http://www.intergraph.com/" },
                { "Imagination Technologies","http://www.imgtec.com/Downloads/index.asp" },
                { "Matrox","http://www.matrox.com/graphics/en/corpo/support/drivers/home.php" },
                { "Microsoft Corporation","http://windowsupdate.microsoft.com" },
                { "Microsoft","http://windowsupdate.microsoft.com" },
                { "NVIDIA Corporation","http://www.nvidia.com/Download/index.aspx?lang=en-us" },
                { "ATI","http://ati.amd.com/support/driver.html" },
                { "3Dfx Interactive Inc.", "" },
                { "METABYTE/WICKED3D", "" },
                { "3Dlabs","http://www.3dlabs.com/content/Legacy/drivers/driverSelect.asp" },
                { "S3", "http://www.s3graphics.com/en/resources/drivers/index.jsp" },
                { "S3 Graphics, Incorporated", "http://www.s3graphics.com/en/resources/drivers/index.jsp" },
                { "S3 Incorporated", "http://www.s3graphics.com/en/resources/drivers/index.jsp" },
                { "SGI", "" },
                { "SiS", "http://www.sis.com/download/agreement.php?url=/download/" },
                { "Trident", "" },
                { "SciTech Software, Inc.", "" },
                { "Mesa project: www.mesa3d.org", "" },
                { "Tungsten Graphics, Inc", "" },
                { "XGI", "http://www.xgitech.com/sd/sd_download.asp" },
                { null, null }};

            int i = 0;
            string v = m_Vendor;

            for (i = 0; pairs[i, 0] != null; i++)
            {
                if (v.Contains(pairs[i, 0]))
                {
                    OpenUrl(pairs[i, 1]);
                    return;
                }
            }
        }
        #region Wrappers
        public string BitmapSource
        {
            get
            {
                // Falls back to the unknown image until a device has been selected.
                if (SelectedDevice != null)
                {
                    return SelectedDevice.BitmapSource;
                }
                return "Resources/unk.png";
            }
        }

        #endregion

        #region Wrappers
        /// <summary>
        /// The native functions below return pointers to ANSI strings, which
        /// Marshal.PtrToStringAnsi copies into managed strings; a zero pointer becomes null.
        /// </summary>
        public string GetErrorMessage()
        {
            return Marshal.PtrToStringAnsi(Win32.gvReportGetLogFile());
        }
        public string GetCpuReportPathAtRenderer()
        {
            return Marshal.PtrToStringAnsi(Win32.oevGetCpuReportName(ApplicationDataPath));
        }
        public string GetVkReportPathAtRenderer(int index)
        {
            return Marshal.PtrToStringAnsi(Win32.oevGetVkReportName(ApplicationDataPath, index));
        }
        public string GetGLReportPathAtRenderer(int index)
        {
            return Marshal.PtrToStringAnsi(Win32.oevGetGLReportName(ApplicationDataPath, index));
        }
        public string ClientGetMainTree(int renderer)
        {
            return Marshal.PtrToStringAnsi(Win32.oevClientGetMainTree(renderer));
        }
        public string ClientGetCapsAndExtTree(int renderer)
        {
            return Marshal.PtrToStringAnsi(Win32.oevClientGetCapsAndExtTree(renderer));
        }
        public string ClientGetMonitorList()
        {
            return Marshal.PtrToStringAnsi(Win32.oevClientGetMonitorList());
        }
        public string ClientGetSummaryTree()
        {
            return Marshal.PtrToStringAnsi(Win32.ovClientGetSummaryTree());
        }
        public string GetRenderingTests()
        {
            return Marshal.PtrToStringAnsi(Win32.oevGetRenderingTests());
        }
        public string ClientGetDisplayModeList(string a)
        {
            return Marshal.PtrToStringAnsi(Win32.oevClientGetDisplayModeList(a));
        }
        public string ClientGetPixelFormats(int i)
        {
            return Marshal.PtrToStringAnsi(Win32.oevClientGetPixelFormats(i));
        }
        public string GetVendorFromExtension(string a)
        {
            return Marshal.PtrToStringAnsi(Win32.gvGetVendorFromExtension(a));
        }
        public string CreateExtensionLinkExt(string a, int b)
        {
            return Marshal.PtrToStringAnsi(Win32.gvCreateExtensionLinkExt(a, b));
        }
        public string GetShortName(string a)
        {
            return Marshal.PtrToStringAnsi(Win32.gvExtension_GetShortName(a));
        }
        /// <summary>
        /// Calls the same native report-name function as GetGLReportPathAtRenderer, but lets the
        /// caller supply the directory.
        /// </summary>
        public string GenerateReport(string a, int b)
        {
            return Marshal.PtrToStringAnsi(Win32.oevGetGLReportName(a, b));
        }
        public string ClientGetReportTest(int renderer)
        {
            return Marshal.PtrToStringAnsi(Win32.oevClientGetReportTests(renderer));
        }
        public string FillGLReport(int a)
        {
            return Marshal.PtrToStringAnsi(Win32.oevClientGetGLReport(a));
        }
        private string FillVkReport(int a)
        {
            return Marshal.PtrToStringAnsi(Win32.oevClientGetVkReport(a));
        }
        #endregion

    }
}
