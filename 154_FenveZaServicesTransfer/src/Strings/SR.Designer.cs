namespace FenveZa.Services.Transfer.Strings {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class SR {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal SR() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("FenveZa.Services.Transfer.Strings.SR", typeof(SR).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        
        internal static string AdvancedBackUpNotAvailableMessage {
            get {
                return ResourceManager.GetString("AdvancedBackUpNotAvailableMessage", resourceCulture);
            }
        }
        
        internal static string AdvancedBackUpNotAvailableTitle {
            get {
                return ResourceManager.GetString("AdvancedBackUpNotAvailableTitle", resourceCulture);
            }
        }
        
        internal static string AdvancedRestoreNotAvailableMessage {
            get {
                return ResourceManager.GetString("AdvancedRestoreNotAvailableMessage", resourceCulture);
            }
        }
        
        internal static string AdvancedRestoreNotAvailableTitle {
            get {
                return ResourceManager.GetString("AdvancedRestoreNotAvailableTitle", resourceCulture);
            }
        }
        
        internal static string BackupTasks_FolderBroswerDescription {
            get {
                return ResourceManager.GetString("BackupTasks_FolderBroswerDescription", resourceCulture);
            }
        }
        
        internal static string BulkBackUpNotAvailableMessage {
            get {
                return ResourceManager.GetString("BulkBackUpNotAvailableMessage", resourceCulture);
            }
        }
        
        internal static string BulkBackUpNotAvailableTitle {
            get {
                return ResourceManager.GetString("BulkBackUpNotAvailableTitle", resourceCulture);
            }
        }
        
        internal static string BulkRestoreNotAvailableMessage {
            get {
                return ResourceManager.GetString("BulkRestoreNotAvailableMessage", resourceCulture);
            }
        }
        
        internal static string BulkRestoreNotAvailableTitle {
            get {
                return ResourceManager.GetString("BulkRestoreNotAvailableTitle", resourceCulture);
            }
        }
    }
}
