/*
 * Checks what the Viewer builds for the last scanned device: nested trees for OpenGL, Vulkan and
 * extensions, search marking in those trees, the RTF report and its helpers, running rendering
 * tests and reading their results and error message, and reading pixel formats.
 */
using System.Linq;
using System.Xml;
using Xunit;

namespace openglex.Tests
{
    public class DeviceTests
    {
        [Fact]
        public void DeviceTreesNestItemsUnderTheirParents()
        {
            Viewer viewer = Setup.OnLastDevice();
            gvTreeViewItem gl = Assert.Single(viewer.GLTree);
            Assert.Equal("OpenGL compliance", gl.Text);
            // Only the root comes back expanded; its Version 4.5 child starts collapsed, as
            // checked in the next test.
            Assert.True(gl.IsNodeExpanded);
            Assert.Equal(new[] { "Version 4.6", "Version 4.5" }, gl.Nodes.Select(n => n.Text));
            Assert.Same(gl, gl.Nodes[0].Parent);
            Assert.Equal(new[] { "GL_ARB_gl_spirv", "GL_ARB_spirv_extensions" }, gl.Nodes[0].Nodes.Select(n => n.Text));
            gvTreeViewItem vk = Assert.Single(viewer.VkTree);
            Assert.Equal("Vulkan", vk.Text);
            Assert.Equal(new[] { "VK_KHR_swapchain", "VK_KHR_maintenance1" }, vk.Nodes[0].Nodes.Select(n => n.Text));
            Assert.Equal(new[] { "Capabilities", "Extensions" }, viewer.ExtensionsTree.Select(n => n.Text));
            Assert.Equal(2, viewer.ExtensionsTree[1].Nodes.Count);
        }

        [Fact]
        public void SearchPatternMarksMatchesAndExpandsTheirParents()
        {
            Viewer viewer = Setup.OnLastDevice();
            var tree = viewer.GLTree;
            gvTreeViewItem version45 = tree[0].Nodes[1];
            Assert.False(version45.IsNodeExpanded);

            // A match marks the matching item important and expands its parent; items that do not
            // match, like the first extension under Version 4.6, stay unmarked.
            Assert.True(viewer.SearchPattern(tree, "clip_control"));
            Assert.True(version45.Nodes[0].IsImportant);
            Assert.True(version45.IsNodeExpanded);
            Assert.False(tree[0].Nodes[0].Nodes[0].IsImportant);

            Assert.True(viewer.SearchPattern(tree, "OpenGL"));
            // An empty pattern clears the marks left by the earlier searches, the root's included.
            viewer.SearchPattern(tree, "");
            Assert.False(tree[0].IsImportant);
            Assert.False(version45.Nodes[0].IsImportant);
        }

        [Fact]
        public void GLReportIsRtfBuiltFromEveryItemType()
        {
            // The report opens with the rtf1, ansi and code page 1252 header, joins items with
            // \line and closes with \par}.
            Assert.Equal("{\\rtf1\\ansi\\ansicpg1252OpenGL report\\line Renderer: Stand-in Renderer, version 4.6.0\\line "
                + "120 extensions are supported\\line Shading language version: 4.60\\par}", Setup.OnLastDevice().GLReport);
        }

        [Fact]
        public void ConvertRtfCollapsesBackslashesSkipsUnknownTypesAndReportsMalformedXml()
        {
            Viewer viewer = Setup.NewViewer();
            // The XML value holds two backslashes, C:\\x; the output has one, and the item of
            // unknown type ODD adds nothing.
            Assert.Equal("{\\rtf1\\ansi\\ansicpg1252C:\\x\\par}",
                viewer.ConvertRtf("<r><item type=\"STR\" value=\"C:\\\\x\"/><item type=\"ODD\" value=\"y\"/></r>"));
            string malformed = "<report><item type=\"STR\" value=\"x\"></report>";
            var error = Assert.ThrowsAny<XmlException>(() => new XmlDocument().LoadXml(malformed));
            // Malformed XML does not throw: ConvertRtf returns the XmlException's message as its
            // result.
            Assert.Equal(error.Message, viewer.ConvertRtf(malformed));
        }

        [Fact]
        public void Replace2AndRemoveRtfMeta()
        {
            Viewer viewer = Setup.NewViewer();
            // Each %s is numbered in turn as {0}, {1}; a text with a single %s gives "".
            Assert.Equal("{0} and {1}!", viewer.Replace2("%s and %s!", "%s"));
            Assert.Equal("", viewer.Replace2("only %s", "%s"));
            // Each doubled-backslash control word is dropped, except line, which becomes \r\n.
            Assert.Equal("bold\r\nitalic", Viewer.RemoveRtfMeta("\\\\bbold\\\\b0\\\\line\\\\iitalic\\\\i0"));
        }

        [Fact]
        public void RunTestsRunsTheDeviceTestsAndReturnsTheErrorFlag()
        {
            Viewer viewer = Setup.OnLastDevice();
            gvRenderingTest test = viewer.SelectedDevice.RenderingTest;
            Assert.Contains("Multiple cubes", test.Payload);
            // RunTests returns 1 here because one of the two results is fail, and it marks the
            // device's test as run.
            Assert.Equal(1, viewer.RunTests());
            Assert.True(test.HasRan);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(viewer.ClientGetReportTest(viewer.SelectedDevice.Index));
            var results = doc.SelectNodes("//test").Cast<XmlNode>().Select(n => new gvTestResult(test, n)).ToList();
            Assert.Equal(new[] { "pass", "fail" }, results.Select(r => r.result));
            // fps is kept as the attribute text, "1450".
            Assert.Equal("1450", results[0].fps);
        }

        [Fact]
        public void ErrorMessageListsTheFailedTestsOfTheLastRun()
        {
            Viewer viewer = Setup.OnLastDevice();
            viewer.RunTests();
            Assert.Contains("Multiple cubes", viewer.GetErrorMessage());

            // The run reads a results file for index 12 with one passing test, so RunTests gives 0
            // and the error message is empty.
            using (new DeviceFolder("results12.xml", "<tests><test name=\"Cube\" result=\"pass\"/></tests>"))
            {
                viewer = Setup.OnLastDevice();
                Assert.Equal(0, viewer.RunTests());
                Assert.Equal("", viewer.GetErrorMessage());
            }
        }

        [Fact]
        public void PixelFormatsReadBooleansAsOneOrTrue()
        {
            Viewer viewer = Setup.Scanned();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(viewer.ClientGetPixelFormats(12));
            // Both formats read double_buffer as true, while stereo and transparent of the first
            // read false.
            var formats = doc.SelectNodes("//pixelformat").Cast<XmlNode>().Select(n => new gvPixelFormat(viewer, n)).ToList();
            Assert.Equal(new[] { "#1", "#2" }, formats.Select(f => f.Name));
            Assert.Equal("24", formats[0].depth_bits);
            Assert.True(formats[0].double_buffer);
            Assert.True(formats[1].double_buffer);
            Assert.False(formats[0].stereo);
            Assert.False(formats[0].transparent);
        }
    }
}
