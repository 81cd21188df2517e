using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Menus;

namespace FenveZa.Parameters.Values
{
    /// <summary>
    /// Classification of a device, for use in loading of services and parameter validation
    /// </summary>
    public interface IFileValueProvider : IValueProvider, IDeviceConfiguration, IParameters, IDeviceParameterAccessor,
        IMenuAccessor, IParameterBlockValues
    {
        /// <summary>
        /// The setters let a loader fill in identity and connection details after construction.
        /// </summary>
        IClassifier Classifier { get; set; }
        CommsAddress CommsAddress { get; set; }
        int CommsBaudRate { get; set; }
        ulong SerialNumber { get; set; }
        string DisplayName { get; set; }
        int FirmwareVersion { get; set; }
        /// <summary>
        /// Read-only here; ResetModifiedByUser is the only member shown that clears it.
        /// </summary>
        bool IsModifiedByUser { get; }
        /// <summary>
        /// Settable, so one instance can hold either raw or converted values; readers must check it
        /// before interpreting a value.
        /// </summary>
        bool ParameterValuesAreRaw { get; set; }
        
        /// <summary>
        /// Resets the modified by user flag to false when it has been added to the value provider's info.
        /// </summary>
        void ResetModifiedByUser();

        /// <summary>
        /// Takes a model string along with a numeric value and a multiplier.
        /// </summary>
        void SetModelString(string model, long value, int multiplier);
        void Clear();
        void AddMenu(IMenu menu);
        void ClearMenu(int menuNumber);
    }
}
