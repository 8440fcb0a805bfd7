namespace openglex
{
    /// <summary>
    /// A vendor of a database's renderers.
    /// </summary>
    public class gvVendor
    {
        gvDatabase Owner;

        public gvVendor(gvDatabase db, string name)
        {
            Owner = db;
            this.name = name;
        }

        public string name { get; }
    }
}
