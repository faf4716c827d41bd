namespace CalreTec.FirmwareUpgrader.Properties
{
    /// <summary>
    ///   A strongly-typed resource class for Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal Resources() { }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("CalreTec.FirmwareUpgrader.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static byte[] SignInAesKey => (byte[])ResourceManager.GetObject(nameof(SignInAesKey));

        internal static byte[] SignInAesIV => (byte[])ResourceManager.GetObject(nameof(SignInAesIV));
    }
}
