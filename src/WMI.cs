using System;
using System.Management;

namespace openglex
{
    /// <summary>
    /// System values read through WMI. A query that fails writes its message to the console and
    /// gives "" (0 for numbers), so a scan goes on without them.
    /// </summary>
    public static class WMI
    {
        static object Query(string wmiClass, string property)
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT " + property + " FROM " + wmiClass))
                {
                    foreach (ManagementBaseObject item in searcher.Get())
                    {
                        return item[property];
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return null;
        }

        static string QueryString(string wmiClass, string property)
        {
            return Query(wmiClass, property)?.ToString() ?? "";
        }

        public static string OSString => QueryString("Win32_OperatingSystem", "Caption");
        public static string ProcessorName => QueryString("Win32_Processor", "Name");
        public static string ProcessorRevision => QueryString("Win32_Processor", "Revision");
        public static string ProcessorSocket => QueryString("Win32_Processor", "SocketDesignation");
        /// <summary>
        /// WMI's date text, which starts with yyyyMMdd.
        /// </summary>
        public static string DriverDate => QueryString("Win32_VideoController", "DriverDate");
        public static string DriverVersion => QueryString("Win32_VideoController", "DriverVersion");
        public static uint AdapterRAM => Convert.ToUInt32(Query("Win32_VideoController", "AdapterRAM") ?? 0u);
    }
}
