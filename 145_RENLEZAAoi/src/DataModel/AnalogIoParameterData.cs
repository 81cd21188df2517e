/*
 * Analog I/O parameter record: adds no state and fixes IoType to Analog, forwarding every other
 * argument unchanged to IoParameterData.
 */
namespace RENLEZA.Aoi.DataModel
{
    using RENLEZA.Aoi.Enums;
    using Newtonsoft.Json;

    /// <inheritdoc cref="IoParameterData"/>
    public class AnalogIoParameterData : IoParameterData
    {
        /// <summary>
        /// Newtonsoft.Json binds JSON properties to these parameters by name; IoType is not read
        /// from the JSON.
        /// </summary>
        [JsonConstructor]
        public AnalogIoParameterData(int productId, string terminal, string commonName, string controlParameterName, int? controlValue, string modeParameterName, int? modeValue, string pointerParameterName)
            : base(IoType.Analog, productId, terminal, commonName, controlParameterName, controlValue, modeParameterName, modeValue, pointerParameterName)
        {
        }
    }
}
