using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENLEZA.Aoi.Helpers
{
    public partial class IoParameterHelper
    {
        /// <summary>
        /// The "not used" choice first, then the drive's own I/O, then the I/O of the module in each
        /// occupied slot. Pointers always point at drive parameters, found in the cached repository.
        /// </summary>
        private IEnumerable<IoParameter> ListIoParametersImp(
            ICachedParameterRepository parameterRepository,
            IConnectDevice connectDevice,
            Func<string, IParameter> findParameterName,
            Func<IEnumerable<IoParameterData>> driveParameters,
            Func<IEnumerable<IoParameterData>> moduleParameters)
        {
            var result = new List<IoParameter> { NotUsedParameter };
            Func<int, int, IParameter> findPointedAtParameter = parameterRepository.Parameter;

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
