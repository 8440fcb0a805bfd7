namespace openglex
{
    /// <summary>
    /// A device's rendering tests: Payload is the test list handed to the native run, and the
    /// results are read back as gvTestResult over Viewer.ClientGetReportTest.
    /// </summary>
    public class gvRenderingTest
    {
        public gvRenderingTest(Viewer owner)
        {
            Payload = owner.GetRenderingTests();
        }

        public bool HasRan { get; set; }
        public string Payload { get; set; }
    }
}
