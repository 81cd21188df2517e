/*
 * Gives per-port encoder setup data keyed by EncoderDrivePortOrder: an availability check, a
 * parameter finder and a default name. It also maps a port number and selected value to an
 * EncoderType and tests for the required type.
 */
using System;
using System.Collections.Generic;
using FenveZa.Slots;
using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.Fields.Encoder;

using ParameterFinderFunction = System.Func<string, FenveZa.Parameters.IParameter>;

namespace RENLEZA.Aoi.Helpers
{
    public interface IEncoderSetupHelper
    {
        /// <summary>
        /// Each entry tests one port order against a DrivePort and three ISlot values, and reading
        /// an absent key through the indexer throws KeyNotFoundException.
        /// </summary>
        Dictionary<EncoderDrivePortOrder, Func<DrivePort, ISlot, ISlot, ISlot, bool>> IsEncoderAvailable { get; }

        ParameterFinderFunction ParameterFinderFunction(EncoderDrivePortOrder encoderDrivePortOrder);

        EncoderType EncoderTypeMap(int portNumber, long selectedEncoderValue);

        string DefaultEncoderName(EncoderDrivePortOrder encoderDrivePortOrder);

        Func<long, bool> IsRequiredEncoderType { get; }
    }
}
