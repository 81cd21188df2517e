/*
 * Contract for resetting absent I/O on old I/O parameter models; the new-models argument defaults
 * to null.
 */
using System.Collections.Generic;

using FenveZa.GuidedSetup.Shared.Models.Io;

namespace FenveZa.GuidedSetup.Shared.Helpers
{
    public interface IIoParameterContentModelHelper
    {
        void ResetAbsentIo(IEnumerable<IIoParameterModel> oldModels, IEnumerable<IIoParameterModel> newModels = null);
    }
}
