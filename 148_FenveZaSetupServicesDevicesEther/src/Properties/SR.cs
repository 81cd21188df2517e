namespace FenveZa.Setup.Services.Devices.EtherCAT.Properties {
    /// <summary>
    ///   Strongly-typed access to the strings of this assembly (Properties/SR.resx).
    /// </summary>
    internal class SR {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("FenveZa.Setup.Services.Devices.EtherCAT.Properties.SR", typeof(SR).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        ///   Caption of the message box shown when the startup list export fails.
        /// </summary>
        internal static string StartupListExportCaption {
            get {
                return ResourceManager.GetString("StartupListExportCaption", Culture);
            }
        }
    }
}
