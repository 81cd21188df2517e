/*
 * Clears the selection on I/O models that are no longer present in a new set, or on all of them
 * when no new set is given.
 */
using FenveZa.GuidedSetup.Shared.Models;
using FenveZa.GuidedSetup.Shared.Models.Io;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.GuidedSetup.Shared.Helpers
{
    public sealed class IoParameterContentModelHelper : IIoParameterContentModelHelper
    {
        public void ResetAbsentIo(
            IEnumerable<IIoParameterModel>? oldModels,
            IEnumerable<IIoParameterModel>? newModels = null)
        {
            if (oldModels is null)
            {
                return;
            }

            // A null new set means everything is absent, so every old model is reset.
            if (newModels is null)
            {
                foreach (var source in oldModels)
                {
                    source.ResetSelectedItem();
                }
            }
            else
            {
                // Models are matched by TargetParameterComparer rather than by reference, and
                // Except yields each distinct old model only once.
                foreach (var absentModel in oldModels.Except(
                             newModels,
                             IoParameterModel.TargetParameterComparer))
                {
                    absentModel.ResetSelectedItem();
                }
            }
        }
    }
}
