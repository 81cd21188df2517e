namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Strings {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class SR {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SR() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FenveZa.Virgo.Views.Options.SafetyUtilities.Strings.SR", typeof(SR).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ConfigError_01000 {
            get {
                return ResourceManager.GetString("ConfigError_01000", resourceCulture);
            }
        }
        
        internal static string ConfigError_01001 {
            get {
                return ResourceManager.GetString("ConfigError_01001", resourceCulture);
            }
        }
        
        internal static string ConfigError_01002 {
            get {
                return ResourceManager.GetString("ConfigError_01002", resourceCulture);
            }
        }
        
        internal static string ConfigError_02000 {
            get {
                return ResourceManager.GetString("ConfigError_02000", resourceCulture);
            }
        }
        
        internal static string ConfigError_02001 {
            get {
                return ResourceManager.GetString("ConfigError_02001", resourceCulture);
            }
        }
        
        internal static string ConfigError_02002 {
            get {
                return ResourceManager.GetString("ConfigError_02002", resourceCulture);
            }
        }
        
        internal static string ConfigError_02003 {
            get {
                return ResourceManager.GetString("ConfigError_02003", resourceCulture);
            }
        }
        
        internal static string ConfigError_03000 {
            get {
                return ResourceManager.GetString("ConfigError_03000", resourceCulture);
            }
        }
        
        internal static string ConfigError_04000 {
            get {
                return ResourceManager.GetString("ConfigError_04000", resourceCulture);
            }
        }
        
        internal static string ConfigError_05000 {
            get {
                return ResourceManager.GetString("ConfigError_05000", resourceCulture);
            }
        }
        
        internal static string ConfigError_06000 {
            get {
                return ResourceManager.GetString("ConfigError_06000", resourceCulture);
            }
        }
        
        internal static string ConfigError_07000 {
            get {
                return ResourceManager.GetString("ConfigError_07000", resourceCulture);
            }
        }
        
        internal static string ConfigError_08000 {
            get {
                return ResourceManager.GetString("ConfigError_08000", resourceCulture);
            }
        }
        
        internal static string ConfigError_08001 {
            get {
                return ResourceManager.GetString("ConfigError_08001", resourceCulture);
            }
        }
        
        internal static string ConfigError_09000 {
            get {
                return ResourceManager.GetString("ConfigError_09000", resourceCulture);
            }
        }
        
        internal static string ConfigError_10000 {
            get {
                return ResourceManager.GetString("ConfigError_10000", resourceCulture);
            }
        }
        
        internal static string ConfigError_11000 {
            get {
                return ResourceManager.GetString("ConfigError_11000", resourceCulture);
            }
        }
        
        internal static string ConfigError_12000 {
            get {
                return ResourceManager.GetString("ConfigError_12000", resourceCulture);
            }
        }
        
        internal static string ConfigError_13000 {
            get {
                return ResourceManager.GetString("ConfigError_13000", resourceCulture);
            }
        }
        
        internal static string ConfigError_14000 {
            get {
                return ResourceManager.GetString("ConfigError_14000", resourceCulture);
            }
        }
        
        internal static string ConfigError_15000 {
            get {
                return ResourceManager.GetString("ConfigError_15000", resourceCulture);
            }
        }
        
        internal static string ConfigError_16000 {
            get {
                return ResourceManager.GetString("ConfigError_16000", resourceCulture);
            }
        }
        
        internal static string ConfigError_17000 {
            get {
                return ResourceManager.GetString("ConfigError_17000", resourceCulture);
            }
        }
        
        internal static string ConfigError_30000 {
            get {
                return ResourceManager.GetString("ConfigError_30000", resourceCulture);
            }
        }
        
        internal static string ConfigError_31000 {
            get {
                return ResourceManager.GetString("ConfigError_31000", resourceCulture);
            }
        }
        
        internal static string ConfigError_CompareError {
            get {
                return ResourceManager.GetString("ConfigError_CompareError", resourceCulture);
            }
        }
        
        internal static string ConfigError_ErrorCountSummary {
            get {
                return ResourceManager.GetString("ConfigError_ErrorCountSummary", resourceCulture);
            }
        }
        
        internal static string ConfigError_FaultCountSummary {
            get {
                return ResourceManager.GetString("ConfigError_FaultCountSummary", resourceCulture);
            }
        }
        
        internal static string ConfigError_UnknownCode {
            get {
                return ResourceManager.GetString("ConfigError_UnknownCode", resourceCulture);
            }
        }
        
        internal static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        
        internal static string ValidationRule_01 {
            get {
                return ResourceManager.GetString("ValidationRule_01", resourceCulture);
            }
        }
        
        internal static string ValidationRule_02 {
            get {
                return ResourceManager.GetString("ValidationRule_02", resourceCulture);
            }
        }
        
        internal static string ValidationRule_03 {
            get {
                return ResourceManager.GetString("ValidationRule_03", resourceCulture);
            }
        }
        
        internal static string ValidationRule_04 {
            get {
                return ResourceManager.GetString("ValidationRule_04", resourceCulture);
            }
        }
        
        internal static string ValidationRule_05 {
            get {
                return ResourceManager.GetString("ValidationRule_05", resourceCulture);
            }
        }
        
        internal static string ValidationRule_06 {
            get {
                return ResourceManager.GetString("ValidationRule_06", resourceCulture);
            }
        }
        
        internal static string ValidationRule_07 {
            get {
                return ResourceManager.GetString("ValidationRule_07", resourceCulture);
            }
        }
        
        internal static string ValidationRule_08 {
            get {
                return ResourceManager.GetString("ValidationRule_08", resourceCulture);
            }
        }
        
        internal static string ValidationRule_09 {
            get {
                return ResourceManager.GetString("ValidationRule_09", resourceCulture);
            }
        }
        
        internal static string ValidationRule_10 {
            get {
                return ResourceManager.GetString("ValidationRule_10", resourceCulture);
            }
        }
        
        internal static string ValidationRule_11 {
            get {
                return ResourceManager.GetString("ValidationRule_11", resourceCulture);
            }
        }
        
        internal static string ValidationRule_12 {
            get {
                return ResourceManager.GetString("ValidationRule_12", resourceCulture);
            }
        }
        
        internal static string ValidationRule_13 {
            get {
                return ResourceManager.GetString("ValidationRule_13", resourceCulture);
            }
        }
        
        internal static string ValidationRule_14 {
            get {
                return ResourceManager.GetString("ValidationRule_14", resourceCulture);
            }
        }
        
        internal static string ValidationRule_15 {
            get {
                return ResourceManager.GetString("ValidationRule_15", resourceCulture);
            }
        }
        
        internal static string ValidationRule_16 {
            get {
                return ResourceManager.GetString("ValidationRule_16", resourceCulture);
            }
        }
        
        internal static string ValidationRule_17 {
            get {
                return ResourceManager.GetString("ValidationRule_17", resourceCulture);
            }
        }
        
        internal static string ValidationRule_BrokenRpf {
            get {
                return ResourceManager.GetString("ValidationRule_BrokenRpf", resourceCulture);
            }
        }
        
        internal static string ValidationRule_None {
            get {
                return ResourceManager.GetString("ValidationRule_None", resourceCulture);
            }
        }
    }
}
