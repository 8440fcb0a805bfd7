/*
 * Drives the viewer from a console, start to end: a Viewer is built with a controller that prints
 * every callback, Scan runs, and the system summary, CPU and monitors are printed from the fields
 * it filled. The last device is then selected, its tree and OpenGL report printed, its rendering
 * tests run and their XML results read back, and finally reports are submitted and updates
 * checked, each printing the value it returns.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using openglex;

namespace Example
{
    /// <summary>
    /// The caller's part: prints each call the viewer makes.
    /// </summary>
    class ConsoleController : ViewController
    {
        public void LogPrintf(string value) { Console.WriteLine("log: " + value); }
        public void LogError(string value) { Console.WriteLine("error: " + value); }
        public void ReportProgress(int percent, string comment) { Console.WriteLine("progress: " + percent + "% " + comment); }
        public void Notify(string value) { Console.WriteLine("notify: " + value); }
    }

    class Program
    {
        /// <summary>
        /// Depth first: each item prints, then its children print with two more spaces, so a root
        /// and its child read "OpenGL compliance" then "  Version 4.6"; an item with no Nodes ends
        /// the recursion.
        /// </summary>
        static void PrintTree(System.Collections.Generic.IEnumerable<gvTreeViewItem> items, string indent)
        {
            foreach (gvTreeViewItem item in items)
            {
                Console.WriteLine(indent + item.Text);
                PrintTree(item.Nodes, indent + "  ");
            }
        }

        static void Main()
        {
            // Directory.CreateDirectory does nothing when the folder already exists, so a rerun
            // reuses it.
            string appData = Path.Combine(Path.GetTempPath(), "openglex-example");
            Directory.CreateDirectory(appData);
            Viewer viewer = new Viewer(new ConsoleController(), Assembly.GetExecutingAssembly().Location, appData, "6.3.8");
            viewer.Scan();

            Console.WriteLine("Processor: " + viewer.m_ProcessorName);
            Console.WriteLine("Operating system: " + viewer.m_OperatingSystem);
            Console.WriteLine("Renderer: " + viewer.m_GLRenderer);
            Console.WriteLine("Vendor: " + viewer.m_Vendor);
            Console.WriteLine("OpenGL version: " + viewer.m_GLVersion);
            Console.WriteLine("Core version: " + viewer.m_GLCoreVersion);
            Console.WriteLine("Vulkan version: " + viewer.m_VulkanVersion);
            Console.WriteLine("Driver: " + viewer.m_DriverVersion);
            Console.WriteLine("CPU: " + viewer.m_CpuiZ.Name);
            foreach (gvMonitor monitor in viewer.Monitors)
            {
                Console.WriteLine("Monitor: " + monitor + ", " + monitor.DisplayModes.Count + " display modes");
            }

            // Devices is indexed from its end, so an empty list makes Count - 1 equal -1 and the
            // indexer throws.
            viewer.SelectedDevice = viewer.Devices[viewer.Devices.Count - 1];
            PrintTree(viewer.GLTree, "");
            Console.WriteLine(viewer.GLReport);

            Console.WriteLine("RunTests: " + viewer.RunTests());
            XmlDocument results = new XmlDocument();
            results.LoadXml(viewer.ClientGetReportTest(viewer.SelectedDevice.Index));
            // Each child of the report's root element becomes one result, read against the
            // selected device's test list.
            foreach (XmlNode node in results.DocumentElement.ChildNodes)
            {
                gvTestResult result = new gvTestResult(viewer.SelectedDevice.RenderingTest, node);
                Console.WriteLine("Test " + result.name + ": " + result.result + ", " + result.fps + " fps");
            }

            Console.WriteLine("SubmitReports: " + viewer.SubmitReports());
            Console.WriteLine("CheckForUpdates: " + viewer.CheckForUpdates());
        }
    }
}
