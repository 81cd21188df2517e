namespace FenveZa.Launchpad.Common
{
    /// <summary>
    /// Provides name and header strings for use by both internal data and external presentation concerns.
    /// </summary>
    public static class StringsHelper
    {
        /// <summary>
        /// Gets the user facing name of this application.
        /// </summary>
        public static string ApplicationName
        {
            get
            {
                return "Drives Explorer";
            }
        }

        /// <summary>
        /// Gets the negotiated internal name of this application that would ideally be finalized shortly.
        /// </summary>
        public static string ApplicationNameInternal
        {
            get
            {
                // Used as a folder name in data paths, so changing it moves where settings and
                // databases are looked up.
                return "Launchpad";
            }
        }

        /// <summary>
        /// Gets the user facing name of the legal entity that created this application.
        /// </summary>
        public static string ManufacturerName
        {
            get
            {
                return "Velledex Industrial Automation";
            }
        }

        /// <summary>
        /// Gets the negotiated internal name of the legal entity that created this application and intends to keep it after any upcoming rebranding.
        /// </summary>
        public static string ManufacturerNameInternal
        {
            get
            {
                // Forms the first folder level of both data folders. Changing it moves all stored
                // data.
                return "FenveZa";
            }
        }

        /// <summary>
        /// Gets the user facing abbreviated name of the legal entity that created this application.
        /// </summary>
        public static string ManufacturerNameShort
        {
            get
            {
                return "Velledex";
            }
        }
    }
}
