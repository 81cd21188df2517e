namespace FenveZa.GuidedSetup.Tuning.Properties
{
    /// <summary>
    /// Resource class of the tuning setup; the tab title service looks its strings up by key
    /// (AoiViewTab plus the page identifier).
    /// </summary>
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal Resources()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("FenveZa.GuidedSetup.Tuning.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
