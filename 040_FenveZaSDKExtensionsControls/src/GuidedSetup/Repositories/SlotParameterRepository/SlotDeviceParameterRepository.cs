/*
 * Reads parameters of the option module fitted in one slot, by name or by enum member name. Both
 * lookups share ParameterImp, which returns null when there is no slot or no device in it.
 */
using System;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories.SlotParameterRepository
{
    public class SlotDeviceParameterRepository : ISlotParameterRepository
    {
        private readonly IConnectDeviceSlot _slot;

        public SlotDeviceParameterRepository(IConnectDeviceSlot slot)
        {
            _slot = slot;
        }

        public IParameter Parameter(string parameterName)
        {
            return ParameterImp(parameterName);
        }

        /// <summary>
        /// The member's name is the parameter name, so a member Foo looks up "Foo".
        /// </summary>
        public IParameter Parameter<T>(T parameterName) where T : Enum
        {
            return ParameterImp(parameterName.ToString());
        }

        private IParameter ParameterImp(string parameterName)
        {
            if (_slot?.Device == null)
            {
                return null;
            }

            // Any device that is not an option module throws NotSupportedException instead of
            // being read directly.
            if (_slot.Device.Type != DeviceType.Option)
            {
                throw new NotSupportedException("This method should never be used directly on a drive object " +
                                                "as it by passes the cached mechanism offered by the base view");
            }

            return _slot.Device.Parameter(parameterName);
        }
    }
}
