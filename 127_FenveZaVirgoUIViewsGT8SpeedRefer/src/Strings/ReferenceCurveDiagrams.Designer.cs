// The part had no ReferenceCurveDiagrams strings of its own; written in the form of 131's generated SR (values in ReferenceCurveDiagrams.resx beside it).
namespace FenveZa.Virgo.UI.Views.GT8.SpeedReferences.Strings {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    public class ReferenceCurveDiagrams {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal ReferenceCurveDiagrams() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("FenveZa.Virgo.UI.Views.GT8.SpeedReferences.Strings.ReferenceCurveDiagrams", typeof(ReferenceCurveDiagrams).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Forward.
        /// </summary>
        public static string ForwardToolTip {
            get {
                return ResourceManager.GetString("ForwardToolTip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Negative minimum clamp, bipolar reference, non-zero minimum.
        /// </summary>
        public static string NegminBipolarNonzero {
            get {
                return ResourceManager.GetString("NegminBipolarNonzero", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Negative minimum clamp, bipolar reference, zero minimum.
        /// </summary>
        public static string NegminBipolarZero {
            get {
                return ResourceManager.GetString("NegminBipolarZero", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Negative minimum clamp, unipolar reference, non-zero minimum.
        /// </summary>
        public static string NegminUnipolarNonzero {
            get {
                return ResourceManager.GetString("NegminUnipolarNonzero", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Negative minimum clamp, unipolar reference, zero minimum.
        /// </summary>
        public static string NegminUnipolarZero {
            get {
                return ResourceManager.GetString("NegminUnipolarZero", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Positive minimum clamp, bipolar reference, non-zero minimum.
        /// </summary>
        public static string PosminBipolarNonzero {
            get {
                return ResourceManager.GetString("PosminBipolarNonzero", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Positive minimum clamp, bipolar reference, zero minimum.
        /// </summary>
        public static string PosminBipolarZero {
            get {
                return ResourceManager.GetString("PosminBipolarZero", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Positive minimum clamp, unipolar reference, non-zero minimum.
        /// </summary>
        public static string PosminUnipolarNonzero {
            get {
                return ResourceManager.GetString("PosminUnipolarNonzero", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Positive minimum clamp, unipolar reference, zero minimum.
        /// </summary>
        public static string PosminUnipolarZero {
            get {
                return ResourceManager.GetString("PosminUnipolarZero", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Reverse.
        /// </summary>
        public static string ReverseToolTip {
            get {
                return ResourceManager.GetString("ReverseToolTip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unspecified.
        /// </summary>
        public static string Unspecified {
            get {
                return ResourceManager.GetString("Unspecified", resourceCulture);
            }
        }

    }
}
