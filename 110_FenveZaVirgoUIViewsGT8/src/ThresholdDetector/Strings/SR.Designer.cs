// The part had no SR of its own; written in the form of 131's generated SR (values in SR.resx beside it).
namespace FenveZa.Virgo.UI.Views.GT8.ThresholdDetector.Strings {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    public class SR {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal SR() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("FenveZa.Virgo.UI.Views.GT8.ThresholdDetector.Strings.SR", typeof(SR).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Threshold Detector 1.
        /// </summary>
        public static string Detector1Title {
            get {
                return ResourceManager.GetString("Detector1Title", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Threshold Detector 2.
        /// </summary>
        public static string Detector2Title {
            get {
                return ResourceManager.GetString("Detector2Title", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hysteresis.
        /// </summary>
        public static string HysteresisToolTip {
            get {
                return ResourceManager.GetString("HysteresisToolTip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sets up the threshold detectors, which compare a source parameter with a level and write the result to a destination parameter.
        /// </summary>
        public static string SetupThresholdDetector {
            get {
                return ResourceManager.GetString("SetupThresholdDetector", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Threshold Detector.
        /// </summary>
        public static string ThresholdDetector {
            get {
                return ResourceManager.GetString("ThresholdDetector", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Setup Threshold Detector.
        /// </summary>
        public static string ThresholdDetectorTooltip {
            get {
                return ResourceManager.GetString("ThresholdDetectorTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} (Min: {1} Max: {2} {3}).
        /// </summary>
        public static string ToolTipFormat {
            get {
                return ResourceManager.GetString("ToolTipFormat", resourceCulture);
            }
        }
    }
}
