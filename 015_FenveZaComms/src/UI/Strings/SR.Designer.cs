namespace FenveZa.Comms.UI.Strings {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class SR {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SR() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FenveZa.Comms.UI.Strings.SR", typeof(SR).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drive Ident.
        /// </summary>
        internal static string DefaultScannerDialogTitle {
            get {
                return ResourceManager.GetString("DefaultScannerDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter a COM port number between 1 and 255..
        /// </summary>
        internal static string InvalidComPort {
            get {
                return ResourceManager.GetString("InvalidComPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Discovery Settings
        /// </summary>
        internal static string InvalidDiscoverySettingsTitle {
            get {
                return ResourceManager.GetString("InvalidDiscoverySettingsTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select at least one connection type to scan.
        /// </summary>
        internal static string DiscoverySettingsNothingToScan {
            get {
                return ResourceManager.GetString("DiscoverySettingsNothingToScan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The network range is not valid.
        /// </summary>
        internal static string DiscoverySettingsInvalidNetworkRange {
            get {
                return ResourceManager.GetString("DiscoverySettingsInvalidNetworkRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The network range holds too many addresses to scan.
        /// </summary>
        internal static string DiscoverySettingsTooManyNodesToScan {
            get {
                return ResourceManager.GetString("DiscoverySettingsTooManyNodesToScan", resourceCulture);
            }
        }
    }
}
