/*
 * Gives the tests viewers, a controller that captures what they print, and a temporary device
 * folder. Setup builds each viewer from the binary folder with a fresh temporary folder; Scanned
 * and OnLastDevice add a scan and device selection on top. DeviceFolder points the OEV_DEVICE_DIR
 * variable at a modified copy until it is disposed, while Setup.StandInDevice keeps the value read
 * at start-up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using openglex;

namespace openglex.Tests
{
    /// <summary>
    /// The caller's part: records what the viewer logs and notifies.
    /// </summary>
    class RecordingController : ViewController
    {
        /// <summary>
        /// LogPrintf and Notify both append the text unchanged, so a test cannot tell them apart;
        /// only LogError adds a prefix.
        /// </summary>
        public List<string> Calls = new List<string>();
        public void LogPrintf(string value) { Calls.Add(value); }
        public void LogError(string value) { Calls.Add("error: " + value); }
        /// <summary>
        /// Progress is ignored and never appears in Calls.
        /// </summary>
        public void ReportProgress(int percent, string comment) { }
        public void Notify(string value) { Calls.Add(value); }
    }

    static class Setup
    {
        public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// This is read once, when Setup is first used, so a later change by DeviceFolder does not
        /// affect it, and Dispose can restore the original value.
        /// </summary>
        public static readonly string StandInDevice = Environment.GetEnvironmentVariable("OEV_DEVICE_DIR");

        public static string TempFolder()
        {
            // The random name gives each call its own folder; nothing here deletes it.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "openglex-" + Path.GetRandomFileName())).FullName;
        }

        /// <summary>
        /// A viewer as the program makes it, run from the folder that holds its data files.
        /// </summary>
        public static Viewer NewViewer(RecordingController controller = null, string version = "6.9.2")
        {
            // This changes the current directory for the whole process, so relative data file
            // names such as gldatabase.xml resolve against the binary folder.
            Environment.CurrentDirectory = Bin;
            return new Viewer(controller ?? new RecordingController(), Bin, TempFolder(), version);
        }

        public static Viewer Scanned(RecordingController controller = null)
        {
            Viewer viewer = NewViewer(controller);
            viewer.Scan();
            return viewer;
        }

        public static Viewer OnLastDevice()
        {
            Viewer viewer = Scanned();
            // Picks the last device found by Scan, so the scan must have found at least one.
            viewer.SelectedDevice = viewer.Devices[viewer.Devices.Count - 1];
            return viewer;
        }
    }

    /// <summary>
    /// A copy of the stand-in device folder with some files replaced, in use until disposed.
    /// </summary>
    class DeviceFolder : IDisposable
    {
        /// <summary>
        /// This field named Path hides System.IO.Path inside the class, which is why the calls
        /// below are fully qualified; the folder exists before the constructor body runs.
        /// </summary>
        public readonly string Path = Setup.TempFolder();

        public DeviceFolder(params string[] fileAndText)
        {
            // Only top-level files are copied, because Directory.GetFiles does not look in
            // subfolders.
            foreach (string file in Directory.GetFiles(Setup.StandInDevice))
                File.Copy(file, System.IO.Path.Combine(Path, System.IO.Path.GetFileName(file)));
            // Arguments come as file name and text pairs; an odd count fails at i + 1 after the
            // earlier files have been written.
            for (int i = 0; i < fileAndText.Length; i += 2)
                File.WriteAllText(System.IO.Path.Combine(Path, fileAndText[i]), fileAndText[i + 1]);
            Environment.SetEnvironmentVariable("OEV_DEVICE_DIR", Path);
        }

        public void Dispose()
        {
            // Restores the original value, not one set by another DeviceFolder.
            Environment.SetEnvironmentVariable("OEV_DEVICE_DIR", Setup.StandInDevice);
        }
    }
}
