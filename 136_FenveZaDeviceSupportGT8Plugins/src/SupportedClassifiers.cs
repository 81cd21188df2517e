using FenveZa.Devices;

namespace FenveZa.DeviceSupport.GT8.Plugins
{
    /// <summary>
    /// The Digitax products whose image and diagnostics identifiers take "Digitax" in place of
    /// "Unidrive": the eight of Products.DigitaxHDDrives, as GetHelpIdentifier checks. Only the
    /// whole set is used.
    /// </summary>
    public enum SupportedClassifiers
    {
        Digitax_ST_Prod = Products.DigitaxM750,
        Digitax_ST_Std = Products.DigitaxM750S,
        Digitax_HD = Products.DigitaxM751,
        Digitax_HD_Prod = Products.DigitaxM751S,
        Digitax_M = Products.DigitaxM753,
        Digitax_M_Prod = Products.DigitaxM753S,
        Digitax_HD_M = Products.DigitaxM754,
        Digitax_HD_M_Prod = Products.DigitaxM754S,
    }
}
