/*
 * Encoder setup helper contract. For each port order it gives an availability check over a drive
 * port and three slots, a parameter lookup by name and a default name. It also maps a port number
 * and selected value to an EncoderType, and tests encoder type values.
 */
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.GuidedSetup.Shared.Fields.Encoder;

using FenveZa.Slots;

using System;
using System.Collections.Generic;

namespace FenveZa.GuidedSetup.Shared.Helpers
{
    public interface IEncoderSetupHelper
    {
        Dictionary<EncoderDrivePortOrder, Func<DrivePort, ISlot, ISlot, ISlot, bool>> IsEncoderAvailable { get; }

        Func<string, FenveZa.Parameters.IParameter> ParameterFinderFunction(EncoderDrivePortOrder encoderDrivePortOrder);

        EncoderType EncoderTypeMap(int portNumber, long selectedEncoderValue);

        string DefaultEncoderName(EncoderDrivePortOrder encoderDrivePortOrder);
        Func<long, bool> IsRequiredEncoderType { get;}
    }
}
