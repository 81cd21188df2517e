/*
 * Lets a user choose which option module sits in one drive slot. Initialize binds to a slot once
 * and builds the choices: one per device name at its highest version, with the helper's empty
 * module first. It then picks the entry matching the fitted device and subscribes to the parent
 * device's SlotChanged. Setting SelectedDevice to a non-null value runs SetModuleFunc through the
 * change slot module service, which writes the product value to the slot. A change reported for
 * this slot rebuilds both the list and the selection.
 */
namespace RENLEZA.Aoi.Models.OptionModule
{
	#region Using directives

	using System.Collections.Generic;
	using System.Linq;
	using FenveZa.Connect.Extensions;
	using FenveZa.Devices;
	using RENLEZA.Aoi.Helpers;
	using RENLEZA.Aoi.Services.ChangeSlotModuleService;
	using RENLEZA.Aoi.ViewModels;
	using FenveZa.Common.Utils.General;

	#endregion

	/// <summary>
	/// Implementation of the <see cref="IOptionModuleSelectorModel"/>
	/// </summary>
	public class OptionModuleSelectorModel : BindableBase, IOptionModuleSelectorModel
	{
		#region Fields

		private readonly IChangeSlotModuleService _changeSlotModuleService;
		private readonly IOptionModuleSelectorHelper _optionModuleSelectorHelper;
		private IClassifier _selectedDevice;
		/// <summary>
		/// Protected so derived selectors can read it; while true, the SelectedDevice setter raises
		/// no change notification.
		/// </summary>
		protected bool IsLoading;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor that takes the service and the helper
		/// </summary>
		/// <param name="changeSlotModuleService">Instance of the change slot module service</param>
		/// <param name="optionModuleSelectorHelper">Instance of the option module selector helper</param>
		public OptionModuleSelectorModel(IChangeSlotModuleService changeSlotModuleService, IOptionModuleSelectorHelper optionModuleSelectorHelper)
		{
			_changeSlotModuleService = changeSlotModuleService;
			_optionModuleSelectorHelper = optionModuleSelectorHelper;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// <see cref="IOptionModuleSelectorModel.Initialize"/>
		/// </summary>
		public virtual void Initialize(IConnectDeviceSlot slot)
		{
			Requires.NotNull(slot, nameof(IConnectDeviceSlot));

			// A second call, even with another slot, keeps the first slot and its subscription.
			if (Slot != null)
			{
				return;
			}

			// Set before the selection is made, so the setter still writes the module but notifies
			// nothing.
			IsLoading = true;
			Slot = slot;
			// Built first because GetSelectedDevice searches this list.
			AvailableOptionModules = GetAvailableOptionModules();
			SelectedDevice = GetSelectedDevice();
			IsLoading = false;

			slot.ParentDevice.SlotChanged += OnSlotDeviceChanged;
		}
		
		/// <summary>
		/// <see cref="IOptionModuleSelectorModel.SelectedDevice"/>
		/// </summary>
		public virtual IClassifier SelectedDevice
		{
			get => _selectedDevice;
			set
			{
				// Reassigning the current entry, or null over null, writes nothing and notifies
				// nothing.
				if (Equals(_selectedDevice, value))
				{
					return;
				}

				_selectedDevice = value;
				// Setting null clears the selection but leaves the slot's module untouched.
				if (_selectedDevice != null)
				{
					_changeSlotModuleService.ChangeSlotModule(SetModuleFunc);
				}

				if (!IsLoading)
				{
					RaisePropertyChanged(nameof(SelectedDevice));
				}
			}
		}

		/// <summary>
		/// <see cref="IOptionModuleSelectorModel.IsEmpty"/>
		/// </summary>
		public bool IsEmpty => Equals(SelectedDevice, _optionModuleSelectorHelper.EmptyOptionModule);
		
		/// <summary>
		/// <see cref="IOptionModuleSelectorModel.Slot"/>
		/// </summary>
		public IConnectDeviceSlot Slot { get; private set; }

		/// <summary>
		/// <see cref="IOptionModuleSelectorModel.SlotNumber"/>
		/// </summary>
		public int SlotNumber => Slot?.SlotNumber ?? -1;
		
		/// <summary>
		/// <see cref="IOptionModuleSelectorModel.AvailableOptionModules"/>
		/// </summary>
		public IList<IClassifier> AvailableOptionModules { get; private set; }

		/// <summary>
		/// <see cref="IOptionModuleSelectorModel.IsEnabled"/>
		/// </summary>
		public bool IsEnabled => Slot?.SlotType != FenveZa.Slots.SlotType.IsengardOptionModule ;

		#endregion

		#region Private methods
		protected void SetModuleFunc()
		{
			// With no selection or no product value, 0 is written; with no slot, nothing happens.
			Slot?.SetModule(SelectedDevice?.Product?.Value ?? default(int));
		}
		
		private List<IClassifier> GetAvailableOptionModules()
		{
			// Keeps one entry per device name, the highest Version.Value; e.g. A v1, A v3, B v2
			// give A v3 and B v2, in first-appearance order.
			List<IClassifier> result =
				Slot?.AvailableOptions?.GroupBy(x => x.DeviceName).Select(x => x.OrderByDescending(v => v.Version.Value).First()).ToList();

			// No slot or no option list still yields a list holding the empty module.
			if (result == null)
			{
				result = new List<IClassifier>();
			}

			// Index 0 is the fallback GetSelectedDevice uses.
			result.Insert(0, _optionModuleSelectorHelper.EmptyOptionModule);
			return result;
		}

		private IClassifier GetSelectedDevice()
		{
			string deviceName = Slot?.Device?.Classifier?.DeviceName;
			IClassifier item = AvailableOptionModules.FirstOrDefault(x => string.Equals(x.DeviceName, deviceName));
			int index = AvailableOptionModules.IndexOf(item);
			// An unmatched or missing device name gives -1, clamped to 0, so the empty module is
			// chosen.
			index = index < 0 ? 0 : index;
			return AvailableOptionModules[index];
		}

		private void OnSlotDeviceChanged(object sender, FenveZa.Connect.Extensions.SlotChangedEventArgs e)
		{
			// Changes to other slots of the same device are ignored.
			if (e.SlotNumber != Slot.SlotNumber)
			{
				return;
			}

			AvailableOptionModules = GetAvailableOptionModules();
			// The private setter raises nothing, so the new list is announced here before the
			// selection is recomputed.
			RaisePropertyChanged(nameof(AvailableOptionModules));
			// Goes through the setter, so a different entry writes the module again and notifies.
			SelectedDevice = GetSelectedDevice();
		}
		#endregion
	}
}
