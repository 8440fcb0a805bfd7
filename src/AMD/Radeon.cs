/*
 * Finds the driver registry key of the first display adapter whose ProviderName equals a given
 * string and returns one of its values as text. It walks the \Device\VideoN entries in
 * HKLM\HARDWARE\DEVICEMAP\VIDEO from 0 up to MaxObjectNumber and opens the HKLM key each one
 * points to. The three static properties ask for the Radeon version, driver date and edition with
 * the fixed provider name. The result is "N/A" if the video map key is absent, and null if no
 * adapter matches or an exception is caught and its message printed.
 */
using System;
using Microsoft.Win32;

namespace AMD
{

    class Radeon
    {
        const string Provider = "Advanced Micro Devices, Inc.";

        /// <summary>
        /// Reads a value of the first display adapter whose ProviderName is provider.
        /// </summary>
        internal static string GetKey(string provider, string value)
        {
            try
            {
                using RegistryKey hkey = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DEVICEMAP\VIDEO", false);
                if (hkey == null)
                {
                    return "N/A";
                }
                int maxObjectNumber = 0;
                // If MaxObjectNumber does not parse as an int, the value stays 0, so only
                // \Device\Video0 is examined.
                int.TryParse(hkey.GetValue("MaxObjectNumber").ToString(), out maxObjectNumber);

                for (int j = 0; j <= maxObjectNumber; j++)
                {
                    object registryPath = hkey.GetValue(@"\Device\Video" + j.ToString());
                    if (registryPath != null)
                    {
                        string path = registryPath.ToString();
                        string machineKeyPrefix = @"\Registry\Machine\";
                        // Cutting off the prefix's length turns a path like
                        // \Registry\Machine\System\X into System\X, which can be opened under
                        // LocalMachine.
                        string subKeyPath = path.Substring(machineKeyPrefix.Length);

                        using RegistryKey deviceKey = Registry.LocalMachine.OpenSubKey(subKeyPath);
                        if (deviceKey != null)
                        {
                            object providerNameObj = deviceKey.GetValue("ProviderName");
                            if (providerNameObj != null)
                            {
                                string providerName = providerNameObj.ToString();
                                // The comparison is exact and case-sensitive, and the first
                                // matching adapter wins.
                                if (providerName == provider)
                                {
                                    return (deviceKey.GetValue(value)).ToString();
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            // Reached when the loop finds no matching adapter or after an exception was caught.
            return null;
        }

        public static string Version => GetKey(Provider, "RadeonSoftwareVersion");

        public static string DriverDate => GetKey(Provider, "DriverDate");

        public static string Software => GetKey(Provider, "RadeonSoftwareEdition");
    }
}
