/*
 * Holds the processor description as plain settable strings, so Scan can fill each one on its own
 * and any it skips stays null.
 */
namespace openglex
{
    /// <summary>
    /// The processor fields that Viewer.Scan reads from the summary tree and WMI.
    /// </summary>
    public class gvCpuid
    {
        /// <summary>
        /// An image path such as Resources/intel.png.
        /// </summary>
        public string BitmapSource { get; set; }
        public string Name { get; set; }
        public string CodeName { get; set; }
        public string Package { get; set; }
        public string Technology { get; set; }
        public string Specification { get; set; }
        public string Family { get; set; }
        public string ExtFamily { get; set; }
        public string Model { get; set; }
        public string ExtModel { get; set; }
        public string Stepping { get; set; }
        public string Revision { get; set; }
        public string Instructions { get; set; }
        public string Cores { get; set; }
        public string Threads { get; set; }
        /// <summary>
        /// The CPUID signature kept as text, for example "906EA", not as a number.
        /// </summary>
        public string CPUID { get; set; }
    }
}
