namespace Intel
{
    /// <summary>
    /// Driver values of the display adapter whose provider is Intel, read from the registry.
    /// </summary>
    class Graphics
    {
        const string Provider = "Intel Corporation";

        public static string Version => AMD.Radeon.GetKey(Provider, "DriverVersion");

        public static string DriverDate => AMD.Radeon.GetKey(Provider, "DriverDate");
    }
}
