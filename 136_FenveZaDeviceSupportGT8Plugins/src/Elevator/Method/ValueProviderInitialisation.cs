/*
 * Elevator variant of value-provider initialisation. It overrides only the hook that picks the
 * polled mode-dependent parameters and points it at the Elevator mode's list.
 */
using FenveZa.Devices;
using System.Runtime.CompilerServices;

namespace FenveZa.DeviceSupport.GT8.Plugins.Elevator.Method
{
   [DeviceMethodMetadataAttributes("ValueProviderInitialisation", 0, 8, 9, 33, 70)]
   public class ValueProviderInitialisation : Base.Method.ValueProviderInitialisation
   {
      #region ValueProviderInitialisation Members
	  protected override void AddRemoveModeDependentParametersOnPoll(IDevice device, bool add)
	  {
		 Plugins.Elevator.Property.Mode.AddRemoveModeDependentParametersOnPoll(device, add);
	  }
	  #endregion
   }
}
