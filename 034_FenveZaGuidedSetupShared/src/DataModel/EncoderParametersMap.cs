/*
 * For one encoder type, device port and linear setting, maps each parameter name to a flag.
 */
using System.Collections.Generic;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.Fields.Encoder;

namespace FenveZa.GuidedSetup.Shared.DataModel
{
    public sealed class EncoderParametersMap : EncoderDataModelBase
    {
        public DevicePortNumber DevicePortNumber { get; set; }

        public bool IsLinear { get; set; }

        /// <summary>
        /// null! only silences the nullable warning, so the map stays null until a caller sets it.
        /// </summary>
        public Dictionary<string, bool> ParameterMap { get; set; } = null!;
    }
}
