/*
 * Checks gvDatabase against the bundled gldatabase.xml and against a database opened on a path
 * with no file: name and OS filters, selections across renderers, vendors and extensions, adding
 * entries without duplicates, alias fixing, version and time round trips, and icon and vendor
 * lookups. A last test checks that cpuDatabase stores a processor report once.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace openglex.Tests
{
    public class DatabaseTests
    {
        static gvDatabase Bundled()
        {
            return new gvDatabase(Path.Combine(Setup.Bin, "gldatabase.xml"));
        }

        /// <summary>
        /// The file does not exist, so these tests rely on the constructor starting an empty
        /// database whose Version reads 1.
        /// </summary>
        static gvDatabase Empty()
        {
            return new gvDatabase(Path.Combine(Setup.TempFolder(), "none.xml"));
        }

        [Fact]
        public void BrowsingFiltersByExpressionAndOperatingSystem()
        {
            gvDatabase db = Bundled();
            Assert.Equal(4, db.Vendors.Count());
            Assert.Equal(5, db.Extensions.Count());

            // The OS filter narrows Vendors along with Renderers: only the Mac renderer is left,
            // and only its vendor.
            db.FilterOperatingSystem = "Mac";
            Assert.Equal("Apple M1", Assert.Single(db.Renderers).name);
            Assert.Equal("Apple", Assert.Single(db.Vendors).name);

            db.FilterOperatingSystem = "";
            // The expression is matched against each table's own names: "Radeon" is in a renderer
            // name but in no vendor name, so Vendors goes empty.
            db.FilterExpression = "Radeon";
            Assert.Equal("Radeon RX 580", Assert.Single(db.Renderers).name);
            Assert.Empty(db.Vendors);
            db.FilterExpression = "Intel";
            Assert.Equal("Intel", Assert.Single(db.Vendors).name);
            db.FilterExpression = "ARB";
            Assert.Equal(2, db.Extensions.Count());
        }

        [Fact]
        public void SelectionsCrossRenderersVendorsAndExtensions()
        {
            gvDatabase db = Bundled();
            // The selection calls below run only after BuildDerivatedTables.
            db.BuildDerivatedTables();
            var apple = db.Renderers.Where(r => r.id == "3").ToList();
            Assert.Equal(new[] { "GL_APPLE_vertex_array_object", "GL_ARB_multitexture", "GL_EXT_texture_filter_anisotropic" },
                db.SelectExtensionsFromRenderers(apple, "").Select(e => e.name));
            // The last argument filters the selected names, so "ARB" keeps one of the three
            // extensions.
            Assert.Equal("GL_ARB_multitexture", Assert.Single(db.SelectExtensionsFromRenderers(apple, "ARB")).name);
            Assert.Equal("Apple", Assert.Single(db.SelectVendorFromRenderers(apple, "")).name);

            var fence = db.Extensions.Where(e => e.name == "GL_NV_fence").ToList();
            Assert.Equal("GeForce GTX 1080/PCIe/SSE2", Assert.Single(db.SelectRenderersFromExtensions(fence, "")).name);

            var intel = db.Vendors.Where(v => v.name == "Intel").ToList();
            Assert.Equal("Intel UHD Graphics 630", Assert.Single(db.SelectRenderersFromVendors(intel, "")).name);
            // The OS filter also holds inside selections, so the Intel renderer drops out once
            // only Windows is shown.
            db.FilterOperatingSystem = "Windows";
            Assert.Empty(db.SelectRenderersFromVendors(intel, ""));
        }

        [Fact]
        public void EditingAddsRenderersAndExtensions()
        {
            gvDatabase db = Empty();
            DateTime now = DateTime.Now;
            // Ids are handed out 1, 2, 3 in turn; null means the same name and version were
            // already there.
            Assert.Equal("1", db.AddRenderer("Radeon RX 580", null, "ATI Technologies Inc.", "4.6.1", "Windows", now));
            Assert.Null(db.AddRenderer("Radeon RX 580", null, "ATI Technologies Inc.", "4.6.1", "Windows", now));
            // A new version counts as a new renderer even when it is lower, as 4.6.9 added after
            // 4.6.10 is.
            Assert.Equal("2", db.AddRenderer("Radeon RX 580", null, "ATI Technologies Inc.", "4.6.10", "Windows", now));
            Assert.Equal("3", db.AddRenderer("Radeon RX 580", null, "ATI Technologies Inc.", "4.6.9", "Windows", now));
            Assert.Equal("dev7", db.AddRenderer("GeForce", "dev7", "NVIDIA Corporation", "4.6", "Windows", now));
            Assert.Null(db.AddRenderer("GeForce", "dev7", "NVIDIA Corporation", "4.6", "Windows", now));
            // Versions compare part by part as numbers: 10 > 9 > 1 in the last part gives 4.6.10,
            // where a text compare would pick 4.6.9.
            Assert.Equal("4.6.10", db.GetHighestDriver("Radeon RX 580"));
            Assert.Equal("", db.GetHighestDriver("Nothing"));

            // One ext node gathers the renderer ids; adding id 2 twice leaves it listed once.
            db.AddExtension("GL_ARB_multitexture", "1", now);
            db.AddExtension("GL_ARB_multitexture", "2", now);
            db.AddExtension("GL_ARB_multitexture", "2", now);
            Assert.Equal(new[] { "1", "2" }, Assert.Single(db.Extensions).refs);

            // The one-argument overload tells with its bool whether the name was new.
            Assert.True(db.AddExtension("GL_EXT_foo"));
            Assert.False(db.AddExtension("GL_EXT_foo"));
            Assert.Single(db.Extensions, e => e.name == "GL_EXT_foo");
        }

        [Fact]
        public void FixAliasSetsTheSiblingNameOnlyWhenTheSiblingExists()
        {
            gvDatabase db = Empty();
            db.AddExtension("GL_EXT_foo");
            db.AddExtension("GL_ARB_foo");
            db.AddExtension("GL_EXT_bar");
            XmlNode foo = db.m_Document.SelectSingleNode("glview/extensions/ext[@name='GL_EXT_foo']");
            XmlNode bar = db.m_Document.SelectSingleNode("glview/extensions/ext[@name='GL_EXT_bar']");
            // The alias candidate swaps the prefix: GL_EXT_foo with "ARB" looks for GL_ARB_foo,
            // which exists, while GL_ARB_bar does not, so bar gets no alias attribute.
            db.FixAlias(foo, "ARB");
            db.FixAlias(bar, "ARB");
            Assert.Equal("GL_ARB_foo", foo.Attributes["alias"].Value);
            Assert.Null(bar.Attributes["alias"]);
        }

        [Fact]
        public void VersionAndLastTimeUpdated()
        {
            gvDatabase db = Empty();
            Assert.Equal(1, db.Version);
            db.Version = 4;
            Assert.Equal(4, db.Version);
            DateTime t = new DateTime(2024, 5, 6, 7, 8, 9);
            db.LastTimeUpdated = t;
            Assert.Equal(t, db.LastTimeUpdated);

            string path = Path.Combine(Setup.TempFolder(), "db.xml");
            // A file without version or time attributes reads Version 0.
            File.WriteAllText(path, "<glview><extensions/><renderers/></glview>");
            db = new gvDatabase(path);
            Assert.Equal(0, db.Version);
            Assert.Equal(DateTime.FromOADate(0), db.LastTimeUpdated);
            Assert.Equal(File.GetLastWriteTime(path), db.LastTimeUpdated);

            db = new gvDatabase(path);
            db.Version = 2;
            db.LastTimeUpdated = t;
            Assert.Equal(2, db.Version);
            Assert.Equal(t, db.LastTimeUpdated);
        }

        [Fact]
        public void IconsAndVendorsOfExtensionsAndRenderers()
        {
            gvDatabase db = Bundled();
            // A null or unknown OS name gives the Windows icon; "iOS 14" still matches though it
            // carries a number.
            Assert.Equal(Viewer.IMG_WIN, db.GetOsIcon(null));
            Assert.Equal(Viewer.IMG_MACOS, db.GetOsIcon("Mac"));
            Assert.Equal(Viewer.IMG_IOS, db.GetOsIcon("iOS 14"));
            Assert.Equal(Viewer.IMG_WIN, db.GetOsIcon("Solaris"));
            // The same vendor text gives different icons by renderer name: the renderer named with
            // AMD gets the AMD icon, the other the ATI one.
            Assert.Equal(Viewer.IMG_AMD, db.GetVendorImageIcon("ATI Technologies Inc.", "AMD Radeon RX 6800"));
            Assert.Equal(Viewer.IMG_ATI, db.GetVendorImageIcon("ATI Technologies Inc.", "Radeon RX 580"));
            Assert.Equal(Viewer.IMG_SGI, db.GetExtImageIcon("SGIX"));
            // A null extension gives "", and the vendor is the part after GL_, here "ARB".
            Assert.Equal("", db.GetVendorFromExtension(null));
            Assert.Equal("ARB", db.GetVendorFromExtension("GL_ARB_multitexture"));
        }

        [Fact]
        public void CpuDatabaseAddsAReportOnce()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(Setup.StandInDevice, "cpu.xml"));
            cpuReport report = new cpuReport(doc);
            cpuDatabase db = new cpuDatabase(Path.Combine(Setup.TempFolder(), "cpu.xml"));
            Assert.True(db.AddReport(report));
            Assert.False(db.AddReport(report));
            XmlNode cpu = Assert.Single(db.m_Document.SelectNodes("glview/processors/cpu").Cast<XmlNode>());
            Assert.Equal("906EA", cpu.Attributes["id"].Value);
            Assert.Equal("Coffee Lake", cpu.Attributes["Name"].Value);
            // Model is 14 on the report but stored as the hex text "E" in the database, since 14
            // is 0xE.
            Assert.Equal(14, report.Model);
            Assert.Equal("E", cpu.Attributes["Model"].Value);
            Assert.Equal(6, report.Cores);
        }
    }
}
