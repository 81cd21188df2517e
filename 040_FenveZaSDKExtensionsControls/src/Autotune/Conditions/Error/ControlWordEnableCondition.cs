/*
 * Raises an error when control-word enable is set while an option module of one product classifier
 * has not disabled drive control. Initialise finds the enable parameter and, from the first
 * matching slot with a Control menu, the DisableDriveControl parameter. ManageEventHandlers
 * listens to Value changes on whichever of the two exist, and both handlers and Activate go
 * through UpdateErrorState. Initialise must run first, since the other methods read the fields it
 * fills.
 */
using System.ComponentModel;
using System.Linq;
using FenveZa.Common.Utils;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;
using FenveZa.Slots;
using NLog;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Conditions.Error
{
	public class ControlWordEnableCondition : ErrorCondition
	{
		IParameter _controlWordEnableParameter;
		IParameter _disableDriveControlParameter;
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		public override void Initialise(IConnectViewHost3 connectViewHost)
		{
			// ControlOverrideEnable is preferred; ControlWordEnable is used only when the first
			// lookup returns null.
			_controlWordEnableParameter = connectViewHost.MonitoredParameters.Parameter("ControlOverrideEnable") ?? connectViewHost.MonitoredParameters.Parameter("ControlWordEnable");
			// Whether locked or not we will just silently fail here, as if control mode is missing it will be flagged elsewhere.
			if (_controlWordEnableParameter == null)
			{
				return;
			}

			IDevice device = connectViewHost.Device.UnderlyingDevice;
			// Only slots holding a device whose classifier matches the product number are
			// considered; if none matches, or none has a Control menu for its slot, the disable
			// parameter stays null and UpdateErrorState never triggers.
			foreach (IDevice slotDevice in device.Slots
				.Where(slot => slot.Device != null)
				.Select(slot => slot.Device)
				.Where(slotDevice => Products.IsOneOf(slotDevice.Classifier, 65967)))
			{
				int slotNum = slotDevice.SlotNumber;

				IMenu menu = device.Menus.FirstOrDefault(m => m.Type == MenuSubType.Control && m.SlotNumber == slotNum);
				if (menu != null)
				{
					_disableDriveControlParameter = menu.Parameter("DisableDriveControl");
					// Monitoring is switched on with this condition as owner so the parameter's
					// Value keeps updating; the loop stops at the first slot that has a menu.
					_disableDriveControlParameter.SetMonitoring(this, true);
					break;
				}
			}
		}

		public override void Activate()
		{
			UpdateErrorState();
		}

		public override void ManageEventHandlers(bool isAdd)
		{
			if (_controlWordEnableParameter == null)
			{
				return;
			}

			if (isAdd)
			{
				// Removing before adding keeps a single subscription when
				// ManageEventHandlers(true) is called more than once.
				PropertyChangedEventManager.RemoveHandler(_controlWordEnableParameter, OnControlWordEnableParameter_ParameterValueChanged, "Value");
				PropertyChangedEventManager.AddHandler(_controlWordEnableParameter, OnControlWordEnableParameter_ParameterValueChanged, "Value");
			}
			else
			{
				PropertyChangedEventManager.RemoveHandler(_controlWordEnableParameter, OnControlWordEnableParameter_ParameterValueChanged, "Value");
			}

			if (_disableDriveControlParameter != null)
			{
				if (isAdd)
				{
					PropertyChangedEventManager.RemoveHandler(_disableDriveControlParameter, DisableDriveControlParameter_PropertyChanged, "Value");
					PropertyChangedEventManager.AddHandler(_disableDriveControlParameter, DisableDriveControlParameter_PropertyChanged, "Value");
				}
				else
				{
					PropertyChangedEventManager.RemoveHandler(_disableDriveControlParameter, DisableDriveControlParameter_PropertyChanged, "Value");
				}
			}
		}

		void OnControlWordEnableParameter_ParameterValueChanged(object sender, PropertyChangedEventArgs e)
		{
			Logger.Debug("Control Word Enable changed to {0}", _controlWordEnableParameter.GetValue());
			UpdateErrorState();
		}

		void DisableDriveControlParameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			Logger.Debug("Disable Drive Control changed to {0}", _disableDriveControlParameter.GetValue());
			UpdateErrorState();
		}

		void UpdateErrorState()
		{
			// Either parameter missing forces the condition off. Otherwise, enable 1 with
			// DisableDriveControl 0 triggers, while enable 0, or DisableDriveControl 1, clears it.
			if (_controlWordEnableParameter == null || _disableDriveControlParameter == null)
			{
				IsTriggered = false;
				return;
			}

			// A nonzero enable value triggers unless drive control is disabled on the option; the message is set regardless of the flag.
			IsTriggered = _controlWordEnableParameter.GetValue().AsInt != 0 && _disableDriveControlParameter.GetValue().AsInt == 0;
			Logger.Debug("Control Word Enable changed to {0}", _controlWordEnableParameter.GetValue());
			Logger.Debug("Disable Drive Control changed to {0}", _disableDriveControlParameter.GetValue());
			Message = SR.ControlWordCondition_EtherCat_Hint;
		}
	}
}
