/*
 * Describes the parameter listings view to the host through fixed metadata: title, icon, tooltip,
 * category, view id and required host. Any non-null device qualifies unless its family is FI.
 * GetText builds a tree-node label from the first recognised argument key. Dispose releases the
 * Arguments contents and the device reference before the base cleanup.
 */
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Services.Files;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.UI.Views.Common.ParameterListings.Strings;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;

namespace FenveZa.Virgo.UI.Views.Common.ParameterListings.ViewInfo
{
	/// <summary>
	/// The class is exported under four contracts, so it can be imported through any of them.
	/// </summary>
	[Export(typeof(IViewInfo))]
	[Export(typeof(IDeviceViewInfo))]
	[Export(typeof(IProjectActivityView))]
	[Export(typeof(IProjectTreeView))]
	public class ParameterListingsViewInfo : ActivityShell.UI.VisualStructure.VisualStructure, IDeviceViewInfo, IProjectTreeView, IViewInfoContextualData, IProjectActivityView, IViewInfo2
	{
		private Devices.IDevice _device;
		private string _disabledText;

		public ParameterListingsViewInfo()
		{
			base.Text = FenveZa.Virgo.UI.Views.Common.ParameterListings.Strings.SR.ToolTitle;
			base.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/ParameterListingsIcon.png");
			base.ToolTip = FenveZa.Virgo.UI.Views.Common.ParameterListings.Strings.SR.ToolDescription;
			// Only this constructor assigns Arguments, and Dispose clears it without a null check,
			// so it must be created here.
			Arguments = new Dictionary<string, object>();
		}

		/// <summary>
		/// Returns SR.ToolTitle on every read, the same string the constructor puts in base.Text.
		/// </summary>
		public override string Text => FenveZa.Virgo.UI.Views.Common.ParameterListings.Strings.SR.ToolTitle;


		public override void Dispose()
		{
			Arguments.Clear();
			_device = null;
			base.Dispose();
		}

		#region IDeviceViewInfo Members

		public ViewDataMode DataMode => ViewDataMode.Both;

		public string DeviceFamily => "All";

		public bool IsViewApplicableForDevice(Devices.IDevice device)
		{
			// A null device returns false before Classifier is read.
			return device != null && device.Classifier.Family.Value != DriveFamily.FI;
		}

		public IEnumerable<DeviceModes> CompatibleModes => new List<DeviceModes> { DeviceModes.All };

		public bool AllowMultipleOpen => false;

		public string Description => FenveZa.Virgo.UI.Views.Common.ParameterListings.Strings.SR.ToolDescription;

		public string ProviderName => "MEFViewProvider";

		public ViewStartup StartupOption => ViewStartup.Automatic;

		public string ViewId => "Virgo.UI.Views.Common.ParameterListings";

		public string DisabledText
		{
			get => _disabledText;
			set
			{
				_disabledText = value;
				// Change notification is raised on every set, even when the value is unchanged.
				RaisePropertyChanged(nameof(DisabledText));
			}
		}

		#endregion

		#region  IViewInfoContextualData

		public int CategoryIndex => 10;

		public string Category => "Root.ParameterViews";

		public IDictionary<string, object> Arguments { get; private set; }

		public HostViewHeaderSize HostViewHeaderSize => HostViewHeaderSize.Default;

		public string RequiredViewHostId => "Virgo.UI.Hosts.FilteredViewHost";

		public ViewTitleFormat TitleFormat => ViewTitleFormat.Auto;

		#endregion


		#region IProjectTreeView

		public Devices.IDevice Device
		{
			get => _device;
			set => _device = value;
		}
		
		public string GetText(Devices.IDevice device, object context, IDictionary<string, object> arguments)
		{
			// Keys are tested in a fixed order: MenuFilter, then MenuNumber, then CustomList. Only
			// the first key present is examined. For example, MenuFilter mapped to a non-IMenu
			// value alongside a valid CustomList yields ToolTitle. The arguments dictionary must
			// not be null.
			if (arguments.ContainsKey(ParameterListingsViewIdentifiers.MenuFilter))
			{
				var filter = arguments[ParameterListingsViewIdentifiers.MenuFilter] as IMenu;
				if (filter != null)
				{
					return string.Format(FenveZa.Virgo.UI.Views.Common.ParameterListings.Strings.SR.MenuNodeFormat, filter.Identifier, filter.Caption);
				}
			}
			else if (arguments.ContainsKey(ParameterListingsViewIdentifiers.MenuNumber))
			{
				// The cast throws if the stored value is neither null nor a boxed int.
				var menuNumber = (int?)arguments[ParameterListingsViewIdentifiers.MenuNumber];
				if (menuNumber != null && device != null)
				{
					var menu = device.Menu(menuNumber.Value);
					if (menu != null)
					{
						return string.Format(FenveZa.Virgo.UI.Views.Common.ParameterListings.Strings.SR.MenuNodeFormat, menu.Identifier, menu.Caption);
					}
				}
			}
			else if (arguments.ContainsKey(ParameterListingsViewIdentifiers.CustomList))
			{
				var customListFileObject = arguments[ParameterListingsViewIdentifiers.CustomList] as IFileObject;
				if (customListFileObject != null)
				{
					var fileInfo = new FileInfo(customListFileObject.FilePath);
					if (fileInfo.Exists)
					{
						return Path.GetFileNameWithoutExtension(fileInfo.Name);
					}
				}
			}

			// Fallback for no recognised key, or a key whose value could not be resolved.
			return FenveZa.Virgo.UI.Views.Common.ParameterListings.Strings.SR.ToolTitle;
		}

		public string GetToolTip(Devices.IDevice device, object context, IDictionary<string, object> arguments)
		{
			// The arguments are ignored, and the result is null if base.ToolTip holds no string.
			return base.ToolTip as string;
		}

		#endregion
	}
}
