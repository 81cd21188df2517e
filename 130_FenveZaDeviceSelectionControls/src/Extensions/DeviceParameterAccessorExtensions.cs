/*
 * Looks a parameter up by name among those whose parent menu is in the given slot, then fetches it
 * by menu and parameter number; a null accessor or no match gives null, and two matches throw.
 */
using System.Linq;
using FenveZa.Parameters;

namespace FenveZa.DeviceSelectionControls.Extensions
{
	public static class DeviceParameterAccessorExtensions
	{
		public static IParameter Parameter(this IDeviceParameterAccessor accessor, string parameterName, int slotNumber)
		{
			var parameter = accessor?.ParameterSearch(parameterName)?.SingleOrDefault(parameter => parameter.ParentMenu.SlotNumber == slotNumber);
			if (parameter == null)
			{
				return null;
			}

			return accessor.Parameter(parameter.MenuNumber, parameter.Number);
		}
	}
}
