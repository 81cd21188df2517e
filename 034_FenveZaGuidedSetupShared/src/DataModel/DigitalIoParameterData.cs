/*
 * Holds a digital I/O terminal's data. Json.NET builds it through the marked constructor, which
 * passes every field on to the shared base with the I/O type fixed to digital.
 */
using Newtonsoft.Json;
using FenveZa.GuidedSetup.Shared.Enums;

namespace FenveZa.GuidedSetup.Shared.DataModel
{
    public sealed class DigitalIoParameterData : IoParameterData, IDigitalIoParameterData
    {
        /// <summary>
        /// Json.NET matches these parameter names to the JSON property names, so renaming a
        /// parameter stops that field from being read.
        /// </summary>
        [JsonConstructor]
        public DigitalIoParameterData(
            int productId,
            string? terminal,
            string? commonName,
            string? controlParameterName,
            int? controlValue,
            string? modeParameterName,
            int? modeValue,
            string? pointerParameterName,
            string? scalingParameterName)
            : base(IoType.Digital, productId, terminal, commonName, controlParameterName, controlValue, modeParameterName,
                modeValue, pointerParameterName, scalingParameterName)
        {
        }
    }
}
