namespace FenveZa.Virgo.Views.Options.SIApplicationsViews.Strings {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Written for this build (the part's designer file was missing); entries as its callers use them.
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class SR {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal SR() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FenveZa.Virgo.Views.Options.SIApplicationsViews.Strings.SR", typeof(SR).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to SyPTPro could not be started..
        /// </summary>
        internal static string ErrorLaunchingSYPT {
            get {
                return ResourceManager.GetString("ErrorLaunchingSYPT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Reason: .
        /// </summary>
        internal static string ErrorLaunchingSYPTReason {
            get {
                return ResourceManager.GetString("ErrorLaunchingSYPTReason", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        internal static string ErrorTitle {
            get {
                return ResourceManager.GetString("ErrorTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to SyPTPro.
        /// </summary>
        internal static string LaunchSYPTProCommandTitle {
            get {
                return ResourceManager.GetString("LaunchSYPTProCommandTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Start SyPTPro to program the SI-Applications module.
        /// </summary>
        internal static string LaunchSYPTProCommandTooltip {
            get {
                return ResourceManager.GetString("LaunchSYPTProCommandTooltip", resourceCulture);
            }
        }
    }
}
