namespace nVidia
{
    /// <summary>
    /// Driver values of the display adapter whose provider is NVIDIA, read from the registry.
    /// </summary>
    class Forceware
    {
        const string Provider = "NVIDIA";

        public static string Version => AMD.Radeon.GetKey(Provider, "DriverVersion");

        public static string DriverDate => AMD.Radeon.GetKey(Provider, "DriverDate");

        public static string BiosString => AMD.Radeon.GetKey(Provider, "HardwareInformation.BiosString");
    }
}
