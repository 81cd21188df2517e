// The part had no SR of its own; written in the form of 131's generated SR (values in SR.resx beside it).
namespace FenveZa.Virgo.UI.Views.GT8.SpeedReferences.Strings {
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
                    resourceMan = new global::System.Resources.ResourceManager("FenveZa.Virgo.UI.Views.GT8.SpeedReferences.Strings.SR", typeof(SR).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sets up the preset speed references and shows the reference curve.
        /// </summary>
        public static string SetupSpeedReferences {
            get {
                return ResourceManager.GetString("SetupSpeedReferences", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Speed References.
        /// </summary>
        public static string SpeedReferences {
            get {
                return ResourceManager.GetString("SpeedReferences", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Setup Speed References.
        /// </summary>
        public static string SpeedReferencesToolTip {
            get {
                return ResourceManager.GetString("SpeedReferencesToolTip", resourceCulture);
            }
        }

    }
}
