/*
 * Exercises the viewer's service operations: report upload to an S3 bucket reached through the
 * viewer's own client, the update feed check, the extension link lookup and the choice of database
 * file. Each viewer comes from Setup, which runs it from the binary folder. Each test checks
 * either return values or the messages RecordingController captured. The update tests pass the
 * feed through the GLVIEW_UPDATE_URL environment variable. That variable and the static
 * ForceSoftwareUpdate flag are shared process state, and each test restores them before it ends.
 */
using System;
using System.IO;
using Amazon.S3;
using Amazon.S3.Model;
using Xunit;

namespace openglex.Tests
{
    public class ServiceTests
    {
        [Fact]
        public void SubmitReportsUploadsEveryReportToTheBucket()
        {
            Viewer viewer = Setup.Scanned();
            // cpureport.xml is the only key whose source file has a different name; the mapping is
            // applied when the stored objects are compared.
            string[] keys = { "cpureport.xml", "vkreport0.xml", "vkreport1.xml", "glreport0.xml", "glreport12.xml" };
            using (IAmazonS3 client = viewer.GetS3Client())
            {
                // Deleting first means the later reads can only pass if SubmitReports wrote these
                // objects during this run.
                foreach (string key in keys)
                    client.DeleteObject("GLVIEW", key);

                Assert.Equal(0, viewer.SubmitReports());

                foreach (string key in keys)
                {
                    string report = key == "cpureport.xml" ? "cpu.xml" : key;
                    using (GetObjectResponse stored = client.GetObject("GLVIEW", key))
                    using (StreamReader reader = new StreamReader(stored.ResponseStream))
                        Assert.Equal(File.ReadAllText(Path.Combine(Setup.StandInDevice, report)), reader.ReadToEnd());
                }
            }
        }

        [Fact]
        public void SubmitReportsBeforeScanAsksToWait()
        {
            var controller = new RecordingController();
            // Without a prior Scan, SubmitReports returns -1 and records exactly one message.
            Assert.Equal(-1, Setup.NewViewer(controller).SubmitReports());
            Assert.Equal(new[] { "Please wait..." }, controller.Calls);
        }

        static bool CheckForUpdates(string feedUrl, string version, RecordingController controller)
        {
            // The previous value is restored in finally, even if it was null (which removes the
            // variable again), so later tests see the environment unchanged.
            string before = Environment.GetEnvironmentVariable("GLVIEW_UPDATE_URL");
            Environment.SetEnvironmentVariable("GLVIEW_UPDATE_URL", feedUrl);
            try
            {
                return Setup.NewViewer(controller, version).CheckForUpdates();
            }
            finally
            {
                Environment.SetEnvironmentVariable("GLVIEW_UPDATE_URL", before);
            }
        }

        [Fact]
        public void CheckForUpdatesComparesTheFeedsVersion()
        {
            string feed = Path.Combine(Setup.TempFolder(), "update.xml");
            File.WriteAllText(feed, "<products><product name=\"glview\" version=\"6.10\" url_win32=\"u\"/></products>");
            var controller = new RecordingController();
            // 6.10 must count as newer than 6.9.2, so versions are compared number by number (10 >
            // 9), not as strings, where "6.10" would sort first.
            Assert.True(CheckForUpdates(new Uri(feed).AbsoluteUri, "6.9.2", controller));
            Assert.Equal(new[] { "A newer version is available" }, controller.Calls);

            controller = new RecordingController();
            Assert.False(CheckForUpdates(new Uri(feed).AbsoluteUri, "6.10", controller));
            Assert.Equal(new[] { "You have the latest version (6.10)" }, controller.Calls);

            // The flag is static, so it is reset in finally; while it is set, an equal version
            // still reports an update.
            TestUnit.ForceSoftwareUpdate = true;
            try
            {
                Assert.True(CheckForUpdates(new Uri(feed).AbsoluteUri, "6.10", new RecordingController()));
            }
            finally
            {
                TestUnit.ForceSoftwareUpdate = false;
            }
        }

        [Fact]
        public void CheckForUpdatesLogsAnUnreachableFeed()
        {
            var controller = new RecordingController();
            Assert.False(CheckForUpdates("file:///nonexistent/update.xml", "6.9.2", controller));
            // The failure goes through LogError, as the "error: " prefix added by
            // RecordingController shows, and it is the only message recorded.
            Assert.StartsWith("error: ", Assert.Single(controller.Calls));
        }

        [Fact]
        public void GetURLLinksExtensionsToTheirSites()
        {
            Viewer viewer = Setup.NewViewer();
            Assert.Equal("https://vulkan.lunarg.com/doc/view/1.0.39.0/windows/layers.html", viewer.GetURL("VK_LAYER_KHRONOS_validation", "Google"));
            // The " (revision 70)" suffix is dropped before the lookup, and a name with no known
            // site, such as this EGL extension, gives null.
            Assert.Equal("https://www.khronos.org/registry/vulkan/specs/1.1-extensions/man/html/VK_KHR_swapchain.html",
                viewer.GetURL("VK_KHR_swapchain (revision 70)", "Google"));
            Assert.Equal("https://www.opengl.org/registry/specs/ARB/ARB_multitexture.txt", viewer.GetURL("GL_ARB_multitexture", "OpenGL.org"));
            Assert.Equal("https://developer.download.nvidia.com/opengl/specs/WGL_NV_gpu_affinity.txt", viewer.GetURL("WGL_NV_gpu_affinity", "nVidia"));
            Assert.Null(viewer.GetURL("EGL_KHR_image", "OpenGL.org"));
        }

        [Fact]
        public void DatabaseFilesPreferANewerValidCopyInApplicationData()
        {
            Viewer viewer = Setup.NewViewer();
            string gl = Path.Combine(viewer.ApplicationDataPath, "gldatabase.xml");
            string vk = Path.Combine(viewer.ApplicationDataPath, "vkdatabase.xml");
            // NewViewer makes the binary folder current, so the bundled file is found there and
            // returned as a full path.
            Assert.Equal(Path.GetFullPath("gldatabase.xml"), viewer.GetGLExtensionsFilename(false));

            File.WriteAllText(gl, "<glview version=\"9\"/>");
            // A valid copy in application data wins when the argument is false; with true the
            // bundled file is returned here instead.
            Assert.Equal(viewer.GetGLExtensionsFilenameAlt(), viewer.GetGLExtensionsFilename(false));
            Assert.Equal(Path.GetFullPath("gldatabase.xml"), viewer.GetGLExtensionsFilename(true));
            Assert.Equal(Path.GetFullPath("vkdatabase.xml"), viewer.GetVkExtensionsFilename(false));
            // Dating the copy back to 2000 makes it lose, and the result is then the bare relative
            // name rather than the full path returned earlier.
            File.SetLastWriteTime(gl, new DateTime(2000, 1, 1));
            Assert.Equal("gldatabase.xml", viewer.GetGLExtensionsFilename(false));
            // Malformed XML also makes the copy lose, even though it was just written.
            File.WriteAllText(gl, "<glview");
            Assert.Equal("gldatabase.xml", viewer.GetGLExtensionsFilename(false));

            File.WriteAllText(vk, "<glview version=\"9\"/>");
            // The Vulkan lookup follows the same rule, and its path is built with a backslash
            // separator.
            Assert.Equal(viewer.ApplicationDataPath + "\\vkdatabase.xml", viewer.GetVkExtensionsFilename(false));
        }
    }
}
