namespace FenveZa.Virgo.Views.Options.OptionViewCommon.Strings {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FenveZa.Virgo.Views.Options.OptionViewCommon.Strings.SR", typeof(SR).Assembly);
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
        ///   Looks up a localized string similar to Diagnostics.
        /// </summary>
        internal static string DiagnosticsSectionTitle {
            get {
                return ResourceManager.GetString("DiagnosticsSectionTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Help.
        /// </summary>
        internal static string HelpSectionTitle {
            get {
                return ResourceManager.GetString("HelpSectionTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Operations.
        /// </summary>
        internal static string OperationsSectionTitle {
            get {
                return ResourceManager.GetString("OperationsSectionTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Setup.
        /// </summary>
        internal static string SetupSectionTitle {
            get {
                return ResourceManager.GetString("SetupSectionTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Status.
        /// </summary>
        internal static string StatusSectionTitle {
            get {
                return ResourceManager.GetString("StatusSectionTitle", resourceCulture);
            }
        }
    }
}
