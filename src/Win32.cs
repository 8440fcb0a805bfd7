/*
 * Declares the entry points into the native engine in groups: extension and vendor lookups with
 * the log file, client setup with the database load, staged initialization and the scan, getters
 * for the summary, monitor, display mode, tree and report texts, the rendering tests, and naming
 * and saving of CPU, Vulkan and OpenGL reports. Each renderer argument is the same context index
 * that a gvDevice holds as Index.
 */
using System;
using System.Runtime.InteropServices;

namespace openglex
{
    /// <summary>
    /// Binding to the native engine that queries drivers, monitors and the CPU and runs rendering
    /// tests. Strings go in as ANSI strings; strings come back as pointers to ANSI text, read with
    /// Marshal.PtrToStringAnsi.
    /// </summary>
    public static class Win32
    {
        /// <summary>
        /// The library name has no extension; the runtime adds the platform's own one, such as
        /// .dll, when it loads it.
        /// </summary>
        const string Engine = "oev";

        /// <summary>
        /// Each member takes its number from a Viewer IMG_* constant, so casting between this enum
        /// and those ints keeps the value; the constants must be compile-time consts for this to
        /// build.
        /// </summary>
        public enum eiIcons
        {
            eiaWin32 = Viewer.IMG_WIN,
            eiaMac = Viewer.IMG_MACOS,
            eiaLinux = Viewer.IMG_LINUX,
            eiaiOS = Viewer.IMG_IOS,
            eiaBe = Viewer.IMG_BE,
            eiaAndroid = Viewer.IMG_ANDROID
        }

        /// <summary>
        /// CharSet.Ansi converts each C# string argument to a null-terminated ANSI copy for the
        /// call.
        /// </summary>
        [DllImport(Engine, CharSet = CharSet.Ansi)] public static extern IntPtr gvGetVendorFromExtension(string extension);
        [DllImport(Engine, CharSet = CharSet.Ansi)] public static extern IntPtr gvCreateExtensionLinkExt(string extension, int site);
        [DllImport(Engine, CharSet = CharSet.Ansi)] public static extern IntPtr gvExtension_GetShortName(string renderer);
        [DllImport(Engine, CharSet = CharSet.Ansi)] public static extern int gvGetVendorImageIcon(string vendor);
        [DllImport(Engine, CharSet = CharSet.Ansi)] public static extern int gvGetExtImageIcon(string prefix);
        [DllImport(Engine)] public static extern void gvReportSetLogFile();
        [DllImport(Engine)] public static extern IntPtr gvReportGetLogFile();
        [DllImport(Engine)] public static extern int gvReportHasErrors();

        [DllImport(Engine, CharSet = CharSet.Ansi)] public static extern void oevClientLoadDatabase(string xml);
        [DllImport(Engine)] public static extern void oevClientInitializeStage1();
        [DllImport(Engine)] public static extern void oevClientInitializeStage2();
        [DllImport(Engine)] public static extern void oevClientInitializeStage3();
        [DllImport(Engine)] public static extern void oevClientInitializeStage4();
        [DllImport(Engine, CharSet = CharSet.Ansi)] public static extern void oevSetDriverVersion(string driverVersion, uint adapterRAM);
        [DllImport(Engine)] public static extern int oevClientScan(int context, int contexts);
        [DllImport(Engine, CharSet = CharSet.Ansi)] public static extern void oevInitWad(string path);

        [DllImport(Engine)] public static extern IntPtr ovClientGetSummaryTree();
        [DllImport(Engine)] public static extern IntPtr oevClientGetMonitorList();
        [DllImport(Engine, CharSet = CharSet.Ansi)] public static extern IntPtr oevClientGetDisplayModeList(string monitorId);
        /// <summary>
        /// renderer is a context index: gvDevice loads this tree for its Index, so 12 asks for the
        /// context that gvDevice.Contexts[12] names, "OpenGL 4.6".
        /// </summary>
        [DllImport(Engine)] public static extern IntPtr oevClientGetMainTree(int renderer);
        [DllImport(Engine)] public static extern IntPtr oevClientGetCapsAndExtTree(int renderer);
        [DllImport(Engine)] public static extern IntPtr oevClientGetPixelFormats(int renderer);
        [DllImport(Engine)] public static extern IntPtr oevClientGetGLReport(int renderer);
        /// <summary>
        /// Takes an index rather than a renderer, as do the other Vulkan report functions below.
        /// </summary>
        [DllImport(Engine)] public static extern IntPtr oevClientGetVkReport(int index);

        [DllImport(Engine)] public static extern IntPtr oevGetRenderingTests();
        /// <summary>
        /// The string passed here is a gvRenderingTest's Payload, the text oevGetRenderingTests
        /// gave; results come back per renderer through oevClientGetReportTests.
        /// </summary>
        [DllImport(Engine, CharSet = CharSet.Ansi)] public static extern void oevRunRenderingTests(string tests);
        [DllImport(Engine)] public static extern IntPtr oevClientGetReportTests(int renderer);

        [DllImport(Engine)] public static extern int oevGetVkReportCount();
        /// <summary>
        /// The Get...Name functions take only a folder and give back a name text, while the Save...
        /// functions take the full path to write.
        /// </summary>
        [DllImport(Engine, CharSet = CharSet.Ansi)] public static extern IntPtr oevGetCpuReportName(string folder);
        [DllImport(Engine, CharSet = CharSet.Ansi)] public static extern IntPtr oevGetVkReportName(string folder, int index);
        [DllImport(Engine, CharSet = CharSet.Ansi)] public static extern IntPtr oevGetGLReportName(string folder, int index);
        [DllImport(Engine, CharSet = CharSet.Ansi)] public static extern void oevSaveCpuReport(string path);
        [DllImport(Engine, CharSet = CharSet.Ansi)] public static extern void oevSaveVkReport(string path, int index);
        [DllImport(Engine, CharSet = CharSet.Ansi)] public static extern void oevSaveGLReport(string path, int index);
    }
}
