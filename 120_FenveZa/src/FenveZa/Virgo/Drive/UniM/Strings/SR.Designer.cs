namespace FenveZa.Virgo.Drive.UniM.Strings {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class SR {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SR() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FenveZa.Virgo.Drive.UniM.Strings.SR", typeof(SR).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Change ähnelt.
        /// </summary>
        public static string Change {
            get {
                return ResourceManager.GetString("Change", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The manufacturer default parameter values will be restored and the drive will be restarted  ähnelt.
        /// </summary>
        public static string DefaultInfo {
            get {
                return ResourceManager.GetString("DefaultInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Drive Settings ähnelt.
        /// </summary>
        public static string DriveSettingsHeader {
            get {
                return ResourceManager.GetString("DriveSettingsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wrong IP Address ähnelt.
        /// </summary>
        public static string ErrorMessageText_InvalidIPAddress {
            get {
                return ResourceManager.GetString("ErrorMessageText_InvalidIPAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die IP Address already in use ähnelt.
        /// </summary>
        public static string ErrorMessageText_IPAddressConflict {
            get {
                return ResourceManager.GetString("ErrorMessageText_IPAddressConflict", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Do you want to keep the parameter values of the existing Drive?  ähnelt.
        /// </summary>
        public static string KeepParValuesMessage {
            get {
                return ResourceManager.GetString("KeepParValuesMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die User Manual ähnelt.
        /// </summary>
        public static string OpenManualCommandTitle {
            get {
                return ResourceManager.GetString("OpenManualCommandTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Open the online user manual in to browser  ähnelt.
        /// </summary>
        public static string OpenManualCommandTooltip {
            get {
                return ResourceManager.GetString("OpenManualCommandTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to open Drive manual in browser. With an internet connection, the manual download can be done manually.
        ///
        ///The error is: {0}
        ///This might be due to limited rights within the current user account and/or Windows. Further assistance can be given by your IT administrator.  ähnelt.
        /// </summary>
        public static string OpenManualFailMsg {
            get {
                return ResourceManager.GetString("OpenManualFailMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Prevent the drive restart after operation  ähnelt.
        /// </summary>
        public static string PreventDefaultToolTip {
            get {
                return ResourceManager.GetString("PreventDefaultToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The selected connection update requires a drive restert. The attached drive will be restarted.  ähnelt.
        /// </summary>
        public static string ReconfiguringMessage {
            get {
                return ResourceManager.GetString("ReconfiguringMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Set Drive Clock ähnelt.
        /// </summary>
        public static string SetClockCommandTitle {
            get {
                return ResourceManager.GetString("SetClockCommandTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Synchronize the PC date and time with the drive  ähnelt.
        /// </summary>
        public static string SetClockCommandTooltip {
            get {
                return ResourceManager.GetString("SetClockCommandTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The drive clock has been updated. The change will become active when the drive restarts.  ähnelt.
        /// </summary>
        public static string SetClockDoneMsg {
            get {
                return ResourceManager.GetString("SetClockDoneMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to update drive clock.
        ///
        ///The error is: {0}
        ///This might be due to limited rights within the current user account and/or Windows. Further assistance can be given by your IT administrator.  ähnelt.
        /// </summary>
        public static string SetClockFailMsg {
            get {
                return ResourceManager.GetString("SetClockFailMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Activity Manager ähnelt.
        /// </summary>
        public static string String1 {
            get {
                return ResourceManager.GetString("String1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Supply Frequency ähnelt.
        /// </summary>
        public static string SupplyFrequencyLabel {
            get {
                return ResourceManager.GetString("SupplyFrequencyLabel", resourceCulture);
            }
        }
    }
}
