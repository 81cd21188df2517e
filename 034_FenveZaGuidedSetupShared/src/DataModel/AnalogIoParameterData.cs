/*
 * Analog kind of I/O parameter data: every constructor argument goes unchanged to the base, with
 * the I/O type fixed to analog.
 */
namespace FenveZa.GuidedSetup.Shared.DataModel
{
    using FenveZa.GuidedSetup.Shared.Enums;
    using Newtonsoft.Json;

    /// <inheritdoc cref="IoParameterData"/>
    public class AnalogIoParameterData : IoParameterData, IAnalogIoParameterData
    {
        /// <summary>
        /// Json.NET builds instances through this constructor, matching JSON properties to the
        /// parameter names.
        /// </summary>
        [JsonConstructor]
        public AnalogIoParameterData(int productId, string terminal, string commonName, string controlParameterName, int? controlValue, string modeParameterName, int? modeValue, string pointerParameterName, string scalingParameterName)
            : base(IoType.Analog, productId, terminal, commonName, controlParameterName, controlValue, modeParameterName, modeValue, pointerParameterName, scalingParameterName)
        {
        }
    }
}
