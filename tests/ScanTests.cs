/*
 * Checks Viewer.Scan and what it fills: localized strings by id, the device, monitor and processor
 * lists, the readiness calls to the controller, the path where the database is missing, the
 * summary fields and their missing-value text, and the driver version text built from registry
 * adapters or from the summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using Xunit;

namespace openglex.Tests
{
    public class ScanTests
    {
        [Fact]
        public void StringsAreReadFromTheLocalizableFileFromId99()
        {
            Viewer viewer = Setup.NewViewer();
            // Ids start at 99, which is the first string, so 109 is the eleventh.
            Assert.Equal("OpenGL Extensions Viewer", viewer.GetString(99));
            Assert.Equal("https://www.opengl.org/registry/specs/", viewer.GetString(109));
            // An id outside the list, below 99 or at 99 + Count, gives "$" followed by the id.
            Assert.Equal("$98", viewer.GetString(98));
            Assert.Equal("$" + (99 + viewer.Strings.Count), viewer.GetString(99 + viewer.Strings.Count));
        }

        [Fact]
        public void ScanFindsTheDevicesMonitorsAndProcessor()
        {
            var controller = new RecordingController();
            Viewer viewer = Setup.Scanned(controller);
            Assert.False(viewer.isDead);
            // Contexts 0 and 12 are kept, which gvDevice.Contexts names GDI and OpenGL 4.6.
            Assert.Equal(new[] { 0, 12 }, viewer.Devices.Select(d => d.Index));
            Assert.Equal(new[] { "Stand-in Monitor A (1)", "Stand-in Monitor B (2)" }, viewer.Monitors.Select(m => m.ToString()));
            Assert.Equal(new[] { 3, 2 }, viewer.Monitors.Select(m => m.DisplayModes.Count));
            // The name keeps its trailing space, so it is compared as is.
            Assert.Equal("Intel Core i7-8700 ", viewer.m_CpuiZ.Name);
            Assert.Equal("IntelⓇ Core™ i7-8700 CPU @ 3.20GHz", viewer.m_CpuiZ.Specification);
            Assert.Equal("Resources/intel.png", viewer.m_CpuiZ.BitmapSource);
            Assert.Equal("906EA", viewer.m_CpuiZ.CPUID);
            // Only calls ending in Ready are kept, and they must come in this order.
            Assert.Equal(new[] { "SysReady", "DbReady", "MonitorReady" },
                controller.Calls.Where(c => c.EndsWith("Ready")));
        }

        [Fact]
        public void ScanKeepsOnlyContextsThatReportARenderer()
        {
            using (new DeviceFolder("main3.xml", "<tree vendor=\"Nobody\"/>"))
            {
                // The context whose main tree has a vendor but no renderer is dropped, as
                // gvDevice.IsValid needs a non-empty renderer.
                Assert.Equal(new[] { 0, 12 }, Setup.Scanned().Devices.Select(d => d.Index));
            }
        }

        [Fact]
        public void ScanWithoutTheExtensionsDatabaseFindsNoDevice()
        {
            var controller = new RecordingController();
            Viewer viewer = Setup.NewViewer(controller);
            // After the current directory changes, the database is not found: the error goes to
            // the controller, no device is found and the summary fields read "...".
            Environment.CurrentDirectory = Setup.TempFolder();
            viewer.Scan();
            Assert.Contains("Error: Extensions database not found.", controller.Calls);
            Assert.Empty(viewer.Devices);
            Assert.Equal("...", viewer.m_GLRenderer);
            Assert.Equal("...", viewer.m_Vendor);
            Assert.Equal("...", viewer.m_VulkanVersion);
        }

        [Fact]
        public void SummaryReadsTheDevicesAndTheSummaryTree()
        {
            Viewer viewer = Setup.Scanned();
            Assert.Equal("Stand-in Renderer/PCIe/SSE2", viewer.m_GLRenderer);
            Assert.Equal("Stand-in Graphics", viewer.m_Vendor);
            Assert.Equal("4.6.0 Stand-in 1.0", viewer.m_GLVersion);
            Assert.Equal("1.3.250", viewer.m_VulkanVersion);
            Assert.Equal("4096 MB", viewer.m_AdapterRAMHeader);
            Assert.Equal("1920 x 1080 x 32 bits", viewer.m_ActiveDesktopResolution);
            Assert.Equal("DirectX 12", viewer.m_DirectXVersion);
        }

        [Fact]
        public void SummaryItemOrAttributeThatIsMissingReadsBadAttr()
        {
            // Item 409 is absent and item 366 has no value attribute; both read "Bad attr" plus
            // the id, and the memory field still appends its MB unit.
            using (new DeviceFolder("summary.xml", "<tree><item text_id=\"366\" text=\"Video memory\"/></tree>"))
            {
                Viewer viewer = Setup.Scanned();
                Assert.Equal("Bad attr 409", viewer.m_DirectXVersion);
                Assert.Equal("Bad attr 366 MB", viewer.m_AdapterRAMHeader);
            }
        }

        /// <summary>
        /// Builds a single device 12 whose main tree carries the given vendor, then reads
        /// m_DriverVersion after the block.
        /// </summary>
        static string DriverVersionFor(Viewer viewer, string vendor)
        {
            using (new DeviceFolder("main12.xml", "<tree renderer=\"R\" vendor=\"" + vendor + "\"/>"))
            {
                viewer.Devices = new List<gvDevice> { new gvDevice(viewer, 12, false) };
            }
            return viewer.m_DriverVersion;
        }

        [Fact]
        public void DriverVersionReadsTheVendorsAdapterFromTheRegistry()
        {
            Viewer viewer = Setup.Scanned();
            const string Adapters = @"SYSTEM\OpenglexTestAdapters";
            string[] providers = { "NVIDIA", "Advanced Micro Devices, Inc.", "Intel Corporation" };
            // Sets up three adapters under the video device map, numbered 0 to 2, whose
            // ProviderName values match the NVIDIA and Intel Corporation providers that
            // nVidia.Forceware and Intel.Graphics look up, plus an AMD one, each with its own
            // version, date and BIOS text.
            using (RegistryKey map = Registry.LocalMachine.CreateSubKey(@"HARDWARE\DEVICEMAP\VIDEO"))
            {
                map.SetValue("MaxObjectNumber", providers.Length - 1);
                for (int i = 0; i < providers.Length; i++)
                {
                    map.SetValue(@"\Device\Video" + i, @"\Registry\Machine\" + Adapters + @"\000" + i);
                    using (RegistryKey adapter = Registry.LocalMachine.CreateSubKey(Adapters + @"\000" + i))
                    {
                        adapter.SetValue("ProviderName", providers[i]);
                        adapter.SetValue("DriverVersion", "30.0." + i);
                        adapter.SetValue("DriverDate", "1-" + (i + 1) + "-2024");
                        adapter.SetValue("HardwareInformation.BiosString", "Bios " + i);
                        adapter.SetValue("RadeonSoftwareVersion", "24.1." + i);
                        adapter.SetValue("RadeonSoftwareEdition", "Adrenalin");
                    }
                }
            }
            try
            {
                // NVIDIA gives version, date and BIOS text joined by \n; the ATI vendor text picks
                // the AMD adapter and shows its edition and software version; Intel gives version
                // and date.
                Assert.Equal("Geforce™ Drivers 30.0.0\n1-1-2024\nBios 0", DriverVersionFor(viewer, "NVIDIA Corporation"));
                Assert.Equal("Radeon™ Graphics Drivers Adrenalin 24.1.1\n1-2-2024", DriverVersionFor(viewer, "ATI Technologies Inc."));
                Assert.Equal("Intel Graphics Drivers 30.0.2\n1-3-2024", DriverVersionFor(viewer, "Intel"));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(@"HARDWARE\DEVICEMAP\VIDEO");
                Registry.LocalMachine.DeleteSubKeyTree(Adapters);
            }
        }

        [Fact]
        public void DriverVersionFallsBackToTheIcdItemOfTheSummary()
        {
            Viewer viewer = Setup.Scanned();
            viewer.DriverVersion = "27.21.14.5671";
            viewer.DriverDate = "20200315000000.000000-000";
            // The date is read from its first eight digits as yyyyMMdd and written as dd-MMM-yy,
            // so 20200315 becomes 15-Mar-20.
            Assert.Equal("27.21.14.5671 (standin.dll)\n15-Mar-20", viewer.m_DriverVersion);

            // With the date empty, the text of the third and last child under item 191 is used.
            string icd = "<tree><item text_id=\"191\"><item text=\"a\"/><item text=\"b\"/><item text=\"Stand-in ICD 2.0\"/></item></tree>";
            using (new DeviceFolder("summary.xml", icd))
            {
                viewer = Setup.Scanned();
                viewer.DriverDate = "";
                Assert.Equal("Stand-in ICD 2.0", viewer.m_DriverVersion);
            }
        }
    }
}
