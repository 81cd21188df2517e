/*
 * Drives the device list and the guide URL that the browser view shows. The constructor creates
 * one empty DeviceCategory per DeviceType, subscribes to the static
 * DeviceSupportProvider.BuildCompleted event and starts an asynchronous build of the device
 * support data. When the build ends, the products are sorted into those categories on the UI
 * dispatcher. Choosing a device looks up its parameter reference guide and sets WebUrl.
 * _browserCache remembers which device first opened each URL, so browser navigation can reselect
 * that device.
 */
using FenveZa.Devices;
using System;
using System.Windows.Input;
using System.Collections.Generic;
using System.IO;
using FenveZa.PRG_Viewer.EventArgs;
using FenveZa.PRG_Viewer.Objects;
using FenveZa.PRG_Viewer.Commands;
using FenveZa.PRG_Viewer.Strings;
using System.Windows;
using System.Linq;
using System.Web;
using FenveZa.DeviceSupport;
using FenveZa.Common.Extensions;

namespace FenveZa.PRG_Viewer.ViewModels
{
	public class PRGViewerViewModel : ViewModelBase, IDisposable
	{
		#region - Fields -
		/// <summary>
		/// Name of the list-only placeholder selected at start; IsDeviceSelected is false while it
		/// is selected.
		/// </summary>
		private const string NoDevice = "None";

		private string _webUrl;
		private bool _devicesLoaded;
		private PRGViewerDevice _selectedDevice;
		private ICommand _deviceSelectedCommand;
		private bool _canNavigateForward = false;
		private bool _canNavigateBackward = false;
		private bool _canSearch = false;
		/// <summary>
		/// Maps a WebUrl to the type and name of the first device that opened it; later devices
		/// with the same URL, such as several sharing the NoPRG text, do not overwrite that entry.
		/// </summary>
		private Dictionary<string, Tuple<DeviceType, string>> _browserCache;
		#endregion

		#region - Properties -

		public string WebUrl
		{
			get { return _webUrl; }
			set
			{
				if (_webUrl == value) return;
				_webUrl = value;
				OnPropertyChanged(nameof(WebUrl));
			}
		}
		public bool DevicesLoaded
		{
			get { return _devicesLoaded; }
			set
			{
				if (_devicesLoaded == value) return;
				_devicesLoaded = value;
				OnPropertyChanged(nameof(DevicesLoaded));
			}
		}
		public PRGViewerDevice SelectedDevice
		{
			get { return _selectedDevice; }
			set
			{
				if (_selectedDevice == value) return;
				_selectedDevice = value;
				// The guide lookup runs before the change notifications, so WebUrl is already
				// updated by the time listeners hear that SelectedDevice changed.
				OnSelectedDeviceChanged();
				OnPropertyChanged(nameof(SelectedDevice));
				OnPropertyChanged(nameof(IsDeviceSelected));
			}
		}

		public bool CanNavigateForward
		{
			get { return _canNavigateForward; }
			set
			{
				if (_canNavigateForward == value) return;
				_canNavigateForward = value;
				OnPropertyChanged(nameof(CanNavigateForward));
			}
		}
		public bool CanNavigateBackward
		{
			get { return _canNavigateBackward; }
			set
			{
				if (_canNavigateBackward == value) return;
				_canNavigateBackward = value;
				OnPropertyChanged(nameof(CanNavigateBackward));
			}
		}
		public bool CanSearch
		{
			get { return _canSearch; }
			set
			{
				if (_canSearch == value) return;
				_canSearch = value;
				OnPropertyChanged(nameof(CanSearch));
			}
		}
		public bool IsDeviceSelected
		{
			get
			{
				return SelectedDevice != null && SelectedDevice.Name != NoDevice;
			}
		}
		public IDictionary<DeviceType, DeviceCategory> DeviceCategories { get; private set; }
		#endregion

		#region - ICommand Objects -
		public ICommand DeviceSelected { get { return _deviceSelectedCommand; } }
		#endregion

		#region - Constructor -
		public PRGViewerViewModel()
		{
			_browserCache = new Dictionary<string, Tuple<DeviceType, string>>();

			// Every DeviceType key must exist before the build completes, because BuildCompleted
			// adds devices through the DeviceCategories indexer, which would throw for a missing
			// key.
			this.InitialiseDevicesCollection();

			this._deviceSelectedCommand = new ActionCommand(
				parameter =>
				{
					OnDeviceSelected(parameter);
				},
				parameter => true);
			string deviceSupportDir = AppDomain.CurrentDomain.BaseDirectory + @"Data\DeviceSupport";
			// The device support data is expected in Data\DeviceSupport under the application
			// folder; without it the constructor throws and no build starts.
			if (!Directory.Exists(deviceSupportDir))
				throw new DirectoryNotFoundException(string.Format(SR.DeviceSupportScanPathNotFound, deviceSupportDir));
			var bo = BuildOptions.DefaultSecurity;
			bo.ScanPaths.Add(deviceSupportDir);

			// The handler is attached before BuildAsync starts, so the completion cannot be
			// missed; Dispose detaches it because the static event would otherwise keep this
			// instance reachable.
			DeviceSupportProvider.BuildCompleted += DeviceSupportProvider_BuildCompleted;
			DeviceSupportProvider.BuildAsync(bo);
		} 
		#endregion

		#region - Methods -
		public void BrowserAddressChangedCallback(string address)
		{
			var searchItem = HttpUtility.UrlDecode(address);
			// Only reselects when the browser has left the selected device's own page (WebUrl) for a
			// page another device opened first; the device check also stops a loop through
			// SelectedDevice and WebUrl.
			if (searchItem != HttpUtility.UrlDecode(WebUrl) &&
				_browserCache.ContainsKey(searchItem) &&
				SelectedDevice.Name != _browserCache[searchItem].Item2 &&
				DeviceCategories.ContainsKey(_browserCache[searchItem].Item1))
			{
				// If the cached name is no longer in that category, the selection stays as it is.
				var device = DeviceCategories[_browserCache[searchItem].Item1]
					.Devices.FirstOrDefault(d => d.Name == _browserCache[searchItem].Item2);
				if (device != null)
					SelectedDevice = device;
			}
		}

		private void DeviceSupportProvider_BuildCompleted(object sender, BuildCompletedEventArgs e)
		{
			// DevicesLoaded is set on the thread that raises the event, before the list is filled;
			// the collection changes are sent through the dispatcher so the ObservableCollections
			// are changed on the application's UI thread.
			DevicesLoaded = true;
			bool evcAdded = false;
			System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
			{
				foreach (var product in DeviceSupportProvider.DeviceProvider.Products())
				{
					// Family 500 products get one entry per version, named like "Product
					// (version)", instead of one entry per product.
					if (product.Family.Value == 500)
					{
						foreach (var version in DeviceSupportProvider.DeviceProvider.Versions(product))
						{
							string name = $"{version.Product.Name} ({version.Version})";
							PRGViewerDevice mpd = new PRGViewerDevice(version, name, null, true);
							DeviceCategories[mpd.Type].Devices.Add(mpd);
						}
						continue;
					}
					PRGViewerDevice pd = null;
					var type = DeviceHelper.GetDeviceType(product);
					if (type == DeviceType.EVC)
					{
						// Only the first EVC product is added, under the shared name EVCxxxxx;
						// every later EVC product is skipped.
						if (evcAdded) continue;
						pd = new PRGViewerDevice(product, "EVCxxxxx", type, false);
						evcAdded = true;
					}
					else
					{
						pd = new PRGViewerDevice(product, type);
					}
					if (pd != null)
						DeviceCategories[pd.Type].Devices.Add(pd);
				}
				OnPropertyChanged(nameof(DeviceCategories));
			}));
		}

		private void OnSelectedDeviceChanged()
		{
			// List-only entries, such as the None placeholder, leave WebUrl unchanged.
			if (SelectedDevice != null && !SelectedDevice.IsListOnly)
			{
				var device = SelectedDevice.IsVersioned
									? DeviceSupportProvider.DeviceProvider.GetDevice(SelectedDevice.Classifier)
									: DeviceSupportProvider.DeviceProvider.GetDevice(SelectedDevice.Family, SelectedDevice.Product);
				// A device without a guide gets the NoPRG text, which the view renders as a
				// message instead of loading it as an address.
				if (device != null && device.ParameterReferenceGuide != null)
					WebUrl = device.ParameterReferenceGuide;
				else
					WebUrl = SR.NoPRG;

				if (!_browserCache.ContainsKey(WebUrl))
					_browserCache.Add(WebUrl, new Tuple<DeviceType, string>(SelectedDevice.Type, SelectedDevice.Name));
			}
		}

		private void OnDeviceSelected(object parameter)
		{
			if (parameter is PRGViewerDevice device)
				this.SelectedDevice = device;
		}

		/// <summary>
		/// Construct initial collection containing only message about device selection before the device
		/// support provider is build to allow the asyncronous call to build the list
		/// </summary>
		private void InitialiseDevicesCollection()
		{
			SelectedDevice = PRGViewerDevice.ListOnlyPRGViewerDevice(NoDevice);
			this.DeviceCategories = new Dictionary<DeviceType, DeviceCategory>();
			foreach (DeviceType deviceType in Enum.GetValues(typeof(DeviceType)))
				this.DeviceCategories.Add(deviceType, new DeviceCategory(deviceType));
		}

		public void Dispose()
		{
			DeviceSupportProvider.BuildCompleted -= DeviceSupportProvider_BuildCompleted;
		}
		#endregion
	}
}
