/*
 * Elevator variant of the property-changed handler. It overrides only the hook that picks the
 * mode-dependent polled parameters and points it at the Elevator mode's list.
 */
using System.Runtime.CompilerServices;
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Connection;

namespace FenveZa.DeviceSupport.GT8.Plugins.Elevator.Method
{
   [DeviceMethodMetadataAttributes("PropertyChanged", 0, 8, 9, 33, 70)]
   public class PropertyChanged : Base.Method.PropertyChanged
   {
      #region PropertyChanged Members
	  protected override void AddRemoveModeDependentParametersOnPoll(IDevice device, bool add)
	  {
		 Plugins.Elevator.Property.Mode.AddRemoveModeDependentParametersOnPoll(device, add);
	  }
	  #endregion
   }
}
