namespace openglex
{
    /// <summary>
    /// Switches a caller sets for test runs; both stay false otherwise.
    /// </summary>
    public static class TestUnit
    {
        public static bool Headless = false;
        public static bool ForceSoftwareUpdate = false;
    }
}
