using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.GuidedSetup.Shared.Helpers
{
    public partial class IoParameterHelper
    {
        /// <summary>
        /// The "not used" choice first, then the drive's own I/O, then the I/O of the module in each
        /// occupied slot. Pointers always point at drive parameters, found in the cached repository.
        /// </summary>
        private IEnumerable<IIoParameter> ListIoParametersImp(
            ICachedParameterRepository parameterRepository,
            IConnectDevice connectDevice,
            Func<string, IParameter?> findParameterName,
            Func<IEnumerable<IIoParameterData>> driveParameters,
            Func<IEnumerable<IIoParameterData>> moduleParameters)
        {
            var result = new List<IIoParameter> { NotUsedParameter };
            Func<int, int, IParameter?> findPointedAtParameter = parameterRepository.Parameter;

            result.AddRange(LocateCreateIoParameters(findParameterName, findPointedAtParameter, driveParameters().ToList(), connectDevice.Classifier, Slot.Drive));

            foreach (var slot in connectDevice.Slots?.Values ?? Enumerable.Empty<IConnectDeviceSlot>())
            {
                var module = slot.Device;
                if (module?.Classifier == null)
                {
                    continue;
                }

                result.AddRange(LocateCreateIoParameters(module.Parameter, findPointedAtParameter, moduleParameters().ToList(), module.Classifier, (Slot)slot.SlotNumber));
            }

            return result;
        }
    }
}
