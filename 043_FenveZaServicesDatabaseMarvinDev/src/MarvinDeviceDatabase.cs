using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using FenveZa.ActivityShell.Application.Systems;
using FenveZa.Common.Weak;
using FenveZa.DeviceSupport;
using FenveZa.Devices;
using FenveZa.Services.Devices.Database;
using NLog;

namespace FenveZa.Services.Database.MarvinDeviceData
{
	/// <summary>
	/// Exported through MEF as the device database, backed by the static device support provider.
	/// </summary>
	[Export(typeof(IDeviceDatabase))]
	public class MarvinDeviceDatabase : IDeviceDatabase, INotifyPropertyChanged
	{
		#region Fields

		/// <summary>NLog logger.</summary>
		private static readonly Logger Log = NLog.LogManager.GetCurrentClassLogger();

		private List<IClassifier> _devices;
		private bool _isLoaded;

		#endregion

		public MarvinDeviceDatabase()
		{
			// If the provider was built before this instance existed, the build event has already
			// fired and would never set the flag.
			if (DeviceSupportProvider.IsBuilt)
			{
				// This is not very nice, but I think that we are stuck with it as an old library isn't being updated with a fix
				IsLoaded = true;
			}

			// Static event, so the provider keeps this instance alive.
			DeviceSupportProvider.BuildCompleted += OnDeviceSupportProviderBuilt;
		}

		#region Events, Event Handlers, EventRaisers

		private readonly WeakEventManager WeakEventManager = new WeakEventManager();

		/// <summary>
		/// An event raised when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add { WeakEventManager.AddEventHandler(value, nameof(PropertyChanged)); }
			remove { WeakEventManager.RemoveEventHandler(value, nameof(PropertyChanged)); }
		}

		private void RaisePropertyChanged([CallerMemberName] string propertyName = "")
		{
			WeakEventManager.HandleEvent(nameof(PropertyChanged), this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
		#region public properties

		public bool IsLoaded
		{
			get { return _isLoaded; }
			private set
			{
				if (value != _isLoaded)
				{
					_isLoaded = value;
					RaisePropertyChanged();
				}
			}
		}

		#endregion

		#region public methods
		/// <inheritDoc />
		public bool IsClassifierSupported(IClassifier classifier)
		{
			bool result = false;
			try
			{
				// A missing product or family is caught and logged, and reads as unsupported.
				result = IsProductDerivativeSupported(classifier.Product.Value, classifier.Family.Value) != null;
			}
			catch (Exception ex)
			{
				Log.Error(ex, "IsClassifierSupported ");
			}
			return result;
		}

		/// <inheritDoc />
		public ImageSource GetImage(IDevice device, DeviceImageType imageType = default(DeviceImageType))
		{
			Stream imageStream = DeviceSupportProvider.ImageProvider.GetImage(device, imageType);
			return ImageSourceImpl(imageStream);
		}

		/// <inheritDoc />
		public ImageSource GetImage(Uri uri)
		{
			Stream imageStream = DeviceSupportProvider.ImageProvider.GetImage(uri);
			return ImageSourceImpl(imageStream);
		}

		/// <inheritDoc />
		public IDrive CreateAnonymousDrive()
		{
			Log.Info("CreateAnonymousDrive");
			Drive drive = new Drive();
			try
			{
				drive.Initialise();
			}
			catch
			{
				// Marvin 'Initialise' will handle the log messages, so don't need to repeat here
				drive = null;
			}

			return drive;
		}

		/// <inheritDoc />
		public IDrive CreateFullDrive(IClassifier classifier)
		{
			Log.Info("CreateFullDrive for Classifier.Product.Value={0}",
				classifier != null && classifier.Product != null ? classifier.Product.Value.ToString() : "NULL");
			if (classifier == null || classifier.DeviceType != DeviceType.Drive)
			{
				Log.Warn("Device classifier isn't valid (either null or not a drive) so cannot create device.");
				return null;
			}

			Drive drive = new Drive();
			try
			{
				drive.Initialise(classifier);
				// A failed initialise can return normally, so a null classifier is the only sign
				// of failure.
				if (drive.Classifier == null)
				{
					// Marvin catches the exception internally so doesn't retrow it here
					// This means that we have to explicitly test the device instance
					Log.Warn("Device initialisation failed - classifier isn't valid on created device.");
					drive = null;
				}
			}
			catch
			{
				// Marvin 'Initialise' will handle the log messages, so don't need to repeat here
				drive = null;
			}

			return drive;
		}

		/// <inheritDoc />
		public IDevice CreateBasicDevice(IClassifier classifier)
		{
			Log.Info("CreateBasicDevice for Classifier.Product.Value={0}",
				classifier != null && classifier.Product != null ? classifier.Product.Value.ToString() : "NULL");
			return DeviceSupportProvider.DeviceProvider.GetDevice(classifier);
		}

		/// <inheritDoc />
		public IDeviceProvider DeviceProvider
		{
			get { return DeviceSupportProvider.DeviceProvider; }
		}

		/// <inheritDoc />
		public IEnumerable<IClassifier> Devices
		{
			get
			{
				// Each read clears and refills the same list, so a list returned earlier changes
				// under its caller.
				if (_devices == null)
				{
					_devices = new List<IClassifier>();
				}

				_devices.Clear();

				// Try a number of times to retrieve the devices...
				for (int i = 0; i < 10; i++)
				{
					try
					{
						_devices.AddRange(DeviceSupportProvider.DeviceProvider.Versions());
					}
					catch (Exception e)
					{
						Log.Error("Devices: {0}", e.Message);
					}

					if (_devices.Count > 0)
					{
						break;
					}

					Log.Warn("No devices found. Retry");
				}

				Log.Info("{0} devices found", _devices.Count);
				return _devices;
			}
		}

		/// <inheritDoc />
		public string Name
		{
			get { return "Marvin"; }
		}

		/// <inheritDoc />
		public string Version
		{
			get { return "1"; }
		}

		/// <inheritDoc />
		public IClassifier IsProductDerivativeSupported(int productId, int familyId)
		{
			// The last argument is passed as 0 for every lookup.
			return DeviceSupportProvider.DeviceProvider.GetClassifier(familyId, productId, 0);
		}

		/// <inheritDoc />
		public void Reload()
		{
			// IsLoaded becomes true again only through the build-completed event, and only on
			// success.
			IsLoaded = false;
			// The build task is not awaited, so Reload returns before the build ends.
			BuildDeviceSupportProvider();
		}

		/// <inheritDoc />
		public async System.Threading.Tasks.Task<bool> ReloadAsync()
		{
			IsLoaded = false;
			return await BuildDeviceSupportProvider();
		}

		/// <summary>
		/// Build Device Support Provider
		/// </summary>
		/// <returns>Task</returns>
		public static async System.Threading.Tasks.Task<bool> BuildDeviceSupportProvider()
		{
			Log.Info("Attempting DeviceSupportProvider build.");
			BuildOptions buildOptions = BuildOptions.DefaultSecurity;
			string dataFilesPath = Path.Combine(SystemInfo.DataFilesPath, "DeviceSupport");
			Log.Info(" - Setting scan path to: " + dataFilesPath);
			buildOptions.ScanPaths.Add(dataFilesPath);

			// Need to find the patches in the MacLan folder as that is where they are built to.
			string patchesPath = Path.Combine(SystemInfo.GlobalAppDataFilesPath, "DeviceSupport");
			Log.Info(" - Setting patches scan path to: " + patchesPath);
			buildOptions.ScanPaths.Add(patchesPath);

			// Now need to save the XDM image cache to a location that the user can write to and that falls under UAC
			// virtualisation so that any writes don't fail with G2Connect.
			string imageCachePath = Path.Combine(SystemInfo.GlobalCompanyDataFilesPath, "ExtendedMotorDatabase");
			Log.Info(" - Setting save path to: " + imageCachePath);
			buildOptions.SavePath = imageCachePath;
			// A failure to create the folder is logged only; the build still runs with this save
			// path.
			if (!Directory.Exists(imageCachePath))
			{
				try
				{
					Directory.CreateDirectory(imageCachePath);
				}
				catch (Exception e)
				{
					Log.Error(e);
				}
			}

			return await DeviceSupportProvider.BuildAsync(buildOptions);
		}

		private void OnDeviceSupportProviderBuilt(object sender, BuildCompletedEventArgs e)
		{
			// A failed build leaves IsLoaded false.
			if (e.IsBuilt)
			{
				IsLoaded = true;
			}
		}

		/// <summary>
		/// Helper method to turn a stream into an image source
		/// </summary>
		/// <param name="stream"></param>
		/// <returns></returns>
		private ImageSource ImageSourceImpl(Stream stream)
		{
			if (stream == null)
			{
				return null;
			}

			// OnLoad reads the whole stream during EndInit, so it can be disposed here, and Freeze
			// lets the image be used across threads.
			using (stream)
			{
				BitmapImage image = new BitmapImage();
				image.BeginInit();
				image.StreamSource = stream;
				image.CacheOption = BitmapCacheOption.OnLoad;
				image.EndInit();
				image.Freeze();
				return image;
			}
		}
		#endregion
	}
}
