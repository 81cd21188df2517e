/*
 * Data source for encoder parameter maps, drive port maps, and int-to-string setup maps chosen by
 * an enum type. The isPort1 argument defaults to true.
 */
using System;
using System.Collections.Generic;

using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.DataModel;

namespace FenveZa.GuidedSetup.Shared.Repositories
{
    public interface ISlotEncoderDataRepository
    {
        IEnumerable<EncoderParametersMap> GetEncoderParametersMap();

        IDictionary<int, string> GetEncoderSetupParameterMap<T>(bool isPort1 = true) where T : Enum;

        IEnumerable<DrivePort> GetDrivePortsMap();
    }
}
