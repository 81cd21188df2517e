/*
 * Raises an error unless the device mode is one of 1, 2 or 3, re-checked on Activate and whenever
 * the underlying device raises a Mode property change. The host is kept from Initialise, so
 * Initialise must come before ManageEventHandlers or Activate.
 */
using System;
using System.ComponentModel;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Conditions.Error
{
	public class DriveModeCondition : ErrorCondition
	{
		IConnectViewHost3 _connectViewHost3;

		public override void Initialise(IConnectViewHost3 connectViewHost)
		{
			_connectViewHost3 = connectViewHost;
		}

		public override void Activate()
		{
			Device_OnModeChanged(this, new PropertyChangedEventArgs(""));
		}

		public override void ManageEventHandlers(bool isAdd)
		{
			if (isAdd)
			{
				PropertyChangedEventManager.RemoveHandler(_connectViewHost3.Device.UnderlyingDevice, Device_OnModeChanged, "Mode");
				PropertyChangedEventManager.AddHandler(_connectViewHost3.Device.UnderlyingDevice, Device_OnModeChanged, "Mode");
			}
			else
			{
				PropertyChangedEventManager.RemoveHandler(_connectViewHost3.Device.UnderlyingDevice, Device_OnModeChanged, "Mode");
			}
		}

		private void Device_OnModeChanged(object sender, PropertyChangedEventArgs e)
		{
			long[] validModes = new long[] {1,2,3};
			bool valid = false;

			// A null Mode or Mode value counts as invalid and triggers; for example mode 2 clears
			// the condition and mode 0 triggers it.
			if ((_connectViewHost3.Device.Mode?.Value) != null)
			{
				valid = validModes.Contains(_connectViewHost3.Device.Mode.Value);
			}

			IsTriggered = !valid;
			Message = valid ? "" : SR.DriveModeCondition_Message;
		}
	}
}
