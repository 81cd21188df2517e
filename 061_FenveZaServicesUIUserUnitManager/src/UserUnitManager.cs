namespace FenveZa.Services.UI.UserUnitManager
{
	using System;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.ComponentModel.Composition;
	using System.Linq;
	using FenveZa.Devices;
	using FenveZa.Parameters;
	using FenveZa.PropertyCollection;
	using FenveZa.Services.UI.UserUnitManager.Storage;
	using FenveZa.Services.UI.Views;
	using FenveZa.Slots;
	using FenveZa.Virgo.ProjectActivity;
	using FenveZa.Virgo.ProjectActivity.Projects.Events;
	using FenveZa.Virgo.ProjectActivity.Projects.Management;
	using NLog;

	/// <summary>
	/// implements the user unit manager and service
	/// </summary>
	[Export(typeof(IUserUnitManager))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class UserUnitManager : IUserUnitManager, IPartImportsSatisfiedNotification
	{
		private object _lockObject = new object();

		/// <summary>
		/// Outer key is the device Guid as text (see DeviceKey), inner key is the user unit Id.
		/// Adding a unit with an existing Id replaces it.
		/// </summary>
		private readonly Dictionary<string, Dictionary<Guid, UserUnit>> _userUnits = new Dictionary<string, Dictionary<Guid, UserUnit>>();
		/// <summary>
		/// Held weakly so that a watched collection the caller drops can still be collected. A
		/// collected target just yields no parameters on refresh.
		/// </summary>
		private readonly IList<WeakReference> _managedParameters = new List<WeakReference>();

		private IProject CurrentProject
		{
			get;
			set;
		}

	    /// <inheritdoc/>
     	public event EventHandler<EventArgs> UserUnitsChanged;

		// IPartImportsSatisfiedNotification interface
		#region IPartImportsSatisfiedNotification Interface

		/// <summary>
		/// Gets or sets the project manager.
		/// </summary>
		/// <value>
		/// The project manager.
		/// </value>
		[Import]
		public IProjectManager ProjectManager
		{
			get;
			set;
		}

		/// <summary>
		/// Called by the MEF framework.
		/// </summary>
		public void OnImportsSatisfied()
		{
			this.ProjectManager.CurrentProjectChanged += this.CurrentProjectChanged;
		}

		private void CurrentProjectChanged(object sender, ProjectChangedEventArgs e)
		{
			Log.Info("Current project changed from '" + this.CurrentProject?.Name + "' to '" + e.NewProject?.Name + "'.");
			this.CurrentProject = e.NewProject;
			//remove all user unit information and create new just for the new project
			this.LoadUserUnitsFromDevices();
		}

		#endregion

		#region Private Methods

		private const string _settingKey = "UserUnits";

		private static readonly Logger Log = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Returns the ID (<see cref="string"/>) for <paramref name="device"/>
		/// </summary>
		/// <param name="device">
		///   The <see cref="IDevice"/> that the parameter belongs to
		/// </param>
		/// <returns>A string representation of the <paramref name="device"/> ID</returns>
		private static string DeviceKey(IDevice device)
		{
			// A device that is not an IDeviceBase gives an empty string, so all such devices share
			// one entry.
			return $"{((device as IDeviceBase)?.Guid)}";
		}
		
		/// <summary>
		/// Enumerates all devices in the project
		/// </summary> ///
		private IEnumerable<IDevice> AllProjectDevices
		{
			get
			{
				var allDevices = this.CurrentProject?.Devices.ToList();
				if (allDevices == null)
				{
					// Project failed to load / no devices in it
					return new List<IDevice>();
				}
				// Only devices that are an ISlotAccessor are searched for slots. Options found in
				// slots follow the top-level devices.
				var options = allDevices
					.OfType<ISlotAccessor>()
					.SelectMany(drive => drive.Slots) // Get all slots for all (potential) drive devices,
					.Select(slot => slot.Device     ) // return the option in that slot.
					.OfType<IOption>();
				return allDevices.Concat(options);
			}
		}
	#endregion

		// UserUnitManager interface
		#region UserUnitManager Interface
		/// <summary>
		/// Clears all user units that were created for a previously loaded project. Then reloads all user units as specifed by the current project.
		/// </summary>
		private void LoadUserUnitsFromDevices()
		{
			lock (this._lockObject)
			{
				Log.Debug($"Removing user units for all devices: {_userUnits.Count} dictionaries.");
				// The clear and the reload happen under one lock, so a reader never sees units
				// from the old project mixed with the new one.
				_userUnits.Clear();

				Log.Info("Loading user units for all devices in project '" + this.CurrentProject?.Name + "'.");
				foreach (IDevice device in AllProjectDevices)
				{
					LoadUserUnitsFromDevice(device);
				}
			}
		}

		private void UserUnitsChangedHousekeeping()
		{
			// Parameters are updated before the event is raised, so handlers already see the new
			// units on watched parameters.
			this.RefreshUserUnitsForAllManagedParameterCollections();
			this.UserUnitsChanged?.Invoke(this, new EventArgs()); // Raise UserUnitsChanged
		}

		private void ManagedParameterCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
			{
				// Only added items are mapped. Removed items keep the unit they already had.
				this.UpdateUserUnitsForParameters(e.NewItems.Cast<IParameter>());
			}
		}

		/// <summary>
		/// Call this method after user units preferences for a device has changed.
		/// </summary>
		private void RefreshUserUnitsForAllManagedParameterCollections()
		{
			var result = this._managedParameters
				.SelectMany(reference => (reference?.Target as IEnumerable<IParameter>) ?? Enumerable.Empty<IParameter>());
			this.UpdateUserUnitsForParameters(result);
		}

		/// <summary>
		/// Assigns the matching user unit to each of the given parameters.
		/// </summary>
		private void UpdateUserUnitsForParameters(IEnumerable<IParameter> parameters)
		{
			if (parameters == null)
			{
				return;
			}

			// Distinct keeps a parameter that sits in more than one watched collection from being
			// assigned twice.
			foreach (IParameter parameter in parameters.Distinct())
			{
				if (parameter is IUserUnitObject userUnitObject)
				{
					userUnitObject.UserUnit = GetUserUnit(parameter);
				}
			}
		}
		
		/// <inheritdoc/>
		public void LoadUserUnitsFromDevice(IDevice device)
		{
			if (device is IPropertyCollection propertyCollection)
			{
				lock (this._lockObject)
				{
					// This gives null when the setting is missing, empty or not readable, and Add
					// ignores that. A device with no stored units then gets no entry.
					var setting = SettingsAdapter<List<UserUnit>>.ReadFromSettings(propertyCollection, _settingKey);
					this.Add(device, setting);
				}
			}
		}

		/// <inheritdoc/>
		public void Add(IDevice device, UserUnit userUnit)
		{
			if (device == null)
			{
				return;
			}

			if (userUnit == null)
			{
				return;
			}

			this.Add(device, new List<UserUnit> { userUnit } );
		}

		/// <inheritdoc/>
		public void Add(IDevice device, List<UserUnit> userUnits)
		{
			if (device == null)
			{
				return;
			}

			if (userUnits == null || !userUnits.Any())
			{
				return;
			}

			lock (this._lockObject)
			{
				var key = DeviceKey(device);
				if (!this._userUnits.ContainsKey(key))
				{
					Log.Debug($"Adding user units dictionary for device {key}.");
					this._userUnits[key] = new Dictionary<Guid, UserUnit>();
				}

				Log.Debug($"Adding {userUnits.Count} user units for device {key}.");
				foreach (UserUnit userUnit in userUnits)
				{
					this._userUnits[key][userUnit.Id] = userUnit;
				}

				// This runs even when every Id was already present with the same unit, so
				// UserUnitsChanged can fire with no real change.
				this.UserUnitsChangedHousekeeping();
			}
		}

		/// <inheritdoc/>
		public void Remove(IDevice device)
		{
			if (device == null)
			{
				return;
			}

			lock (this._lockObject)
			{
				var key = DeviceKey(device);
				if (this._userUnits.ContainsKey(key))
				{
					Log.Debug($"Removing user units dictionary for device {key}.");
					this._userUnits.Remove(key);

					this.UserUnitsChangedHousekeeping();
				}
			}
		}

		/// <inheritdoc/>
		public void Remove(IDevice device, Guid userUnitId)
		{
			if (device == null)
			{
				return;
			}

			lock (this._lockObject)
			{
				var key = DeviceKey(device);
				if (!this._userUnits.TryGetValue(key, out Dictionary<Guid, UserUnit> userUnits))
				{
					return;
				}

				userUnits.Remove(userUnitId);

				// This runs even if the Id was not in the dictionary.
				this.UserUnitsChangedHousekeeping();
			}
		}

		/// <inheritdoc/>
		public void SaveChanges(IDevice device)
		{
			if (!(device is IPropertyCollection propertyCollection))
			{
				return;
			}

			lock (this._lockObject)
			{
				// If the device has no entry yet, it is loaded first, so saving an untouched
				// device writes back what it already stored.
				var userUnits = this.GetUserUnits(device);
				Log.Debug($"Saving user units for device {DeviceKey(device)}.");
				SettingsAdapter<List<UserUnit>>.WriteToSettings(propertyCollection, _settingKey, userUnits);
			}
		}

		/// <inheritdoc/>
		public void UndoChanges(IDevice device)
		{
			if (device == null)
			{
				return;
			}

			lock (this._lockObject)
			{
				Log.Debug($"Undoing changes to user units for device {DeviceKey(device)}.");
				// The entry has to go first because Add only merges. Without this, units added
				// since the last save would stay after the reload.
				bool removed = this._userUnits.Remove(DeviceKey(device));
				this.LoadUserUnitsFromDevice(device);
				if (removed && !this._userUnits.ContainsKey(DeviceKey(device)))
				{
					this.UserUnitsChangedHousekeeping();
				}
			}
		}

		/// <inheritdoc/>
		public List<UserUnit> GetUserUnits(IDevice device)
		{
			if (device == null)
			{
				return new List<UserUnit>();
			}

			lock (this._lockObject)
			{
				string key = DeviceKey(device);
				// Lazy load for devices added after the project change. If the device has no
				// stored units, every call tries again and returns an empty list.
				if (!_userUnits.ContainsKey(key))
				{
					Log.Debug($"Loading missing user units for device {key}.");
					this.LoadUserUnitsFromDevice(device);
				}

				// This returns a copy, so callers can change the list without touching the cache.
				var result = this._userUnits.ContainsKey(key) ? this._userUnits[key].Values.ToList() : new List<UserUnit>();
				Log.Debug($"Found {result.Count} user units for device {key}.");
				return result;
			}
		}

		/// <inheritdoc/>
		public UserUnit GetUserUnit(IDevice device, Guid userUnitId)
		{
			return this.GetUserUnits(device).FirstOrDefault(userUnit => userUnit.Id == userUnitId);
		}

		/// <inheritdoc/>
		public UserUnit GetUserUnit(IParameter parameter)
		{
			if (!(parameter?.Owner is IDevice device))
			{
				// Parameter has no device as owner
				return null;
            }

			lock (this._lockObject)
			{
				var key = DeviceKey(device);

				if (!_userUnits.TryGetValue(key, out Dictionary<Guid, UserUnit> userUnits))
				{
					// Device has no user units
					return null;
				}
				// A unit matches when its UnitId equals the parameter's, the name is not
				// blacklisted, and the whitelist is null, empty or holds the name. When several
				// match, the first in dictionary order is used.
				return userUnits.Values.FirstOrDefault(userUnit =>
						userUnit != null 
						&& userUnit.UnitId == parameter?.UnitId 
						&& !userUnit.ParameterBlacklist.Contains(parameter.Name) 
						&& (userUnit.ParameterWhitelist == null || !userUnit.ParameterWhitelist.Any() || userUnit.ParameterWhitelist.Contains(parameter.Name))
				);
			}
		}

		public void Manage(IEnumerable<IParameter> parameterCollection, bool revoke = false)
		{
			if (parameterCollection == null)
			{
				return;
			}
			lock (this._lockObject)
			{
				// This compares by reference, so an equal but different collection counts as a new
				// one.
				var reference = this._managedParameters.FirstOrDefault(x => x.Target == parameterCollection);
				if (revoke)
				{
					// If the collection was never managed, reference is null and Remove has
					// nothing to remove. Units are still cleared on its parameters.
					this._managedParameters.Remove(reference);
					if (parameterCollection is INotifyCollectionChanged notifyingCollection)
					{
						notifyingCollection.CollectionChanged -= ManagedParameterCollection_CollectionChanged;
					}
					foreach (var parameter in parameterCollection.OfType<IUserUnitObject>())
					{
						parameter.UserUnit = null;
					}
				}
				else if (reference == null)
				{
					this._managedParameters.Add(new WeakReference(parameterCollection));
					if (parameterCollection is INotifyCollectionChanged notifyingCollection)
					{
						notifyingCollection.CollectionChanged += ManagedParameterCollection_CollectionChanged;
					}
					this.UpdateUserUnitsForParameters(parameterCollection);
				}
			}
		}
	#endregion
	}
}
