/*
 * Looks up a named parameter in one menu of the connected device, where the menu is picked from
 * the slot and port the repository was built with. Both lookups return null when the device, its
 * menu list, the menu or a matching parameter is missing.
 */
using System;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;

namespace FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories.SlotParameterRepository
{
    public class SlotMenuParameterRepository : ISlotParameterRepository
    {
        private const int MenuBaseNumber = 14;
        private const int Port2BaseNumber = 10;

        private readonly IConnectDevice _connectDevice;
        private readonly int _slot;
        private readonly int _port;

        public SlotMenuParameterRepository(IConnectDevice connectDevice, int slot, int port)
        {
            _connectDevice = connectDevice;
            _slot = slot;
            _port = port;
        }

        public IParameter Parameter(string parameterName)
        {
            // The menu number is 14 plus the slot, plus 10 more for any port above 1. For example,
            // slot 2 on port 1 gives menu 16, and slot 2 on port 2 gives menu 26.
            var menuNumber = MenuBaseNumber + _slot;

            if (_port > 1)
            {
                menuNumber += Port2BaseNumber;
            }

            // Null-conditional access means a null device or menu list gives null here instead of
            // throwing.
            var parameterConfiguration = _connectDevice?.Menus?.FirstOrDefault(x => x.Number == menuNumber);

            if (parameterConfiguration != null)
            {
                var parameter = parameterConfiguration.Parameters.FirstOrDefault(p => string.Equals(p.Name, parameterName, StringComparison.InvariantCultureIgnoreCase));

                // Reading Name is a probe: if it throws, the caller gets null rather than the
                // parameter.
                try
                {
                    var name = parameter?.Name;
                }
                catch
                {
                    return null;
                }

                return parameter;
            }

            return null;
        }

        public IParameter Parameter<T>(T parameterName) where T : Enum
        {
            // The enum member's name is used as the parameter name, and the match ignores case.
            return Parameter(parameterName.ToString());
        }
    }
}
